/*
 * Builds and runs the + operator for expressions. Create picks the concrete node from the
 * operands' ExpressionType: string concatenation when both are strings, decimal addition when both
 * are decimal-backed, otherwise a ValidationException. Each node can either evaluate directly or
 * emit IL that leaves the result on the evaluation stack.
 */
using System;
using System.Reflection.Emit;
using Belveren.Util.Validation;
using Belveren.Util.Properties;

namespace Belveren.Util.Expressions
{
   internal abstract class AdditionExpression : AbstractBinaryOperation
   {
      protected AdditionExpression( IExpression lhs, IExpression rhs )
         : base( lhs, rhs )
      {
      }

      public static IExpression Create( IExpression lhs, IExpression rhs )
      {
         // The string test comes first, so two string operands concatenate even if the decimal
         // check would also accept them.
         if (lhs.ExpressionType == ExpressionType.String && rhs.ExpressionType == ExpressionType.String)
         {
            return new StringAdditionExpression( lhs, rhs );
         }
         if (ExpressionUtils.IsDecimalBacked( lhs.ExpressionType ) &&
            ExpressionUtils.IsDecimalBacked( rhs.ExpressionType ))
         {
            return new NumericAdditionExpression( lhs, rhs );
         }
         // A mixed pair such as a string plus a number reaches this branch and reports the
         // concatenation failure, not the numeric one.
         if (lhs.ExpressionType == ExpressionType.String || rhs.ExpressionType == ExpressionType.String)
         {
            throw new ValidationException(
               new ValidationResult(
                  new StringConcatRequiresTwoStringsValidationFailure()
                  ) );
         }
         throw new ValidationException(
             new ValidationResult(
                new OperatorArgumentMustBeNumericValidationFailure( "+" )
                ) );
      }

      public override string Operator
      {
         get { return "+"; }
      }

      public class StringConcatRequiresTwoStringsValidationFailure : ValidationFailure
      {
         public StringConcatRequiresTwoStringsValidationFailure()
         {
         }
      }
   }

   internal class NumericAdditionExpression : AdditionExpression
   {
      public NumericAdditionExpression( IExpression lhs, IExpression rhs )
         : base( lhs, rhs )
      {
      }

      public override decimal Evaluate( IExpression[] runtimeVariables )
      {
         if (ExpressionType == ExpressionType.String)
         {
            throw new InvalidOperationException( "Evaluate called on string expression" );
         }
         // The left side is evaluated before the right; decimal addition throws OverflowException
         // if the sum exceeds the decimal range.
         return LeftHandSide.Evaluate( runtimeVariables ) + RightHandSide.Evaluate( runtimeVariables );
      }

      public override void GenerateIL( ILGenerator gen )
      {
         if (ExpressionType == ExpressionType.String)
         {
            throw new InvalidOperationException( "GenerateIL called on string expression" );
         }
         // The left and right values are pushed in that order, then decimal.op_Addition pops both
         // and leaves their sum, matching the order used by Evaluate.
         LeftHandSide.GenerateIL( gen );
         RightHandSide.GenerateIL( gen );
         gen.Emit( OpCodes.Call,
            typeof( decimal ).GetMethod( "op_Addition", new Type[] { typeof( decimal ), typeof( decimal ) } ) );
      }

   }

   internal class StringAdditionExpression : AdditionExpression, IStringExpression
   {
      public StringAdditionExpression( IExpression lhs, IExpression rhs )
         : base( lhs, rhs )
      {
      }

      /// <summary>
      /// Left empty, so no argument checks run; Create only builds this type when both sides report
      /// String.
      /// </summary>
      protected override void ValidateOperationArgs()
      {
      }

      public override decimal Evaluate( IExpression[] runtimeVariables )
      {
         // String results come only from EvaluateString; the decimal path is rejected.
         throw new InvalidOperationException( "Evaluate called on string expression" );
      }

      public override void GenerateIL( ILGenerator gen )
      {
         throw new InvalidOperationException( "GenerateIL called on string expression" );
      }

      public string EvaluateString( IExpression[] runtimeVariables )
      {
         // Both sides are cast to IStringExpression, so a side that reports String without
         // implementing it throws InvalidCastException; for example "ab" and "cd" give "abcd".
         return
            ( (IStringExpression)LeftHandSide ).EvaluateString( runtimeVariables ) +
            ( (IStringExpression)RightHandSide ).EvaluateString( runtimeVariables );
      }

      public void GenerateStringIL( ILGenerator gen )
      {
         ( (IStringExpression)LeftHandSide ).GenerateStringIL( gen );
         ( (IStringExpression)RightHandSide ).GenerateStringIL( gen );
         // Reflection asks for the exact two-string Concat overload, so no other Concat overload
         // can be chosen; it pops both strings and pushes the joined result.
         gen.Emit( OpCodes.Call,
            typeof( string ).GetMethod( "Concat", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, new Type[] { typeof( string ), typeof( string ) }, null ) );
      }

      public override ExpressionType ExpressionType
      {
         // Reporting String lets this node act as a string operand in a further Create, so chained
         // additions keep concatenating.
         get { return ExpressionType.String; }
      }
   }
}
