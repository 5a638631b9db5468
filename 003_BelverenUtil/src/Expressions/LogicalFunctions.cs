/*
 * Registers the If and IsNull functions on a reference provider and defines the expression classes
 * they build. CreateExpression in If checks that the condition is decimal-backed. It then picks a
 * string, date or numeric variant from the types of the two branch arguments. Each variant
 * evaluates the condition and then only the chosen branch, both when evaluating directly and in
 * the IL it emits. IsNull wraps one nullable argument and reports whether it is null, as a bool or
 * as 1 and 0.
 */
namespace Belveren.Util.Expressions
{
	using System;
	using System.Collections.Generic;
	using Belveren.Util.Validation;
	using System.Reflection.Emit;
	
	public static class LogicalFunctions
	{
		public static void RegisterOn(DefaultReferenceProvider functionProvider)
		{
            // If is registered as one shared instance.
            functionProvider.SetFunction("If", IfFunction.Instance);
            // IsNull is declared with exactly one argument of the NullableOnly kind.
            functionProvider.SetFunction("IsNull", DefaultFunction<IsNullExpression>.Instance("IsNull", 1, FunctionArgTypes.NullableOnly));
		}

		private class IfFunction : IFunction
		{
            private static IfFunction instance;

            /// <summary>
            /// Creates the instance on first access and returns that same object on every later
            /// access.
            /// </summary>
            public static IFunction Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new IfFunction();
                    }
                    return instance;
                }
            }

			public int NumberOfArguments
			{
				get
				{
					return 3;
				}
			}

			/// <summary>
			/// Indexes arguments 0 to 2, so it depends on being given the three arguments that
			/// NumberOfArguments declares.
			/// </summary>
			public IExpression CreateExpression(IList<IExpression> arguments)
			{
				// The condition must have a decimal-backed type, and the failure reports argument
				// position 1, counting from one.
				if (!ExpressionUtils.IsDecimalBacked(arguments[0].ExpressionType))
				{
					throw new ValidationException(new ValidationResult(new ArgumentMustBeBooleanValidationFailure(1)));
				}

				// The checks run in order: two Strings give the string variant, two Dates give the
				// date variant, and two decimal-backed types give the numeric variant. Any other
				// pair throws the consistency failure.
				if (arguments[1].ExpressionType == ExpressionType.String && arguments[2].ExpressionType == ExpressionType.String)
				{
					IfStringExpression target = new IfStringExpression();
					target.SetArguments(arguments);
					return target;
				}
				else if (arguments[1].ExpressionType == ExpressionType.Date && arguments[2].ExpressionType == ExpressionType.Date)
				{
					IfDateExpression target = new IfDateExpression();
					target.SetArguments(arguments);
					return target;
				}
				else if (ExpressionUtils.IsDecimalBacked(arguments[1].ExpressionType) && ExpressionUtils.IsDecimalBacked(arguments[2].ExpressionType))
				{
					IfNumericExpression target = new IfNumericExpression();
					target.SetArguments(arguments);
					return target;
				}
				else
				{
					throw new ValidationException(new ValidationResult(new IfReturnValueMustBeConsistentValidationFailure()));
				}
			}
		}

		public class ArgumentMustBeBooleanValidationFailure : ValidationFailure
		{
			internal ArgumentMustBeBooleanValidationFailure(int argIndex)
			{
			}
		}

		public class IfReturnValueMustBeConsistentValidationFailure : ValidationFailure
		{
			internal IfReturnValueMustBeConsistentValidationFailure()
			{
			}
		}

		/// <summary>
		/// Shared base of the three If variants; it holds the If name and the args that
		/// CreateExpression fills through SetArguments.
		/// </summary>
		private abstract class IfExpression : AbstractFunctionExpression
		{
			public IfExpression() : base ("If") {}

			protected bool EvaluateCondition(IExpression[] runtimeVariables)
			{
				IExpression condition = args[0];
                // A condition that implements IBooleanExpression is asked directly; any other
                // condition counts as true when its decimal value is nonzero, so 0.5 is true and 0
                // is false.
                IBooleanExpression booleanCondition = condition as IBooleanExpression;
                if(booleanCondition != null)
                {
                    return booleanCondition.EvaluateBool(runtimeVariables);
                }
                else
				{
                    return condition.Evaluate(runtimeVariables) != 0;
				}
			}
		}

		private class IfNumericExpression : IfExpression
		{
			/// <summary>
			/// Only the selected branch is evaluated, so the other branch's errors or costs never
			/// arise.
			/// </summary>
			public override decimal Evaluate(IExpression[] runtimeVariables)
			{
				if (EvaluateCondition(runtimeVariables))
				{
					return this.args[1].Evaluate(runtimeVariables);
				}
				else
				{
					return this.args[2].Evaluate(runtimeVariables);
				}
			}

			public override void GenerateIL(ILGenerator gen)
			{
				// The condition leaves a bool on the stack and Brfalse jumps to the else branch.
				// The then branch ends with an unconditional jump past the else code, so either
				// path leaves exactly one value.
				Label falseLabel = gen.DefineLabel();
				Label endLabel = gen.DefineLabel();
				
				ILUtils.GenerateBoolIL(gen, args[0]);

				gen.Emit(OpCodes.Brfalse, falseLabel);

				args[1].GenerateIL(gen);
				gen.Emit(OpCodes.Br, endLabel);

				gen.MarkLabel(falseLabel);
				args[2].GenerateIL(gen);
				gen.MarkLabel(endLabel);
			}
			
			public override ExpressionType ExpressionType
			{
				get
				{
					// The result type is whatever ExpressionUtils combines from the types of the
					// two branches.
					return ExpressionUtils.TypeCombination(args[1].ExpressionType, args[2].ExpressionType);
				}
			}
		}

		private class IfStringExpression : IfExpression, IStringExpression
		{
			#region IStringExpression Members

			public string EvaluateString(IExpression[] runtimeVariables)
			{
				if (EvaluateCondition(runtimeVariables))
				{
					// The casts rely on both branches implementing IStringExpression;
					// CreateExpression builds this variant only when both branches report String.
					return ((IStringExpression)this.args[1]).EvaluateString(runtimeVariables);
				}
				else
				{
					return ((IStringExpression)this.args[2]).EvaluateString(runtimeVariables);
				}
			}

			public void GenerateStringIL(ILGenerator gen)
			{
				Label falseLabel = gen.DefineLabel();
				Label endLabel = gen.DefineLabel();
				ILUtils.GenerateBoolIL(gen, args[0]);

				gen.Emit(OpCodes.Brfalse, falseLabel);

				((IStringExpression)args[1]).GenerateStringIL(gen);
				gen.Emit(OpCodes.Br, endLabel);

				gen.MarkLabel(falseLabel);
				((IStringExpression)args[2]).GenerateStringIL(gen);
				gen.MarkLabel(endLabel);
			}

			#endregion

			#region IExpression Members

			public override ExpressionType ExpressionType
			{
				get
				{
					return ExpressionType.String;
				}
			}

			/// <summary>
			/// The decimal entry points throw; callers must use EvaluateString or GenerateStringIL
			/// for this variant.
			/// </summary>
			public override decimal Evaluate(IExpression[] runtimeVariables)
			{
				throw new InvalidOperationException("Evaluate cannot be called when ExpressionType=String");
			}

			public override void GenerateIL(ILGenerator gen)
			{
				throw new InvalidOperationException("GenerateIL cannot be called when ExpressionType=String");
			}

			#endregion
		}

		private class IfDateExpression : IfExpression, IDateExpression
		{
			#region IDateExpression Members

			/// <summary>
			/// As in the string variant, the casts rely on both branches implementing
			/// IDateExpression.
			/// </summary>
			public Date EvaluateDate(IExpression[] runtimeVariables)
			{
				if (EvaluateCondition(runtimeVariables))
				{
					return ((IDateExpression)args[1]).EvaluateDate(runtimeVariables);
				}
				else
				{
					return ((IDateExpression)args[2]).EvaluateDate(runtimeVariables);
				}
			}

			public void GenerateDateIL(ILGenerator gen)
			{
				Label falseLabel = gen.DefineLabel();
				Label endLabel = gen.DefineLabel();

				ILUtils.GenerateBoolIL(gen, args[0]);

				gen.Emit(OpCodes.Brfalse, falseLabel);

				((IDateExpression)args[1]).GenerateDateIL(gen);
				gen.Emit(OpCodes.Br, endLabel);

				gen.MarkLabel(falseLabel);
				((IDateExpression)args[2]).GenerateDateIL(gen);
				gen.MarkLabel(endLabel);
			}

			#endregion

			#region IExpression Members

			public override ExpressionType ExpressionType
			{
				get
				{
					return ExpressionType.Date;
				}
			}

			public override decimal Evaluate(IExpression[] runtimeVariables)
			{
				throw new InvalidOperationException("Evaluate cannot be called when ExpressionType=Date");
			}

			public override void GenerateIL(ILGenerator gen)
			{
				throw new InvalidOperationException("GenerateIL cannot be called when ExpressionType=Date");
			}

			#endregion
		}
		
		private class IsNullExpression : AbstractFunctionExpression, IBooleanExpression
		{
			public IsNullExpression() : base("IsNull") {}
			
			public override ExpressionType ExpressionType
			{
				get
				{
					return ExpressionType.Boolean;
				}
			}
			
			/// <summary>
			/// Maps the bool result to a number: 1 when the argument is null, 0 otherwise.
			/// </summary>
			public override decimal Evaluate(IExpression[] runtimeVariables)
			{
				if (EvaluateBool(runtimeVariables))
				{
					return 1m;
				}
				return 0m; 
			}
			
			public override void GenerateIL(ILGenerator gen)
			{
				GenerateBoolIL(gen);
				// Turns the emitted bool into a decimal so the stack matches the numeric contract
				// of GenerateIL.
				ILUtils.GenerateBoolToDecimalIL(gen);
			}
			
			#region Implementation of IBooleanExpression

			public bool EvaluateBool(IExpression[] runtimeVariables)
			{
                // The cast throws InvalidCastException if the argument does not implement
                // INullableExpression.
                INullableExpression arg = (INullableExpression)args[0];
                return arg.GetIsNull(runtimeVariables);
            }
            
            public void GenerateBoolIL(ILGenerator gen)
            {
                INullableExpression nullableArg = (INullableExpression)args[0];
                nullableArg.GenerateIsNullIL(gen);
            }

			#endregion
		}
	}
}
