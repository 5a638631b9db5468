// Replacement for Enterprise Library Logging (not served): the one member Belveren.Util calls.
// Entries go to System.Diagnostics.Trace under their category.
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
	public static class Logger
	{
		public static void Write(object message, string category)
		{
			Trace.WriteLine(message, category);
		}
	}
}
