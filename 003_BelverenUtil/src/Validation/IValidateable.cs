/*
 * Objects that can check themselves and return a ValidationResult.
 */
namespace Belveren.Util.Validation
{
	public interface IValidateable
	{
		ValidationResult Validate();
	}
}
