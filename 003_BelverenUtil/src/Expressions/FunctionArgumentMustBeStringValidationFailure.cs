/*
 * Built by DefaultFunction for a non-string argument. Tokens get the function name and 1-based
 * index.
 */
namespace Belveren.Util.Expressions {
	using Belveren.Util.Validation;

	public class FunctionArgumentMustBeStringValidationFailure : ValidationFailure {
		internal FunctionArgumentMustBeStringValidationFailure(string func, int argIndex) {
			Tokens["Function"] = func;
			Tokens["ArgIndex"] = argIndex.ToString();
		}
	}
}
