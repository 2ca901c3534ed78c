/*
 * Writes a \section heading into the shared builder at construction; disposing it adds nothing.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexSection : CLatexDocumentMember
	{
		public CLatexSection(StringBuilder latex, string caption) : base(latex)
		{
			_latex.AppendLine($"\\section{{{caption}}}");
		}
		public override void Dispose()
		{
		}
	}
}
