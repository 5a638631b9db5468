/*
 * Builds small grammars from tokenizers and checks parsing, position tracking and failure
 * reporting. `Sum` defines a number tokenizer whose Transform turns digits into an int, then joins
 * numbers with plus or newline separators. The tests attach Match, Transform and Validate handlers
 * to the grammar and inspect the single failure a bad input produces. Another grammar is built
 * with two overlapping alternatives to trigger an ambiguity failure, and one shows an optional
 * term.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Belveren.Util.Parser;
using Belveren.Util.Validation;
using Xunit;

namespace Belveren.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// A failure with no members of its own. The test identifies it only by its type.
        /// </summary>
        private class TooLarge : ValidationFailure
        {
        }

        private static Grammar Sum(out Tokenizer num)
        {
            // The number tokenizer is handed back through `num` so callers can reach it as well as
            // the grammar.
            num = new Tokenizer("num", +Lexer.Numeric);
            num.Transform += delegate(Token t)
            {
                StringBuilder digits = new StringBuilder();
                // Rebuilds the matched digits from the token's primitives and parses them. For
                // example, "45" is stored as the int 45 in Value, which the Match and Transform
                // handlers later read.
                foreach (LexerPrimitive p in t.Primitives) digits.Append(p.Character);
                t.Value = int.Parse(digits.ToString());
                return t;
            };
            Tokenizer plus = new Tokenizer("plus", Lexer.Literal('+'));
            Tokenizer newline = new Tokenizer("nl", Lexer.Literal('\n'));
            // As used here, - puts terms in sequence and | offers alternatives. The grammar
            // accepts a number followed by further numbers, each preceded by a plus or a newline,
            // as in "12+3+45" or "1+2\n30+4".
            return new Grammar("sum", num - ~((plus | newline) - num));
        }

        private static IValidationFailure SingleFailure(Grammar grammar, string text)
        {
            // Asserts that exactly one failure is reported and returns it.
            return Assert.Single(grammar.Parse(new StringReader(text)));
        }

        [Fact]
        public void ParsesMatchesTransformsAndValidates()
        {
            Tokenizer num;
            Grammar sum = Sum(out num);
            List<int> seen = new List<int>();
            string matched = null;
            // Match sees the completion after the transforms have run. That is why `matched` ends
            // up as "total", the type set by the first transform.
            sum.Match += delegate(Completion c)
            {
                seen.AddRange(c.Children.Where(x => x.Type == "num").Select(x => (int)x.Value));
                matched = c.Type;
            };
            // Each transform works on what the one before it returned.
            sum.Transform += delegate(Completion c) { return new Completion(c.Children, "total"); };
            sum.Transform += delegate(Completion c) { c.Value = c.Children.Where(x => x.Type == "num").Sum(x => (int)x.Value); return c; };
            // With 12+3+45 = 60 the check passes. With 99+2 = 101 it adds TooLarge, which becomes
            // the only failure.
            sum.Validate += delegate(Completion c, ValidationResult r) { if ((int)c.Value > 100) r.Add(new TooLarge()); };
            Assert.True(sum.Parse(new StringReader("12+3+45")).Succeeded);
            Assert.Equal(new[] { 12, 3, 45 }, seen);
            Assert.Equal("total", matched);
            Assert.IsType<TooLarge>(SingleFailure(sum, "99+2"));
        }

        [Fact]
        public void KeepsPositionsOnLaterLines()
        {
            Tokenizer num;
            Grammar sum = Sum(out num);
            ParseContext last = new ParseContext();
            sum.Match += delegate(Completion c) { last = c.Children[c.Children.Count - 1].Token.Context; };
            Assert.True(sum.Parse(new StringReader("1+2\n30+4")).Succeeded);
            Assert.Equal("Line:2 Char:4", last.ToString());
            IValidationFailure failure = SingleFailure(sum, "1+2\n30+4+");
            Assert.Equal("UnexpectedInputFailure", failure.GetType().Name);
            Assert.Equal("Unexpected input: Line:2 Char:5", failure.GetMessage(null).ToString());
        }

        /// <summary>
        /// Empty input and a lone "+" both fail at the very first position, as no rule can start
        /// there.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("+")]
        public void ReportsInputThatMatchesNothing(string text)
        {
            Tokenizer num;
            IValidationFailure failure = SingleFailure(Sum(out num), text);
            Assert.Equal("NoMatchFailure", failure.GetType().Name);
            Assert.Equal("No rules matched: Line:1 Char:1", failure.GetMessage(null).ToString());
        }

        [Fact]
        public void ReportsAnAmbiguousGrammar()
        {
            // For the input "1", both tokenizers match the same text, so the grammar cannot choose
            // one. The `2 suffix is .NET's name for a generic type with two type parameters.
            Tokenizer digits = new Tokenizer("digits", +Lexer.Numeric);
            Tokenizer digit = new Tokenizer("digit", Lexer.Numeric);
            Grammar grammar = new Grammar("either", digits | digit);
            IValidationFailure failure = SingleFailure(grammar, "1");
            Assert.Equal("AmbiguousGrammarFailure`2", failure.GetType().Name);
            Assert.StartsWith("Ambiguous input at Line:1 Char:1 ", failure.GetMessage(null).ToString());
        }

        [Fact]
        public void OptionalTermMatchesZeroOrOneTime()
        {
            Tokenizer sign = new Tokenizer("sign", Lexer.Literal('-'));
            Tokenizer num = new Tokenizer("num", +Lexer.Numeric);
            // With the sign optional, both "-12" and "12" parse, but a second sign does not fit.
            Grammar grammar = new Grammar("signed", !sign - num);
            Assert.True(grammar.Parse(new StringReader("-12")).Succeeded);
            Assert.True(grammar.Parse(new StringReader("12")).Succeeded);
            Assert.False(grammar.Parse(new StringReader("--12")).Succeeded);
        }
    }
}
