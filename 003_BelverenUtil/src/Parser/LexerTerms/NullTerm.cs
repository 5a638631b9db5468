/*
 * A lexer term that matches without reading input. It always returns one '\0' primitive of type
 * $null carrying the stream's context, and it never calls LL.
 */
namespace Belveren.Util.Parser.LexerTerms
{
    using System;
    using System.Collections.Generic;
    using Belveren.Util.DataStructures;
    
    internal class NullTerm: Term<char, LexerPrimitive>
    {
        /// <summary>
        /// The constructor is private, so this field and Instance give the only instance.
        /// </summary>
        public static NullTerm instance = new NullTerm();

        NullTerm()
        {
        }

        public static NullTerm Instance
        {
            get
            {
                return instance;
            }
        }
        
		public override String Type
		{
			get
			{
				return "$null";
			}
		}

		public override BinaryTreeNode<Term<char, LexerPrimitive>> Structure
		{
			get { return new BinaryTreeNode<Term<char, LexerPrimitive>>(this);}
		}
		
		public override IList<LexerPrimitive> Execute(ILookaheadStream<char> stream)
		{
			return new LexerPrimitive[] { new LexerPrimitive('\0', Type, stream.Context) };
		}
    }		
}
