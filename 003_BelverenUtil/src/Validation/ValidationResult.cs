namespace Belveren.Util.Validation {
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Uniquely representes a test to determine if one or more ValidationFailures exist
	/// </summary>
	public sealed class ValidationResult : IEnumerable<IValidationFailure> {
		/// <summary>
		/// Only non-null failures are ever stored.
		/// </summary>
		private List<IValidationFailure> failures = new List<IValidationFailure>();

		public ValidationResult() { }

		public ValidationResult(IValidationFailure validationFailure) {
			Add(validationFailure);
		}

		public ValidationResult(ValidationResult validationResult) {
			Add(validationResult);
		}

		public bool Succeeded {
			// Warnings count too, so a result holding only warnings is Failed and not Succeeded.
			get { return FailureCount == 0; }
		}

		public bool Failed {
			get { return !Succeeded; }
		}

		public bool HasErrors {
			get {
				foreach (IValidationFailure fail in failures) {
					if (fail.IsError) {
						return true;
					}
				}
				return false;
			}
		}

		public bool HasWarnings {
			get {
				foreach (IValidationFailure fail in failures) {
					if (fail.IsWarning) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Adds an item of type ValidationFailure
		/// </summary>
		public void Add(IValidationFailure validationFailure) {
			if (validationFailure == null) {
				// A null failure is ignored, which lets callers pass optional failures without
				// checking.
				return;
			}
			failures.Add(validationFailure);
		}

		/// <summary>
		/// Adds a ValidationResult object
		/// </summary>
		public void Add(ValidationResult validationResult) {
			if (validationResult != null) {
				// Copies the other result's failures by reference. Adding a result to itself would
				// modify the list while enumerating it.
				foreach (IValidationFailure failure in validationResult) {
					Add(failure);
				}
			}
		}

		/// <summary>
		/// Gets the number of failures that exist in the ValidationResult
		/// </summary>
		public int FailureCount {
			get { return failures.Count; }
		}

		/// <summary>
		/// Allows validation failures to be accessed directly by index
		/// </summary>
		public IValidationFailure this[int index] {
			get {
				return failures[index];
			}
		}

		/// <summary>
		/// Allows enumeration of ValidationFailures
		/// </summary>
		public IEnumerator<IValidationFailure> GetEnumerator() {
			return failures.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable<IValidationFailure>)this).GetEnumerator();
		}
	}
}
