/*
 * Expression that is shown by a name while it behaves as the number it wraps. ToString returns the
 * name, and evaluation, IL generation and expression type all come from the wrapped
 * PrimitiveNumericExpression.
 */
using System;
using System.Reflection.Emit;

namespace Belveren.Util.Expressions
{
    class NamedConstantExpression : IExpression
    {
        private PrimitiveNumericExpression primitive;
        String name;

        public NamedConstantExpression(String name, PrimitiveNumericExpression primitive)
        {
            this.name = name;
            this.primitive = primitive;
        }

        /// <summary>
        /// Prints the name rather than the value, so a printed expression keeps the symbol.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        #region IExpression Members

        public decimal Evaluate(IExpression[] runtimeVariables)
        {
            return ((IExpression)primitive).Evaluate(runtimeVariables);
        }

        public void GenerateIL(ILGenerator gen)
        {
            ((IExpression)primitive).GenerateIL(gen);
        }

        public ExpressionType ExpressionType { get { return ((IExpression)primitive).ExpressionType; } }

        #endregion

    }
}
