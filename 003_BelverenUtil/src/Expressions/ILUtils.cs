/*
 * Collects helpers shared by the IL generators: compact integer constants, coercion of any
 * expression to bool or Int32, conversion from bool to decimal, and reflection lookups of
 * decimal's explicit conversion operators. The coercions use an expression's native bool or int IL
 * when it offers one; otherwise they emit its decimal and convert it.
 */
using System;
using System.Reflection.Emit;
using System.Reflection;

namespace Belveren.Util.Expressions {

	/// <summary>
    /// Utility methods for IL code generation
    /// </summary>
    internal static class ILUtils {		
		
		/// <summary>
		/// Emit Ldc.I4 instruction using shortcut where available.
		/// </summary>
        public static void Ldc_I4(ILGenerator gen, int i) {
			switch(i) {
				case -1:
					gen.Emit(OpCodes.Ldc_I4_M1);
					break;
				case 0:
					gen.Emit(OpCodes.Ldc_I4_0);
					break;
				case 1:
					gen.Emit(OpCodes.Ldc_I4_1);
					break;					
				case 2:
					gen.Emit(OpCodes.Ldc_I4_2);
					break;					
				case 3:
					gen.Emit(OpCodes.Ldc_I4_3);
					break;					
				case 4:
					gen.Emit(OpCodes.Ldc_I4_4);
					break;					
				case 5:
					gen.Emit(OpCodes.Ldc_I4_5);
					break;					
				case 6:
					gen.Emit(OpCodes.Ldc_I4_6);
					break;					
				case 7:
					gen.Emit(OpCodes.Ldc_I4_7);
					break;					
				case 8:
					gen.Emit(OpCodes.Ldc_I4_8);
					break;										
	            default:
			        // Values from -1 through 8 are handled above. Other values in the sbyte range
			        // use the one-byte form, and -128 falls to the full four-byte form.
			        if (i > -128 && i < 128) {
				        gen.Emit(OpCodes.Ldc_I4_S, (sbyte)i);
			        } else { 
				        gen.Emit(OpCodes.Ldc_I4, i);
			        }
					break;					
			}
		}
        public static void GenerateBoolIL(ILGenerator gen, IExpression expr) {
            // Cast to bool
            IBooleanExpression boolExpression = expr as IBooleanExpression;
            if(boolExpression != null) {
                boolExpression.GenerateBoolIL(gen);
                return;
            }

            // A non-boolean expression counts as true when it is nonzero, so 0.5 gives true and 0
            // gives false.
            expr.GenerateIL(gen);
            // Decimal to bool cast is "X != 0"
            gen.Emit(OpCodes.Ldsfld, typeof(decimal).GetField("Zero"));
            gen.Emit(OpCodes.Call, typeof(decimal).GetMethod("op_Inequality", new Type[] {typeof(decimal), typeof(decimal)}));
        }
		
		/// <summary>
		/// Generate IL for casting the expression to Int32
		/// </summary>
        public static void GenerateIntIL(ILGenerator gen, IExpression expr) {
            IIntegerExpression intExpression = expr as IIntegerExpression;

            // Only expressions whose IsValueInteger is true emit an int directly. Others emit a
            // decimal that op_Explicit truncates toward zero, so -2.7 becomes -2, and values
            // outside the Int32 range throw OverflowException at run time.
            if(intExpression != null && intExpression.IsValueInteger) {
                intExpression.GenerateIntIL(gen);
            } else {
                MethodInfo decimalToInt32Method = GetDecimalToInt32Method();				
				expr.GenerateIL(gen);
                gen.Emit(OpCodes.Call, decimalToInt32Method);				
			}
		}
		
        /// <summary>
        /// Expects an int or bool on the stack. A nonzero value branches to decimal.One and zero
        /// falls through to decimal.Zero, so both paths leave exactly one decimal.
        /// </summary>
        public static void GenerateBoolToDecimalIL(ILGenerator gen) {
            Label trueLabel = gen.DefineLabel();
            Label resultLabel = gen.DefineLabel();
            gen.Emit(OpCodes.Brtrue, trueLabel);
            gen.Emit(OpCodes.Ldsfld, typeof(decimal).GetField("Zero"));
            gen.Emit(OpCodes.Br, resultLabel);
            gen.MarkLabel(trueLabel);
            gen.Emit(OpCodes.Ldsfld, typeof(decimal).GetField("One"));
            gen.MarkLabel(resultLabel);
        }
        public static MethodInfo GetDecimalToInt32Method() {
            // decimal has several op_Explicit overloads with the same decimal parameter that
            // differ only in return type, so this scans for the return type instead of looking the
            // method up by name and parameters.
            foreach(MethodInfo m in typeof(decimal).GetMethods(BindingFlags.Static | BindingFlags.Public)) {
                if(m.Name == "op_Explicit" && m.ReturnType == typeof(Int32) && m.GetParameters()[0].ParameterType == typeof(decimal)) {
                    return m;
                }
            }
            // Reached only if no such operator is found.
            throw new InvalidOperationException();
        }
        
		public static MethodInfo GetDecimalToFloat64Method() {
            foreach(MethodInfo m in typeof(decimal).GetMethods(BindingFlags.Static | BindingFlags.Public)) {
                if(m.Name == "op_Explicit" && m.ReturnType == typeof(double) && m.GetParameters()[0].ParameterType == typeof(decimal)) {
                    return m;
                }
            }
            throw new InvalidOperationException();
        }
	}

}
