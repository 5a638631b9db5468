/*
 * Expressions that can report whether their value is null, or emit IL that tests for it.
 */
namespace Belveren.Util.Expressions
{
    using System.Reflection.Emit;
	
	public interface INullableExpression : IExpression
    {
		bool GetIsNull(IExpression[] runtimeVariables);
		void GenerateIsNullIL(ILGenerator gen);
	}
}
