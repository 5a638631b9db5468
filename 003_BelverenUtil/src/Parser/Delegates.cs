/*
 * Callback shapes for parser rules: transform tokens or completions, validate a completion into a
 * result, or react when a rule completes.
 */
namespace Belveren.Util.Parser
{
	using Belveren.Util.Validation;

	public delegate Token TokenTransformHandler(Token input);
	public delegate void RuleValidationHandler(Completion data, ValidationResult result);
	public delegate void RuleCompletionHandler(Completion completion);
	public delegate Completion RuleTransformHandler(Completion input);
}
