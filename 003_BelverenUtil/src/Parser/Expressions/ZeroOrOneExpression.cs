using System;
using System.Collections.Generic;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.Expressions
{
    class ZeroOrOneExpression<TInput,TOutput> : Term<TInput,TOutput>
    {
        public ZeroOrOneExpression( Term<TInput,TOutput> multiplicand )
        {
            if ( multiplicand == null )
            {
                throw new ArgumentNullException( "multiplicand" );
            }
            this.multiplicand = multiplicand;
        }

        public override string Type 
        {
            get 
			{
				return "?";
			}
        }

        public override BinaryTreeNode<Term<TInput,TOutput>> Structure
        {
            get 
			{
				return new BinaryTreeNode<Term<TInput,TOutput>>( this, multiplicand.Structure, null );
			}
        }

        public override IList<TOutput> Execute( ILookaheadStream<TInput> stream )
        {
            // The term is tried on a clone first, so a failed attempt leaves the real stream
            // where it was; a missing match gives an empty list, so this term never fails.
            if ( multiplicand.Execute( stream.Clone() ) == null )
            {
                return new List<TOutput>();
            }
            return multiplicand.Execute( stream );
        }

        public override string ToString()
        {
            return "(" + multiplicand.ToString() + ")?";
        }

        private Term<TInput,TOutput> multiplicand;
    }
}
