/*
 * Validation failure recording that two grammar terms could both match the input at one parse
 * position. It always reports as an error and never as a warning. Its message names the position
 * and both terms through their ToString forms and ignores the ValidationContext passed in.
 */
using System;

using Belveren.Util.Validation;

namespace Belveren.Util.Parser.Validation
{
    class AmbiguousGrammarFailure<TInput, TOutput> : IValidationFailure
    {
        public AmbiguousGrammarFailure(Term<TInput,TOutput> match1, Term<TInput,TOutput> match2, ParseContext context)
        {
            this.match1 = match1;
            this.match2 = match2;
            parsecontext = context;
        }

        #region IValidationFailure Members

        public ValidationMessage GetMessage(ValidationContext context)
        {
            return new ValidationMessage(String.Format(
                "Ambiguous input at {0} could match '{1}' or '{2}': ", parsecontext, match1, match2));
        }

        public bool IsError
        {
            get { return true; }
        }

        public bool IsWarning
        {
            get { return false; }
        }

        #endregion

        private Term<TInput, TOutput> match1, match2;
        private ParseContext parsecontext;
    }
}
