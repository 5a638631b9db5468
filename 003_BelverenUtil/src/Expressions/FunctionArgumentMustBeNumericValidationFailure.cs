/*
 * Built by DefaultFunction for a non-numeric argument. Tokens get the function name and 1-based
 * index.
 */
namespace Belveren.Util.Expressions {
	using Belveren.Util.Validation;

	public class FunctionArgumentMustBeNumericValidationFailure : ValidationFailure {
		internal FunctionArgumentMustBeNumericValidationFailure(string func, int argIndex) {
			Tokens["Function"] = func;
			Tokens["ArgIndex"] = argIndex.ToString();
		}
	}
}
