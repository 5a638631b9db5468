/*
 * Expressions that give a bool directly, by evaluation or by emitted IL.
 */
namespace Belveren.Util.Expressions
{
	using System.Reflection.Emit;
	
	public interface IBooleanExpression : IExpression
	{
		bool EvaluateBool(IExpression[] runtimeVariables);
		void GenerateBoolIL(ILGenerator gen);
	}
}
