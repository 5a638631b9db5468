/*
 * A lexer term that matches one fixed character. Execute compares the stream's LL() value with
 * that character and returns a single LexerPrimitive on a match, or null otherwise.
 */
using System;
using System.Collections.Generic;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.LexerTerms
{
    class LiteralTerm : Term<char,LexerPrimitive>
    {
        public LiteralTerm( char c )
        {
            this.c = c;
        }

        public override string ToString()
        {
            return "\"" + c + "\"";
        }

        public override string Type
        {
            get
            {
                // The character becomes part of the type name, so 'a' gives "$literal_a".
                return "$literal_" + c;
            }
        }

        public override Belveren.Util.DataStructures.BinaryTreeNode<Term<char,LexerPrimitive>> Structure
        {
            get
            {
                return new BinaryTreeNode<Term<char,Parser.LexerPrimitive>>( this );
            }
        }

        public override IList<LexerPrimitive> Execute( ILookaheadStream<char> stream )
        {
            // The context is read before LL() is called, so the primitive records the context from
            // that point.
            ParseContext pc = stream.Context;
            if ( stream.LL() == c )
            {
                return new LexerPrimitive[] { new LexerPrimitive( c, this.Type, pc ) };
            }
            return null;
        }

        private char c;
    }
}
