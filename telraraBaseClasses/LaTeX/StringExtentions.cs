/*
 * Escapes LaTeX special characters in plain text so they print literally.
 */
using System.Text;

namespace LaTeX
{
	public static class StringExtentions
	{
		public static string ToLatexValidString(this string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return str;
			}

			// Text containing none of these characters is returned as the same instance, with no
			// new string built.
			if (str.IndexOfAny(new[] { '_', '{', '}', '$', '&', '#', '%', '\\' }) == -1)
			{
				return str;
			}

			var sb = new StringBuilder(str.Length + 10);

			foreach (char c in str)
			{
				switch (c)
				{
					// A backslash becomes \textbackslash{}, since a doubled backslash would be a
					// line break. The others get a leading backslash; for example, "a_b%" becomes
					// "a\_b\%".
					case '\\':
						sb.Append(@"\textbackslash{}");
						break;

					case '_':
					case '{':
					case '}':
					case '$':
					case '&':
					case '#':
					case '%':
						sb.Append('\\');
						sb.Append(c);
						break;

					default:
						sb.Append(c);
						break;
				}
			}

			return sb.ToString();
		}
	}
}
