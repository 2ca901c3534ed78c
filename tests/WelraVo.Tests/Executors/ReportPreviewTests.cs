/*
 * Checks the LaTeX preview that CReportGenerator builds for a CProtectionManager from its per-zone
 * reports.
 */
using System;
using welravo.BaseClasses.Protection;
using welravo.Executors.ReportGenerator;
using welravo.Objects.Protection;
using Xunit;

namespace WelraVo.Tests.Executors
{
    /// <summary>
    /// Текст LaTeX предпросмотра отчёта объекта, который CReportGenerator отдаёт на перевод в HTML
    /// </summary>
    public class ReportPreviewTests
    {
        [Fact]
        public void PreviewOfTheProtectionManagerHoldsItsZoneReportsInZoneOrder()
        {
            var manager = new CProtectionManager();
            manager.ZonesReports[ZoneType.r30] = @"\section{R = 30}";
            manager.ZonesReports[ZoneType.rdA] = @"\section{A}";

            // The reports are added with r30 first, yet the preview lists rdA before r30, each
            // followed by a newline after an empty title. The order is expected to follow the zone
            // type, not the order of insertion.
            string preview = CReportGenerator.GenerateReportPreview(manager);

            string nl = Environment.NewLine;
            Assert.Equal(@"\title{ }\section{A}" + nl + @"\section{R = 30}" + nl, preview);
        }
    }
}
