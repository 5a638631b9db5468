/*
 * Binary expression node that multiplies two decimal operands. It can evaluate both sides
 * directly, or it can emit IL that pushes the left value, then the right value, and calls
 * decimal's op_Multiply on the two values left on the stack.
 */
using System;

namespace Belveren.Util.Expressions
{
    using System.Reflection.Emit;

    internal class MultiplicationExpression : AbstractBinaryOperation
	{
	  public static IExpression Create(IExpression lhs, IExpression rhs)
	  {
	    return new MultiplicationExpression(lhs, rhs);
	  }

		public MultiplicationExpression(IExpression lhs, IExpression rhs) : base(lhs, rhs) { }

		public override string Operator { get { return "*"; } }

	  public override decimal Evaluate(IExpression[] runtimeVariables)
		{
			return LeftHandSide.Evaluate(runtimeVariables) * RightHandSide.Evaluate(runtimeVariables);
		}
	  public override void GenerateIL(System.Reflection.Emit.ILGenerator gen)
    {
			LeftHandSide.GenerateIL(gen);
			RightHandSide.GenerateIL(gen);
			gen.Emit(OpCodes.Call, typeof(decimal).GetMethod(
				"op_Multiply", new Type[] { typeof(decimal), typeof(decimal) }));
    }
    }
}
