/*
 * The kinds of value an expression reports through its ExpressionType property.
 */
namespace Belveren.Util.Expressions
{
	using System;
	
	public enum ExpressionType
	{
		Numeric,
		Money,
		Boolean,
		String,
        Date
	}
}
