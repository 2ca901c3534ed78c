/*
 * Writes a \chapter heading into the shared LaTeX builder when constructed; disposing it adds
 * nothing.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexChapter : CLatexDocumentMember
	{
		public CLatexChapter(StringBuilder latex, string caption) : base(latex)
		{
			_latex.AppendLine($"\\chapter{{{caption}}}");
		}
		public override void Dispose()
		{
		}
	}
}
