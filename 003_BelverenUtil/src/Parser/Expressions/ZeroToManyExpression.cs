/*
 * A parser term that matches its inner term zero or more times and gathers every output in order.
 * Because a list is returned even when nothing matched, this term never fails. Structure gives a
 * tree node holding this term, with the inner term's structure as one child and null as the other.
 */
using System;
using System.Collections.Generic;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.Expressions
{
    class ZeroToManyExpression<TInput,TOutput> : Term<TInput,TOutput>
    {
        public ZeroToManyExpression( Term<TInput,TOutput> multiplicand )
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
				return "*";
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
            List<TOutput> retVal = new List<TOutput>();
            // The clone is made once, before the loop, and is used only for probing.
            ILookaheadStream<TInput> clone = stream.Clone();
            // Each pass first tries the inner term on the clone; only when that attempt returns
            // non-null does it run again on the real stream and append its outputs. A failed probe
            // ends the loop without using the real stream.
            while ( multiplicand.Execute( clone ) != null )
            {
                foreach ( TOutput p in multiplicand.Execute( stream ) )
                {
                    retVal.Add( p );
                }
            }
            return retVal;
        }

        public override string ToString()
        {
            return "(" + multiplicand.ToString() + ")*";
        }

        private Term<TInput,TOutput> multiplicand;
    }
}
