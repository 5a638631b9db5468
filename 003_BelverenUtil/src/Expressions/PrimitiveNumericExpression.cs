namespace Belveren.Util.Expressions
{
	using System;
	using System.Reflection;
	using System.Reflection.Emit;

	/// <summary>
	///		Representation of any numeric value that can fit in a data-type.  The
	///		Numeric value is backed by a .Net <see cref="decimal"/> type.
	/// </summary>
	public class PrimitiveNumericExpression : IIntegerExpression
	{
		/// <summary>
		///		The value of this expression.
		/// </summary>
		private decimal value;

		/// <summary>
		///		Creates an instance of the <see cref="PrimitiveNumericExpression"/>
		///		with a specific value.
		/// </summary>
		/// <param name="value">
		///		The value of this expression.
		/// </param>
		public PrimitiveNumericExpression(decimal value)
		{
			this.value = value;
		}

		/// <summary>
		///		Overrideded from Object, returns a string representation of
		///		the allowed input for this expression.
		/// </summary>
		/// <returns>
		///		Returns a string representation of the numeric value.
		/// </returns>
		public override string ToString()
		{
			return value.ToString();
		}

		#region IExpression Members

		/// <summary>
		///		Explicitly implemented from <see cref="IExpression"/>, evaluates
		///		this expression with the specific runtime variables provided.
		/// </summary>
		/// <param name="runtimeVariables">
		///		The runtime variables where they are set by the application at runtime.
		/// </param>
		/// <returns>
		///		Returns the value of this expression.
		/// </returns>
		decimal IExpression.Evaluate(IExpression[] runtimeVariables)
		{
			return this.value;
		}

		/// <summary>
		///		Explicitly implemented from <see cref="IExpression"/>, compiles IL for this
		///		expression.
		/// </summary>
		/// <param name="gen">
		///		The generator to use as an input stream of IL within a dynamic method.
		/// </param>
		void IExpression.GenerateIL(ILGenerator gen)
		{
			// Zero and one are loaded from the static Decimal fields instead of constructing a new
			// value.
			if (this.value == 0.0M)
			{
				gen.Emit(OpCodes.Ldsfld, typeof(Decimal).GetField("Zero"));
				return;
			}
			if (this.value == 1.0M)
			{
				gen.Emit(OpCodes.Ldsfld, typeof(Decimal).GetField("One"));
				return;
			}

			// 16 byte structure arranged as:
			//		hi: most significant 4 bytes
			//		mid: middle 4 bytes
			//		low: least significant 4 bytes
			//			lsb: most significant byte is sign bit
			//			middle bytes, unimportant
			//			msb: 0 <= unimportant <= 28
			int[] bits = Decimal.GetBits(this.value);
			// Fast path: a non-negative value with no high or middle bits, no sign and scale 0
			// fits the single int constructor. For 42, bits are {42, 0, 0, 0}.
			if (bits[0] >= 0 && bits[1] == 0 && bits[2] == 0 && bits[3] == 0)
			{
				ILUtils.Ldc_I4(gen, bits[0]);
				gen.Emit(OpCodes.Newobj, typeof(Decimal).GetConstructor(new Type[] { typeof(int) }));
				return;
			}

			// General path rebuilds the value with Decimal(lo, mid, hi, isNegative, scale), so the
			// emitted constant is bit-for-bit equal to the stored one.
			ILUtils.Ldc_I4(gen, bits[0]);
			ILUtils.Ldc_I4(gen, bits[1]);
			ILUtils.Ldc_I4(gen, bits[2]);
			// Bit 31 of the flags word is the sign.
			ILUtils.Ldc_I4(gen, ((bits[3] & 0x80000000) == 0x80000000) ? 1 : 0);
			// The scale sits in bits 16 to 23 of the flags word. For -1.5, flags = 0x80010000 and
			// scale = 1, with lo = 15.
			ILUtils.Ldc_I4(gen, (int)((bits[3] & 0x7FFFFFFF) >> 16));
			gen.Emit(OpCodes.Newobj,
				typeof(Decimal).GetConstructor(new Type[] { typeof(int), typeof(int), typeof(int), typeof(bool), typeof(byte) }));
		}

		/// <summary>
		///		Gathers the actual type of data backing this class.
		/// </summary>
		ExpressionType IExpression.ExpressionType
		{
			get { return ExpressionType.Numeric; }
		}
		#endregion

		#region IIntegerExpression Memebers

		/// <summary>
		///		Gets the status if the definition is an integer.
		/// </summary>
		bool IIntegerExpression.IsValueInteger
		{
			get
			{
				// The range check comes first so the int cast cannot overflow; the round-trip then
				// rejects fractions, so 2.5 is not an integer but 2.0 is.
				return this.value >= int.MinValue && this.value <= int.MaxValue &&
					(decimal)((int)this.value) == this.value;
			}
		}

		/// <summary>
		///		Outputs IL for an int.
		/// </summary>
		/// <param name="gen">
		///		The generator to use as an input stream of IL within a dynamic method.
		/// </param>
		void IIntegerExpression.GenerateIntIL(ILGenerator gen)
		{
			// The int IL path is only valid for values that pass IsValueInteger; otherwise the
			// truncating cast would silently change the value.
			if (!((IIntegerExpression)this).IsValueInteger)
			{
				throw new InvalidOperationException("Called GenerateIntIL on a non-integer field");
			}
			ILUtils.Ldc_I4(gen, (int)this.value);
		}
		#endregion
	}
}
