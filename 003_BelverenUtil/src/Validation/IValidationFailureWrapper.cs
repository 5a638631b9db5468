/*
 * A validation failure that wraps another failure and exposes it as InnerFailure.
 */
namespace Belveren.Util.Validation
{
    public interface IValidationFailureWrapper : IValidationFailure
	{
		IValidationFailure InnerFailure
		{
			get;
		}
	}
}
