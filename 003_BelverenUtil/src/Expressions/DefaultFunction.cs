namespace Belveren.Util.Expressions {
	using System;
	using System.Collections.Generic;

	using Belveren.Util.Validation;

	/// <summary>
	/// This default function is used for registered functions. It checks the argument types
	/// and creates the function expression.
	/// </summary>
	internal class DefaultFunction<TExpression> : IFunction where TExpression : AbstractFunctionExpression, IExpression, new() {
		private string funcName;
		private int numArgs;
		private FunctionArgTypes argTypes;
		/// <summary>
		/// There is one cache per closed TExpression type; the static field is not shared across
		/// different type arguments.
		/// </summary>
		private static IDictionary<Type, IFunction> instances = new Dictionary<Type, IFunction>();


		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="funcName">The funcName value for this.funcName</param>
		public DefaultFunction(string funcName, int numArgs, FunctionArgTypes argTypes) {
			this.funcName = funcName;
			this.numArgs = numArgs;
			this.argTypes = argTypes;
		}

		/// <summary>
		/// Returns the numArgs value
		/// </summary>
		public int NumberOfArguments {
			get { return numArgs; }
		}

		/// <summary>
		/// returns a new expression of type TExpression
		/// </summary>
		/// <returns>The new object of type TExpression</returns>
		public IExpression CreateExpression(IList<IExpression> arguments) {
			// Argument positions in failures are 1-based. Only the first offending argument is
			// reported, and it is reported by throwing.
			if (argTypes == FunctionArgTypes.NumericOnly) {
				int argIndex = 1;
				foreach (IExpression arg in arguments) {
					if (ExpressionUtils.IsDecimalBacked(arg.ExpressionType) == false) {
						throw new ValidationException(new ValidationResult(new FunctionArgumentMustBeNumericValidationFailure(funcName, argIndex)));
					}
					argIndex++;
				}
			}
			else if (argTypes == FunctionArgTypes.StringOnly) {
				int argIndex = 1;
				foreach (IExpression arg in arguments) {
					if (arg.ExpressionType != ExpressionType.String) {
						throw new ValidationException(new ValidationResult(new FunctionArgumentMustBeStringValidationFailure(funcName, argIndex)));
					}
					argIndex++;
				}
			}
			else if (argTypes == FunctionArgTypes.NullableOnly) {
				int argIndex = 1;
				foreach (IExpression arg in arguments) {
					if (arg is INullableExpression == false) {
						throw new ValidationException(new ValidationResult(new FunctionArgumentMustBeNullableValidationFailure(funcName, argIndex)));
					}
					argIndex++;
				}
			}
			else if (argTypes == FunctionArgTypes.DateOnly) {
				int argIndex = 1;
				foreach (IExpression arg in arguments) {
					if (arg is IDateExpression == false) {
						throw new ValidationException(new ValidationResult(new FunctionArgumentMustBeDateValidationFailure(funcName, argIndex)));
					}
					argIndex++;
				}
			}

			// Any argTypes value other than the four checked passes every argument through
			// unchecked.
			AbstractFunctionExpression expression = new TExpression();
			// The argument count is not compared with numArgs here.
			expression.SetArguments(arguments);
			return expression;
		}

		/// <summary>
		/// Getter for the intance backing field. This is instantiatied at most one
		/// time per operator subclass of this
		/// </summary>
		public static IFunction Instance(string funcName, int numArgs, FunctionArgTypes argTypes) {
			lock (instances) {
				IFunction instance;
				// Only numArgs is compared with the cached instance. A different funcName or
				// argTypes on a later call is silently ignored and the first values are kept.
				if (instances.TryGetValue(typeof(TExpression), out instance)) {
					if (instance.NumberOfArguments != numArgs) {
						throw new ArgumentException("numArgs does not match previous numArgs", "numArgs");
					}
				}
				else {
					instance = new DefaultFunction<TExpression>(funcName, numArgs, argTypes);
					instances[typeof(TExpression)] = instance;
				}
				return instance;
			}
		}

		/// <summary>
		/// Getter for the intance backing field. This is instantiatied at most one
		/// time per operator subclass of this
		/// </summary>
		public static IFunction Instance(string funcName, int numArgs) {
			// Defaults to numeric-only argument checking.
			return Instance(funcName, numArgs, FunctionArgTypes.NumericOnly);
		}
	}
}
