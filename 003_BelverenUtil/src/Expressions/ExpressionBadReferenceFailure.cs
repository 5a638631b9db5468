/*
 * Records an expression reference that could not be resolved, keeping the token text and token
 * index and copying both, with the whole expression, into Tokens as strings.
 */
using System;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions {
	public class ExpressionBadReferenceFailure : ValidationFailure {
		private int index;
		private string token;

		internal ExpressionBadReferenceFailure( string token, string expression, int index ) {
			this.token = token;
			this.index = index;
			this.Tokens["Token"] = token;
			this.Tokens["Expression"] = expression;
			this.Tokens["Index"] = index.ToString();
		}

		public string Token {
			get { return token; }
		}
		public int Index {
			get { return index; }
		}
	}
}
