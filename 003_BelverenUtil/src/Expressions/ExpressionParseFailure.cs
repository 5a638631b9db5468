/*
 * Validation failure for an expression that could not be parsed. It keeps the failing position as
 * an integer and also stores it, with the expression text, as string tokens.
 */
using System;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions
{
    public class ExpressionParseFailure : ValidationFailure
    {
        int index;

        internal ExpressionParseFailure(String expression, int index)
        {
            this.index = index;
            Tokens["Expression"] = expression;
            Tokens["Index"] = index.ToString();
        }

        public int Index
        {
            get
            {
                return index;
            }
        }
    }
}
