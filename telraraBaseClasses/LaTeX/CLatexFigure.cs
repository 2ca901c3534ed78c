/*
 * Writes a complete figure environment at construction, with the image scaled to 16 cm wide, so
 * Dispose adds nothing. The caption line appears only when the caption is not blank, and the
 * one-argument constructor never writes one.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexFigure : CLatexDocumentMember
	{
		public CLatexFigure(StringBuilder latex, string caption, string filename) : base(latex)
		{
			_latex.AppendLine($"\\begin{{figure}}[h]");
			_latex.AppendLine($"\\includegraphics[width=16cm]{{{filename}}}");
			if(!string.IsNullOrWhiteSpace(caption))
			{
				_latex.AppendLine($"\\caption{{{caption}}}");
			}
			_latex.AppendLine($"\\end{{figure}}");
		}

		public CLatexFigure(StringBuilder latex, string filename) : base(latex)
		{
			_latex.AppendLine($"\\begin{{figure}}[h]");
			_latex.AppendLine($"\\includegraphics[width=16cm]{{{filename}}}");
			_latex.AppendLine($"\\end{{figure}}");
		}
		public override void Dispose()
		{
		}
	}
}
