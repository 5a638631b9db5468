using System;
using System.Reflection.Emit;

namespace Belveren.Util.Expressions
{
    /// <summary>
    /// Represents a division expression (x/y).
    /// </summary>
    internal class DivisionExpression : AbstractBinaryOperation
    {
        /// <summary>
        /// Creates a division expression combining two other
        /// expressions.  This can be used to partially apply the constuctor of the division expression
        /// to allow for currying within reflection enabled programs.
        /// </summary>
        /// <param name="lhs">lhs</param>
        /// <param name="rhs">rhs</param>
        public static IExpression Create(IExpression lhs, IExpression rhs)
        {
            // As a static method it can be bound as a delegate where a constructor cannot.
            return new DivisionExpression(lhs, rhs);
        }

        public DivisionExpression(IExpression lhs, IExpression rhs)
            : base(lhs, rhs)
        {
        }

        public override String Operator
        {
            get
            {
                return "/";
            }
        }

        /// <summary>
        /// Decimal division throws DivideByZeroException when the right-hand side is zero.
        /// </summary>
        public override decimal Evaluate(IExpression[] runtimeVariables)
        {
            return this.LeftHandSide.Evaluate(runtimeVariables) / this.RightHandSide.Evaluate(runtimeVariables);
        }

        public override void GenerateIL(ILGenerator gen)
        {
            this.LeftHandSide.GenerateIL(gen);
            // The left operand must be pushed first, because op_Division takes its arguments in
            // stack order.
            this.RightHandSide.GenerateIL(gen);
            gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_Division",
            new Type[] { typeof(decimal), typeof(decimal) }));
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                // Money divided by money is a plain ratio, so 10 money / 2 money gives the numeric
                // value 5. Other combinations defer to the base rule.
                if (this.LeftHandSide.ExpressionType == Expressions.ExpressionType.Money &&
                    this.RightHandSide.ExpressionType == Expressions.ExpressionType.Money)
                    return Expressions.ExpressionType.Numeric;
                else
                    return base.ExpressionType;
            }
        }
    }
}
