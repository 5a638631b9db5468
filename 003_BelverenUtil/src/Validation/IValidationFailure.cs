/*
 * One validation finding: a message for a given context, flagged as a warning or as an error.
 */
namespace Belveren.Util.Validation
{
	public interface IValidationFailure
	{
		ValidationMessage GetMessage(ValidationContext context);

		bool IsWarning
		{
			get;
		}

		bool IsError
		{
			get;
		}
	}
}
