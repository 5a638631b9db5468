/*
 * Numeric, Alpha and EOF return shared term instances, while Literal and Regex build a new term on
 * each call from the given character or pattern.
 */
using System.Reflection.Emit;
using Belveren.Util.Parser.LexerTerms;

namespace Belveren.Util.Parser {
    public static class Lexer {
        public static Term<char, LexerPrimitive> Numeric { get { return NumericTerm.Instance; } }
        public static Term<char, LexerPrimitive> Alpha { get { return AlphaTerm.Instance; } }
        public static Term<char, LexerPrimitive> Literal(char c) { return new LiteralTerm(c); }
        public static Term<char, LexerPrimitive> Regex(string pattern) { return new RegexTerm(pattern); }

        public static Term<char, LexerPrimitive> EOF {
            get { return EndOfFileTerm.Instance; }
        }
    }
}
