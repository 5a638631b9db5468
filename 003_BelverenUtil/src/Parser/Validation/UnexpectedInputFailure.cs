/*
 * Validation failure for input the parser could not accept. It is always an error and never a
 * warning, and its message gives the position from the stored ParseContext.
 */
using Belveren.Util.Validation;

namespace Belveren.Util.Parser.Validation
{
    class UnexpectedInputFailure : IValidationFailure
    {
        ParseContext context;

        public UnexpectedInputFailure(ParseContext context)
        {
            this.context = context;
        }

        public ValidationMessage GetMessage(ValidationContext context)
        {
            return new ValidationMessage("Unexpected input: " + this.context.ToString());
        }

        public bool IsError
        {
            get { return true; }
        }

        public bool IsWarning
        {
            get { return false; }
        }
    }
}
