/*
 * Base for elements that write LaTeX into a builder shared with their document; each subclass
 * decides what its Dispose appends to close it.
 */
using System;
using System.Text;

namespace LaTeX
{
	public abstract class CLatexDocumentMember : IDisposable
	{
		public CLatexDocumentMember(StringBuilder latex)
		{
			_latex = latex;
		}

		public abstract void Dispose();

		public void AddCustomCode(string custom)
		{
			_latex.AppendLine(custom);
		}
		protected StringBuilder _latex;
	}
}
