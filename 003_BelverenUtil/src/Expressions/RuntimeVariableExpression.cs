using System;

namespace Belveren.Util.Expressions
{
  using System.Reflection.Emit;

  /// <summary>
  /// Expression representing a runtime variable
  /// </summary>
  internal class RuntimeVariableExpression : IStringExpression, INullableExpression, IDateExpression
  {
    /// <summary>
    /// variableIndex picks the slot in the runtime array; variableType decides which evaluate path
    /// may be used.
    /// </summary>
    public RuntimeVariableExpression(string name, int variableIndex, ExpressionType variableType)
    {
      this.name = name;
      this.variableIndex = variableIndex;
      this.variableType = variableType;
    }

    public override string ToString()
    {
      return name;
    }

    public string Name { get { return name; } }

    #region IExpression Members

		public decimal Evaluate(IExpression[] runtimeVariables)
    {
      if(this.ExpressionType == ExpressionType.String)
        throw new InvalidOperationException("called Evaluate on a string runtime variable");
			// A missing slot throws ArgumentNullException named after the variable, the same as
			// the emitted code.
			IExpression value = runtimeVariables[variableIndex];
			if (value == null) throw new ArgumentNullException(Name);
      // The stored value is a constant expression, so it gets null for its own variables.
      return value.Evaluate(null);
    }

		public void GenerateIL(ILGenerator gen)
		{
		  if(this.ExpressionType == ExpressionType.String)
    			throw new InvalidOperationException("called GenerateIL on a string runtime variable");

				// The generated method receives the IExpression[] as argument 0.
				gen.Emit(OpCodes.Ldarg_0); //load the arguments array
				ILUtils.Ldc_I4(gen, variableIndex); //load the index of the variable
				gen.Emit(OpCodes.Ldelem, typeof(IExpression)); //load element at that index
				Label valueLoaded = gen.DefineLabel();
				// The copy is used by Brtrue, leaving the original to be evaluated.
				gen.Emit(OpCodes.Dup); //duplicate it on the stack
				gen.Emit(OpCodes.Brtrue, valueLoaded); //if not null, evaluate
				gen.Emit(OpCodes.Ldstr, Name); //load argument name
				gen.Emit(OpCodes.Newobj, typeof(ArgumentNullException)
					.GetConstructor(new Type[]{ typeof(string) })); //create a ArgumentNullException
				gen.Emit(OpCodes.Throw); //throw it
				gen.MarkLabel(valueLoaded);
				// The IExpression stays on the stack as the Evaluate target; null is its argument.
				gen.Emit(OpCodes.Ldnull); //calling Evaluate(null)
				gen.Emit(OpCodes.Callvirt, typeof(IExpression).GetMethod("Evaluate")); //get the result and put it on the stack
    }


    #endregion

    #region IStringExpression Members

    public string EvaluateString(IExpression[] runtimeVariables)
    {
      if (this.ExpressionType != ExpressionType.String)
        throw new InvalidOperationException("called EvaluateString on a non-string runtime variable");

      // A value that is not a string expression counts as missing and throws
      // ArgumentNullException.
      IStringExpression value = runtimeVariables[variableIndex] as IStringExpression;
			if (value == null) throw new ArgumentNullException(Name);
      return value.EvaluateString(null);
    }

    public void GenerateStringIL(ILGenerator gen)
		{
      if (this.ExpressionType != ExpressionType.String)
        throw new InvalidOperationException("called GenerateStringIL on a non-string runtime variable");
      gen.Emit(OpCodes.Ldarg_0);//load the arguments array
      ILUtils.Ldc_I4(gen, variableIndex);//load the index of the variable
      gen.Emit(OpCodes.Ldelem, typeof(IExpression));//load element at that index
      Label valueLoaded = gen.DefineLabel();
      gen.Emit(OpCodes.Dup);//duplicate it on the stack
      gen.Emit(OpCodes.Brtrue, valueLoaded);//if not null, evaluate
      gen.Emit(OpCodes.Ldstr, Name);//load argument name
      gen.Emit(OpCodes.Newobj, typeof(ArgumentNullException)
              .GetConstructor(new Type[] { typeof(string) }));//create a ArgumentNullException
      gen.Emit(OpCodes.Throw);//throw it
      gen.MarkLabel(valueLoaded);
      // The emitted cast throws InvalidCastException where Evaluate throws ArgumentNullException.
      gen.Emit(OpCodes.Castclass, typeof(IStringExpression));//call EvaluateString(null)
      gen.Emit(OpCodes.Ldnull);
			gen.Emit(OpCodes.Callvirt, typeof(IStringExpression).GetMethod("EvaluateString"));
		}
		
		#endregion

    #region IDateExpression Members

    public Date EvaluateDate(IExpression[] runtimeVariables)
    {
      if (this.ExpressionType != ExpressionType.Date)
        throw new InvalidOperationException("called EvaluateDate on a non-Date runtime variable");

      IDateExpression value = runtimeVariables[variableIndex] as IDateExpression;
      if (value == null) throw new ArgumentNullException(Name);
      return value.EvaluateDate(null);
    }

    public void GenerateDateIL(ILGenerator gen)
    {
      if (this.ExpressionType != ExpressionType.Date)
        throw new InvalidOperationException("called GenerateDateIL on a non-Date runtime variable");
      gen.Emit(OpCodes.Ldarg_0);//load the arguments array
      ILUtils.Ldc_I4(gen, variableIndex);//load the index of the variable
      gen.Emit(OpCodes.Ldelem, typeof(IExpression));//load element at that index
      Label valueLoaded = gen.DefineLabel();
      gen.Emit(OpCodes.Dup);//duplicate it on the stack
      gen.Emit(OpCodes.Brtrue, valueLoaded);//if not null, evaluate
      gen.Emit(OpCodes.Ldstr, Name);//load argument name
      gen.Emit(OpCodes.Newobj, typeof(ArgumentNullException)
              .GetConstructor(new Type[] { typeof(string) }));//create a ArgumentNullException
      gen.Emit(OpCodes.Throw);//throw it
      gen.MarkLabel(valueLoaded);
      gen.Emit(OpCodes.Castclass, typeof(IDateExpression));//call EvaluateDate(null)
      gen.Emit(OpCodes.Ldnull);
      gen.Emit(OpCodes.Callvirt, typeof(IDateExpression).GetMethod("EvaluateDate"));
    }

    #endregion

    public ExpressionType ExpressionType { get { return variableType;} }

    #region INullableExpression Members

    /// <summary>
    /// Checks only whether the slot is empty; the value itself is never evaluated.
    /// </summary>
    public bool GetIsNull(IExpression[] runtimeVariables)
    {
      return runtimeVariables[variableIndex] == null;
    }

    public void GenerateIsNullIL(ILGenerator gen)
    {
      gen.Emit(OpCodes.Ldarg_0); //load the arguments array
      ILUtils.Ldc_I4(gen, variableIndex); //load the index of the variable
      gen.Emit(OpCodes.Ldelem, typeof(IExpression)); //load element at that index
      gen.Emit(OpCodes.Ldnull);
      // Leaves 1 on the stack for an empty slot and 0 otherwise.
      gen.Emit(OpCodes.Ceq);
    }

    #endregion

    private string name;
    private int variableIndex;
    private ExpressionType variableType;
  }
}
