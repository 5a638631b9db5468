/*
 * A validation failure for a bad function argument. The internal constructor keeps the token and
 * its index and also copies both as strings into the inherited Tokens entries "Token" and "Index".
 */
using System;
using Belveren.Util.Properties;
using Belveren.Util.Validation;

namespace Belveren.Util.Expressions
{
   public class ExpressionBadFunctionArgumentsFailure : ValidationFailure
   {
      private int index;
      private string token;

      internal ExpressionBadFunctionArgumentsFailure(string token, int index)
      {
         this.token = token;
         this.index = index;
         Tokens["Token"] = token;
         Tokens["Index"] = index.ToString();
      }
      
      public string Token
      {
         get
         {
            return token;
         }
      }

      public int Index
      {
         get
         {
            return index;
         }
      }
   }
}
