using System;

namespace Belveren.Util.Validation {
    public class ExceptionValidationFailure<T> : ValidationFailure where T : Exception {
        private T exception;

        protected ExceptionValidationFailure(T exception) {
            this.exception = exception;

            // Exception must be non-null here, or its ToString throws before the failure is built.
            Tokens["Exception"] = Exception.ToString();
            Tokens["ExceptionMessage"] = Exception.Message;
            Tokens["ExceptionStack"] = Exception.StackTrace;
        }

        public T Exception { get { return exception; } }
    }
}
