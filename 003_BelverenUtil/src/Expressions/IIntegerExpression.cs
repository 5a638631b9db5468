/*
 * Expressions that can report whether their value is an integer and can emit integer IL.
 */
namespace Belveren.Util.Expressions
{
    using System.Reflection.Emit;

	public interface IIntegerExpression : IExpression
	{
		bool IsValueInteger{get;}
		void GenerateIntIL(ILGenerator gen);
	}
}
