/*
 * An alternation term in the parser grammar. It runs both branches on clones of the stream, so the
 * trial runs leave the real stream unmoved. It then reruns the one branch that matched on the real
 * stream. When both branches match, it throws an ambiguous-grammar failure; when neither matches,
 * it returns null, which is the no-match result.
 */
namespace Belveren.Util.Parser.Expressions
{
	using System;
	using System.Collections.Generic;
	using Belveren.Util.DataStructures;
	using Belveren.Util.Parser.Validation;
	using Belveren.Util.Validation;
	
	internal class OrExpression<TInput, TOutput>: Term<TInput, TOutput>
	{
		private Term<TInput, TOutput> left;
		private Term<TInput, TOutput> right;
		
		public OrExpression(Term<TInput, TOutput> left, Term<TInput, TOutput> right)
		{
            if (left == null) throw new ArgumentNullException("left");
            if (right == null) throw new ArgumentNullException("right");

			this.left = left;
			this.right = right;
		}

     	public override string ToString()
		{
			return left.ToString() + " | " + right.ToString();
		}

		public override String Type
		{
			get
			{
				return "|";
			}
		}

		/// <summary>
		/// The node holds this term, with the left and right branch structures as its children.
		/// </summary>
		public override BinaryTreeNode<Term<TInput, TOutput>> Structure
		{
			get { return new BinaryTreeNode<Term<TInput, TOutput>>(this, left.Structure, right.Structure);}
		}
		
		public override IList<TOutput> Execute(ILookaheadStream<TInput> stream)
		{
			ILookaheadStream<TInput> leftTestLookahead = stream.Clone();
			ILookaheadStream<TInput> rightTestLookahead = stream.Clone();
			// A null result means the branch did not match; any non-null list, even an empty one,
			// counts as a match.
			IList<TOutput> testLeft = left.Execute(leftTestLookahead);
			IList<TOutput> testRight = right.Execute(rightTestLookahead);

			if (testLeft != null && testRight != null)
			{
				throw new ValidationException(new ValidationResult(new AmbiguousGrammarFailure<TInput, TOutput>(left, right, stream.Context)));
			}
			else if (testLeft != null)
			{
				// The matching branch is executed a second time, on the original stream, so that
				// the real stream advances past the input it matched.
				return left.Execute(stream);
			}
			else if (testRight != null)
			{
				return right.Execute(stream);
			}
			else
			{
				return null;
			}
		}
	}
}
