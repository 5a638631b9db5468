namespace Belveren.Util.Parser.LexerTerms
{
	using System;
	using System.Collections.Generic;
	using Belveren.Util.Parser;
	using Belveren.Util.DataStructures;

	/// <summary>
	///		**For Internal Use Only**:  Lexer Term Class
	/// </summary>
    internal class AlphaTerm : Term<char, LexerPrimitive>
    {
		/// <summary>
		///		The single shared AlphaTerm object.
		/// </summary>
		private static readonly AlphaTerm instance = new AlphaTerm();

		/// <summary>
		///		Constructs the unique Alpha Term object.
		/// </summary>
		private AlphaTerm()
		{
		}

		/// <summary>
		///		The unique instance of the AlphaTerm.
		/// </summary>
		public static AlphaTerm Instance
		{
			// The term holds no state, so one shared instance serves every grammar that references
			// it.
			get { return instance; }
		}

		/// <summary>
		///		Writes the AlphaTerm as a string.
		/// </summary>
		public override string ToString()
		{
			// This text is only a display label; Execute uses Char.IsLetter, which also accepts
			// non-ASCII letters.
			return "[A-Za-z]";
		}

		/// <summary>
		///		Writes the AlphaTerm as a type.
		/// </summary>
		public override string Type
		{
			get
			{
				return "$alpha";
			}
		}

		/// <summary>
		///		Gets the Structure of the term.
		/// </summary>
        public override BinaryTreeNode<Term<char, LexerPrimitive>> Structure
        {
            get
            {
                return new BinaryTreeNode<Term<char, LexerPrimitive>>(this);
            }
        }

		/// <summary>
		///		Executes the AlphaTerm on the stream to create an output.
		/// </summary>
		/// <param name="stream">
		///		The stream to use for the AlphaTerm.
		/// </param>
        public override IList<LexerPrimitive> Execute(ILookaheadStream<char> stream)
        {
			// The context is read before LL() consumes the character, so the primitive records the
			// position of the letter itself.
			ParseContext context = stream.Context;
			char input = stream.LL();
			if (Char.IsLetter(input))
			{
				return new LexerPrimitive[]
				{
					new LexerPrimitive(input, Type, context)
				};
			}
            // Null, not an empty list, signals no match; the character has already been consumed
            // from the stream, so callers must work on a clone to backtrack.
            return null;
        }
    }
}
