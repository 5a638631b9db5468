/*
 * Helper routines for expression trees: a lazy pre-order walk through binary operations and
 * function arguments, a typed filter over that walk used to collect variable names, rules for
 * combining and classifying expression types, and cleanup of text into an identifier-like name.
 * Any node that is neither a binary operation nor a function is a leaf of the walk.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Expressions
{
	public static class ExpressionUtils
	{
		public static Set<string> ReferencedVariables(IExpression expr)
		{
			Set<string> set = new Set<string>();
			foreach(RuntimeVariableExpression variable in WalkExpression<RuntimeVariableExpression>(expr))
			{
				set.Add(variable.Name);
			}

			return set;
		}

		/// <summary>
		/// Money in either operand wins, and every other pair yields Numeric, including Boolean
		/// with Numeric.
		/// </summary>
		public static ExpressionType TypeCombination(ExpressionType type1, ExpressionType type2)
		{
			if(type1 == ExpressionType.Money || type2 == ExpressionType.Money)
			{
				return ExpressionType.Money;
			}
			return ExpressionType.Numeric;
		}

		static IEnumerable<T> WalkExpression<T>(IExpression expr) where T : class, IExpression
		{
			foreach(IExpression innerExpr in WalkExpression(expr))
			{
				// The as cast drops nodes of other types, so callers see only matches, in walk
				// order.
				T typedInnerExpr = innerExpr as T;
				if(typedInnerExpr != null)
				{
					yield return typedInnerExpr;
				}
			}
		}

		public static bool IsDecimalBacked(ExpressionType exprType)
		{
			switch(exprType)
			{
				case ExpressionType.Money:
				case ExpressionType.Numeric:
				case ExpressionType.Boolean:
					return true;
			}
			return false;
		}

		static IEnumerable<IExpression> WalkExpression(IExpression expr)
		{
			// The node itself comes first, then the whole left subtree before the right, or each
			// argument in list order; nothing is visited until the caller iterates.
			yield return expr;
			if(expr is AbstractBinaryOperation)
			{
				AbstractBinaryOperation op = (AbstractBinaryOperation) expr;
				foreach(IExpression innerExpr in WalkExpression(op.LeftHandSide))
				{
					yield return innerExpr;
				}
				foreach(IExpression innerExpr in WalkExpression(op.RightHandSide))
				{
					yield return innerExpr;
				}
				yield break;
			}
			if(expr is AbstractFunctionExpression)
			{
				AbstractFunctionExpression func = (AbstractFunctionExpression) expr;
				foreach(IExpression arg in func.Arguments)
				{
					foreach(IExpression innerExpr in WalkExpression(arg))
					{
						yield return innerExpr;
					}
				}
				yield break;
			}
		}

		public static string CreateVariableName(string text)
		{
			// Adds an underscore when the first character is not a letter, then removes everything
			// except letters, digits and underscores: "9% rate" becomes "_9% rate" and then
			// "_9rate".
			text = System.Text.RegularExpressions.Regex.Replace(text, "^([^a-zA-Z])", 
				delegate(Match m) { return "_" + m.Groups[1]; });
			text = new Regex("[^a-zA-Z0-9_]").Replace(text, "", 10000);
			return text;
		}
	}
}
