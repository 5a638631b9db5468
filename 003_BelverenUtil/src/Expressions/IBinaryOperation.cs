/*
 * Exposes the left and right operand expressions of a two-sided operation.
 */
namespace Belveren.Util.Expressions
{
    interface IBinaryOperation
    {
        IExpression LeftHandSide {get;}
        IExpression RightHandSide {get;}
    }
}
