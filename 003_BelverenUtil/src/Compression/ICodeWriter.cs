/*
 * Takes codes one uint at a time; Flush returns an int.
 */
namespace Belveren.Util.Compression
{
	interface ICodeWriter
	{
		void WriteCode(uint code);
		int Flush();
	}
}
