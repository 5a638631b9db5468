using System;
using System.Collections.Generic;

namespace Belveren.Util.Validation
{
	/// <summary>
	/// This class encapsulates an error message that should be displayed to the user.
	/// It holds the message and token values that can be replaced in the main message. Tokens use the curly
	/// bracket symbol {} to denote a value that, when rendered is displayed in context to an HTML control for example.
	/// </summary>
	/// <remarks>This class is designed for extending. Exposing methods that users can use to render different types of
	/// messages. At present just results in ToString.</remarks>
	public class ValidationMessage
	{
		#region Constructor

		/// <summary>
		/// Constructs a message.
		/// </summary>
		/// <param name="errorMessage">A formatted string that has tokens within in, using curly brackets {}.</param>
		public ValidationMessage( string errorMessage )
		{
			if ( String.IsNullOrEmpty( errorMessage ) )
			{
				throw new System.ArgumentException( "errorMessage" );
			}
			this.errorMessage = errorMessage;
			ExtractTokens();
		}
		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Look up a value for a given token. Usually this is a placeholder in the error message.
		/// Use the curlybracket {} to denote the placeholder name within the error message, then use this like so:
		/// string error = "Please choose an {Choice}.";
		/// ValidationMessage msg = new ValidationMessage(error);
		/// msg["Choice"] = "option between a and b";
		/// string friendlyMessage = msg.ToString();
		/// Asserts(friendlyMessage == "Please choose an option between a and b.");
		/// </summary>
		/// <param name="token">The placeholder name.</param>
		/// <returns>The value for the placeholder, or null if none was set.</returns>
		public string this[string token]
		{
			get
			{
				string s;
				tokenValues.TryGetValue( token, out s );
				return s;
			}

			set
			{
				// Empty token names are rejected because ExtractTokens never records them, so they
				// could not be substituted.
				if ( String.IsNullOrEmpty( token ) )
				{
					throw new ArgumentException( "token" );
				}
				if ( value == null )
				{
					throw new ArgumentNullException( "value" );
				}
				tokenValues[token] = value;
			}
		}
		#endregion Public Properties

		#region Public Methods

		public override string ToString()
		{
			string val;
			string retVal = errorMessage;
			// Only tokens found in the message at construction are replaced, and a token with no
			// value set is left as it appears, braces included.
			foreach ( string token in tokens )
			{
				if ( tokenValues.TryGetValue( token, out val ) )
				{
					// Replace substitutes every occurrence. A token that appears twice is listed
					// twice, which does no harm.
					retVal = retVal.Replace( '{' + token + '}', val );
				}
			}
			return retVal;
		}
		#endregion Public Methods


		#region Private Methods

		private void ExtractTokens()
		{
			const char open = '{';
			const char close = '}';

			// Splitting on '{' leaves each token at the start of a chunk up to its first '}'. For
			// "a {X} b {Y}" this gives X and Y, while "{}" is skipped.
			string[] chunks = errorMessage.Split( open );
			foreach ( string c in chunks )
			{
				int end = c.IndexOf( close );
				if ( end >= 0 )
				{
					string token = c.Substring( 0, end );
					if ( token.Length != 0 )
					{
						tokens.Add( token );
					}
				}
			}
		}
		#endregion Private Methods


		#region Private Data

		private string errorMessage;
		private List<string> tokens = new List<string>();
		private Dictionary<string, string> tokenValues = new Dictionary<string, string>();
		#endregion Private Data
	}
}
