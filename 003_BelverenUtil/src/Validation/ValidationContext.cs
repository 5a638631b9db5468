/*
 * Holds the assembly that contains the error messages and a key mask for validation messages. It
 * also offers an overridable hook for applying a failure's state.
 */
using System;
using System.Reflection;

namespace Belveren.Util.Validation
{
    public class ValidationContext
    {
        private Assembly assemblyContainingTheErrorMessage;
        private string keyMask;
        public ValidationContext(Assembly assemblyContainingTheErrorMessage, string keyMask)
        {
            this.assemblyContainingTheErrorMessage = assemblyContainingTheErrorMessage;
            this.keyMask = keyMask;
            // A null or empty mask falls back to "{0}". Any other mask must contain "{0}", or
            // ArgumentException is thrown.
            if (String.IsNullOrEmpty(keyMask)) this.keyMask = "{0}";
            if (!this.keyMask.Contains("{0}")) throw new ArgumentException("keyMask");
        }

        public string KeyMask
        {
            get { return this.keyMask; }
        }

        public Assembly AssemblyContainingTheErrorMessage
        {
            get { return this.assemblyContainingTheErrorMessage; }
        }

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void ApplyValidationState( IValidationFailure error, ValidationMessage message )
        {
        }
    }
}
