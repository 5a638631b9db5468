/*
 * Lexer term that reads exactly one character and accepts it when the regular expression finds a
 * match in that one-character string. On a match it produces a single LexerPrimitive tagged with
 * this term's Type.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.LexerTerms
{
    class RegexTerm : Term<char, LexerPrimitive>
    {
        private readonly string pattern;
        private readonly Regex regex;

        public RegexTerm(string pattern)
        {
            this.pattern = pattern;
            this.regex = new Regex(pattern);
        }

        #region IGrammarTerm<char,IToken> Members

        public override String Type
        {
            // The type name is built from the pattern, so terms made from the same pattern share a
            // Type.
            get { return String.Concat("$Regex_", this.pattern); }
        }

        /// <value>A BinaryTree containing only the GrammarTerm that this TerminalTerm represents.</value>
        public override BinaryTreeNode<Term<char, LexerPrimitive>> Structure
        {
            get
            {
                return new BinaryTreeNode<Term<char, LexerPrimitive>>(this);
            }
        }


        public override IList<LexerPrimitive> Execute(ILookaheadStream<char> stream)
        {
            // At end of input nothing is read, and null signals no match.
            if (stream.IsEOF)
                return null;

            // remember where the character starts before consuming it
            ParseContext context = stream.Context;
            char c = stream.LL();

            string text = new string(c, 1);

            // The pattern is tested against the single character alone. The character stays
            // consumed from the stream even when the match fails.
            Match m = this.regex.Match(text);

            if (m.Success)
            {
                return new LexerPrimitive[] { new LexerPrimitive(c, Type, 
                    context) };
            }

            // otherwise, return null to show that nothing matched
            return null;
        }

        #endregion

        public override String ToString()
        {
            return this.pattern;
        }
    }
}
