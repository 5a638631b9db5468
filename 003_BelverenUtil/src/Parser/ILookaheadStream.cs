/*
 * Input for parser terms: LL, end-of-input and context, and Clone so a trial parse leaves the
 * original stream unmoved.
 */
namespace Belveren.Util.Parser
{
	public interface ILookaheadStream<T>
	{
		T LL();

		bool IsEOF
		{
			get;
		}

		bool IsOriginal
		{
			get;
		}
		
		ParseContext Context
		{
			get;
		}
		

		ILookaheadStream<T> Clone();
	}
}
