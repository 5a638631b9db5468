namespace Belveren.Util.Validation {
	using System;

	/// <summary>
	/// Carries a failed ValidationResult out of the code that found it.
	/// </summary>
	public class ValidationException : Exception {
		private ValidationResult validationResult;

		public ValidationException(ValidationResult validationResult) {
			this.validationResult = validationResult;
		}

		public ValidationResult ValidationResult {
			get { return validationResult; }
		}
	}
}
