/*
 * String-valued expressions, evaluated directly or emitted as IL, plus a delegate with the same
 * string-evaluating shape.
 */
namespace Belveren.Util.Expressions
{
    using System.Reflection.Emit;
	
	public interface IStringExpression : IExpression
	{
		string EvaluateString(IExpression[] runtimeVariables);
		void GenerateStringIL(ILGenerator gen);
	}
	
	public delegate string StringExpressionMethod(IExpression[] runtimeValues);
}
