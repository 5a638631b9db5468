/*
 * Represents a comparison or a logical And/Or between two child expressions, giving a boolean that
 * is also exposed as decimal 1 or 0. Create rejects operator and type pairs that make no sense
 * before it builds a node. EvaluateBool interprets the node directly, and GenerateBoolIL emits IL
 * for the same logic. Both choose a path in the same order: And/Or, then string pairs, then date
 * pairs, then pairs where either side is not decimal-backed, and last a decimal comparison. A
 * change to one of these two methods must be mirrored in the other, or interpreted and compiled
 * results will differ.
 */
using System;
using System.Reflection.Emit;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions
{
	internal class LogicalExpression : AbstractBinaryOperation, IBooleanExpression, IExpression
	{
		private Type type;

		public static IExpression Create(IExpression lhs, IExpression rhs, Type type)
		{
			// Strings allow only Equal and NotEqual, so "a" < "b" fails here and not at evaluation
			// time.
			if(lhs.ExpressionType == ExpressionType.String || 
				rhs.ExpressionType == ExpressionType.String)
			{
				if(type != Type.Equal && 
					type != Type.NotEqual)
				{
					throw new ValidationException
						(new ValidationResult
							(new LogicalComparisonCannotBeDoneOnStringsValidationFailure(type)));
				}
			}

			// A date on either side forbids And/Or, and ordering operators need dates on both
			// sides. Equal or NotEqual between a date and a number passes and later yields a fixed
			// false or true.
			if(lhs.ExpressionType == ExpressionType.Date ||
				rhs.ExpressionType == ExpressionType.Date)
			{
				if(type == Type.Or || type == Type.And)
				{
					throw new ValidationException
						(new ValidationResult
							(new LogicalOpsCannotBeDoneOnDatesValidationFailure(type)));
				}
				if(type != Type.Equal && type != Type.NotEqual)
				{
					if(lhs.ExpressionType != ExpressionType.Date ||
						rhs.ExpressionType != ExpressionType.Date)
					{
						throw new ValidationException
							(new ValidationResult
								(new DatesCanOnlyBeComparedToDatesValidationFailure()));
					}
				}
			}
			// The public constructor builds a node without any of these checks.
			return new LogicalExpression(lhs, rhs, type);
		}

		public LogicalExpression(IExpression lhs, IExpression rhs, Type type) : base(lhs, rhs)
		{
			this.type = type;
		}

		/// <summary>
		/// Does no checking of its own; this operator's type rules live in Create.
		/// </summary>
		protected override void ValidateOperationArgs() 
		{}

		public Type OperatorType { get { return type; } }

		/// <summary>
		/// Gives the text symbol for each operator; equality prints as a single "=".
		/// </summary>
		public override string Operator
		{
			get
			{
				switch(type)
				{
					case Type.LessThan:
						return "<";
					case Type.GreaterThan:
						return ">";
					case Type.LessThanEqual:
						return "<=";
					case Type.GreaterThanEqual:
						return ">=";
					case Type.Equal:
						return "=";
					case Type.NotEqual:
						return "!=";
					case Type.Or:
						return "||";
					case Type.And:
						return "&&";
					default:
						throw new NotSupportedException();
				}
			}
		}

		public class LogicalComparisonCannotBeDoneOnStringsValidationFailure : ValidationFailure
		{
			public LogicalComparisonCannotBeDoneOnStringsValidationFailure(Type type)
			{}
		}

		public class LogicalOpsCannotBeDoneOnDatesValidationFailure : ValidationFailure
		{
			public LogicalOpsCannotBeDoneOnDatesValidationFailure(Type type)
			{}
		}

		public class DatesCanOnlyBeComparedToDatesValidationFailure : ValidationFailure
		{
			public DatesCanOnlyBeComparedToDatesValidationFailure()
			{}
		}

		public bool EvaluateBool(IExpression[] runtimeVariables)
		{
			// And/Or are tested first because they treat both sides as truth values whatever their
			// type. C# || and && skip the right side once the left decides, and Convert.ToBoolean
			// makes any nonzero decimal, such as 0.5, true.
			if(type == Type.Or || type == Type.And)
			{
				bool b;
				if(type == Type.Or) 
				{				
					b = Convert.ToBoolean(LeftHandSide.Evaluate(runtimeVariables)) || 
						Convert.ToBoolean(RightHandSide.Evaluate(runtimeVariables));
				}
				else
				{
					b = Convert.ToBoolean(LeftHandSide.Evaluate(runtimeVariables)) && 
						Convert.ToBoolean(RightHandSide.Evaluate(runtimeVariables));
				}
				return b;
			}
			// Strings compare case-insensitively under the current culture, so "ABC" = "abc" is
			// true.
			if(LeftHandSide.ExpressionType == ExpressionType.String &&
				RightHandSide.ExpressionType == ExpressionType.String)
			{
				string l = ((IStringExpression) LeftHandSide).EvaluateString(runtimeVariables);
				string r = ((IStringExpression) RightHandSide).EvaluateString(runtimeVariables);
				bool stringres;
				switch(type)
				{
					case Type.Equal:
						stringres = String.Equals(l, r, StringComparison.CurrentCultureIgnoreCase);
						break;
					case Type.NotEqual:
						stringres = ! String.Equals(l, r, StringComparison.CurrentCultureIgnoreCase);
						break;
					default:
						throw new NotSupportedException();
				}
				return stringres;
			}
			// Both sides must be dates to reach the Date operators; a date next to another type
			// falls through to the branch below.
			if(LeftHandSide.ExpressionType == ExpressionType.Date &&
				RightHandSide.ExpressionType == ExpressionType.Date)
			{
				Date l = ((IDateExpression) LeftHandSide).EvaluateDate(runtimeVariables);
				Date r = ((IDateExpression) RightHandSide).EvaluateDate(runtimeVariables);
				bool dateres;
				switch(type)
				{
					case Type.LessThan:
						dateres = l < r;
						break;
					case Type.GreaterThan:
						dateres = l > r;
						break;
					case Type.LessThanEqual:
						dateres = l <= r;
						break;
					case Type.GreaterThanEqual:
						dateres = l >= r;
						break;
					case Type.Equal:
						dateres = l == r;
						break;
					case Type.NotEqual:
						dateres = l != r;
						break;
					default:
						throw new NotSupportedException();
				}
				return dateres;
			}
			// Pairs such as a date with a number have no common value, so Equal gives false and
			// NotEqual gives true; any other operator throws.
			if(!ExpressionUtils.IsDecimalBacked(LeftHandSide.ExpressionType) || 
				!ExpressionUtils.IsDecimalBacked(RightHandSide.ExpressionType))
			{
				switch(type)
				{
					case Type.Equal:
						return false;
					case Type.NotEqual:
						return true;
					default:
						throw new NotSupportedException();
				}
			}
			// Money, Numeric and Boolean all evaluate to decimals, so a Boolean result of 1 can be
			// compared with the number 1.
			decimal l2 = LeftHandSide.Evaluate(runtimeVariables);
			decimal r2 = RightHandSide.Evaluate(runtimeVariables);
			bool res;
			switch(type)
			{
				case Type.LessThan:
					res = l2 < r2;
					break;
				case Type.GreaterThan:
					res = l2 > r2;
					break;
				case Type.LessThanEqual:
					res = l2 <= r2;
					break;
				case Type.GreaterThanEqual:
					res = l2 >= r2;
					break;
				case Type.Equal:
					res = l2 == r2;
					break;
				case Type.NotEqual:
					res = l2 != r2;
					break;
				default:
					throw new NotSupportedException();
			}
			return res;
		}

		public void GenerateBoolIL(ILGenerator gen)
		{
			if(type == Type.Or || type == Type.And)
			{
				// And/Or leave one bool on the stack. For Or with the left side true, the stack
				// goes [1] to [1,1], and the branch pops the copy and jumps with [1]. With the
				// left side false, the branch pops one 0, does not jump, the remaining 0 is
				// popped, and the right side's value becomes the result.
				OpCode shortcutOpCode = type == Type.Or ? OpCodes.Brtrue : OpCodes.Brfalse;
				Label shortCircuit = gen.DefineLabel();
				ILUtils.GenerateBoolIL(gen, LeftHandSide);
				gen.Emit(OpCodes.Dup);
				gen.Emit(shortcutOpCode, shortCircuit);
				gen.Emit(OpCodes.Pop);
				ILUtils.GenerateBoolIL(gen, RightHandSide);
				gen.MarkLabel(shortCircuit);
				return;
			}
			if(LeftHandSide.ExpressionType == ExpressionType.String &&
				RightHandSide.ExpressionType == ExpressionType.String)
			{
				((IStringExpression) LeftHandSide).GenerateStringIL(gen);
				((IStringExpression) RightHandSide).GenerateStringIL(gen);
				// The stack now holds left, right and the comparison code, matching the static
				// String.Equals(string, string, StringComparison) overload looked up below.
				ILUtils.Ldc_I4(gen, (int) StringComparison.CurrentCultureIgnoreCase);
				gen.Emit(OpCodes.Call, typeof(String).GetMethod("Equals", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new System.Type[] {typeof(String), typeof(String), typeof(StringComparison)}, null));
				switch(type)
				{
					case Type.Equal:
						break;
					// Comparing the Equals result with 0 through ceq inverts it, giving not-equal.
					case Type.NotEqual:
						ILUtils.Ldc_I4(gen, 0);
						gen.Emit(OpCodes.Ceq);
						break;
					default:
						throw new NotSupportedException();
				}
				return;
			}
			if(LeftHandSide.ExpressionType == ExpressionType.Date &&
				RightHandSide.ExpressionType == ExpressionType.Date)
			{
				((IDateExpression) LeftHandSide).GenerateDateIL(gen);
				((IDateExpression) RightHandSide).GenerateDateIL(gen);
				// Calls the Date operator overloads that EvaluateBool applies through <, > and the
				// rest, each taking two Date values.
				switch(type)
				{
					case Type.LessThan:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_LessThan", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					case Type.GreaterThan:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_GreaterThan", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					case Type.LessThanEqual:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_LessThanOrEqual", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					case Type.GreaterThanEqual:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_GreaterThanOrEqual", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					case Type.Equal:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_Equality", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					case Type.NotEqual:
						gen.Emit(OpCodes.Call, typeof(Date).GetMethod("op_Inequality", new System.Type[] {typeof(Date), typeof(Date)}));
						break;
					default:
						throw new NotSupportedException();
				}
				return;
			}
			if(!ExpressionUtils.IsDecimalBacked(LeftHandSide.ExpressionType) ||
				!ExpressionUtils.IsDecimalBacked(RightHandSide.ExpressionType))
			{
				// Pushes the same constant 0 or 1 that EvaluateBool returns for mismatched types;
				// the operands are never emitted.
				switch(type)
				{
					case Type.Equal:
						ILUtils.Ldc_I4(gen, 0);
						break;
					case Type.NotEqual:
						ILUtils.Ldc_I4(gen, 1);
						break;
					default:
						throw new NotSupportedException();
				}
				return;
			}
			// GenerateIL on each side leaves a decimal, and each decimal operator pops two of them
			// and pushes a bool.
			LeftHandSide.GenerateIL(gen);
			RightHandSide.GenerateIL(gen);
			switch(type)
			{
				case Type.LessThan:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_LessThan", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				case Type.GreaterThan:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_GreaterThan", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				case Type.LessThanEqual:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_LessThanOrEqual", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				case Type.GreaterThanEqual:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_GreaterThanOrEqual", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				case Type.Equal:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_Equality", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				case Type.NotEqual:
					gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_Inequality", new System.Type[] {typeof(decimal), typeof(decimal)}));
					break;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Maps the boolean to 1 or 0 so that this node can act as a decimal operand, for example
		/// inside another comparison.
		/// </summary>
		public override decimal Evaluate(IExpression[] runtimeVariables)
		{
			if(!EvaluateBool(runtimeVariables))
			{
				return new decimal(0);
			}
			return new decimal(1);
		}

		/// <summary>
		/// Converts the emitted bool so the compiled code also leaves the decimal that the decimal
		/// path above expects from GenerateIL.
		/// </summary>
		public override void GenerateIL(ILGenerator gen)
		{
			GenerateBoolIL(gen);
			ILUtils.GenerateBoolToDecimalIL(gen);
		}

		/// <summary>
		/// Boolean counts as decimal-backed in IsDecimalBacked, which sends comparisons involving
		/// this node through the decimal path.
		/// </summary>
		public override ExpressionType ExpressionType
		{
			get
			{
				return ExpressionType.Boolean;
			}
		}

		public enum Type
		{
			LessThan,
			GreaterThan,
			LessThanEqual,
			GreaterThanEqual,
			Equal,
			NotEqual,
			Or,
			And
		}
	}
}
