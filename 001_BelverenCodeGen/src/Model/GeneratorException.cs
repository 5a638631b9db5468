/*
 * Exception carrying an enum error code together with format arguments; its message text comes
 * from an ErrorMessageAttribute on the enum field.
 */
namespace Belveren.CodeGen.Model
{
	using System;
	using System.Reflection;

	[Serializable]
	public class GeneratorException : Exception 
	{
		public GeneratorException(Enum errorCode, params string[] parameters)
		{
			this.errorCode = errorCode;
			this.parameters = parameters;
		}
	
		public string ErrorNumber
		{
			get
			{
				// The code's numeric value prefixed with R; for example, a member with value 12
				// gives R12.
				return String.Format("R{0}", this.errorCode.ToString("d"));
			}
		}

		public override string Message
		{
			get
			{
                // If the code has no matching named field or no attribute, the base message is
                // used. Otherwise the formatted text is followed by a newline and the stack trace.
                FieldInfo fi = this.errorCode.GetType().GetField(this.errorCode.ToString());

                if (fi == null || fi.GetCustomAttributes(typeof(ErrorMessageAttribute), false).Length == 0)
					return base.Message;

				ErrorMessageAttribute msg = (ErrorMessageAttribute)fi.GetCustomAttributes(typeof(ErrorMessageAttribute), false)[0];
				return String.Format(msg.FormatString, this.parameters) + Environment.NewLine + StackTrace;
			}
		}

		private Enum errorCode;
		private string[] parameters;
	}
}
