/*
 * Helpers that turn numbers and property text into LaTeX math fragments, and that run the bundled
 * pandoc executable to convert LaTeX into HTML, Markdown or DOCX. Every formatting helper ends in
 * ToLatexEquationString, which rewrites Unicode superscripts, middle dots and commas. The property
 * helpers add a unit in text mode when one is set. The converters find pandoc, the templates and
 * MathJax under the entry assembly's folder. Any text on pandoc's standard error counts as
 * failure: it is shown in a message box and the converter returns false.
 */
using telrara.Common;
using telrara.Controls.Dialogs;
using telrara.Objects;
using telrara.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

namespace LaTeX
{
	public static class CLatexExtentions
	{
		/// <summary>
		/// Maps each Unicode superscript character to its plain form; a run of them becomes a
		/// single ^{...} group.
		/// </summary>
		static readonly Dictionary<char, char> SuperscriptMap = new Dictionary<char, char>
		{
			{ '⁻', '-' },
			{ '⁰', '0' },
			{ '¹', '1' },
			{ '²', '2' },
			{ '³', '3' },
			{ '⁴', '4' },
			{ '⁵', '5' },
			{ '⁶', '6' },
			{ '⁷', '7' },
			{ '⁸', '8' },
			{ '⁹', '9' },
		};

        /// <summary>
        /// Walks the string once. It opens a superscript group at the first mapped character and
        /// closes it at the next unmapped one or at the end. Example: "1,5·10⁻³" becomes
        /// "1{,}5\cdot 10^{-3}". Null or empty input is returned unchanged.
        /// </summary>
        public static string ToLatexEquationString(this string me)
        {
            if (string.IsNullOrEmpty(me)) return me;

            var sb = new StringBuilder(me.Length * 2);
            bool insideSup = false;

            foreach (var ch in me)
            {
                if (SuperscriptMap.TryGetValue(ch, out var normal))
                {
                    if (!insideSup)
                    {
                        sb.Append("^{");
                        insideSup = true;
                    }
                    sb.Append(normal);
                }
                else
                {
                    if (insideSup)
                    {
                        sb.Append('}');
                        insideSup = false;
                    }

                    // In math mode a bare comma is set as punctuation with space after it; bracing
                    // it keeps a decimal like 1{,}5 tight.
                    if (ch == '\u00b7') // ·
                        sb.Append("\\cdot ");
                    else if (ch == ',')
                        sb.Append("{,}");
					else
                        sb.Append(ch);
                }
            }

            if (insideSup)
                sb.Append('}');
            
            return sb.ToString();
        }

		public static string ToStringExToLatex(this double value, string format)
		{
			return DoubleExtentions.ToStringEx(value, format).ToLatexEquationString();
		}
		/// <summary>
		/// Formats with the current culture, so the decimal separator, and with it whether a {,}
		/// appears, depends on that culture.
		/// </summary>
		public static void ToLatexString(this double me, string format, out string str)
		{
			str = me.ToString(format).ToLatexEquationString();
		}

		/// <summary>
		/// strf adds the unit after a non-breaking space, in text mode. For example, 2.5 with
		/// format "F1" and unit "m" under a comma culture gives "2{,}5~\text{m}".
		/// </summary>
		public static void ToLatexString(this double me, string format, out string str, string mu, out string strf)
		{
			me.ToLatexString(format, out str);
			strf = str + @"~\text{" + mu + "}";
		}

		public static string Str(this IProperty property)
		{
            return property.ToString().ToLatexEquationString();

        }

		/// <summary>
		/// Both outputs start from the property's text. The unit is added to strf only when it is
		/// not blank and the property is either not a CDoubleProperty or holds a value that is not
		/// NaN, so a NaN is shown without a unit.
		/// </summary>
		public static void StrF(this IProperty property, out string str, out string strf)
		{
			str = strf = property.Str();

			if (!string.IsNullOrWhiteSpace(property.MeasureUnit))
			{
				var doubleProperty = property as CDoubleProperty;
				if (null == doubleProperty || !double.IsNaN(doubleProperty.getValue()))
					strf = strf + @"~\text{" + property.MeasureUnit + "}";
			}
		}

        /// <summary>
        /// Returns the marker "StrERR" instead of throwing when the object has no property of that
        /// name; the StrF overloads do the same.
        /// </summary>
        public static string Str(this IObject me, string propertyName)
        {
            IProperty prop = me.getProperty(propertyName);
            if (null == prop)
                return "StrERR";

            return prop.Str();
        }

        public static void StrF(this IObject me, string propertyName, out string str, out string strf)
        {
            IProperty prop = me.getProperty(propertyName);
            if (null == prop)
            {
                str = strf = "StrERR";
                return;
            }

            prop.StrF(out str, out strf);
        }

        public static string StrF(this IObject me, string propertyName)
        {
            string strf, str;
            me.StrF(propertyName, out str, out strf);
            return strf;
        }


		/// <summary>
		/// templatePath must end with a directory separator, because the file name is appended to
		/// it directly. A template already there is kept, so only the first call copies the bundled
		/// one. Returns true whenever pandoc writes nothing to standard error, even if its output
		/// is empty, and in that case no HTML file is written. Exceptions from copying or from
		/// starting pandoc reach the caller.
		/// </summary>
		public static bool ConvertToHtml(this string latex, string templatePath, string htmlFileName)
		{
			string html_text = string.Empty;
			string path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			string pandoc_path = path + @"\3rdparty\LaTeX\pandoc.exe";
			string mathjax_path = path + @"\3rdparty\MathJax\es5\tex-mml-chtml.js";
			string template_path = path + @"\3rdparty\LaTeX\template.html";

			Directory.CreateDirectory(templatePath);
			string template_file_path = templatePath + @"template.html";
			if (!File.Exists(template_file_path))
			{
				File.Copy(template_path, template_file_path);
			}

			using (Process process = new Process())
			{
				process.StartInfo.FileName = pandoc_path;
				process.StartInfo.Arguments = $@"--from=latex --standalone --mathjax=""{mathjax_path}"" --template=""{template_file_path}"" -M lang=ru-RU";
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				process.StartInfo.CreateNoWindow = true;
				process.StartInfo.UseShellExecute = false;
				process.EnableRaisingEvents = true;

				process.StartInfo.RedirectStandardError = true;
				process.StartInfo.RedirectStandardInput = true;
				process.StartInfo.RedirectStandardOutput = true;

				process.Start();
				// Standard error is drained asynchronously before input is written and output is
				// read, so pandoc cannot stall on a full error pipe while this thread waits on the
				// other streams.
				System.Threading.Tasks.Task<string> error_reader = process.StandardError.ReadToEndAsync();

				{
					StreamWriter input_writer = new StreamWriter(process.StandardInput.BaseStream, Encoding.UTF8);
					input_writer.Write(latex);
					// Closing the writer closes pandoc's input and marks its end; without this,
					// the ReadToEnd below would never return.
					input_writer.Close();
				}
				StreamReader output_reader = new StreamReader(process.StandardOutput.BaseStream, Encoding.UTF8);
				html_text = output_reader.ReadToEnd();

				process.WaitForExit();

				string error = error_reader.Result;
				if (!string.IsNullOrWhiteSpace(error))
				{
					MessageBox.Show(error, "Ошибка преобразования файла", MessageBoxButton.OK, MessageBoxImage.Hand);
					return false;
				}
			}

			if (!string.IsNullOrWhiteSpace(html_text))
			{
				File.WriteAllText(htmlFileName, html_text);
			}

			return true;
		}

		/// <summary>
		/// Follows the same pipeline as ConvertToHtml but uses no template and no MathJax. On
		/// failure, markdown still holds whatever pandoc wrote to standard output.
		/// </summary>
		public static bool ConvertToMarkdown(string latex, out string markdown)
		{
			markdown = string.Empty;
			string path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			string pandoc_path = path + @"\3rdparty\LaTeX\pandoc.exe";

			using (Process process = new Process())
			{
				process.StartInfo.FileName = pandoc_path;
				process.StartInfo.Arguments = @"--from=latex --to=markdown -M lang=ru-RU";
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				process.StartInfo.CreateNoWindow = true;
				process.StartInfo.UseShellExecute = false;
				process.EnableRaisingEvents = true;
			
				process.StartInfo.RedirectStandardError = true;
				process.StartInfo.RedirectStandardInput = true;
				process.StartInfo.RedirectStandardOutput = true;

				process.Start();
				System.Threading.Tasks.Task<string> error_reader = process.StandardError.ReadToEndAsync();
				{
					StreamWriter input_writer = new StreamWriter(process.StandardInput.BaseStream, Encoding.UTF8);
					input_writer.Write(latex);
					input_writer.Close();
				}
				StreamReader output_reader = new StreamReader(process.StandardOutput.BaseStream, Encoding.UTF8);
				markdown = output_reader.ReadToEnd();

				process.WaitForExit();

				string error = error_reader.Result;
				if (!string.IsNullOrWhiteSpace(error))
				{
					MessageBox.Show(error, "Ошибка преобразования файла", MessageBoxButton.OK, MessageBoxImage.Hand);
					return false;
				}
			}
			
			return true;
		}


		/// <summary>
		/// Here pandoc reads the LaTeX from latexFileName and writes docxFileName itself, adding a
		/// table of contents and using the copied stylesheet as its reference document.
		/// stylesheetPath must end with a directory separator. Only standard error is redirected,
		/// so reading it to the end before WaitForExit cannot deadlock.
		/// </summary>
		public static bool ConvertToDocx(string latexFileName, string stylesheetPath, string docxFileName)
        {
			try
			{
				string path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
				string pandoc_path = path + @"\3rdparty\LaTeX\pandoc.exe";

				string stylesheet_path = path + @"\3rdparty\LaTeX\stylesheet.docx";
				Directory.CreateDirectory(stylesheetPath);
				string stylesheet_file_path = stylesheetPath + @"stylesheet.docx";
				if (!File.Exists(stylesheet_file_path))
				{
					File.Copy(stylesheet_path, stylesheet_file_path);
				}

				using (Process process = new Process())
				{
					process.StartInfo.FileName = pandoc_path;
					process.StartInfo.Arguments = $@"-s --toc ""{latexFileName}"" -o ""{docxFileName}"" --reference-doc=""{stylesheet_file_path}"" -M lang=ru-RU -M toc-title=""Оглавление""";
					process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.UseShellExecute = false;
					process.EnableRaisingEvents = true;

					process.StartInfo.RedirectStandardError = true;

					process.Start();
					string error = process.StandardError.ReadToEnd();
					process.WaitForExit();

					if (!string.IsNullOrWhiteSpace(error))
					{
						MessageBox.Show(error, Resources.ReportCreationError, MessageBoxButton.OK, MessageBoxImage.Hand);
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				// A thread abort is not shown to the user, while every other exception is shown
				// with its stack trace; both cases return false.
				if (!(exc is ThreadAbortException))
					ErrorMessageDialog.ShowErrorMessageWithStackTrace(exc, Resources.ReportCreationError);
				return false;
			}

			return true;
        }
	}
}
