/*
 * Round-trips a short ASCII text through LZW compression and decompression with a fixed code width
 * of 12, and checks that the original bytes come back.
 */
using System.IO;
using System.Text;
using Belveren.Util.Compression;
using Xunit;

namespace Belveren.Tests
{
    public class CompressionTests
    {
        [Fact]
        public void LzwRoundTripsWithFixedWidth()
        {
            byte[] input = Encoding.ASCII.GetBytes("TOBEORNOTTOBEORTOBEORNOT#TOBEORNOTTOBEORTOBEORNOT");
            MemoryStream packed = new MemoryStream();
            // Compress writes into `packed`. The bytes are then copied out with ToArray into a
            // fresh stream, so Decompress reads from position zero.
            LZW.Compress(new MemoryStream(input), packed, 12);
            MemoryStream unpacked = new MemoryStream();
            LZW.Decompress(new MemoryStream(packed.ToArray()), unpacked, 12);
            Assert.Equal(input, unpacked.ToArray());
        }
    }
}
