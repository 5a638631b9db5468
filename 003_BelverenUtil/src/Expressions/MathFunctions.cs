/*
 * Adds numeric functions to an expression language and gives each one two ways to run that must
 * agree. RegisterOn binds each name to a DefaultFunction built over a private expression class,
 * with a fixed argument count. Each expression class reads its operands from args. Evaluate
 * computes the result directly, while GenerateIL emits IL that pushes the operands and calls a
 * static method. The modulo and rounding rules live in ExposedFunctions, which Evaluate calls
 * directly and GenerateIL reaches by reflection.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Belveren.Util.Expressions
{
    public static class MathFunctions
    {
        /// <summary>
        /// The number passed to Instance is the argument count. It has to cover every args index
        /// the matching class reads, for example 2 for Mod, which reads args[0] and args[1].
        /// </summary>
        public static void RegisterOn(DefaultReferenceProvider functionProvider)
        {
            functionProvider.SetFunction("Abs", DefaultFunction<AbsExpression>.Instance("Abs", 1));
            functionProvider.SetFunction("Mod", DefaultFunction<ModExpression>.Instance("Mod", 2));
            functionProvider.SetFunction("Max", DefaultFunction<MaxExpression>.Instance("Max", 2));
            functionProvider.SetFunction("Min", DefaultFunction<MinExpression>.Instance("Min", 2));
            functionProvider.SetFunction("Pow", DefaultFunction<PowExpression>.Instance("Pow", 2));
            functionProvider.SetFunction("Ceiling", DefaultFunction<CeilingExpression>.Instance("Ceiling", 1));
            functionProvider.SetFunction("Floor", DefaultFunction<FloorExpression>.Instance("Floor", 1));
            functionProvider.SetFunction("RoundAwayFromZero", DefaultFunction<RoundAwayFromZeroExpression>.Instance("RoundAwayFromZero", 1));
            functionProvider.SetFunction("RoundTowardsZero", DefaultFunction<RoundTowardsZeroExpression>.Instance("RoundTowardsZero", 1));
            functionProvider.SetFunction("RoundHalfAwayFromZero", DefaultFunction<RoundHalfAwayFromZeroExpression>.Instance("RoundHalfAwayFromZero", 1));
            functionProvider.SetFunction("RoundHalfTowardsZero", DefaultFunction<RoundHalfTowardsZeroExpression>.Instance("RoundHalfTowardsZero", 1));
            functionProvider.SetFunction("RoundHalfEven", DefaultFunction<RoundHalfEvenExpression>.Instance("RoundHalfEven", 1));
        }

        /// <summary>
        /// These methods are public so emitted IL can call them. GenerateIL finds them with
        /// GetMethod by name, so renaming one breaks IL generation while Evaluate keeps working.
        /// </summary>
        public static class ExposedFunctions
        {
            /// <summary>
            /// Decimal % keeps the sign of x, so adding y and taking % again moves the remainder to
            /// the sign of y. For x = -7, y = 3: -7 % 3 = -1, then -1 + 3 = 2, then 2 % 3 = 2. A y
            /// of zero throws DivideByZeroException.
            /// </summary>
            public static decimal Mod(decimal x, decimal y)
            {
                return (x % y + y) % y;
            }

            /// <summary>
            /// Moves to the next whole number away from zero: 2.3 becomes 3 and -2.3 becomes -3.
            /// Whole numbers stay as they are.
            /// </summary>
            public static decimal RoundAwayFromZero(decimal value)
            {
                if (value < 0)
                {
                    return Math.Floor(value);
                }
                return Math.Ceiling(value);
            }

            /// <summary>
            /// Drops the fraction: 2.7 becomes 2 and -2.7 becomes -2.
            /// </summary>
            public static decimal RoundTowardsZero(decimal value)
            {
                if (value < 0)
                {
                    return Math.Ceiling(value);
                }
                return Math.Floor(value);
            }

            /// <summary>
            /// The fraction is taken from the absolute value, so the sign does not affect the
            /// choice. An exact half goes toward zero, so 2.5 gives 2 and -2.5 gives -2, while 2.6
            /// gives 3.
            /// </summary>
            public static decimal RoundHalfTowardsZero(decimal value)
            {
                if (Math.Abs(value) % 1 <= .5m)
                {
                    return RoundTowardsZero(value);
                }
                return RoundAwayFromZero(value);
            }

            /// <summary>
            /// Uses the same test as RoundHalfTowardsZero but sends the tie the other way: 2.5
            /// gives 3, -2.5 gives -3 and 2.4 gives 2.
            /// </summary>
            public static decimal RoundHalfAwayFromZero(decimal value)
            {
                if (Math.Abs(value) % 1 >= .5m)
                {
                    return RoundAwayFromZero(value);
                }
                return RoundTowardsZero(value);
            }

            /// <summary>
            /// A tie goes to the even neighbour; any other value goes to the nearer whole number.
            /// </summary>
            public static decimal RoundHalfEven(decimal value)
            {
                // Exact halves are detected on the absolute value, so 2.5 and -2.5 both take this
                // branch.
                if (Math.Abs(value) % 1 == .5m)
                {
                    // Subtracting .5 gives the lower neighbour, which is kept if it is even;
                    // otherwise the upper neighbour is used. 2.5: 2 % 2 = 0, so 2. 3.5: 3 % 2 = 1,
                    // so 4. -2.5: -3 % 2 = -1, so -2.
                    if ((value-.5m)%2==0)
                    {
                        return value-.5m;
                    }
                    return value+.5m;
                }
                // In the cases that are not ties, fractions below one half move toward zero and
                // fractions above it move away from zero.
                if (Math.Abs(value) % 1 < .5m)
                {
                    return RoundTowardsZero(value);
                }
                return RoundAwayFromZero(value);
            }
        }

        /// <summary>
        /// Each private class below implements one function. Its constructor passes the function
        /// name to AbstractFunctionExpression, and it reads its operand expressions from args by
        /// index.
        /// </summary>
        private class AbsExpression : AbstractFunctionExpression
        {
            public AbsExpression() : base("Abs") { }

            /// <summary>
            /// Evaluate and GenerateIL both use the decimal overload of Math.Abs, so the
            /// interpreted and compiled results agree.
            /// </summary>
            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return Math.Abs(args[0].Evaluate(runtimeVariables));
            }

            /// <summary>
            /// Leaves exactly one decimal on the IL stack: the operand's value, replaced by its
            /// absolute value.
            /// </summary>
            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Abs", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                // Abs, Ceiling, Floor and the rounding functions keep the type of their single
                // argument.
                get { return args[0].ExpressionType; }
            }
        }

        private class ModExpression : AbstractFunctionExpression
        {
            public ModExpression() : base("Mod") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.Mod(args[0].Evaluate(runtimeVariables), args[1].Evaluate(runtimeVariables));
            }

            /// <summary>
            /// Pushes x first and then y, the order ExposedFunctions.Mod expects.
            /// </summary>
            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                args[1].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("Mod"));
            }

            public override ExpressionType ExpressionType
            {
                // Mod and Pow always report Numeric, whatever the argument types are.
                get { return ExpressionType.Numeric; }
            }
        }

        private class MaxExpression : AbstractFunctionExpression
        {
            public MaxExpression() : base("Max") { }

            /// <summary>
            /// Both arguments are evaluated left to right before the comparison, the same order in
            /// which the IL pushes them.
            /// </summary>
            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                decimal arg1 = args[0].Evaluate(runtimeVariables);
                decimal arg2 = args[1].Evaluate(runtimeVariables);

                return Math.Max(arg1, arg2);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                args[1].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Max", new Type[] { typeof(decimal), typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                // The result type is whatever ExpressionUtils.TypeCombination makes of the two
                // argument types.
                get { return ExpressionUtils.TypeCombination(args[0].ExpressionType, args[1].ExpressionType); }
            }
        }

        private class MinExpression : AbstractFunctionExpression
        {
            public MinExpression() : base("Min") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                decimal arg1 = args[0].Evaluate(runtimeVariables);
                decimal arg2 = args[1].Evaluate(runtimeVariables);

                return Math.Min(arg1, arg2);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                args[1].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Min", new Type[] { typeof(decimal), typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return ExpressionUtils.TypeCombination(args[0].ExpressionType, args[1].ExpressionType); }
            }
        }

        private class PowExpression : AbstractFunctionExpression
        {
            public PowExpression() : base("Pow") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                decimal arg1 = args[0].Evaluate(runtimeVariables);
                decimal arg2 = args[1].Evaluate(runtimeVariables);

                // The calculation goes through double, so the result has only double precision. A
                // result that is NaN, infinite or outside the decimal range makes the conversion
                // back throw OverflowException; for example, Pow(-1, 0.5) gives NaN.
                return (decimal)Math.Pow((double)arg1, (double)arg2);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                // decimal declares many op_Explicit overloads that share a parameter type and
                // differ only in return type, so GetMethod cannot pick one. The loop therefore
                // matches on both the return type and the parameter type.
                MethodInfo explicitDecimalToDouble = null;
                MethodInfo explicitDoubleToDecimal = null;
                foreach (var method in typeof(decimal).GetMethods(System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Static))
                {
                    if (method.Name == "op_Explicit")
                    {
                        if (method.ReturnType == typeof(double)
                            && method.GetParameters()[0].ParameterType == typeof(decimal))
                        {
                            explicitDecimalToDouble = method;
                        }
                        else if (method.ReturnType == typeof(decimal)
                            && method.GetParameters()[0].ParameterType == typeof(double))
                        {
                            explicitDoubleToDecimal = method;
                        }
                    }
                }

                // Stack order: the first operand converted to double, then the second operand
                // converted to double, then Math.Pow(double, double) consuming both, then the
                // double result converted back to decimal. This matches Evaluate.
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, explicitDecimalToDouble);
                args[1].GenerateIL(gen);
                gen.Emit(OpCodes.Call, explicitDecimalToDouble);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Pow", new Type[] { typeof(double), typeof(double) }));
                gen.Emit(OpCodes.Call, explicitDoubleToDecimal);
            }

            public override ExpressionType ExpressionType
            {
                get { return ExpressionType.Numeric; }
            }
        }
        private class CeilingExpression : AbstractFunctionExpression
        {
            public CeilingExpression() : base("Ceiling") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                decimal arg1 = args[0].Evaluate(runtimeVariables);
                // Math.Ceiling rounds toward positive infinity, so -2.3 gives -2; this is where it
                // differs from RoundAwayFromZero for negative values.
                return Math.Ceiling(arg1);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Ceiling", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class FloorExpression : AbstractFunctionExpression
        {
            public FloorExpression() : base("Floor") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                decimal arg1 = args[0].Evaluate(runtimeVariables);
                // Math.Floor rounds toward negative infinity, so -2.3 gives -3, unlike
                // RoundTowardsZero.
                return Math.Floor(arg1);
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(Math).GetMethod("Floor", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class RoundAwayFromZeroExpression : AbstractFunctionExpression
        {
            public RoundAwayFromZeroExpression() : base("RoundAwayFromZero") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.RoundAwayFromZero(args[0].Evaluate(runtimeVariables));
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                // The lookup gives an explicit decimal parameter list, so the call binds to the
                // one-argument ExposedFunctions method.
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RoundAwayFromZero", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class RoundTowardsZeroExpression : AbstractFunctionExpression
        {
            public RoundTowardsZeroExpression() : base("RoundTowardsZero") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.RoundTowardsZero(args[0].Evaluate(runtimeVariables));
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RoundTowardsZero", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class RoundHalfTowardsZeroExpression : AbstractFunctionExpression
        {
            public RoundHalfTowardsZeroExpression() : base("RoundHalfTowardsZero") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.RoundHalfTowardsZero(args[0].Evaluate(runtimeVariables));
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RoundHalfTowardsZero", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class RoundHalfAwayFromZeroExpression : AbstractFunctionExpression
        {
            public RoundHalfAwayFromZeroExpression() : base("RoundHalfAwayFromZero") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.RoundHalfAwayFromZero(args[0].Evaluate(runtimeVariables));
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RoundHalfAwayFromZero", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }

        private class RoundHalfEvenExpression : AbstractFunctionExpression
        {
            public RoundHalfEvenExpression() : base("RoundHalfEven") { }

            public override decimal Evaluate(IExpression[] runtimeVariables)
            {
                return ExposedFunctions.RoundHalfEven(args[0].Evaluate(runtimeVariables));
            }

            public override void GenerateIL(ILGenerator gen)
            {
                args[0].GenerateIL(gen);
                gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RoundHalfEven", new Type[] { typeof(decimal) }));
            }

            public override ExpressionType ExpressionType
            {
                get { return args[0].ExpressionType; }
            }
        }
    }
}
