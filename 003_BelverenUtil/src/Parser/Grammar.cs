/*
 * Ties a named grammar rule to a term and drives the parsing of a whole text through it. Parse
 * gathers every tokenizer reachable in the term's structure tree and merges them into one
 * TokenParser that splits characters into tokens. It then runs Execute over the resulting token
 * stream. Execute runs the wrapped term and wraps its output in one Completion named after the
 * grammar. It passes that Completion through the Transform handlers, then raises Match and
 * Validate when the stream reports IsOriginal. Validation failures travel as ValidationException,
 * and Parse turns them back into a ValidationResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Belveren.Util.Parser.Validation;
using Belveren.Util.Validation;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser
{
    /// <summary>
    /// A collection of related tokens, a root token, and several transformer terms.
    /// </summary>
    public class Grammar : Term<Token, Completion>
    {
        private Term<Token, Completion> term;
        private string name;
        /// <summary>
        /// Each handler field starts with a do-nothing delegate, so it is never null and can be
        /// invoked without a check. The first transform in the chain returns its input unchanged.
        /// </summary>
        private RuleTransformHandler transformEvent = delegate(Completion input) { return input; };
        private RuleCompletionHandler matchEvent = delegate(Completion input) { return; };
        private RuleValidationHandler validateEvent = delegate(Completion data, ValidationResult result) { return; };

        public Grammar(string name, Term<Token, Completion> term)
        {
            if (term == null)
                throw new ArgumentNullException("term");
            this.term = term;
            // A null or empty name is replaced by the result of Util.GenerateRandomName, and Type
            // returns that value.
            if (String.IsNullOrEmpty(name))
                this.name = Util.GenerateRandomName();
            else
                this.name = name;
        }

        /// <summary>
        /// Transforms a completion to another completion.
        /// </summary>
        public event RuleTransformHandler Transform
        {
            // Synchronized locks this instance, so concurrent subscribers cannot lose each other's
            // handlers while a delegate is being combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { transformEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { transformEvent -= value; }
        }
        /// <summary>
        /// Called when the completion is fully completed, including all children.
        /// </summary>
        public event RuleCompletionHandler Match
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { matchEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { matchEvent -= value; }
        }
        /// <summary>
        /// Called to check a completion that has transformed already.
        /// </summary>
        public event RuleValidationHandler Validate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { validateEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { validateEvent -= value; }
        }

        /// <summary>
        /// Attempts to parse a data stream using this grammar specification.
        /// </summary>
        /// <param name="input">Data stream.</param>
        /// <returns>Validation result holding any failures found while parsing.</returns>
        public ValidationResult Parse(TextReader input)
        {
            IEnumerable<Tokenizer> tokenizers = CollectTokenizers(term);

            // The whole reader is read into memory before any tokenizing starts.
            ILookaheadStream<char> charStream = new CharacterStream(input.ReadToEnd());
            ILookaheadStream<Token> stream = new GenericStream<char, Token>(charStream, BuildTokenizer(tokenizers));

            ValidationResult validationResult = new ValidationResult();
            ParseContext start = stream.Context;
            try
            {
                // Input that matches nothing is reported as no match where that input begins, and
                // a match that stops before the end of the input as unexpected input.
                if (Execute(stream) == null)
                    validationResult.Add(new NoMatchFailure(start));
                else if (!stream.IsEOF)
                    validationResult.Add(new UnexpectedInputFailure(stream.Context));
            }
            catch (ValidationException e)
            {
                // Failures thrown from Execute, including an ambiguous token match, end up here,
                // so Parse reports them in its result instead of throwing.
                validationResult.Add(e.ValidationResult);
            }

            return validationResult;
        }

        public override IList<Completion> Execute(ILookaheadStream<Token> stream)
        {
            ValidationResult validationResult = new ValidationResult();
            // A null result means the term did not match, and no handlers run in that case.
            IList<Completion> result = term.Execute(stream);
            if (result == null)
                return null;
            // The term's whole result list becomes one Completion typed with this grammar's name,
            // so each grammar match gives a single node.
            Completion completion = new Completion(result, Type);
            // Each handler transforms the result of the one before it.
            foreach (RuleTransformHandler transform in transformEvent.GetInvocationList())
                completion = transform(completion);
            // Match and Validate run only when stream.IsOriginal is true, while the transforms run
            // either way.
            if (stream.IsOriginal)
            {
                matchEvent(completion);
                validateEvent(completion, validationResult);
            }
            // Validate handlers record failures in validationResult. Any failure ends this match
            // with an exception instead of returning the completion.
            if (validationResult.Failed)
                throw new ValidationException(validationResult);
            return new Completion[] { completion };
        }

        /// <summary>
        /// Walks the structure tree left first, then right, and stops at each Tokenizer node
        /// without looking below it. Every other node recurses into the terms of its children.
        /// </summary>
        private IEnumerable<Tokenizer> CollectTokenizers(Term<Token, Completion> @base)
        {
            BinaryTreeNode<Term<Token, Completion>> node = @base.Structure;
            if (node.Value is Tokenizer)
            {
                yield return (Tokenizer)node.Value;
            }
            else
            {
                if (node.Left != null)
                    foreach (var tokenizer in CollectTokenizers(node.Left.Value))
                        yield return tokenizer;
                if (node.Right != null)
                    foreach (var tokenizer in CollectTokenizers(node.Right.Value))
                        yield return tokenizer;
            }
        }

        private Term<char, Token> BuildTokenizer(IEnumerable<Tokenizer> tokenizers)
        {
            // The dictionary is keyed by Type, so tokenizers met more than once in the tree, or
            // sharing a Type, collapse to the last one seen.
            Dictionary<String, Tokenizer> tokenDictionary = new Dictionary<String, Tokenizer>();
            foreach (Tokenizer tokenizer in tokenizers)
                tokenDictionary[tokenizer.Type] = tokenizer;
            return new TokenParser(new List<Tokenizer>(tokenDictionary.Values));
        }

        public override string ToString()
        {
            return "(" + name.ToString() + "::= " + term.ToString() + ")";
        }

        public override String Type
        {
            get { return name; }
        }

        public override BinaryTreeNode<Term<Token, Completion>> Structure
        {
            // A grammar appears as a node whose left child is its term's tree, so a tree walk that
            // reaches a nested grammar continues into that grammar's term.
            get { return new BinaryTreeNode<Term<Token, Completion>>(this, term.Structure, null); }
        }

        private class TokenParser : Term<char, Token>
        {
            private IList<Tokenizer> tokenizers;

            public TokenParser(IList<Tokenizer> tokenizers)
            {
                this.tokenizers = tokenizers;
            }

            public override String Type
            {
                get { return "$tokenparser"; }
            }

            /// <summary>
            /// Each tokenizer is tried on a clone of the input, so every attempt, whether it
            /// matches or not, leaves the input where it was.
            /// </summary>
            public override IList<Token> Execute(ILookaheadStream<char> input)
            {
                IList<Token> result = null;
                Tokenizer originalTokenizer = null;
                Tokenizer tokenizer;
                ILookaheadStream<char> stream;
                IList<Token> subResult;
                // The loop keeps going after a match, so a second tokenizer that accepts the same
                // position is reported as an ambiguity instead of being hidden.
                for (int i = 0; i < tokenizers.Count; i++)
                {
                    stream = input.Clone();
                    tokenizer = tokenizers[i];
                    subResult = tokenizer.Lexer.Execute(stream);
                    if (subResult != null)
                    {
                        if (result != null)
                        {
                            //ambiguity detected
                            ValidationResult validationResult = new ValidationResult(new AmbiguousGrammarFailure<char, Token>(tokenizer.Lexer, originalTokenizer.Lexer, input.Context));
                            throw new ValidationException(validationResult);
                        }
                        result = subResult;
                        originalTokenizer = tokenizer;
                    }
                }

                //no matches
                if (result == null)
                    return null;

                //otherwise we matched successfully
                //since we cloned the stream, we need to commit this matcher.
                originalTokenizer.Lexer.Execute(input);
                return result;
            }

            public override BinaryTreeNode<Term<char, Token>> Structure
            {
                get { return new BinaryTreeNode<Term<char, Token>>(this); }
            }
        }
    }
}
