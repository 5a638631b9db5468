using System;
using System.Text;
using System.Web;

namespace Belveren.Util
{
    public static class EscapeUtil
    {
        /// <summary>
        /// Drops carriage returns and escapes quotes, backslashes and line feeds so the text can
        /// sit inside a C string literal. Other control characters pass through unchanged. A null s
        /// throws.
        /// </summary>
        public static string ToCString(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);

            foreach (char c in s) {
                switch (c) {
                    case '\r':
                        break;
                    case '"': result.Append("\\\"");
                        break;
                    case '\'': result.Append("\\'");
                        break;
                    case '\\': result.Append(@"\\");
                        break;
                    case '\n': result.Append(@"\n");
                        break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        public static string EscapeXml(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in s) {
                switch (c) {
                    case '"': result.Append("&quot;"); break;
                    case '\'': result.Append("&apos;"); break;
                    case '&': result.Append("&amp;"); break;
                    case '<': result.Append("&lt;"); break;
                    case '>': result.Append("&gt;"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }
        
        public static string UnescapeXML(string s)
        {
            // &amp; is replaced last so that "&amp;lt;" becomes "&lt;" and is not decoded twice
            // into "<".
            string output = s.Replace("&gt;", Convert.ToString('>'));
            output = output.Replace("&lt;", Convert.ToString('<'));
            output = output.Replace("&quot;", Convert.ToString('"'));
            output = output.Replace("&apos;",Convert.ToString('\''));
            output = output.Replace("&amp;", Convert.ToString('&'));
            return output;
        }

        /// <summary>
        /// Only &amp;quot;, &amp;lt; and &amp;amp; are decoded, and &amp;amp; last, so an escaped
        /// entity stays literal. Other entities are left as they are.
        /// </summary>
        public static string HtmlAttributeDecode(string s)
        {
            //WARNING: there is a mistake the serva is not encording '=' sign there for we can not Decode '=' sign using Httputility.
            //we can not use HttputilityHt.as it doesnot handle  '=' sign but it can handle other Htmlattributes.
            return s.Replace("&quot;", "\"").Replace("&lt;", "<").Replace("&#39;", "'").Replace("&amp;", "&");
        }

        public static string HtmlAttributeEncode(string s)
        {
            return HttpUtility.HtmlAttributeEncode(s);
        }
    }
}
