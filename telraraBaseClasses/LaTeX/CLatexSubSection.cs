/*
 * Writes a \subsection heading into the shared builder at construction; disposing it adds nothing.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexSubSection : CLatexDocumentMember
	{
		public CLatexSubSection(StringBuilder latex, string caption) : base(latex)
		{
			_latex.AppendLine($"\\subsection{{{caption}}}");
		}
		public override void Dispose()
		{
		}
	}
}
