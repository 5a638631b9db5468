/*
 * Argument restrictions a function can declare, such as NullableOnly for IsNull.
 */
namespace Belveren.Util.Expressions
{
	using System;

	enum FunctionArgTypes
	{
		NumericOnly,
		StringOnly,
		NullableOnly,
		DateOnly
	}
}
