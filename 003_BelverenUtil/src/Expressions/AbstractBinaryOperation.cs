namespace Belveren.Util.Expressions
{
	using System.Reflection.Emit;
	using Belveren.Util.Validation;

	/// <summary>
	///		**For Internal Use Only**:  Abstract binary operation expression syntax object
	/// </summary>
	abstract internal class AbstractBinaryOperation : IExpression, IBinaryOperation
	{
		/// <summary>
		/// Resolved by class name as its resource key; the Operator token fills the placeholder in
		/// the localized text.
		/// </summary>
		public class OperatorArgumentMustBeNumericValidationFailure : ValidationFailure
		{
			public OperatorArgumentMustBeNumericValidationFailure(string oper)
			{
				Tokens["Operator"] = oper;
			}
		}

		IExpression	lhs;
		IExpression	rhs;

		/// <summary>
		///		Interface to the operator to be performed in the binary operation.
		/// </summary>
		public abstract string Operator
		{
			get;
		}

		/// <summary>
		///		Implementation of the actual operation to be performed.
		/// </summary>
		/// <param name="runtimeVariables">
		///		Run-time variables to be passed in as <see cref="IExpression"/> objects.
		/// </param>
		/// <returns>
		///		The value of the expression as a decimal.
		/// </returns>
		public abstract decimal Evaluate(IExpression[] runtimeVariables);

		/// <summary>
		///		Outputs semantically valid IL code based upon the type of
		///		operation performed.
		/// </summary>
		/// <param name="gen">
		///		The stream in which to send the IL to.
		/// </param>
		public abstract void GenerateIL(ILGenerator gen);

		/// <summary>
		///		Creates a binary operation based upon the left and right
		///		<see cref="IExpression"/> objects.
		/// </summary>
		/// <param name="lhs">
		///		The left operand -- to be evaluated first.
		/// </param>
		/// <param name="rhs">
		///		The right operand -- to be evaluated second.
		/// </param>
		public AbstractBinaryOperation(IExpression lhs, IExpression rhs)
		{
			this.lhs = lhs;
			this.rhs = rhs;
			// Called from the base constructor, so an override runs before the derived constructor
			// body and must use only lhs, rhs and Operator.
			ValidateOperationArgs();
		}

		/// <summary>
		///		Overridable method to validate the syntax of the expressions to be
		///		evaluated.
		/// </summary>
		protected virtual void ValidateOperationArgs()
		{
			// Both operands must be decimal-backed; any other type is rejected when the node is
			// built rather than at evaluation.
			if (!ExpressionUtils.IsDecimalBacked(lhs.ExpressionType) ||
				!ExpressionUtils.IsDecimalBacked(rhs.ExpressionType))
			{
				throw new ValidationException(new ValidationResult(new
					OperatorArgumentMustBeNumericValidationFailure(Operator)));
			}
		}

		/// <summary>
		///		Gets the type of expression that will result from the evaluation of this
		///		binary operation.
		/// </summary>
		public virtual ExpressionType ExpressionType
		{
			get
			{
				// The result type is derived from both operand types.
				return ExpressionUtils.TypeCombination(LeftHandSide.ExpressionType, RightHandSide.ExpressionType);
			}
		}

		/// <summary>
		///		Outputs a string representation of the operator contained in this expression.
		/// </summary>
		public override string ToString()
		{
			string lhsString = lhs.ToString();
			// Nested binary operands are always parenthesized, so printed text keeps the tree's
			// grouping whatever the precedence. For example: (a - b) - c.
			if (lhs is IBinaryOperation)
			{
				lhsString = "(" + lhsString + ")";
			}

			string rhsString = rhs.ToString();
			if (rhs is IBinaryOperation)
			{
				rhsString = "(" + rhsString + ")";
			}

			return lhsString + " " + Operator + " " + rhsString;
		}

		/// <summary>
		///		Gets the left-hand operator.
		/// </summary>
		public IExpression LeftHandSide
		{
			get
			{
				return lhs;
			}
		}

		/// <summary>
		///		Gets the right-hand operator.
		/// </summary>
		public IExpression RightHandSide
		{
			get
			{
				return rhs;
			}
		}
	}
}
