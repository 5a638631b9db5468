/*
 * A serializable exception with a fixed message that wraps the ArgumentOutOfRangeException raised
 * for out-of-range date values.
 */
using System;

namespace Belveren.Util.Expressions
{
   [Serializable]
   public class DateValuesOutOfRangeException : Exception
   {
      private DateValuesOutOfRangeException()
      {
      }
      public DateValuesOutOfRangeException( ArgumentOutOfRangeException innerException )
         : base("Date values were out of acceptable range.", innerException)
      {
      }
   }
}
