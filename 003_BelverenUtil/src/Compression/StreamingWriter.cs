/*
 * Writes each code as a fixed-width group of codeSize bits through a BitWriter over the output
 * stream. Flush pushes out the pending bits and returns codeSize unchanged.
 */
using System.IO;

using Debug = System.Diagnostics.Debug;
using System.Diagnostics;

namespace Belveren.Util.Compression
{
  class StreamingWriter : ICodeWriter
  {
    public StreamingWriter(Stream output, int codeSize)
    {
        bitWriter = new BitWriter(output);
        this.codeSize = codeSize;      
    }

    public void WriteCode(uint code) { bitWriter.WriteBits(code, codeSize); }

   //returns the new code size
    public int Flush() { bitWriter.Flush();  return codeSize; }

    private BitWriter bitWriter;
    private int codeSize;
  }
}
