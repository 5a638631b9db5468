/*
 * The core expression contract: report a type, evaluate to a decimal against runtime variables, or
 * emit equivalent IL; the delegates have the same evaluating shape for decimal and Date.
 */
namespace Belveren.Util.Expressions
{
	using System.Reflection.Emit;
	
	public interface IExpression
	{
		ExpressionType ExpressionType {get;}
		decimal Evaluate(IExpression[] runtimeVariables);
		void GenerateIL(ILGenerator gen);
	}
	
	public delegate decimal ExpressionMethod(IExpression[] runtimeValues);
	public delegate Date DateExpressionMethod(IExpression[] runtimeValues);
}
