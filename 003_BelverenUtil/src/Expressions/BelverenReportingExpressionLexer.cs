/*
 * Splits a character stream into tokens for the reporting expression grammar: arithmetic and
 * comparison operators, && and ||, parentheses, quote, backslash, comma, dot, single letters and
 * digits, whitespace, identifiers and any other printable ASCII character. The Antlr base Lexer
 * calls mTokens for each token. mTokens asks the nested DFA2 to predict one of 25 rules from the
 * upcoming characters and then runs the matching m-method. Each rule method consumes its
 * characters and records the token type and channel in the shared recognizer state, from which the
 * base class builds the token. The DFA object must exist before the first token is read, which is
 * why all constructors create it.
 */
namespace Belveren.Util.Expressions {
	using Antlr.Runtime;

	/// <summary>
	/// Generated from the BelverenReportingExpression grammar.
	/// </summary>
	public class BelverenReportingExpressionLexer : Lexer {
		/// <summary>
		/// Token type numbers that any consumer of these tokens compares against; the values, not
		/// the declaration order, identify each type, so renumbering one breaks code that tests for
		/// it.
		/// </summary>
		public const int UCHAR = 24;
		public const int LT = 10;
		public const int SYMBOL = 27;
		public const int GTE = 13;
		public const int UNDERSCORE = 19;
		public const int TEXT = 28;
		public const int AND = 17;
		/// <summary>
		/// EOF is -1, the value the Antlr runtime uses for end of input, so it can never clash with
		/// the positive rule types.
		/// </summary>
		public const int EOF = -1;
		public const int LTE = 12;
		public const int LCHAR = 23;
		public const int MINSIGN = 5;
		public const int LPAREN = 8;
		public const int RPAREN = 9;
		public const int QUOTE = 18;
		public const int WS = 26;
		public const int NEQ = 15;
		public const int DECIMAL = 20;
		public const int COMMA = 21;
		public const int OR = 16;
		public const int GT = 11;
		public const int DIVSIGN = 7;
		public const int DIGIT = 25;
		public const int EQ = 14;
		public const int ADDSIGN = 4;
		public const int MULSIGN = 6;
		public const int BACKSLASH = 22;

		#region Constructors

		/// <summary>
		/// Leaves the input stream unset, so a character stream has to be given to the lexer before
		/// tokens are requested; the prediction DFA is still built here so mTokens can use it.
		/// </summary>
		public BelverenReportingExpressionLexer() {
			InitializeCyclicDFAs();
		}

		/// <summary>
		/// Chains to the three-argument constructor so the DFA setup lives in one place.
		/// </summary>
		public BelverenReportingExpressionLexer(ICharStream input) : this(input, null) {
		}

		/// <summary>
		/// Passing a RecognizerSharedState lets the caller supply the object in which the rule
		/// methods store the current token's type and channel.
		/// </summary>
		public BelverenReportingExpressionLexer(ICharStream input, RecognizerSharedState state) : base(input, state) {
			InitializeCyclicDFAs();
		}
		#endregion

		/// <summary>
		/// Reported by the Antlr runtime to identify the grammar a recognizer came from; the value
		/// is informational and nothing shown here opens it.
		/// </summary>
		public override string GrammarFileName {
			get {
				return "D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g";
			}
		}

		// $ANTLR start "ADDSIGN"
		public void mADDSIGN() {
			// The type and channel are kept in locals and written to state only after Match
			// succeeds, so a mismatch throws before the shared state changes; every rule method in
			// this class follows the same pattern.
			int _type = ADDSIGN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:5:9: ( '+' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:5:11: '+'
			{
				// Prediction in mTokens has already chosen this rule, so this Match mainly
				// advances the input by one character; it raises a mismatch error if the character
				// is not '+'.
				Match('+');

			}

			// The base lexer reads these two fields after mTokens returns to build the emitted
			// token.
			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "ADDSIGN"

		// $ANTLR start "MINSIGN"
		public void mMINSIGN() {
			// '-' is matched alone; a negative number such as -5 reaches the token stream as
			// MINSIGN then DIGIT, leaving sign handling to whatever reads the tokens.
			int _type = MINSIGN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:6:9: ( '-' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:6:11: '-'
			{
				Match('-');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "MINSIGN"

		// $ANTLR start "MULSIGN"
		public void mMULSIGN() {
			int _type = MULSIGN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:7:9: ( '*' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:7:11: '*'
			{
				Match('*');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "MULSIGN"

		// $ANTLR start "DIVSIGN"
		public void mDIVSIGN() {
			int _type = DIVSIGN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:8:9: ( '/' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:8:11: '/'
			{
				// There is no comment rule in this lexer, so '//' produces two DIVSIGN tokens.
				Match('/');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "DIVSIGN"

		// $ANTLR start "LPAREN"
		public void mLPAREN() {
			int _type = LPAREN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:9:9: ( '(' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:9:11: '('
			{
				Match('(');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "LPAREN"

		// $ANTLR start "RPAREN"
		public void mRPAREN() {
			int _type = RPAREN;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:10:9: ( ')' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:10:11: ')'
			{
				Match(')');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "RPAREN"

		// $ANTLR start "LT"
		public void mLT() {
			// LT and LTE both begin with '<', so prediction must look at the character after '<'
			// to choose between this rule and mLTE.
			int _type = LT;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:11:9: ( '<' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:11:11: '<'
			{
				Match('<');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "LT"

		// $ANTLR start "GT"
		public void mGT() {
			// GT and GTE share the leading '>', so prediction must look one character further to
			// choose between them.
			int _type = GT;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:12:9: ( '>' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:12:11: '>'
			{
				Match('>');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "GT"

		// $ANTLR start "LTE"
		public void mLTE() {
			int _type = LTE;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:13:9: ( '<=' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:13:11: '<='
			{
				// The string form of Match consumes both characters in order and fails if the
				// second is not '='.
				Match("<=");

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "LTE"

		// $ANTLR start "GTE"
		public void mGTE() {
			int _type = GTE;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:14:9: ( '>=' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:14:11: '>='
			{
				Match(">=");

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "GTE"

		// $ANTLR start "EQ"
		public void mEQ() {
			// A lone '=' is its own token; there is no '==' rule in this lexer.
			int _type = EQ;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:15:9: ( '=' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:15:11: '='
			{
				Match('=');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "EQ"

		// $ANTLR start "NEQ"
		public void mNEQ() {
			int _type = NEQ;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:16:9: ( '!=' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:16:11: '!='
			{
				// Among the other rules only TEXT includes '!', so a '!' not followed by '=' can
				// only be matched as TEXT.
				Match("!=");

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "NEQ"

		// $ANTLR start "OR"
		public void mOR() {
			int _type = OR;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:17:9: ( '||' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:17:11: '||'
			{
				// A single '|' is likewise matched only by TEXT; OR needs both characters.
				Match("||");

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "OR"

		// $ANTLR start "AND"
		public void mAND() {
			int _type = AND;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:18:10: ( '&&' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:18:12: '&&'
			{
				// A single '&' is matched only by TEXT; AND needs both characters.
				Match("&&");

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "AND"

		// $ANTLR start "QUOTE"
		public void mQUOTE() {
			int _type = QUOTE;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:19:10: ( '\"' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:19:12: '\"'
			{
				// The lexer has no rule for a whole quoted string, so quoted text arrives as QUOTE
				// followed by the individual tokens of its contents.
				Match('\"');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "QUOTE"

		// $ANTLR start "UNDERSCORE"
		public void mUNDERSCORE() {
			int _type = UNDERSCORE;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:20:15: ( '_' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:20:17: '_'
			{
				// A lone '_' can also start SYMBOL; prediction picks this rule or mSYMBOL from
				// what follows.
				Match('_');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "UNDERSCORE"

		// $ANTLR start "DECIMAL"
		public void mDECIMAL() {
			int _type = DECIMAL;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:21:11: ( '.' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:21:13: '.'
			{
				// The dot is a token of its own, so a number such as 3.5 arrives as DIGIT,
				// DECIMAL, DIGIT rather than as one numeric token.
				Match('.');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "DECIMAL"

		// $ANTLR start "COMMA"
		public void mCOMMA() {
			int _type = COMMA;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:22:9: ( ',' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:22:11: ','
			{
				Match(',');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "COMMA"

		// $ANTLR start "BACKSLASH"
		public void mBACKSLASH() {
			int _type = BACKSLASH;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:23:12: ( '\\\\' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:23:14: '\\\\'
			{
				// The C# literal '\\' is one backslash character.
				Match('\\');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "BACKSLASH"

		// $ANTLR start "LCHAR"
		public void mLCHAR() {
			int _type = LCHAR;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:25:9: ( 'a' .. 'z' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:25:11: 'a' .. 'z'
			{
				// Matches one lowercase letter; a longer run such as 'ab' can only be matched as a
				// whole by SYMBOL, the one rule that consumes more than one identifier character.
				MatchRange('a', 'z');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "LCHAR"

		// $ANTLR start "UCHAR"
		public void mUCHAR() {
			int _type = UCHAR;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:26:9: ( 'A' .. 'Z' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:26:11: 'A' .. 'Z'
			{
				// Only ASCII 'A' to 'Z'; accented or other non-ASCII letters fall outside every
				// rule.
				MatchRange('A', 'Z');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "UCHAR"

		// $ANTLR start "DIGIT"
		public void mDIGIT() {
			int _type = DIGIT;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:28:10: ( '0' .. '9' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:28:12: '0' .. '9'
			{
				// One digit per token; there is no multi-digit number rule, so 42 lexes as two
				// DIGIT tokens.
				MatchRange('0', '9');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "DIGIT"

		// $ANTLR start "WS"
		public void mWS() {
			// Whitespace stays on the default channel, so WS tokens are passed on with the others
			// instead of being hidden.
			int _type = WS;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:29:9: ( '\\t' .. '\\n' | '\\r' | ' ' )
			{
				// The accepted set is tab and line feed (the '\t'..'\n' range), carriage return
				// and space; input.LA(1) peeks at the next character without consuming it.
				if ((input.LA(1) >= '\t' && input.LA(1) <= '\n') || input.LA(1) == '\r' || input.LA(1) == ' ') {
					// Consume advances exactly one character, so each whitespace character becomes
					// its own WS token and three spaces give three tokens.
					input.Consume();
				} else {
					// Recover is given the exception before it is thrown, letting the base lexer's
					// recovery run; the throw then ends this rule without setting the token type.
					MismatchedSetException mse = new MismatchedSetException(null, input);
					Recover(mse);
					throw mse;
				}


			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "WS"

		// $ANTLR start "SYMBOL"
		public void mSYMBOL() {
			int _type = SYMBOL;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:31:12: ( ( LCHAR | UCHAR | UNDERSCORE ) ( ( LCHAR | UCHAR ) | UNDERSCORE | DIGIT )* )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:32:2: ( LCHAR | UCHAR | UNDERSCORE ) ( ( LCHAR | UCHAR ) | UNDERSCORE | DIGIT )*
			{
				// First character must be an ASCII letter or underscore; a digit cannot start a
				// symbol, so '1a' is never one SYMBOL.
				if ((input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z')) {
					input.Consume();
				} else {
					MismatchedSetException mse = new MismatchedSetException(null, input);
					Recover(mse);
					throw mse;
				}

				// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:35:3: ( ( LCHAR | UCHAR ) | UNDERSCORE | DIGIT )*
				while (true) {
					// alt1 stays 2, meaning stop, unless the next character can continue the
					// symbol.
					int alt1 = 2;
					int LA1_0 = input.LA(1);

					// Continuation characters are digits, letters and underscore. Example: for
					// '_a1 + b', the first check consumes '_', this loop consumes 'a' and '1', and
					// the space sets no alternative, ending the token as '_a1'.
					if ((LA1_0 >= '0' && LA1_0 <= '9') || (LA1_0 >= 'A' && LA1_0 <= 'Z') || LA1_0 == '_' || (LA1_0 >= 'a' && LA1_0 <= 'z')) {
						alt1 = 1;
					}

					// The loop has no bound other than the input; at end of input LA returns EOF
					// (-1), which fails every range test and stops the loop.
					if (alt1 != 1) {
						break;
					}

					if ((input.LA(1) >= '0' && input.LA(1) <= '9') || (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z')) {
						input.Consume();
					} else {
						MismatchedSetException mse = new MismatchedSetException(null, input);
						Recover(mse);
						throw mse;
					}
				}

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "SYMBOL"

		// $ANTLR start "TEXT"
		public void mTEXT() {
			// TEXT is the last alternative, and its range covers the printable characters of every
			// other rule; it is what remains for characters such as '#', '@' or a lone '!' that no
			// other rule names.
			int _type = TEXT;
			int _channel = DefaultTokenChannel;
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:38:10: ( ' ' .. '~' )
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:38:12: ' ' .. '~'
			{
				// Range ' '..'~' is printable ASCII, codes 32 to 126; characters outside it, other
				// than tab, line feed and carriage return, match no rule in this lexer and make
				// prediction fail.
				MatchRange(' ', '~');

			}

			state.type = _type;
			state.channel = _channel;
		}
		// $ANTLR end "TEXT"

		public override void mTokens() {
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:8: ( ADDSIGN | MINSIGN | MULSIGN | DIVSIGN | LPAREN | RPAREN | LT | GT | LTE | GTE | EQ | NEQ | OR | AND | QUOTE | UNDERSCORE | DECIMAL | COMMA | BACKSLASH | LCHAR | UCHAR | DIGIT | WS | SYMBOL | TEXT )
			int alt2 = 25;
			// Predict looks ahead in the input without consuming it and returns the alternative
			// number, 1 to 25, in the order the rules are listed in the switch; a character
			// sequence that fits no rule raises a recognition error here.
			alt2 = dfa2.Predict(input);
			// Each case calls exactly one rule method; the case numbers must stay in step with the
			// alternative order built into DFA2's tables, so reordering rules requires new tables.
			switch (alt2) {
			case 1:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:10: ADDSIGN
			{
				mADDSIGN();

			}
				break;
			case 2:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:18: MINSIGN
			{
				mMINSIGN();

			}
				break;
			case 3:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:26: MULSIGN
			{
				mMULSIGN();

			}
				break;
			case 4:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:34: DIVSIGN
			{
				mDIVSIGN();

			}
				break;
			case 5:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:42: LPAREN
			{
				mLPAREN();

			}
				break;
			case 6:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:49: RPAREN
			{
				mRPAREN();

			}
				break;
			case 7:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:56: LT
			{
				mLT();

			}
				break;
			case 8:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:59: GT
			{
				mGT();

			}
				break;
			case 9:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:62: LTE
			{
				mLTE();

			}
				break;
			case 10:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:66: GTE
			{
				mGTE();

			}
				break;
			case 11:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:70: EQ
			{
				mEQ();

			}
				break;
			case 12:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:73: NEQ
			{
				mNEQ();

			}
				break;
			case 13:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:77: OR
			{
				mOR();

			}
				break;
			case 14:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:80: AND
			{
				mAND();

			}
				break;
			case 15:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:84: QUOTE
			{
				mQUOTE();

			}
				break;
			case 16:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:90: UNDERSCORE
			{
				mUNDERSCORE();

			}
				break;
			case 17:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:101: DECIMAL
			{
				mDECIMAL();

			}
				break;
			case 18:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:109: COMMA
			{
				mCOMMA();

			}
				break;
			case 19:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:115: BACKSLASH
			{
				mBACKSLASH();

			}
				break;
			case 20:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:125: LCHAR
			{
				mLCHAR();

			}
				break;
			case 21:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:131: UCHAR
			{
				mUCHAR();

			}
				break;
			case 22:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:137: DIGIT
			{
				mDIGIT();

			}
				break;
			case 23:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:143: WS
			{
				mWS();

			}
				break;
			case 24:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:146: SYMBOL
			{
				mSYMBOL();

			}
				break;
			case 25:
			// D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g:1:153: TEXT
			{
				mTEXT();

			}
				break;

			} // switch
		}


		#region DFA
		/// <summary>
		/// Table-driven predictor for the token decision: the base DFA class walks states using the
		/// min, max, transition, accept and eot arrays to choose an alternative for mTokens.
		/// </summary>
		protected class DFA2 : DFA
		{
			/// <summary>
			/// Packed tables in the Antlr encoding, unpacked once below; editing them changes which
			/// rule a character sequence selects.
			/// </summary>
			private const string DFA2_eotS = "\u0007\uFFFF\u0001\u001F\u0001\u0021\u0001\uFFFF\u0003\u0017\u0001\uFFFF\u0001\u0027\u0003\uFFFF\u0001\u002C\u0001\u002D\u001B\uFFFF";
			private const string DFA2_eofS = "/\uFFFF";
			private const string DFA2_minS = "\u0001\u0009\u0006\uFFFF\u0002\u003D\u0001\uFFFF\u0001\u003D\u0001\u007C\u0001\u0026\u0001\uFFFF\u0001\u0030\u0003\uFFFF\u0002\u0030\u001B\uFFFF";
			private const string DFA2_maxS = "\u0001\u007E\u0006\uFFFF\u0002\u003D\u0001\uFFFF\u0001\u003D\u0001\u007C\u0001\u0026\u0001\uFFFF\u0001\u007A\u0003\uFFFF\u0002\u007A\u001B\uFFFF";
			private const string DFA2_acceptS = "\u0001\uFFFF\u0001\u0001\u0001\u0002\u0001\u0003\u0001\u0004\u0001\u0005\u0001\u0006\u0002\uFFFF\u0001\u000B\u0003\uFFFF\u0001\u000F\u0001\uFFFF\u0001\u0011\u0001\u0012\u0001\u0013\u0002\uFFFF\u0001\u0016\u0002\u0017\u0001\u0019\u0001\u0001\u0001\u0002\u0001\u0003\u0001\u0004\u0001\u0005\u0001\u0006\u0001\u0009\u0001\u0007\u0001\u000A\u0001\u0008\u0001\u000B\u0001\u000C\u0001\u000D\u0001\u000E\u0001\u000F\u0001\u0010\u0001\u0018\u0001\u0011\u0001\u0012\u0001\u0013\u0001\u0014\u0001\u0015\u0001\u0016";
			private const string DFA2_specialS = "/\uFFFF}>";
			/// <summary>
			/// One packed transition row per DFA state, indexed the same way as the other tables;
			/// an empty row is a state with no outgoing edges.
			/// </summary>
			private static readonly string[] DFA2_transitionS =
			{
				"\u0002\u0016\u0002\uFFFF\u0001\u0016\u0012\uFFFF\u0001\u0015\u0001\u000A\u0001\u000D\u0003\u0017\u0001\u000C\u0001\u0017\u0001\u0005\u0001\u0006\u0001\u0003\u0001\u0001\u0001\u0010\u0001\u0002\u0001\u000F\u0001\u0004\u000A\u0014\u0002\u0017\u0001\u0007\u0001\u0009\u0001\u0008\u0002\u0017\u001A\u0013\u0001\u0017\u0001\u0011\u0002\u0017\u0001\u000E\u0001\u0017\u001A\u0012\u0001\u0017\u0001\u000B\u0002\u0017",
				"",
				"",
				"",
				"",
				"",
				"",
				"\u0001\u001e",
				"\u0001 ",
				"",
				"\u0001#",
				"\u0001$",
				"\u0001%",
				"",
				"\u000A\u0028\u0007\uFFFF\u001A\u0028\u0004\uFFFF\u0001\u0028\u0001\uFFFF\u001A\u0028",
				"",
				"",
				"",
				"\u000A\u0028\u0007\uFFFF\u001A\u0028\u0004\uFFFF\u0001\u0028\u0001\uFFFF\u001A\u0028",
				"\u000A\u0028\u0007\uFFFF\u001A\u0028\u0004\uFFFF\u0001\u0028\u0001\uFFFF\u001A\u0028",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
			};
			
			/// <summary>
			/// These static readonly fields are unpacked once, when DFA2 is first used, and are
			/// shared by every DFA2 instance and so by every lexer.
			/// </summary>
			private static readonly short[] DFA2_eot = DFA.UnpackEncodedString(DFA2_eotS);
			private static readonly short[] DFA2_eof = DFA.UnpackEncodedString(DFA2_eofS);
			private static readonly char[] DFA2_min = DFA.UnpackEncodedStringToUnsignedChars(DFA2_minS);
			private static readonly char[] DFA2_max = DFA.UnpackEncodedStringToUnsignedChars(DFA2_maxS);
			private static readonly short[] DFA2_accept = DFA.UnpackEncodedString(DFA2_acceptS);
			private static readonly short[] DFA2_special = DFA.UnpackEncodedString(DFA2_specialS);
			/// <summary>
			/// Each row string is unpacked separately into its own short array, keeping the row
			/// index equal to the state number.
			/// </summary>
			private static readonly short[][] DFA2_transition = System.Array.ConvertAll<string, short[]>(DFA2_transitionS, DFA.UnpackEncodedString);

			/// <summary>
			/// Only assigns references to the shared tables, so creating a lexer does not repeat
			/// the unpacking.
			/// </summary>
			public DFA2(BaseRecognizer recognizer) {
				this.recognizer = recognizer;
				// Decision number 2 matches the alt2 decision in mTokens and identifies it in
				// error reports.
				this.decisionNumber = 2;
				this.eot = DFA2_eot;
				this.eof = DFA2_eof;
				this.min = DFA2_min;
				this.max = DFA2_max;
				this.accept = DFA2_accept;
				this.special = DFA2_special;
				this.transition = DFA2_transition;
			}

			/// <summary>
			/// Text of the token rule, shown when prediction fails.
			/// </summary>
			public override string Description {
				get { return "1:1: Tokens : ( ADDSIGN | MINSIGN | MULSIGN | DIVSIGN | LPAREN | RPAREN | LT | GT | LTE | GTE | EQ | NEQ | OR | AND | QUOTE | UNDERSCORE | DECIMAL | COMMA | BACKSLASH | LCHAR | UCHAR | DIGIT | WS | SYMBOL | TEXT );"; }
			}
		}
		#endregion

		#region Property Managers


		/// <summary>
		/// Null until InitializeCyclicDFAs runs; mTokens dereferences it without a check.
		/// </summary>
		protected BelverenReportingExpressionLexer.DFA2 dfa2;


		/// <summary>
		/// Each lexer instance creates its own DFA2 bound to itself, while the tables behind it are
		/// shared.
		/// </summary>
		private void InitializeCyclicDFAs() {
			this.dfa2 = new BelverenReportingExpressionLexer.DFA2(this);
		}
		#endregion

	}
}
