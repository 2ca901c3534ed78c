/*
 * Extension methods that write document elements straight into any StringBuilder, without
 * CLatexDocument's preamble or closing line. Each Add method creates its element inside an empty
 * or short using block, so the element's opening and closing text are both written at once.
 * NewTable instead returns the table object to the caller.
 */
using System.Text;

namespace LaTeX
{
	public static class LatexExtentions
	{
		public static void AddChapter(this StringBuilder me, string title)
		{
			using(new CLatexChapter(me, title)){}
		}

		public static void AddSection(this StringBuilder me, string title)
		{
			using(new CLatexSection(me, title)){}
		}
		public static void AddSubSection(this StringBuilder me, string title)
		{
			using(new CLatexSubSection(me, title)){}
		}
		public static void AddSubSubSection(this StringBuilder me, string title)
		{
			using(new CLatexSubSubSection(me, title)){}
		}

		public static void AddParagraph(this StringBuilder me, string content)
		{
			using(new CLatexParagraph(me, content)){}
		}

		/// <summary>
		/// The content lands between the \[ and \] written by the equation's constructor and its
		/// Dispose.
		/// </summary>
		public static void AddEquation(this StringBuilder me, string content)
		{
			using (new CLatexEquation(me))
			{
				me.AppendLine(content);
			}
		}

		public static void AddFigure(this StringBuilder me, string caption, string filename)
		{
			using(new CLatexFigure(me, caption, filename)){}
		}

		public static CLatexTable NewTable(this StringBuilder me, string caption, string colsDefinitions)
		{
			return new CLatexTable(me, caption, colsDefinitions);
		}
		public static CLatexTable NewTable(this StringBuilder me, string caption, params double[] colsWidths)
		{
			return new CLatexTable(me, caption, colsWidths);
		}
		public static CLatexTable NewTable(this StringBuilder me, string caption, int colsCount)
		{
			return new CLatexTable(me, caption, colsCount);
		}
	}
}
