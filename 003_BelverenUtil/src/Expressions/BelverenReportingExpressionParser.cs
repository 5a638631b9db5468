/*
 * Parses a token stream of report expressions into an IExpression tree by recursive descent, with
 * one method per grammar rule. fullExpr is the entry point. It calls expr1, which handles OR and
 * AND, and each level calls the next tighter one: expr2 for comparisons, expr3 for plus and minus,
 * expr4 for multiply and divide, and finally atom. atom builds the leaves and calls back into
 * expr1 for parenthesised groups and function arguments. Leaves and calls are built by the
 * ExpressionEngine property, which must be set before parsing, while operators are combined
 * through the static Create methods of the expression types. Every rule shares the runtime's input
 * stream and recognizer state, and any recognition error is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Antlr.Runtime;

namespace Belveren.Util.Expressions
{
public class BelverenReportingExpressionParser : Antlr.Runtime.Parser {
    /// <summary>
    /// Token type numbers carried by the tokens of the input stream. Their numeric order matters:
    /// numeric tests ADDSIGN..MINSIGN as a range, and str tests ADDSIGN..AND, UNDERSCORE..COMMA and
    /// LCHAR..TEXT. Renumbering or reordering these constants changes which tokens those checks
    /// accept.
    /// </summary>
    public const int UCHAR = 24;
    public const int LT = 10;
    public const int SYMBOL = 27;
    public const int GTE = 13;
    public const int UNDERSCORE = 19;
    public const int TEXT = 28;
    public const int AND = 17;
    /// <summary>
    /// EOF is -1, the type the token stream reports past its last token; fullExpr matches it to
    /// require that the whole input is consumed.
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
    public const int BACKSLASH = 22;
    public const int MULSIGN = 6;
    public const int ADDSIGN = 4;

    /// <summary>
    /// Names indexed by token type, so entry 4 is ADDSIGN and entry 28 is TEXT, and the first four
    /// slots are reserved runtime types. The array must stay in step with the constants above, or
    /// error messages name the wrong token.
    /// </summary>
    public static readonly string[] tokenNames = new string[] {
        "<invalid>", "<EOR>", "<DOWN>", "<UP>", "ADDSIGN", "MINSIGN", "MULSIGN", "DIVSIGN", "LPAREN", "RPAREN", "LT", "GT", "LTE", "GTE", "EQ", "NEQ", "OR", "AND", "QUOTE", "UNDERSCORE", "DECIMAL", "COMMA", "BACKSLASH", "LCHAR", "UCHAR", "DIGIT", "WS", "SYMBOL", "TEXT"
    };

    /// <summary>
    /// Creates a parser with fresh recognizer state, chaining to the two-argument constructor so
    /// the prediction DFA is always set up.
    /// </summary>
    public BelverenReportingExpressionParser( ITokenStream input )
    		: this(input, new RecognizerSharedState()) {
    }

    /// <summary>
    /// Uses the given shared state, then builds dfa17, which atom relies on for every operand it
    /// parses.
    /// </summary>
    public BelverenReportingExpressionParser(ITokenStream input, RecognizerSharedState state)
    		: base(input, state) {
        InitializeCyclicDFAs();
    }

    
    /// <summary>
    /// Lets runtime error messages turn token type numbers into names through tokenNames.
    /// </summary>
    public override string[] TokenNames {
		get { return BelverenReportingExpressionParser.tokenNames; }
    }

    /// <summary>
    /// Grammar source name the runtime may show in diagnostics; no rule in this class reads it.
    /// </summary>
    public override string GrammarFileName {
		get { return "D:\\Belveren-dev\\Infrastructure\\Mainstream\\Production\\Belveren.Util\\Expressions\\BelverenReportingExpression.g"; }
    }


    /// <summary>
    /// Factory for leaf and call nodes. atom dereferences it for numbers, strings, references and
    /// function calls, so it must be assigned before fullExpr, expr1 to expr4 or atom is called, or
    /// parsing ends with a NullReferenceException.
    /// </summary>
    private ExpressionEngine expressionEngine;
    
    /// <summary>
    /// gets or sets the expression engine
    /// </summary>
    public ExpressionEngine ExpressionEngine {
    	get { return this.expressionEngine; }
    	set { this.expressionEngine = value; }
    }
    
    
    /// <summary>
    /// Rethrows instead of recording the error, so a RecognitionException leaves the current rule,
    /// is rethrown the same way by the catch block of every enclosing rule, and reaches the caller
    /// of fullExpr. The runtime's Match also reports through this method when it tries single-token
    /// recovery, so those mismatches surface as exceptions too.
    /// </summary>
    public override void ReportError(RecognitionException e) {
        throw e;
    }
    
       
    // $ANTLR start "numeric"
    public string numeric() {
        // Builds the text of a number: an optional + or - sign, then either digits with an
        // optional fraction or a fraction alone. The DECIMAL token is always written as '.',
        // whatever its text. For example, a sign token with text "-", DIGIT 1, DIGIT 2, DECIMAL,
        // DIGIT 5 gives "-12.5", and DECIMAL, DIGIT 5 gives ".5".
        string val = null;
        IToken sign = null;
        IToken DIGIT1_1 = null;
        IToken DIGIT1_2 = null;

        try {
            StringBuilder str = new StringBuilder();

            int alt1 = 2;
            int LA1_0 = input.LA(1);

            // alt1 stays 2 when there is no sign; a lookahead of type 4 or 5 (ADDSIGN or MINSIGN)
            // selects the signed path.
            if ( ((LA1_0 >= ADDSIGN && LA1_0 <= MINSIGN)) ) {
                alt1 = 1;
            }
            if (alt1 == 1) {
            	// Remembers the sign token before consuming it so its text can be prepended;
            	// clearing errorRecovery marks a successful match.
            	sign = (IToken)input.LT(1);
            	if ( (input.LA(1) >= ADDSIGN && input.LA(1) <= MINSIGN) ) {
            	    input.Consume();
            	    state.errorRecovery = false;
            	}
            	else {
            	    MismatchedSetException mse = new MismatchedSetException(null,input);
            	    throw mse;
            	}
            }

            if(sign != null)
            	str.Append(sign.Text);

            // After any sign, a number must start with a DIGIT or a DECIMAL; anything else, such
            // as a sign followed by a symbol, raises NoViableAltException.
            int alt6 = 2;
            int LA6_0 = input.LA(1);

            if ( (LA6_0 == DIGIT) ) {
                alt6 = 1;
            }
            else if ( (LA6_0 == DECIMAL) ) {
                alt6 = 2;
            }
            else {
                NoViableAltException nvae_d6s0 =
                    new NoViableAltException("", 6, 0, input);

                throw nvae_d6s0;
            }

            switch (alt6) 
            {
                case 1 :
                    {
                    	// Integer part: one or more DIGIT tokens, with cnt2 counting them so the
                    	// loop may exit only after at least one has been read.
                    	int cnt2 = 0;
                    	while (true) 
                    	{
                    	    int alt2 = 2;
                    	    int LA2_0 = input.LA(1);

                    	    if ( (LA2_0 == DIGIT) ) {
                    	        alt2 = 1;
                    	    }

                    	    if (alt2 != 1) {
                    	        if (cnt2 >= 1) break;
                    	        EarlyExitException eee2 =
                    	            new EarlyExitException(2, input);
                    	        throw eee2;
                    	    }

                    	    DIGIT1_1=(IToken)Match(input,DIGIT,FOLLOW_DIGIT_in_numeric302); 
                    	    str.Append((DIGIT1_1!=null ? DIGIT1_1.Text : null));
                    	    cnt2++;
                    	}

                    	// Optional fraction: a DECIMAL after the integer digits must be followed
                    	// by at least one DIGIT, so "12." followed by anything else throws
                    	// EarlyExitException from the loop below.
                    	int alt4 = 2;
                    	int LA4_0 = input.LA(1);

                    	if ( (LA4_0 == DECIMAL) ) {
                    	    alt4 = 1;
                    	}

                    	if (alt4 == 1) {
                    	    Match(input,DECIMAL,FOLLOW_DECIMAL_in_numeric317); 
                    	    str.Append('.');
                    	    int cnt3 = 0;
                    	    while (true) 
                    	    {
                    	        int alt3 = 2;
                    	        int LA3_0 = input.LA(1);

                    	        if ( (LA3_0 == DIGIT) ) {
                    	            alt3 = 1;
                    	        }

                    	        if (alt3 != 1) {
                    	            if (cnt3 >= 1) break;
                    	            EarlyExitException eee3 =
                    	                new EarlyExitException(3, input);
                    	            throw eee3;
                    	        }

                    	        DIGIT1_2=(IToken)Match(input,DIGIT,FOLLOW_DIGIT_in_numeric330); 
                    	        str.Append((DIGIT1_2!=null ? DIGIT1_2.Text : null));
                    	        cnt3++;
                    	    }
                    	}
                    }
                    break;
                // Fraction-only form such as ".5": the DECIMAL is written as '.', and one or more
                // digits are then required exactly as in the fraction above.
                case 2 :
                    {
                    	Match(input,DECIMAL,FOLLOW_DECIMAL_in_numeric349); 
                    	str.Append('.');
                    	int cnt5 = 0;
                    	while (true) 
                    	{
                    	    int alt5 = 2;
                    	    int LA5_0 = input.LA(1);

                    	    if ( (LA5_0 == DIGIT) ) {
                    	        alt5 = 1;
                    	    }

                    	    if (alt5 != 1) {
                    	        if (cnt5 >= 1) break;
                    	        EarlyExitException eee5 =
                    	            new EarlyExitException(5, input);
                    	        throw eee5;
                    	    }

                    	    DIGIT1_2=(IToken)Match(input,DIGIT,FOLLOW_DIGIT_in_numeric361); 
                    	    str.Append((DIGIT1_2!=null ? DIGIT1_2.Text : null));
                    	    cnt5++;
                    	}
                    }
                    break;
            }

            // Reached only when the whole number matched; a failure is rethrown by ReportError, so
            // this method never returns null.
            val = str.ToString();
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return val;
    }
    // $ANTLR end "numeric"

    // $ANTLR start "str"
    public string str() {
        // Reads a quoted string literal and returns its contents without the quotes. Between the
        // opening and closing QUOTE, BACKSLASH QUOTE yields a double quote and BACKSLASH BACKSLASH
        // yields one backslash. Any other token except QUOTE and BACKSLASH contributes its own
        // text, so WS tokens (type 26, inside LCHAR..TEXT) keep their spacing. For example, QUOTE,
        // an LCHAR token, BACKSLASH, QUOTE, QUOTE gives that token's text followed by a double
        // quote.
        string val = null;
        IToken tok = null;

        try {
            StringBuilder str = new StringBuilder();
            Match(input,QUOTE,FOLLOW_QUOTE_in_str395); 
            while (true) 
            {
                // alt7 stays 4 when no string content follows, which ends the loop and requires
                // the closing QUOTE. A BACKSLASH followed by anything other than QUOTE or
                // BACKSLASH also leaves alt7 at 4, so the closing Match fails on the backslash and
                // throws.
                int alt7 = 4;
                int LA7_0 = input.LA(1);

                // A second token of lookahead is needed because a BACKSLASH alone is never
                // content; only the pair decides the escape.
                if ( (LA7_0 == BACKSLASH) ) {
                    int LA7_1 = input.LA(2);

                    if ( (LA7_1 == QUOTE) ) {
                        alt7 = 1;
                    }
                    else if ( (LA7_1 == BACKSLASH) ) {
                        alt7 = 2;
                    }
                }
                else if ( ((LA7_0 >= ADDSIGN && LA7_0 <= AND) || (LA7_0 >= UNDERSCORE && LA7_0 <= COMMA) || (LA7_0 >= LCHAR && LA7_0 <= TEXT)) ) {
                    // The three ranges cover every token type from 4 to 28 except QUOTE (18) and
                    // BACKSLASH (22).
                    alt7 = 3;
                }

                if (alt7 == 1) {
                    Match(input,BACKSLASH,FOLLOW_BACKSLASH_in_str405); 
                    Match(input,QUOTE,FOLLOW_QUOTE_in_str407); 
                    str.Append('"'); 
                }
                else if (alt7 == 2) {
                    Match(input,BACKSLASH,FOLLOW_BACKSLASH_in_str419); 
                    Match(input,BACKSLASH,FOLLOW_BACKSLASH_in_str421); 
                    str.Append('\\');
                }
                else if (alt7 == 3) {
                    // Keeps the token so its text can still be appended after it is consumed.
                    tok = (IToken)input.LT(1);
                    if ( (input.LA(1) >= ADDSIGN && input.LA(1) <= AND) || (input.LA(1) >= UNDERSCORE && input.LA(1) <= COMMA) || (input.LA(1) >= LCHAR && input.LA(1) <= TEXT) ) {
                        input.Consume();
                        state.errorRecovery = false;
                    }
                    else {
                        MismatchedSetException mse = new MismatchedSetException(null,input);
                        throw mse;
                    }
                    str.Append((tok!=null ? tok.Text : null));
                }
                else {
                    break;
                }
            }

            // Closing quote: input that ends before it throws here, because EOF is not content.
            Match(input,QUOTE,FOLLOW_QUOTE_in_str451); 
            val = str.ToString();
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return val;
    }
    // $ANTLR end "str"

    // $ANTLR start "expr1"
    public IExpression expr1() {
        // Parses the loosest level, expr2 operands joined by OR or AND, folded left to right at
        // equal precedence. a OR b AND c therefore builds And(Or(a, b), c), not Or(a, And(b, c)),
        // so other grouping must be written with parentheses.
        IExpression exprVal = null;
        IExpression e1 = null;
        IExpression e2 = null;

        try {
            // PushFollow records which tokens may follow the call, for the runtime's recovery, and
            // the _fsp decrement after the call pops that entry; every call in this class keeps
            // this push and pop balanced.
            PushFollow(FOLLOW_expr2_in_expr1472);
            e1 = expr2();
            state._fsp--;

            exprVal = e1;
            // Loops while the next token is OR or AND; e1 holds the tree built so far and becomes
            // the left operand of the next node.
            while (true) 
            {
                int alt8 = 3;
                int LA8_0 = input.LA(1);

                if ( (LA8_0 == OR) ) {
                    alt8 = 1;
                }
                else if ( (LA8_0 == AND) ) {
                    alt8 = 2;
                }

                if (alt8 == 1) {
                    Match(input,OR,FOLLOW_OR_in_expr1484); 
                    PushFollow(FOLLOW_expr2_in_expr1489);
                    e2 = expr2();
                    state._fsp--;

                    // The new node becomes both the running left operand and the result, which
                    // keeps the chain left-nested.
                    e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.Or);
                }
                else if (alt8 == 2) {
                    Match(input,AND,FOLLOW_AND_in_expr1497); 
                    PushFollow(FOLLOW_expr2_in_expr1501);
                    e2 = expr2();
                    state._fsp--;

                    e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.And);
                }
                else {
                    break;
                }
            }
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "expr1"

    // $ANTLR start "expr2"
    public IExpression expr2() {
        // Parses comparisons between expr3 operands with LT, GT, LTE, GTE, EQ and NEQ, all at one
        // precedence and folded left to right, so a < b = c builds Equal(LessThan(a, b), c).
        // Arithmetic binds tighter, so in a + 1 > b the sum is compared.
        IExpression exprVal = null;
        IExpression e1 = null;
        IExpression e2 = null;

        try {
            PushFollow(FOLLOW_expr3_in_expr2526);
            e1 = expr3();
            state._fsp--;

            exprVal = e1;
            while (true) 
            {
                // alt9 stays 7 when the lookahead is not a comparison operator, which ends the
                // loop and returns the tree built so far.
                int alt9 = 7;
                switch ( input.LA(1) ) 
                {
                case LT:
                    alt9 = 1;
                    break;
                case GT:
                    alt9 = 2;
                    break;
                case LTE:
                    alt9 = 3;
                    break;
                case GTE:
                    alt9 = 4;
                    break;
                case EQ:
                    alt9 = 5;
                    break;
                case NEQ:
                    alt9 = 6;
                    break;
                }

                if (alt9 == 7) {
                    break;
                }

                switch (alt9) 
                {
                    case 1 :
                        Match(input,LT,FOLLOW_LT_in_expr2538); 
                        PushFollow(FOLLOW_expr3_in_expr2543);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.LessThan);
                        break;
                    case 2 :
                        Match(input,GT,FOLLOW_GT_in_expr2551); 
                        PushFollow(FOLLOW_expr3_in_expr2556);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.GreaterThan);
                        break;
                    case 3 :
                        Match(input,LTE,FOLLOW_LTE_in_expr2564); 
                        PushFollow(FOLLOW_expr3_in_expr2568);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.LessThanEqual);
                        break;
                    case 4 :
                        Match(input,GTE,FOLLOW_GTE_in_expr2576); 
                        PushFollow(FOLLOW_expr3_in_expr2580);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.GreaterThanEqual);
                        break;
                    case 5 :
                        Match(input,EQ,FOLLOW_EQ_in_expr2588); 
                        PushFollow(FOLLOW_expr3_in_expr2593);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.Equal);
                        break;
                    case 6 :
                        Match(input,NEQ,FOLLOW_NEQ_in_expr2601); 
                        PushFollow(FOLLOW_expr3_in_expr2605);
                        e2 = expr3();
                        state._fsp--;

                        e1 = exprVal = LogicalExpression.Create(e1, e2, LogicalExpression.Type.NotEqual);
                        break;
                }
            }
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "expr2"

    // $ANTLR start "expr3"
    public IExpression expr3() {
        // Parses expr4 operands joined by + and -, folded left to right, so 5 - 2 - 1 builds
        // Subtraction(Subtraction(5, 2), 1). Because this loop takes a sign after an operand as a
        // binary operator, 1 - 2 is a subtraction; a sign reaches numeric only when it begins an
        // atom.
        IExpression exprVal = null;
        IExpression e1 = null;
        IExpression e2 = null;

        try {
            PushFollow(FOLLOW_expr4_in_expr3631);
            e1 = expr4();
            state._fsp--;

            exprVal = e1;
            while (true) 
            {
                int alt10 = 3;
                int LA10_0 = input.LA(1);

                if ( (LA10_0 == ADDSIGN) ) {
                    alt10 = 1;
                }
                else if ( (LA10_0 == MINSIGN) ) {
                    alt10 = 2;
                }

                if (alt10 == 1) {
                    Match(input,ADDSIGN,FOLLOW_ADDSIGN_in_expr3643); 
                    PushFollow(FOLLOW_expr4_in_expr3647);
                    e2 = expr4();
                    state._fsp--;

                    e1 = exprVal = AdditionExpression.Create(e1, e2);
                }
                else if (alt10 == 2) {
                    Match(input,MINSIGN,FOLLOW_MINSIGN_in_expr3655); 
                    PushFollow(FOLLOW_expr4_in_expr3659);
                    e2 = expr4();
                    state._fsp--;

                    e1 = exprVal = SubtractionExpression.Create(e1, e2);
                }
                else {
                    break;
                }
            }
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "expr3"

    // $ANTLR start "expr4"
    public IExpression expr4() {
        // Parses atoms joined by * and /, the tightest binary level, folded left to right. 8 / 4 *
        // 2 builds Multiplication(Division(8, 4), 2), and 1 + 2 * 3 reaches expr3 as Addition(1,
        // Multiplication(2, 3)).
        IExpression exprVal = null;
        IExpression e1 = null;
        IExpression e2 = null;

        try {
            PushFollow(FOLLOW_atom_in_expr4684);
            e1 = atom();
            state._fsp--;

            exprVal = e1;
            while (true) 
            {
                int alt12 = 3;
                int LA12_0 = input.LA(1);

                if ( (LA12_0 == MULSIGN) ) {
                    alt12 = 1;
                }
                else if ( (LA12_0 == DIVSIGN) ) {
                    alt12 = 2;
                }

                if (alt12 == 1) {
                    Match(input,MULSIGN,FOLLOW_MULSIGN_in_expr4696); 
                    PushFollow(FOLLOW_atom_in_expr4700);
                    e2 = atom();
                    state._fsp--;

                    e1 = exprVal = MultiplicationExpression.Create(e1, e2);
                }
                else if (alt12 == 2) {
                    Match(input,DIVSIGN,FOLLOW_DIVSIGN_in_expr4708); 
                    PushFollow(FOLLOW_atom_in_expr4712);
                    e2 = atom();
                    state._fsp--;

                    e1 = exprVal = DivisionExpression.Create(e1, e2);
                }
                else {
                    break;
                }
            }
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "expr4"

    // $ANTLR start "atom"
    public IExpression atom() {
        // Parses one operand: a number, a quoted string, a bare symbol reference, a function call
        // with one or more arguments, an empty call, or a parenthesised expression. Whitespace
        // tokens are skipped before and after it, which is how these rules accept spaces around
        // operators. Numbers, strings, references and calls become nodes through ExpressionEngine,
        // while a parenthesised group returns the inner tree and adds no node.
        IExpression exprVal = null;
        IToken t = null;
        string s = null;
        IExpression e = null;

        try {
            List<IExpression> parameters;

            // Leading whitespace is consumed before prediction, since the DFA below decides on the
            // tokens that follow it.
            while (input.LA(1) == WS) 
            {
                Match(input,WS,FOLLOW_WS_in_atom737); 
            }

            int alt18 = 6;
            // A plain SYMBOL, a call with arguments and an empty call all start with SYMBOL, and
            // telling them apart needs lookahead past any whitespace and the opening parenthesis.
            // dfa17 therefore predicts alternative 1 to 6 from several tokens ahead, and input
            // matching none of them throws NoViableAltException.
            alt18 = dfa17.Predict(input);
            switch (alt18) 
            {
                case 1 :
                    {
                    	PushFollow(FOLLOW_numeric_in_atom750);
                    	s = numeric();
                    	state._fsp--;

                    	// The string built by numeric, for example "-12.5", is passed to the
                    	// engine as it stands.
                    	exprVal = this.ExpressionEngine.CreateNumericPrimitive(s);
                    }
                    break;
                case 2 :
                    {
                    	PushFollow(FOLLOW_str_in_atom760);
                    	s = str();
                    	state._fsp--;

                    	exprVal = this.ExpressionEngine.CreateStringPrimitive(s);
                    }
                    break;
                case 3 :
                    {
                    	// Alternative 3: a symbol with no parenthesis after it becomes a reference
                    	// node built from the token itself.
                    	t = (IToken)Match(input,SYMBOL,FOLLOW_SYMBOL_in_atom770); 
                    	exprVal = this.ExpressionEngine.CreateReferenceExpression(t);
                    }
                    break;
                case 4 :
                    {
                    	// Alternative 4: whitespace may sit between the name and LPAREN, then
                    	// comma-separated expr1 arguments are collected in order, so f(a, b + 1)
                    	// passes two trees.
                    	t = (IToken)Match(input,SYMBOL,FOLLOW_SYMBOL_in_atom780); 
                    	while (input.LA(1) == WS) 
                    	{
                    	    Match(input,WS,FOLLOW_WS_in_atom782); 
                    	}

                    	Match(input,LPAREN,FOLLOW_LPAREN_in_atom785); 
                    	parameters = new List<IExpression>();

                    	PushFollow(FOLLOW_expr1_in_atom795);
                    	e = expr1();
                    	state._fsp--;

                    	parameters.Add(e); 
                    	while (input.LA(1) == COMMA) 
                    	{
                    	    Match(input,COMMA,FOLLOW_COMMA_in_atom804); 
                    	    PushFollow(FOLLOW_expr1_in_atom808);
                    	    e = expr1();
                    	    state._fsp--;

                    	    parameters.Add(e); 
                    	}

                    	Match(input,RPAREN,FOLLOW_RPAREN_in_atom818); 
                    	exprVal = this.ExpressionEngine.CreateFunctionExpression(t, parameters); 
                    }
                    break;
                case 5 :
                    {
                    	// Alternative 5: f() or f( ) with only whitespace inside becomes a call
                    	// with an empty argument list; alternative 4 cannot accept this because it
                    	// needs at least one expr1.
                    	t = (IToken)Match(input,SYMBOL,FOLLOW_SYMBOL_in_atom828); 
                    	while (input.LA(1) == WS) 
                    	{
                    	    Match(input,WS,FOLLOW_WS_in_atom830); 
                    	}

                    	Match(input,LPAREN,FOLLOW_LPAREN_in_atom833); 
                    	while (input.LA(1) == WS) 
                    	{
                    	    Match(input,WS,FOLLOW_WS_in_atom835); 
                    	}

                    	Match(input,RPAREN,FOLLOW_RPAREN_in_atom838); 
                    	exprVal = this.ExpressionEngine.CreateFunctionExpression(t, new List<IExpression>()); 
                    }
                    break;
                case 6 :
                    {
                    	// Alternative 6: a parenthesised group restarts at expr1, so any operator
                    	// level can be nested inside it.
                    	Match(input,LPAREN,FOLLOW_LPAREN_in_atom846); 
                    	PushFollow(FOLLOW_expr1_in_atom850);
                    	e = expr1();
                    	state._fsp--;

                    	Match(input,RPAREN,FOLLOW_RPAREN_in_atom852); 
                    	exprVal = e; 
                    }
                    break;
            }

            // Trailing whitespace is consumed here so the operator loops in expr4 and above see
            // the operator token directly.
            while (input.LA(1) == WS) 
            {
                Match(input,WS,FOLLOW_WS_in_atom862); 
            }
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "atom"

    // $ANTLR start "fullExpr"
    public IExpression fullExpr() {
        // Entry point: parses one expr1 and then requires EOF, so trailing tokens, such as the
        // unmatched RPAREN in 1 + 2), throw instead of being ignored. Returns the root of the
        // tree.
        IExpression exprVal = null;
        IExpression e = null;

        try {
            PushFollow(FOLLOW_expr1_in_fullExpr880);
            e = expr1();
            state._fsp--;

            exprVal = e;
            Match(input,EOF,FOLLOW_EOF_in_fullExpr886); 
        }
        catch (RecognitionException re) 
    	{
    	ReportError(re);
    	Recover(input,re);
    	}
        return exprVal;
    }
    // $ANTLR end "fullExpr"

    protected BelverenReportingExpressionParser.DFA17 dfa17;
	/// <summary>
	/// Creates the prediction DFA for atom; both constructors reach it after base initialisation,
	/// so dfa17 is set before any rule can run.
	/// </summary>
	private void InitializeCyclicDFAs()
	{
	    this.dfa17 = new BelverenReportingExpressionParser.DFA17(this);
	}

    /// <summary>
    /// Packed tables for dfa17 in the runtime's encoded form; the DFA17 arrays below unpack them
    /// once when the type is initialised. They must only change together with the alternatives of
    /// atom.
    /// </summary>
    private const string DFA17_eotS =
        "\u000B\uFFFF";
    private const string DFA17_eofS =
        "\u0003\uFFFF\u0001\u0006\u0001\uFFFF\u0001\u0006\u0005\uFFFF";
    private const string DFA17_minS =
        "\u0001\u0004\u0002\uFFFF\u0001\u0004\u0001\uFFFF\u0001\u0004\u0001\uFFFF\u0002\u0004\u0002\uFFFF";
    private const string DFA17_maxS =
        "\u0001\u001B\u0002\uFFFF\u0001\u001A\u0001\uFFFF\u0001\u001A\u0001\uFFFF\u0002\u001B\u0002\uFFFF";
    private const string DFA17_acceptS =
        "\u0001\uFFFF\u0001\u0001\u0001\u0002\u0001\uFFFF\u0001\u0006\u0001\uFFFF\u0001\u0003\u0002\uFFFF\u0001\u0004\u0001\u0005";
    private const string DFA17_specialS =
        "\u000B\uFFFF}>";

    /// <summary>
    /// One packed transition row per DFA state; an empty string is a row with no transitions.
    /// </summary>
    static readonly string[] DFA17_transitionS = {
    	"\u0002\u0001\u0002\uFFFF\u0001\u0004\u0009\uFFFF\u0001\u0002\u0001\uFFFF\u0001\u0001\u0004\uFFFF\u0001\u0001\u0001\uFFFF\u0001\u0003",
    	"",
    	"",
    	"\u0004\u0006\u0001\u0007\u0009\u0006\u0003\uFFFF\u0001\u0006\u0004\uFFFF\u0001\u0005",
    	"",
    	"\u0004\u0006\u0001\u0007\u0009\u0006\u0003\uFFFF\u0001\u0006\u0004\uFFFF\u0001\u0005",
    	"",
    	"\u0002\u0009\u0002\uFFFF\u0001\u0009\u0001\u000A\u0008\uFFFF\u0001\u0009\u0001\uFFFF\u0001\u0009\u0004\uFFFF\u0001\u0009\u0001\u0008\u0001\u0009",
    	"\u0002\u0009\u0002\uFFFF\u0001\u0009\u0001\u000A\u0008\uFFFF\u0001\u0009\u0001\uFFFF\u0001\u0009\u0004\uFFFF\u0001\u0009\u0001\u0008\u0001\u0009",
    	"",
    	""
    };

    /// <summary>
    /// Unpacked once per type and shared by every parser instance, since DFA17 only stores
    /// references to these arrays.
    /// </summary>
    static readonly short[] DFA17_eot = DFA.UnpackEncodedString(DFA17_eotS);
    static readonly short[] DFA17_eof = DFA.UnpackEncodedString(DFA17_eofS);
    static readonly char[] DFA17_min = DFA.UnpackEncodedStringToUnsignedChars(DFA17_minS);
    static readonly char[] DFA17_max = DFA.UnpackEncodedStringToUnsignedChars(DFA17_maxS);
    static readonly short[] DFA17_accept = DFA.UnpackEncodedString(DFA17_acceptS);
    static readonly short[] DFA17_special = DFA.UnpackEncodedString(DFA17_specialS);
    /// <summary>
    /// Static initializers run in textual order, so DFA17_transitionS must stay above this line, or
    /// ConvertAll would receive null when the type initialises.
    /// </summary>
    static readonly short[][] DFA17_transition = System.Array.ConvertAll<string, short[]>(DFA17_transitionS, DFA.UnpackEncodedString);

    /// <summary>
    /// Binds the unpacked tables to decision 17 so the runtime's Predict can walk them against the
    /// token stream; the recognizer reference ties the DFA to this parser's input and error
    /// reporting.
    /// </summary>
    protected class DFA17 : DFA
    {
        public DFA17( BaseRecognizer recognizer )
    	{
    	    this.recognizer = recognizer;
    	    this.decisionNumber = 17;
    	    this.eot = DFA17_eot;
    	    this.eof = DFA17_eof;
    	    this.min = DFA17_min;
    	    this.max = DFA17_max;
    	    this.accept = DFA17_accept;
    	    this.special = DFA17_special;
    	    this.transition = DFA17_transition;
        }

        /// <summary>
        /// Text of the decision being predicted, which the runtime puts into the
        /// NoViableAltException it builds for input that matches no alternative of atom.
        /// </summary>
        override public string Description
        {
            get { return "129:3: (s= numeric | s= str | t= SYMBOL | t= SYMBOL ( WS )* LPAREN e= expr1 ( COMMA e= expr1 )* RPAREN | t= SYMBOL ( WS )* LPAREN ( WS )* RPAREN | LPAREN e= expr1 RPAREN )"; }
        }

    }

    /// <summary>
    /// Follow sets for error recovery, one per matched element or called rule. Each BitSet holds
    /// the token types that may come after that element, and Match or PushFollow hands it to the
    /// runtime. They change only when the grammar's shape changes.
    /// </summary>
    public static readonly BitSet FOLLOW_set_in_numeric280 = new BitSet(new ulong[]{0x2100000UL});
    public static readonly BitSet FOLLOW_DIGIT_in_numeric302 = new BitSet(new ulong[]{0x2100002UL});
    public static readonly BitSet FOLLOW_DECIMAL_in_numeric317 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_DIGIT_in_numeric330 = new BitSet(new ulong[]{0x2000002UL});
    public static readonly BitSet FOLLOW_DECIMAL_in_numeric349 = new BitSet(new ulong[]{0x2000000UL});
    public static readonly BitSet FOLLOW_DIGIT_in_numeric361 = new BitSet(new ulong[]{0x2000002UL});
    public static readonly BitSet FOLLOW_QUOTE_in_str395 = new BitSet(new ulong[]{0x1FFFFFF0UL});
    public static readonly BitSet FOLLOW_BACKSLASH_in_str405 = new BitSet(new ulong[]{0x40000UL});
    public static readonly BitSet FOLLOW_QUOTE_in_str407 = new BitSet(new ulong[]{0x1FFFFFF0UL});
    public static readonly BitSet FOLLOW_BACKSLASH_in_str419 = new BitSet(new ulong[]{0x400000UL});
    public static readonly BitSet FOLLOW_BACKSLASH_in_str421 = new BitSet(new ulong[]{0x1FFFFFF0UL});
    public static readonly BitSet FOLLOW_set_in_str433 = new BitSet(new ulong[]{0x1FFFFFF0UL});
    public static readonly BitSet FOLLOW_QUOTE_in_str451 = new BitSet(new ulong[]{0x2UL});
    public static readonly BitSet FOLLOW_expr2_in_expr1472 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_OR_in_expr1484 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr2_in_expr1489 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_AND_in_expr1497 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr2_in_expr1501 = new BitSet(new ulong[]{0x30002UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2526 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_LT_in_expr2538 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2543 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_GT_in_expr2551 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2556 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_LTE_in_expr2564 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2568 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_GTE_in_expr2576 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2580 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_EQ_in_expr2588 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2593 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_NEQ_in_expr2601 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr3_in_expr2605 = new BitSet(new ulong[]{0xFC02UL});
    public static readonly BitSet FOLLOW_expr4_in_expr3631 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_ADDSIGN_in_expr3643 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr4_in_expr3647 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_MINSIGN_in_expr3655 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr4_in_expr3659 = new BitSet(new ulong[]{0x32UL});
    public static readonly BitSet FOLLOW_atom_in_expr4684 = new BitSet(new ulong[]{0xC2UL});
    public static readonly BitSet FOLLOW_MULSIGN_in_expr4696 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_atom_in_expr4700 = new BitSet(new ulong[]{0xC2UL});
    public static readonly BitSet FOLLOW_DIVSIGN_in_expr4708 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_atom_in_expr4712 = new BitSet(new ulong[]{0xC2UL});
    public static readonly BitSet FOLLOW_WS_in_atom737 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_numeric_in_atom750 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_str_in_atom760 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_SYMBOL_in_atom770 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_SYMBOL_in_atom780 = new BitSet(new ulong[]{0x4000100UL});
    public static readonly BitSet FOLLOW_WS_in_atom782 = new BitSet(new ulong[]{0x4000100UL});
    public static readonly BitSet FOLLOW_LPAREN_in_atom785 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr1_in_atom795 = new BitSet(new ulong[]{0x200200UL});
    public static readonly BitSet FOLLOW_COMMA_in_atom804 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr1_in_atom808 = new BitSet(new ulong[]{0x200200UL});
    public static readonly BitSet FOLLOW_RPAREN_in_atom818 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_SYMBOL_in_atom828 = new BitSet(new ulong[]{0x4000100UL});
    public static readonly BitSet FOLLOW_WS_in_atom830 = new BitSet(new ulong[]{0x4000100UL});
    public static readonly BitSet FOLLOW_LPAREN_in_atom833 = new BitSet(new ulong[]{0x4000200UL});
    public static readonly BitSet FOLLOW_WS_in_atom835 = new BitSet(new ulong[]{0x4000200UL});
    public static readonly BitSet FOLLOW_RPAREN_in_atom838 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_LPAREN_in_atom846 = new BitSet(new ulong[]{0xE140130UL});
    public static readonly BitSet FOLLOW_expr1_in_atom850 = new BitSet(new ulong[]{0x200UL});
    public static readonly BitSet FOLLOW_RPAREN_in_atom852 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_WS_in_atom862 = new BitSet(new ulong[]{0x4000002UL});
    public static readonly BitSet FOLLOW_expr1_in_fullExpr880 = new BitSet(new ulong[]{0x0UL});
    public static readonly BitSet FOLLOW_EOF_in_fullExpr886 = new BitSet(new ulong[]{0x2UL});

}
}
