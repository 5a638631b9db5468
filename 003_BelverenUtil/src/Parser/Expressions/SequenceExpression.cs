/*
 * Parser term that runs its first term and then its second on the same lookahead stream, joining
 * both outputs into one list. A null from either term means no match, and the whole sequence then
 * returns null. Nothing here rewinds the stream after the first term matched and the second
 * failed.
 */
using System;
using System.Collections.Generic;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.Expressions
{
    class SequenceExpression<TInput,TOutput> : Term<TInput, TOutput>
    {
        public SequenceExpression(Term<TInput,TOutput> first, Term<TInput,TOutput> second)
        {
            if (first == null) throw new ArgumentNullException("left");
            if (second == null) throw new ArgumentNullException("right");
            this.first = first;
            this.second = second;
        }

        public override string ToString()
        {
            return first.ToString() + " " + second.ToString();
        }
        public override string Type
        {
            get { return "-"; }
        }
        public override BinaryTreeNode<Term<TInput, TOutput>> Structure
        {
            get { return new BinaryTreeNode<Term<TInput,TOutput>>(this, first.Structure, second.Structure); }
        }

        public override IList<TOutput> Execute(ILookaheadStream<TInput> stream)
        {
            IList<TOutput> firstResult = first.Execute(stream);
            
            // An empty list counts as a match, not a failure; only null stops the sequence before
            // the second term runs.
            if (firstResult == null) return null;

            IList<TOutput> secondResult = second.Execute(stream);

            if (secondResult == null) return null;

            // The result is a new list, first term's output followed by the second's, so neither
            // term's own list is modified.
            List<TOutput> result = new List<TOutput>();
            result.AddRange(firstResult);
            result.AddRange(secondResult);
            return result;
        }

        private Term<TInput,TOutput> first;
        private Term<TInput,TOutput> second;
    }
}
