/*
 * Expressions that give a Date, by evaluation or by emitted IL.
 */
namespace Belveren.Util.Expressions
{
	using System.Reflection.Emit;
	
	public interface IDateExpression : IExpression
	{
		Date EvaluateDate(IExpression[] runtimeVariables);
		void GenerateDateIL(ILGenerator gen);
	}
}
