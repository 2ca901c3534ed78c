/*
 * Opens a display-math block when constructed and closes it on Dispose, so text written in between
 * lands inside the block.
 */
using System.Text;

namespace LaTeX
{
	public class CLatexEquation : CLatexDocumentMember
	{
		public CLatexEquation(StringBuilder latex) : base(latex)
		{
			_latex.AppendLine("\\[");
		}
		public override void Dispose()
		{
			_latex.AppendLine("\\]");
		}
	}
}
