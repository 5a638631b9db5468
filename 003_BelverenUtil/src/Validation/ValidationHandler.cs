/*
 * A callback that receives a finished ValidationResult.
 */
namespace Belveren.Util.Validation
{
	public delegate void ValidationHandler(ValidationResult result);
}
