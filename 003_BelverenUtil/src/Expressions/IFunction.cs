/*
 * A function's argument count, plus a factory that builds its expression from argument
 * expressions.
 */
namespace Belveren.Util.Expressions
{
    using System.Collections.Generic;

	public interface IFunction
	{
		int NumberOfArguments {get;}
		IExpression CreateExpression(IList<IExpression> arguments);
	}
}
