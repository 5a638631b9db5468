/*
 * Attaches a format string to a field. The constructor stores it and FormatString returns it
 * read-only; no formatting happens here.
 */
using System;

namespace Belveren.CodeGen.Model
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ErrorMessageAttribute : Attribute
    {
        string formatString;

        public ErrorMessageAttribute(string formatString)
        {
            this.formatString = formatString;
        }

        public string FormatString
        {
            get
            {
                return formatString;
            }
        }
    }
}
