/*
 * Defines two one-argument conversion functions, TextToNumber and NumberToText, and RegisterOn
 * registers them by name on a DefaultReferenceProvider. Each nested expression supports both
 * direct evaluation and IL generation, and both paths make the same Decimal calls, so they give
 * matching results. The file also declares a validation failure that records the text of an
 * overflowing numeric value.
 */
using System;
using System.Reflection.Emit;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions
{
    /// <summary>
    /// Stores the offending numeric text in its Tokens under the key "Value".
    /// </summary>
    public class ExpressionPrimitiveOverflowFailure : ValidationFailure
    {
        internal ExpressionPrimitiveOverflowFailure(String numeric)
        {
            Tokens["Value"] = numeric;
        }
    }

    public static class ConversionFunctions
    {
        /// <summary>
        /// Each function is registered with an arity of 1 and an argument-type restriction: string
        /// for TextToNumber and numeric for NumberToText.
        /// </summary>
        public static void RegisterOn(DefaultReferenceProvider functionProvider)
        {
            functionProvider.SetFunction("TextToNumber",
                DefaultFunction<TextToNumberExpression>
                .Instance("TextToNumber", 1, FunctionArgTypes.StringOnly));

            functionProvider.SetFunction("NumberToText",
                DefaultFunction<NumberToTextExpression>
                .Instance("NumberToText", 1, FunctionArgTypes.NumericOnly));
        }

        private class TextToNumberExpression : AbstractFunctionExpression
        {
            public TextToNumberExpression()
                : base("TextToNumber")
            {
            }

            public override ExpressionType ExpressionType
            {
                get
                {
                    return ExpressionType.Numeric;
                }
            }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                // The argument is cast to IStringExpression, so it must be a string expression.
                // Decimal.Parse uses the current culture and throws FormatException on text it
                // cannot read.
                String v = ((IStringExpression)(this.args[0])).EvaluateString(runtimeVariables);
                return Decimal.Parse(v);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                ((IStringExpression)this.args[0]).GenerateStringIL(gen);
                // The argument's string IL leaves a string on the stack, and Decimal.Parse(String)
                // consumes it and leaves the decimal result there.
                gen.Emit(OpCodes.Call, typeof(Decimal).GetMethod("Parse", new Type[] { typeof(String) }));
                return;
            }
        }

        private class NumberToTextExpression : AbstractFunctionExpression, IStringExpression
        {
            public NumberToTextExpression()
                : base("NumberToText")
            {
            }

            public override ExpressionType ExpressionType
            {
                get
                {
                    return ExpressionType.String;
                }
            }

            public String EvaluateString(IExpression[] runtimeVariables)
            { 
                // The "N" format adds group separators and the culture's default decimal places,
                // so 1234.5 becomes "1,234.50" under an en-US culture.
                return this.args[0].Evaluate(runtimeVariables).ToString("N");
            }

            public void GenerateStringIL(ILGenerator gen)
            {
                this.args[0].GenerateIL(gen);
                // Decimal.ToString is an instance method on a value type. The decimal on the stack
                // is therefore stored in a local, and the local's address is loaded to serve as
                // the this pointer.
                LocalBuilder valueLocal = gen.DeclareLocal(typeof(Decimal));
                gen.Emit(OpCodes.Stloc, valueLocal);
                gen.Emit(OpCodes.Ldloca, valueLocal);
                gen.Emit(OpCodes.Ldstr, "N");
                gen.Emit(OpCodes.Call, typeof(Decimal).GetMethod("ToString", new Type[] { typeof(String) }));
            }

            /// <summary>
            /// This node yields text, so the numeric paths throw. Callers must use EvaluateString
            /// or GenerateStringIL instead.
            /// </summary>
            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                throw new InvalidOperationException("Evaluate called on string expression");
            }

            public override void GenerateIL(ILGenerator gen)
            {
                throw new InvalidOperationException("GenerateIL called on string expression");
            }
        }
    }
}
