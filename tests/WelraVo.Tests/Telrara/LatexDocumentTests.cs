/*
 * Checks the LaTeX text builder behind the reports: the document writes its preamble and closing
 * into the StringBuilder returned by its constructor, sections and tables appear in call order,
 * and number formatting turns exponent notation into LaTeX powers.
 */
using System.Globalization;
using System.Text;
using System.Threading;
using LaTeX;
using Xunit;

namespace WelraVo.Tests.Telrara
{
    /// <summary>
    /// Текст LaTeX, из которого собираются отчёты
    /// </summary>
    public class LatexDocumentTests
    {
        [Fact]
        public void DocumentHoldsSectionsAndTableRowsInOrder()
        {
            StringBuilder latex;
            // The closing \end{document} is checked after the using block, so disposing the
            // document is the step that writes it.
            using (CLatexDocument document = new CLatexDocument(out latex))
            {
                document.NewSection("Молниеотводы");
                // Disposing the table writes \end{longtable}, before the document itself ends.
                using (CLatexTable zones = document.NewTable("Зоны защиты", 0.5, 0.5))
                {
                    zones.AddRow("h, м", "r0, м");
                    zones.AddRow(CLatexTable.Multirow(2, "30"), "31,2");
                }
            }

            string text = latex.ToString();
            Assert.StartsWith(@"\documentclass", text);
            Assert.EndsWith(@"\end{document}" + System.Environment.NewLine, text);
            int section = text.IndexOf(@"\section{Молниеотводы}");
            int table = text.IndexOf(@"\begin{longtable}");
            int row = text.IndexOf(@"h, м & r0, м");
            int end = text.IndexOf(@"\end{longtable}");
            // section > 0 also requires some text, the preamble, ahead of the section; text is
            // passed as the failure message.
            Assert.True(section > 0 && section < table && table < row && row < end, text);
            Assert.Contains(@"\multirow{2}", text);
        }

        [Fact]
        public void ScientificValuesBecomeLatexPowers()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The expected comma decimal separator assumes the ru-RU culture; it is written as {,}
            // so LaTeX adds no space after it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                Assert.Equal(@"1{,}23\cdot 10^{-5}", 0.0000123.ToStringExToLatex("0.00E+00"));
                Assert.Equal("2{,}50", 2.5.ToStringExToLatex("0.00"));
            }
            finally
            {
                // Restored so that other tests on this thread keep their culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
