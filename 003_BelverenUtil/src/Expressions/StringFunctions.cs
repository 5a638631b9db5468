/*
 * Registers four one-argument string functions on a provider, each backed by a private expression
 * class with an interpreted path and an IL-emitting path. Len is numeric and yields its argument's
 * length as a decimal. Upper, Lower and Trim share StringMethodExpression, which looks up a
 * parameterless String method once. It uses that MethodInfo both for reflection calls when
 * interpreting and as the call target in emitted IL, so both paths run the same method. Every
 * class reads its argument as args[0] cast to IStringExpression.
 */
using System;
using System.Reflection.Emit;

namespace Belveren.Util.Expressions
{
    public static class StringFunctions
    {
        /// <summary>
        /// Each function takes exactly one string argument. Len gives a number, and Upper,
        /// Lower and Trim give strings.
        /// </summary>
        public static void RegisterOn(DefaultReferenceProvider functionProvider)
        {
            functionProvider.SetFunction("Len",
                DefaultFunction<LenExpression>
                .Instance("Len", 1, FunctionArgTypes.StringOnly));

            functionProvider.SetFunction("Upper",
                DefaultFunction<UpperExpression>
                .Instance("Upper", 1, FunctionArgTypes.StringOnly));

            functionProvider.SetFunction("Lower",
                DefaultFunction<LowerExpression>
                .Instance("Lower", 1, FunctionArgTypes.StringOnly));

            functionProvider.SetFunction("Trim",
                DefaultFunction<TrimExpression>
                .Instance("Trim", 1, FunctionArgTypes.StringOnly));
        }

        /// <summary>
        /// Len yields a number, so it derives from AbstractFunctionExpression directly and not from
        /// the string-typed base below.
        /// </summary>
        private class LenExpression : AbstractFunctionExpression
        {
            public LenExpression()
                : base("Len")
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
                // For an argument evaluating to " ab ", the result is 4, because the int length
                // converts implicitly to decimal.
                return ((IStringExpression)this.args[0]).EvaluateString(runtimeVariables).Length;
            }

            /// <summary>
            /// The emitted code leaves one decimal on the stack: the argument's IL pushes a string,
            /// the Length getter turns it into an int, and the constructor consumes that int.
            /// </summary>
            public override void GenerateIL(ILGenerator gen)
            {
                ((IStringExpression)this.args[0]).GenerateStringIL(gen);
                // Mirrors Evaluate: the string's length, widened from int to decimal.
                gen.Emit(OpCodes.Callvirt, typeof(String).GetProperty("Length").GetGetMethod());
                gen.Emit(OpCodes.Newobj, typeof(Decimal).GetConstructor(new Type[] { typeof(int) }));
            }
        }

        /// <summary>
        /// A string function that calls one parameterless instance method of String on its
        /// argument.
        /// </summary>
        private abstract class StringMethodExpression : AbstractFunctionExpression, IStringExpression
        {
            private System.Reflection.MethodInfo method;

            protected StringMethodExpression(string func, string methodName)
                : base(func)
            {
                // Type.EmptyTypes picks the overload with no parameters, so Trim resolves to
                // Trim() and not Trim(char[]); ToUpper() and ToLower() follow the current culture.
                this.method = typeof(String).GetMethod(methodName, Type.EmptyTypes);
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
                String v = ((IStringExpression)this.args[0]).EvaluateString(runtimeVariables);
                // The argument's string is the instance the method runs on; the argument list is
                // null because the method takes none.
                return (String)method.Invoke(v, null);
            }

            public void GenerateStringIL(ILGenerator gen)
            {
                ((IStringExpression)this.args[0]).GenerateStringIL(gen);
                // Callvirt consumes the string left by the argument's IL and leaves the method's
                // string result in its place.
                gen.Emit(OpCodes.Callvirt, method);
            }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                // A String-typed expression answers only through EvaluateString and
                // GenerateStringIL; the numeric entry points throw.
                throw new InvalidOperationException("Evaluate called on string expression");
            }

            public override void GenerateIL(ILGenerator gen)
            {
                throw new InvalidOperationException("GenerateIL called on string expression");
            }
        }

        private class UpperExpression : StringMethodExpression
        {
            public UpperExpression()
                : base("Upper", "ToUpper")
            {
            }
        }

        private class LowerExpression : StringMethodExpression
        {
            public LowerExpression()
                : base("Lower", "ToLower")
            {
            }
        }

        private class TrimExpression : StringMethodExpression
        {
            public TrimExpression()
                : base("Trim", "Trim")
            {
            }
        }
    }
}
