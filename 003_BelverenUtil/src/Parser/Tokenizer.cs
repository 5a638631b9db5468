/*
 * Links the two parser stages. A Tokenizer wraps a character-level lexer term in a private
 * TokenizerLexer, which turns each successful lexer match into one Token named after the
 * tokenizer. At the token level, the Tokenizer matches a token only when the token's Type equals
 * that same name. A matched token passes through the Transform handlers in order before it becomes
 * a Completion. Without an explicit name, a generated "unnamed" name is used, and
 * TokenizerLexer.ToString then shows the lexer's pattern instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ParserBinaryTreeNode = Belveren.Util.DataStructures.BinaryTreeNode<Belveren.Util.Parser.Term<char, Belveren.Util.Parser.Token>>;
using ConsumerBinaryTreeNode = Belveren.Util.DataStructures.BinaryTreeNode<Belveren.Util.Parser.Term<Belveren.Util.Parser.Token, Belveren.Util.Parser.Completion>>;
using ExecutorBinaryTreeNode = Belveren.Util.DataStructures.BinaryTreeNode<Belveren.Util.Parser.Term<char, Belveren.Util.Parser.Token>>;

namespace Belveren.Util.Parser
{
    using System.Runtime.CompilerServices;

    public class Tokenizer : Term<Token, Completion>
    {
        public Tokenizer(Term<char, LexerPrimitive> lexer)
            : this(Util.GenerateRandomName(), lexer)
        {
        }

        /// <summary>
        /// Adding and removing a handler lock this instance, so concurrent subscriptions cannot
        /// overwrite each other's combined delegate.
        /// </summary>
        public event TokenTransformHandler Transform
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { transformHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { transformHandler -= value; }
        }

        /// <summary>
        /// Starts with an identity handler, so transformHandler is never null and its invocation
        /// list is never empty, even after every added handler is removed.
        /// </summary>
        private TokenTransformHandler transformHandler =
            delegate(Token input) { return input; };

        public Tokenizer(string name, Term<char, LexerPrimitive> lexer)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (lexer == null) throw new ArgumentNullException("lexer");
            this.name = name;
            // The lexer stage gets the same name, which is how tokens it produces later match this
            // tokenizer's Type.
            this.lexer = new TokenizerLexer(name, lexer);
        }

        public override string ToString()
        {
            return lexer.ToString();
        }
        public override string Type
        {
            get { return name; }
        }

        internal Term<char, Token> Lexer
        {
            get { return lexer; }
        }

        /// <summary>
        /// Lets a lexer term be used wherever a Tokenizer is expected. Each conversion builds a new
        /// Tokenizer with a fresh generated name, so converting the same lexer twice gives two
        /// tokenizers that match different token types.
        /// </summary>
        public static implicit operator Tokenizer(Term<char, LexerPrimitive> lexer)
        {
            return new Tokenizer(lexer);
        }

        public override IList<Completion> Execute(ILookaheadStream<Token> stream)
        {
            Token first = stream.LL();
            // A null at the head of the stream, or a token of another type, is no match and
            // returns null.
            if (first != null && first.Type == Type)
            {
                // Each handler transforms the result of the one before it; null means the token
                // is accepted but yields no completion, and is passed on no further.
                foreach (TokenTransformHandler transform in transformHandler.GetInvocationList())
                    if (first != null) first = transform(first);
                // An empty array keeps this a match for enclosing terms, which treat only null as
                // failure.
                if (first == null) return new Completion[] { };
                else return new Completion[] { new Completion(first, Type) };
            }

            return null;
        }

        private string name;
        private TokenizerLexer lexer;
        public override ConsumerBinaryTreeNode Structure
        {
            get { return new ConsumerBinaryTreeNode(this); }
        }
        private class TokenizerLexer : Term<char, Token>
        {
            public TokenizerLexer(string name, Term<char, LexerPrimitive> lexer)
            {
                this.name = name;
                this.lexer = lexer;
            }

            public override IList<Token> Execute(ILookaheadStream<char> stream)
            {
                // The context is taken before the lexer runs, so the token records where its text
                // began.
                ParseContext context = stream.Context;
                IList<LexerPrimitive> output = lexer.Execute(stream);

                if (output != null)
                    return new Token[] { new Token(output, name, context) };
                else return null;
            }

            public override string Type
            {
                get { return name; }
            }

            public override string ToString()
            {
                // Generated names carry no meaning to a reader, so the lexer's own description is
                // shown in their place.
                if (name.StartsWith("unnamed")) return lexer.ToString();
                return name;
            }
            public override ExecutorBinaryTreeNode Structure
            {
                get { return new ExecutorBinaryTreeNode(this); }
            }

            private string name;
            private Term<char, LexerPrimitive> lexer;
        }

    }
}
