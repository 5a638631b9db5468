using System;

namespace Belveren.Util.Validation {
    public class ExceptionValidationFailure<T> : ValidationFailure where T : Exception {
        private T exception;

        protected ExceptionValidationFailure(T exception) {
            this.exception = exception;

            // Exception must be non-null here, or its ToString throws before the failure is built.
            Tokens["Exception"] = Exception.ToString();
            Tokens["ExceptionMessage"] = Exception.Message;
            // An exception that was never thrown has no stack trace; it is shown as empty.
            Tokens["ExceptionStack"] = Exception.StackTrace ?? string.Empty;
        }

        public T Exception { get { return exception; } }
    }
}
