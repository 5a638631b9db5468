namespace Belveren.Util.Expressions
{
	using System;
	using System.Reflection;
	using System.Reflection.Emit;

	/// <summary>
	///     This class is used to determine the difference between a numeric left-hand
	///     expression and a numeric right-hand expression.
	/// </summary>
	internal class SubtractionExpression : AbstractBinaryOperation
	{
		/// <summary>
		///		Creates a <see cref="SubtractionExpression"/> with the left-hand expression and
		///		the right-hand expression.
		/// </summary>
		/// <param name="lhs">
		///		Left expression.
		/// </param>
		/// <param name="rhs">
		///		Right expression.
		/// </param>
		/// <returns>
		///		A new <see cref="SubtractionExpression"/> object.
		/// </returns>
		public static IExpression Create(IExpression lhs, IExpression rhs)
		{
			// The base constructor validates the operands, so this throws ValidationException for
			// non-numeric input rather than returning null.
			return new SubtractionExpression(lhs, rhs);
		}

		/// <summary>
		///		Constructor to create <see cref="SubtractionExpression"/> objects
		///		using the left and right hand sides.
		/// </summary>
		/// <param name="lhs">
		///		The left hand side of the expression.
		/// </param>
		/// <param name="rhs">
		///		The right hand side of the expression.
		/// </param>
		public SubtractionExpression(IExpression lhs, IExpression rhs)
			: base(lhs, rhs)
		{
		}

		/// <summary>
		///		Gets the minus operator.
		/// </summary>
		public override string Operator
		{
			get
			{
				return "-";
			}
		}

		/// <summary>
		///		Evaluates LHS minus RHS. 
		/// </summary>
		/// <param name="runtimeVariables">
		///		The run-time variables as <see cref="IExpression"/> objects.
		/// </param>
		/// <returns>
		///		The result of the evaluation.
		/// </returns>
		public override decimal Evaluate(IExpression[] runtimeVariables)
		{
			// The left operand is evaluated first. Decimal subtraction throws OverflowException
			// rather than wrapping when the result is outside the decimal range.
			return LeftHandSide.Evaluate(runtimeVariables) - RightHandSide.Evaluate(runtimeVariables);
		}

		/// <summary>
		///		Outputs IL for the subtraction.
		/// </summary>
		/// <param name="gen">
		///		The generator to use as an input stream of IL within a dynamic method.
		/// </param>
		public override void GenerateIL(ILGenerator gen)
		{
			// Operands are pushed left then right, matching op_Subtraction's parameter order;
			// swapping them would compute rhs - lhs.
			LeftHandSide.GenerateIL(gen);
			RightHandSide.GenerateIL(gen);
			// Decimal has no IL arithmetic opcode, so the operator method is called on the two
			// decimals left on the stack.
			gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_Subtraction", new Type [] {typeof(decimal), typeof(decimal)}));
		}
	}
}
