/*
 * Validation failure holding a token and its index. Both are also stored in Tokens under Token and
 * Index, with the index as text.
 */
namespace Belveren.Util.Expressions {
	using System;
	using Belveren.Util.Validation;

	public class ExpressionBadFunctionFailure : ValidationFailure {
		private int    index;
		private string token;

		internal ExpressionBadFunctionFailure(string token, int index) {
			this.token = token;
			this.index = index;

			Tokens["Token"] = token;
			Tokens["Index"] = index.ToString();
		}

		public string Token {
			get {
				return token;
			}
		}

		public int Index {
			get {
				return index;
			}
		}
	}
}
