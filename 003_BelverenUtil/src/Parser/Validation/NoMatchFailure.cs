/*
 * Reports a parse where no rule matched, always as an error and never a warning, with message text
 * built from the stored parse context instead of resource lookups.
 */
namespace Belveren.Util.Parser.Validation
{
	using Belveren.Util.Validation;

	/// <summary>
	///		**For Internal Use Only**
	/// </summary>
	internal class NoMatchFailure : IValidationFailure
	{
		ParseContext context;

		public NoMatchFailure(ParseContext context)
		{
			this.context = context;
		}

		public ValidationMessage GetMessage(ValidationContext context)
		{
			// The parameter shares the field's name, so this.context is needed to reach the stored
			// ParseContext.
			ValidationMessage message = new ValidationMessage("No rules matched: " + this.context.ToString());
			return message;
		}

		public bool IsError
		{
			get
			{
				return true;
			}
		}

		public bool IsWarning
		{
			get
			{
				return false;
			}
		}
	}
}
