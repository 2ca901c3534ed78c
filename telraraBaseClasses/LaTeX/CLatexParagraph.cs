/*
 * Writes the paragraph text at construction; Dispose appends an empty line, which LaTeX reads as
 * the end of the paragraph.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexParagraph : CLatexDocumentMember
	{
		public CLatexParagraph(StringBuilder latex, string content) : base(latex)
		{
			latex.AppendLine(content);
		}
		public override void Dispose()
		{
			_latex.AppendLine("");
		}
	}
}
