namespace Belveren.Util.Parser {
	/// <summary>
	/// Encapsulates a character that is input to a lexer as well as its
	/// type within the parse context and the actual parse context in
	/// which the character appears.
	/// </summary>
	public class LexerPrimitive {
		/// <summary>
		/// Charater member.
		/// </summary>
		private char character;
		/// <summary>
		/// Parse context member.
		/// </summary>
		private ParseContext context;
		/// <summary>
		/// Lexer primitive type (operator, function, etc...).
		/// </summary>
		private string type;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="character">
		/// Char.
		/// </param>
		/// <param name="type">
		/// Primitive type.
		/// </param>
		/// <param name="context">
		/// Parse context.
		/// </param>
		public LexerPrimitive(char character, string type, ParseContext context) {
			this.character = character;
			this.context = context;
			this.type = type;
		}

		/// <summary>
		/// Converts the implicit.
		/// </summary>
		/// <param name="primitive">
		/// The primitive.
		/// </param>
		public static implicit operator char(LexerPrimitive primitive) {
			return primitive.character;
		}

		/// <summary>
		/// Returns the enclosed character.
		/// </summary>
		public char Character {
			get {
				return character;
			}
		}

		/// <summary>
		/// Returns the primitive type.
		/// </summary>
		public string Type {
			get {
				return type;
			}
		}

		/// <summary>
		/// Returns the parse context.
		/// </summary>
		public ParseContext Context {
			get {
				return context;
			}
		}
	}
}
