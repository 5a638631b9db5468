namespace Belveren.Util.Parser
{
    using System;
    using System.Collections.Generic;
    using Belveren.Util.DataStructures;
    using Belveren.Util.Parser.Expressions;

    /// <summary>
    ///		The base for every unit of parsing in the parser framework.
    /// </summary>
    /// <typeparam name="TInput">
    ///		The types of inputs fed into the term.
    /// </typeparam>
    /// <typeparam name="TOutput">
    ///		The types of outputs produced in a parse.
    /// </typeparam>
	public abstract class Term<TInput, TOutput>
	{
        /// <summary>
        ///		The human readable type of the term.
        /// </summary>
		abstract public string Type { get; }

        /// <summary>
        ///		Executes the term by using an input stream this permits a set of outputs one of which
        ///		must be chosen for IL compilation.
        /// </summary>
        /// <param name="stream">
        ///		The current input stream.
        /// </param>
        /// <returns>
        ///		An a set of possible outputs.
        /// </returns>
        abstract public IList<TOutput> Execute(ILookaheadStream<TInput> stream);

        /// <summary>
        ///		Gets the structure of this term as a binary tree.  Child nodes are used for added and
        ///		sequance terms, while the left node is used for one-to-many, zero-to-many, zero-or-one,
        ///		and just plain terms.
        /// </summary>
        abstract public BinaryTreeNode<Term<TInput, TOutput>> Structure { get; }

        /// <summary>
        ///		Adds a <see cref="SequenceExpression{TInput, TOutput}"/> between the
        ///		left and right expressions. This is usually accomminadted by leaving out the
        ///		+ symbol.  For example: "a" - "b" is (a sequence b).
        /// </summary>
        public static Term<TInput, TOutput> operator -(Term<TInput, TOutput> lhs, Term<TInput, TOutput> rhs)
        {
            // Operator precedence follows C#, not grammar convention: binary minus binds tighter
            // than |, so a - b | c groups as (a - b) | c.
            return new SequenceExpression<TInput, TOutput>(lhs, rhs);
        }

        /// <summary>
        ///		Adds a <see cref="OrExpression{TInput, TOutput}"/> between the left and
        ///		right expressions. For example: "a" | "b" is (a or b).
        /// </summary>
        public static Term<TInput, TOutput> operator |(Term<TInput, TOutput> lhs, Term<TInput, TOutput> rhs)
        {
            // An OrExpression keeps both operands; whether it returns one or all alternatives is
            // decided by its own Execute.
            return new OrExpression<TInput,TOutput>(lhs, rhs);
        }
        
        /// <summary>
        ///		Adds a <see cref="ZeroToManyExpression{TInput, TOutput}"/> operator to
        ///		left expression. For example: ~"a" - means zero-to-many a's.
        /// </summary>
        public static Term<TInput, TOutput> operator ~(Term<TInput, TOutput> lhs)
        {
            // C# has no postfix star, so unary ~ stands in for zero-to-many; it must prefix the
            // term it applies to.
            return new ZeroToManyExpression<TInput, TOutput>(lhs);
        }

        /// <summary>
        ///		Adds a <see cref="OneToManyExpression{TInput, TOutput}"/> operator to
        ///		the right expression. For example: +"a" means one-to-many a's.
        /// </summary>
        public static Term<TInput, TOutput> operator +(Term<TInput, TOutput> lhs)
        {
            // Unary plus is used for one-to-many; an empty match of the operand cannot satisfy it,
            // unlike ~.
            return new OneToManyExpression<TInput,TOutput>(lhs);
        }

        /// <summary>
        ///		Adds a <see cref="ZeroOrOneExpression{TInput, TOutput}"/> operator to
        ///		the right expression. For example !"a" means zero-or-one a's.
        /// </summary>
        public static Term<TInput, TOutput> operator !(Term<TInput, TOutput> lhs)
        {
            // Unary ! is used for zero-or-one, so !a reads as optional a rather than as a
            // negation.
            return new ZeroOrOneExpression<TInput, TOutput>(lhs);
        }
	}
}
