using System.Collections.Generic;
using System;
using System.Reflection;
using System.Reflection.Emit;
using Antlr.Runtime;
using Belveren.Util.Expressions;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions {

	/// <summary>
	/// Default Reference Provider
	/// Maintains a list of constants and functions
	/// </summary>
	public class DefaultReferenceProvider : IReferenceProvider {

		#region Constants and Functions
		/// <summary>
		/// Sets a constant, overwriting a constant already registered with that name.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void SetConstant( string name, decimal value ) {
			// Keys are stored lower-case, so names differing only in case replace each other.
			referenceValues[name.ToLowerInvariant()] = new NamedConstantExpression( name, new PrimitiveNumericExpression( value ) );
		}
		/// <summary>
		/// Registers a function, possibly overwriting a function already registered with that name.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="function"></param>
		public void SetFunction( string name, IFunction function ) {
			functions[name.ToLowerInvariant()] = function;
		}
		#endregion

		#region IReferenceProvider<IExpression,IFunction> Methods
		private IDictionary<string, IExpression> referenceValues = new Dictionary<string, IExpression>();
		private IDictionary<string, IFunction> functions = new Dictionary<string, IFunction>();
		/// <summary>
		/// Null means not found; the engine then asks the next provider.
		/// </summary>
		IExpression IReferenceProvider.GetValue( string tokenName ) {
			IExpression expr;
			if( referenceValues.TryGetValue( tokenName.ToLowerInvariant(), out expr ) ) return expr;
			return null;
		}
		IFunction IReferenceProvider.GetFunction( string tokenName ) {
			IFunction func;
			if( functions.TryGetValue( tokenName.ToLowerInvariant(), out func ) ) return func;
			return null;
		}
		#endregion
	}

	/// <summary>
	/// ExpressionEngine parses infix expressions into IExpression object trees.
	/// Designed to be used in a pipe-and-filter architecture, you can register your
	/// own constants and functions to use in expressions.
	/// </summary>
	public class ExpressionEngine : DefaultReferenceProvider {

		/// <summary>
		/// Later registrations replace earlier ones with the same lower-cased name.
		/// </summary>
		public static ExpressionEngine CreateDefaultExpressionEngine() {
			ExpressionEngine expressionEngine = new ExpressionEngine();
			MathFunctions.RegisterOn( expressionEngine );
			LogicalFunctions.RegisterOn( expressionEngine );
			StringFunctions.RegisterOn( expressionEngine );
			DateFunctions.RegisterOn( expressionEngine );
			ConversionFunctions.RegisterOn( expressionEngine );
			return expressionEngine;
		}

		#region Reference Providers
		private IList<IReferenceProvider> referenceProviders = new List<IReferenceProvider>();

		/// <summary>
		/// The reference providers this expression engine is using. Add and remove
		/// reference providers to configure which constants and functions your expressions can use.
		/// THis accessor returns an ICollection of reference providers registered with this expression engine.
		/// Update with caution.
		/// </summary>
		public ICollection<IReferenceProvider> ReferenceProviders {
			get { return referenceProviders; }
		}
		#endregion

		#region Variable Registration
		private IDictionary<string, IExpression> variableExpressions = new Dictionary<string, IExpression>();
		/// <summary>
		/// Indices only grow; registering a name again gives a new index and the old one stays in
		/// use.
		/// </summary>
		private int variableIndexCount = 0;

		/// <summary>
		/// Registers a variable with a specified name and type.
		/// </summary>
		public int RegisterVariable( string name, ExpressionType variableType ) {
			int index = variableIndexCount++;
			variableExpressions[name.ToLowerInvariant()] = new RuntimeVariableExpression( name, index, variableType );
			return index;
		}
		#endregion

		#region Constructors
		public ExpressionEngine() {
			// The engine is its own first provider, so its constants and functions are looked up
			// before any added later.
			referenceProviders.Add( this ); // We will use our DefaultReferenceProvider for constants and functions
		}
		#endregion

		#region Parser
		/// <summary>
		/// Transates a string infix expression into an IExpression object tree.
		/// The parsedExpression is where the expression object tree is placed.
		/// The return value is a ValidationResult, which is empty if parsing was successful.
		/// </summary>
		/// <param name="expr"></param>
		/// <param name="parsedExpression"></param>
		/// <returns></returns>
		public ValidationResult Parse( string expr, out IExpression parsedExpression ) {
			// Stays null on any failure; only an empty ValidationResult means parsedExpression is
			// usable.
			parsedExpression = null;
			ICharStream antlrCharacterStream = new ANTLRStringStream( expr );
			var lexer = new BelverenReportingExpressionLexer( antlrCharacterStream );
			var tokens = new CommonTokenStream( lexer );
			var parser = new BelverenReportingExpressionParser( tokens );
			parser.ExpressionEngine = this;
			ValidationResult validationResult = new ValidationResult();
			try {
				parsedExpression = parser.fullExpr();
			}
			catch( RecognitionException e ) {
				// Only these three exception types become validation failures; anything else
				// reaches the caller.
				validationResult.Add( new ExpressionParseFailure( expr, e.Index ) );
			}
			catch( InvalidReferenceTokenException e ) {
				validationResult.Add( new ExpressionBadReferenceFailure( e.Token.Text, expr, e.Token.TokenIndex ) );
			}
			catch( ValidationException expValidEx ) {
				validationResult.Add( expValidEx.ValidationResult );
			}
			return validationResult;
		}
		#endregion

		#region Expression Compilation
		/// <summary>
		/// Produce a compiled delegate of an IExpression object tree.
		/// </summary>
		/// <param name="expr"></param>
		/// <returns></returns>
		public static ExpressionMethod GenerateMethod( IExpression expr ) {
			// The delegate takes args as IExpression[] and returns decimal; the emitted body must
			// leave exactly one decimal on the stack before Ret.
			var method = new DynamicMethod( "Evaluate", typeof( decimal ), new Type[] { typeof( IExpression[] ) } );
			method.DefineParameter( 1, ParameterAttributes.None, "args" );
			GenerateIL( method.GetILGenerator(), expr );
			return (ExpressionMethod)method.CreateDelegate( typeof( ExpressionMethod ) );
		}

		public static StringExpressionMethod GenerateStringMethod( IExpression expr ) {
			IStringExpression sExpr = expr as IStringExpression;
			if( sExpr == null ) throw new ArgumentException( "Expression must implement IStringExpression", "expr" );

			var method = new DynamicMethod( "Evaluate", typeof( string ), new Type[] { typeof( IExpression[] ) } );
			method.DefineParameter( 1, ParameterAttributes.None, "args" );
			GenerateIL( method.GetILGenerator(), sExpr );
			return (StringExpressionMethod)method.CreateDelegate( typeof( StringExpressionMethod ) );
		}


		public static DateExpressionMethod GenerateDateMethod( IExpression expr ) {
			IDateExpression dateExpression = expr as IDateExpression;
			if( dateExpression == null ) throw new ArgumentException( "Expression must implement IDateExpression", "expr" );

			var method = new DynamicMethod( "Evaluate", typeof( Date ), new Type[] { typeof( IExpression[] ) } );
			method.DefineParameter( 1, ParameterAttributes.None, "args" );
			GenerateIL( method.GetILGenerator(), dateExpression );
			return (DateExpressionMethod)method.CreateDelegate( typeof( DateExpressionMethod ) );
		}

		private static void GenerateIL( ILGenerator gen, IExpression expr ) {
			expr.GenerateIL( gen );
			gen.Emit( OpCodes.Ret );
		}

		private static void GenerateIL( ILGenerator gen, IStringExpression expr ) {
			expr.GenerateStringIL( gen );
			gen.Emit( OpCodes.Ret );
		}


		private static void GenerateIL( ILGenerator gen, IDateExpression expr ) {
			expr.GenerateDateIL( gen );
			gen.Emit( OpCodes.Ret );
		}
		#endregion

		#region Create Expressions
		internal IExpression CreateReferenceExpression( IToken token ) {
			String tokenName = token.Text;

			// look for registered runtime variables first
			IExpression result;
			// Registered variables hide constants of the same name in every provider.
			if( variableExpressions.TryGetValue( tokenName.ToLowerInvariant(), out result ) == true ) return result;

			// search our reference providers
			foreach( var provider in referenceProviders ) {
				// Providers are asked in list order and the first non-null result wins.
				result = provider.GetValue( tokenName );
				if( result != null ) return result;
			}

			// Throw a special exception here because we are not a subclass of exception.
			// We will catch it in the parse routine where we have access to the parsin information (which we want in the exception message)
			throw new InvalidReferenceTokenException( token );
		}

		internal IExpression CreateFunctionExpression( IToken token, IList<IExpression> args ) {
			String tokenName = token.Text;

			bool badArguments = false;

			// A later provider with the right argument count can still match after an earlier
			// mismatch.
			foreach( var provider in referenceProviders ) {
				IFunction func = provider.GetFunction( tokenName );

				if( func != null ) {
					// The match is by argument count only; the first provider with that count
					// wins.
					if( func.NumberOfArguments == args.Count ) return func.CreateExpression( args );
					else badArguments = true;
				}
			}

			// Throw an exception because we don't have an arguments of this name or
			// we have a name but we don't have an overload for the passed number of args.
			// We currently have no concept of overloading functions by return type or argument type
			if( badArguments )
				throw new ValidationException( new ValidationResult( new ExpressionBadFunctionArgumentsFailure( tokenName, token.TokenIndex ) ) );
			else
				throw new ValidationException( new ValidationResult( new ExpressionBadFunctionFailure( tokenName, token.TokenIndex ) ) );
		}
		internal IExpression CreateNumericPrimitive( string numeric ) {
			decimal value;
			// The lexer always reads '.' as the decimal point, so the literal is parsed with the
			// invariant culture whatever the thread culture is.
			if( !Decimal.TryParse( numeric, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value ) ) {
				var validationResult = new ValidationResult( new ExpressionPrimitiveOverflowFailure( numeric ) );
				throw new ValidationException( validationResult );
			}

			return new PrimitiveNumericExpression( value );
		}

		internal IExpression CreateStringPrimitive( string str ) {
			return new PrimitiveStringExpression( str );
		}
		#endregion


		#region InvalidReferenceTokenException

		// This is a gross hack but the only option we have since you can't throw exceptions in ANTLR semantic predicates ;(
		internal class InvalidReferenceTokenException : Exception {
			private IToken token;
			public InvalidReferenceTokenException( IToken token ) {
				this.token = token;
			}

			public IToken Token {
				get { return token; }
			}

		}

		#endregion
	}
}
