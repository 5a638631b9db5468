/*
 * Holds a string literal inside an expression tree. It returns its value when evaluated, or emits
 * it with Ldstr. The decimal Evaluate and GenerateIL entry points throw, so callers must use the
 * string interface.
 */
namespace Belveren.Util.Expressions
{
	using System;
	using System.Reflection.Emit;

	public class PrimitiveStringExpression : IStringExpression
	{
		private string value;

		public PrimitiveStringExpression(string value)
		{
			this.value = value;
		}
		
		#region IExpression Members

		ExpressionType IExpression.ExpressionType
		{
			get { return ExpressionType.String; }
		}

		decimal IExpression.Evaluate(IExpression[] runtimeVariables)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		void IExpression.GenerateIL(ILGenerator gen)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		#endregion

		#region IStringExpression Members

		string IStringExpression.EvaluateString(IExpression[] runtimeVariables)
		{
			return value;
		}

		void IStringExpression.GenerateStringIL(ILGenerator gen)
		{
			gen.Emit(OpCodes.Ldstr, value);
		}

		#endregion
		
		public override string ToString()
		{
			// Wraps the value in quotes, escaping backslashes before quotes so the added escapes
			// are not doubled; for example, a"b becomes "a\"b".
			return "\"" + this.value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}
