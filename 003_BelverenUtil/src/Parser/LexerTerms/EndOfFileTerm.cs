/*
 * A singleton lexer term that matches only at end of input; its Structure is a new single-node
 * tree holding the term itself on every call.
 */
using System;
using Belveren.Util.DataStructures;

namespace Belveren.Util.Parser.LexerTerms {
	internal class EndOfFileTerm : Term<char, LexerPrimitive> {
		private static readonly EndOfFileTerm instance = new EndOfFileTerm();

		private EndOfFileTerm() { }

		public static EndOfFileTerm Instance {
			get { return instance; }
		}

		public override string ToString() {
			return "<EOF>";
		}

		public override BinaryTreeNode<Term<char, LexerPrimitive>> Structure {
			get { return new BinaryTreeNode<Term<char, LexerPrimitive>>( this ); }
		}

		public override string Type {
			get { return "$eof"; }
		}

		public override System.Collections.Generic.IList<LexerPrimitive> Execute( ILookaheadStream<char> stream ) {
			// At EOF, yields one primitive typed "$eof" with '\0' as its character and the
			// stream's context; otherwise returns null.
			if( stream.IsEOF ) return new LexerPrimitive[] { new LexerPrimitive( '\0', Type, stream.Context ) };
			return null;
		}
	}
}
