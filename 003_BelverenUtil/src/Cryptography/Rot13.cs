namespace Belveren.Util.Cryptography {
	using System;
	using System.Text;

	/// <summary>
	/// Util class to transform string values using Rot13 algorithm
	/// </summary>
	public static class Rot13 {
		/// <summary>
		/// Transforms a string value using Rot13 algorithm. Characters outside of A-Z and a-z ranges will not be transformed.
		/// </summary>
		public static string Transform(string input) {
			// A null input throws from the StringBuilder constructor. Applying Transform twice
			// returns the original text.
			StringBuilder result = new StringBuilder(input);
			const string SrcChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			const string DstChars = "nopqrstuvwxyzabcdefghijklmNOPQRSTUVWXYZABCDEFGHIJKLM";
			for (int i = 0; i < result.Length; i++) {
				// Characters at the same index in SrcChars and DstChars are 13 letters apart, with
				// case preserved. Non-ASCII letters are not found and stay unchanged.
				int index = SrcChars.IndexOf(result[i]);
				if (index >= 0) {
					result[i] = DstChars[index];
				}
			}
			return result.ToString();
		}
	}
}
