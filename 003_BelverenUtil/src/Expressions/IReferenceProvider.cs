/*
 * Looks up either a value expression or a function by its token name.
 */
namespace Belveren.Util.Expressions
{
	public interface IReferenceProvider
	{
		IExpression GetValue(string tokenName);
		IFunction GetFunction(string tokenName);
	}
}
