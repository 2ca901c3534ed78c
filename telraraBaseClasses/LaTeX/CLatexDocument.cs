/*
 * Builds a whole LaTeX report in one StringBuilder. The constructor writes the preamble and opens
 * the document body, the helpers append headings, paragraphs, figures, equations and tables, and
 * Dispose closes the body. Element objects write straight into this builder, so the output follows
 * the order of the calls.
 */
using System;
using System.Text;

namespace LaTeX
{
	public class CLatexDocument : IDisposable
	{
		/// <summary>
		/// latexCode refers to the same builder as _latexCode, so later appends show through it.
		/// The text is a complete document only after Dispose has written the closing line.
		/// </summary>
		public CLatexDocument(out StringBuilder latexCode)
		{
			latexCode = _latexCode;
			_latexCode.AppendLine(@"\documentclass[12pt]{report}");
			_latexCode.AppendLine(@"\usepackage[utf8]{inputenc}");
			_latexCode.AppendLine(@"\usepackage[russian]{babel}");
			_latexCode.AppendLine(@"\usepackage{longtable}");
			_latexCode.AppendLine(@"\usepackage[left=25mm, top=20mm, right=10mm, bottom=20mm, nohead, nofoot]{geometry}");
			_latexCode.AppendLine(@"\geometry{papersize={210mm, 297mm}}");
			_latexCode.AppendLine(@"\usepackage{indentfirst}");
			_latexCode.AppendLine(@"\usepackage{amsmath, amsfonts}");
			_latexCode.AppendLine(@"\usepackage{graphicx}");
			_latexCode.AppendLine(@"\begin{document}");
		}

		public void Dispose()
		{
			_latexCode.AppendLine(@"\end{document}");
		}

		public void AppendLine(string str)
		{
			_latexCode.AppendLine(str);
		}

		public void Append(string str)
		{
			_latexCode.Append(str);
		}

		public CLatexChapter NewChapter(string caption)
		{
			return new CLatexChapter(_latexCode, caption);
		}
		public CLatexSection NewSection(string caption)
		{
			return new CLatexSection(_latexCode, caption);
		}

		public CLatexSubSection NewSubSection(string caption)
		{
			return new CLatexSubSection(_latexCode, caption);
		}

		public CLatexSubSubSection NewSubSubSection(string caption)
		{
			return new CLatexSubSubSection(_latexCode, caption);
		}

		public CLatexParagraph NewParagraph(string content)
		{
			return new CLatexParagraph(_latexCode, content);
		}
		/// <summary>
		/// The empty using block writes the content and then, on dispose, the blank line that ends
		/// the paragraph.
		/// </summary>
		public void AddParagraph(string content)
		{
			using(NewParagraph(content)){}
		}

		public void AddFigure(string caption, string filename)
		{
			using(new CLatexFigure(_latexCode, caption, filename)){}
		}
		public void AddFigure(string filename)
		{
			using(new CLatexFigure(_latexCode, filename)){}
		}

		/// <summary>
		/// The content goes between the display-math delimiters that CLatexEquation writes in its
		/// constructor and in Dispose.
		/// </summary>
		public void AddEquation(string content)
		{
			using(new CLatexEquation(_latexCode))
			{
				_latexCode.AppendLine(content);
			}
		}

		public CLatexTable NewTable(string caption, string colsDefinitions)
		{
			return new CLatexTable(_latexCode, caption, colsDefinitions);
		}
		public CLatexTable NewTable(string caption, params double[] colsWidths)
		{
			return new CLatexTable(_latexCode, caption, colsWidths);
		}

		private readonly StringBuilder _latexCode = new StringBuilder();
	}
}
