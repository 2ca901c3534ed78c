using System.Globalization;
using System.Linq;
using System.Text;

namespace LaTeX
{
	/// <summary>
	/// Таблица LaTeX (окружение longtable) с рамками: каждая строка заканчивается \hline.
	/// Закрывается в Dispose: using (CLatexTable table = latex.NewTable(...)) { table.AddRow(...); }
	/// </summary>
	public class CLatexTable : CLatexDocumentMember
	{
		/// <param name="colsDefinitions">Описание столбцов LaTeX, например "|l|c|"</param>
		public CLatexTable(StringBuilder latex, string caption, string colsDefinitions) : base(latex)
		{
			Begin(caption, colsDefinitions);
		}

		/// <param name="colsWidths">Ширины столбцов в долях ширины текста</param>
		public CLatexTable(StringBuilder latex, string caption, params double[] colsWidths) : base(latex)
		{
			// A null width list gives just "|", a table with no columns. Widths are written with
			// InvariantCulture so the decimal separator is always a dot. Example: {0.3, 0.5} gives
			// "|p{0.3\linewidth}|p{0.5\linewidth}|".
			Begin(caption, "|" + string.Concat((colsWidths ?? new double[0]).Select(w =>
				$"p{{{w.ToString("0.###", CultureInfo.InvariantCulture)}\\linewidth}}|")));
		}

		/// <param name="colsCount">Число столбцов (выравнивание по левому краю)</param>
		public CLatexTable(StringBuilder latex, string caption, int colsCount) : base(latex)
		{
			// Example: 3 gives "|l|l|l|".
			Begin(caption, "|" + string.Concat(Enumerable.Repeat("l|", colsCount)));
		}

		private void Begin(string caption, string colsDefinitions)
		{
			_latex.AppendLine($"\\begin{{longtable}}{{{colsDefinitions}}}");
			if (!string.IsNullOrWhiteSpace(caption))
			{
				// The caption ends with \\ so that longtable treats it as its own row.
				_latex.AppendLine($"\\caption{{{caption}}}\\\\");
			}
			_latex.AppendLine("\\hline");
		}

		/// <summary>
		/// Добавить строку таблицы. Ячейки - готовый код LaTeX
		/// </summary>
		public void AddRow(params string[] cells)
		{
			string[] row = (cells ?? new string[0]).Select(c => c ?? string.Empty).ToArray();

			//Рамка слева у объединённой ячейки нужна только в первом столбце
			for (int i = 1; i < row.Length; i++)
			{
				// After the first column, the left rule is already drawn by the previous cell's
				// right rule. Only the first "{|c|}" in the cell is changed to "{c|}", which keeps
				// the rules from doubling.
				if (row[i].StartsWith("\\multicolumn{") && row[i].Contains(MulticolumnAlign))
				{
					row[i] = ReplaceFirst(row[i], MulticolumnAlign, "{c|}");
				}
			}

			// Null cells become empty. Every row, including a row with no cells, is closed with
			// \hline, so every row has a frame.
			_latex.AppendLine(string.Join(" & ", row) + " \\\\ \\hline");
		}

		/// <summary>
		/// Ячейка, объединяющая rows строк (следующие строки в этом столбце передают пустую ячейку)
		/// </summary>
		public static string Multirow(int rows, string text)
		{
			return $"\\multirow{{{rows}}}{{*}}{{{text}}}";
		}

		/// <summary>
		/// Ячейка, объединяющая cols столбцов (выравнивание по центру)
		/// </summary>
		public static string Multicolumn(int cols, string text)
		{
			return $"\\multicolumn{{{cols}}}{MulticolumnAlign}{{{text}}}";
		}

		public override void Dispose()
		{
			// Repeated Dispose calls write \end{longtable} only once.
			if (_isClosed)
				return;

			_isClosed = true;
			_latex.AppendLine("\\end{longtable}");
			_latex.AppendLine("");
		}

		private static string ReplaceFirst(string str, string oldValue, string newValue)
		{
			int index = str.IndexOf(oldValue);
			return index < 0 ? str : str.Substring(0, index) + newValue + str.Substring(index + oldValue.Length);
		}

		private const string MulticolumnAlign = "{|c|}";
		private bool _isClosed;
	}
}
