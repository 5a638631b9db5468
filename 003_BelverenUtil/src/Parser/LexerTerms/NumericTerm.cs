/*
 * Lexer term that matches one digit character. It reads the next character from the stream and, if
 * Char.IsDigit accepts it, returns a single LexerPrimitive tagged "$numeric" with the context
 * taken before the read; otherwise it returns null. One shared instance is exposed because the
 * term keeps no state.
 */
using System;
using System.Collections.Generic;

namespace Belveren.Util.Parser.LexerTerms
{
    class NumericTerm : Term<char, LexerPrimitive>
    {
        private NumericTerm() { }

        public static NumericTerm Instance
        {
            get
            {
                return instance;
            }
        }

        public override string ToString()
        {
            return "[0-9]";
        }

        public override string Type
        {
            get { return "$numeric"; }
        }

        public override Belveren.Util.DataStructures.BinaryTreeNode<Term<char, LexerPrimitive>> Structure
        {
            get { return new Belveren.Util.DataStructures.BinaryTreeNode<Term<char, LexerPrimitive>>(this); }
        }

        public override IList<LexerPrimitive> Execute(ILookaheadStream<char> stream)
        {
            ParseContext context = stream.Context;
            char next = stream.LL();
            // Char.IsDigit accepts any Unicode decimal digit, so the match is wider than the ASCII
            // range that ToString shows.
            if (Char.IsDigit(next))
            {
                return new LexerPrimitive[] { new LexerPrimitive(next, Type, context) };
            }

            return null;
        }

        static private readonly NumericTerm instance = new NumericTerm();
    }
}
