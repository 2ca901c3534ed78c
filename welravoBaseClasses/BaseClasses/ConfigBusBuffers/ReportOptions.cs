/*
 * Report title-page settings persisted through OptionsGroup. Defaults come from resource strings,
 * and Load replaces them with stored values.
 */
using welravo.Properties;
using System;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    public class ReportOptions : OptionsGroup
    {
        public bool IsReportScreenShot2D { get; set; } = false;

        /// <summary>
        /// Not stored; as the negation of IsReportScreenShot2D, it is always the opposite of that
        /// flag.
        /// </summary>
        [NotSerializingConfigProperty]
        public bool IsReportScreenShot3D
        {
            get => !IsReportScreenShot2D;
            set => IsReportScreenShot2D = !value;
        }

        public string ReportOrganizationName { get; set; } = $"/{Resources.NameOfTheImplementingOrganization}/";
        public string ReportApprovePost { get; set; } = $"/{Resources.Post}/";
        public string ReportApproveName { get; set; } = Resources.NameSurname ?? "";
        public string ReportAuthorPost { get; set; } = $"/{Resources.Post}/";
        public string ReportAuthorName { get; set; } = Resources.NameSurname ?? "";
        /// <summary>
        /// The default is the city resource in slashes followed by the year at construction, while
        /// a stored value keeps whatever year it was saved with.
        /// </summary>
        public string ReportCity { get; set; } = $"/{Resources.City}/, {DateTime.Today:yyyy}";

        public ReportOptions() => Load();
	}
}
