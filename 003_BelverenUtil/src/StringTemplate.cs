/*
 * Fills "{key}" and "{key:format}" placeholders from a dictionary by splitting on '{' and reading
 * each piece up to its first '}'. Text after that '}' is copied as is, and a piece with no '}' is
 * copied without its '{'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Belveren.Util
{
	public static class StringTemplate
	{
		public static string Format(string text, IDictionary<string, object> objects)
		{
			StringBuilder sb = new StringBuilder();
			string[] splits = text.Split('{');
			for(int i = 0; i < splits.Length; i++)
			{
				string split = splits[i];
				// The text before the first "{" holds no key, so a "}" in it is copied as is.
				int end = i == 0 ? -1 : split.IndexOf('}');
				if(end>=0) {
					string innerText = split.Substring(0, end);
					// Splitting at the first colon only keeps later colons in the format, so
					// "{time:HH:mm}" uses key "time" and format "HH:mm".
					string[] innerSplits = innerText.Split(new char[] {':'}, 2);
					if(innerSplits.Length == 1) {
						object o = objects[innerText];
						sb.Append(o.ToString());
					} else {
						object o = objects[innerSplits[0]];
						string format = innerSplits[1];
						sb.Append(String.Format("{0:" + format + "}", o));
					}
					sb.Append(split.Substring(end+1));
				} else {
					sb.Append(split);
				}
			}
			return sb.ToString();
		}
	}
}
