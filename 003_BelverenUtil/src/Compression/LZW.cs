using System;
using System.Collections.Generic;
using System.IO;

namespace Belveren.Util.Compression
{
	/// <summary>
	/// LZW compression and decompression of streams.
	/// </summary>
	public class LZW
	{
		/// <summary>
		/// Cap on code width: the dynamic writer allows up to 1 &lt;&lt; 25 = 33,554,432 dictionary
		/// entries.
		/// </summary>
		private static readonly int MaxCodeSize = 25;

		#region Public Methods

		/// <summary>
		/// Compress a stream into an output stream.
		/// </summary>
		public static int Compress( Stream input, Stream output )
		{
			// The dynamic writer picks its own code widths, so the result cannot be read back by
			// Decompress with a fixed bitCount.
			return Compress( input, new DynamicCodeSizeWriter( output ), 1 << MaxCodeSize );
		}

		/// <summary>
		/// Compress a stream into an output stream with a minimum number of bits.
		/// </summary>
		/// <param name="codeSize">Minimum number of bits to use, must be greater than or equal to 8.</param>
		public static int Compress( Stream input, Stream output, int codeSize )
		{
			EnsureValidBitCount( codeSize );
			// The dictionary holds at most 1 << codeSize codes, so every code fits in codeSize
			// bits; for 12 bits that is 4096 codes.
			return Compress( input, new StreamingWriter( output, codeSize ), 1 << codeSize );
		}

		/// <summary>
		/// Decompress a stream into an output stream with a minimum number of bits.
		/// </summary>
		/// <param name="bitCount">Minimum number of bits to use, must be greater than or equal to 8.</param>
		public static void Decompress( Stream input, Stream output, int bitCount )
		{
			EnsureValidBitCount( bitCount );
			BitReader reader = new BitReader( input );
			List<byte[]> patterns = new List<byte[]>();
			// Codes 0 to 255 stand for the single bytes, the same seeding as in the compressor.
			for ( uint i = 0; i < 256; ++i )
			{
				patterns.Add( new byte[1] {( byte )i} );
			}
			uint code;
			if ( !reader.ReadBits( bitCount, out code ) )
			{
				return;
			}
			byte[] work = patterns[( int )code];
			output.Write( work, 0, work.Length );
			while ( reader.ReadBits( bitCount, out code ) )
			{
				byte[] newPattern = new byte[work.Length + 1];
				Array.Copy( work, newPattern, work.Length );
				// A known code outputs its pattern, and the previous pattern plus this one's first
				// byte becomes the next dictionary entry.
				if ( code < patterns.Count )
				{
					byte[] pattern = patterns[( int )code];
					newPattern[newPattern.Length - 1] = pattern[0];
					output.Write( pattern, 0, pattern.Length );
					work = pattern;
				}
				else
				{
					// This is the code the compressor has just defined, used immediately, so its
					// pattern must be the previous pattern plus the previous pattern's first byte.
					newPattern[newPattern.Length - 1] = work[0];
					output.Write( newPattern, 0, newPattern.Length );
					work = newPattern;
				}
				// Entries keep being added after the compressor stops adding them at the cap;
				// those extra codes are never referenced, so output is unaffected.
				patterns.Add( newPattern );
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Builds a trie keyed by byte, with one root per byte value, and emits the code of the
		/// longest match before starting again at the current byte.
		/// </summary>
		private static int Compress( Stream input, ICodeWriter writer, int maxPatternCount )
		{
			uint nextCode = 0;
			PatternNode[] firstCodes = new PatternNode[256];
			while ( nextCode < 256 )
			{
				firstCodes[nextCode] = new PatternNode( nextCode++ );
			}
			PatternNode patternNode = null;
			byte[] buffer = new byte[4096];
			int bytesRead;
			while ( ( bytesRead = input.Read( buffer, 0, buffer.Length ) ) != 0 )
			{
				for ( int i = 0; i < bytesRead; ++i )
				{
					if ( patternNode != null )
					{
						PatternNode nextPatternNode = patternNode[buffer[i]];
						if ( nextPatternNode == null )
						{
							writer.WriteCode( patternNode.Code );
							// When the dictionary is full, new strings stop being added but
							// compression carries on with the existing codes.
							if ( nextCode < maxPatternCount )
							{
								patternNode[buffer[i]] = new PatternNode( nextCode++ );
							}
							patternNode = firstCodes[buffer[i]];
						}
						else
						{
							patternNode = nextPatternNode;
						}
					}
					else
					{
						patternNode = firstCodes[buffer[i]];
					}
				}
			}

			// Emits the match still pending at the end of input; for empty input nothing is
			// written except the flush.
			if ( patternNode != null )
			{
				writer.WriteCode( patternNode.Code );
			}

			return writer.Flush();
		}

		private static void EnsureValidBitCount( int codeSize )
		{
			if ( codeSize < 8 || codeSize > MaxCodeSize )
			{
				throw new ArgumentOutOfRangeException( "codeSize", "Code size must be >= 8 and <= " + MaxCodeSize );
			}
		}

		#endregion
	}

	// This class buffers bytes written via WriteBits() when flushed assumes the low-end
	// (rightmost) bits are valid and leaves the 32 - bitCount remaining bits
	// unused.
	internal class BitWriter
	{
		#region Public Constructors

		/// <summary>
		/// Construct a BitWriter.
		/// </summary>
		/// <param name="output">Stream to output bytes to.</param>
		public BitWriter( Stream output )
		{
			this.output = output;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Write the low bits of a 32-bit unsigned integer. 
		/// </summary>
		/// <param name="bits">Unsigned integer containing the least significant bits to write.</param>
		/// <param name="bitCount">The number of low bits to write.</param>
		public void WriteBits( uint bits, int bitCount )
		{
			// Bits are packed from the top of the 32-bit buffer down, directly below any bits
			// still pending. The caller must keep bitCount plus the pending bits within 32.
			bitBuffer |= ( bits << ( 32 - bitCount ) - bitsInBitBuffer );
			bitsInBitBuffer += bitCount;
			while ( bitsInBitBuffer >= 8 )
			{
				TransferByte();
			}
		}

		/// <summary>
		/// Flush any remaining bits, padding the unused bits with 0's.
		/// </summary>
		public void Flush()
		{
			// The last partial byte is padded with zero bits. The reader may decode them as an
			// extra code only if enough bits remain, which cannot happen when codes are at least 8
			// bits wide.
			if ( bitsInBitBuffer != 0 )
			{
				TransferByte();
			}
			FlushByteBuffer();
		}
		#endregion

		#region Private Methods

		private void WriteByte( byte b )
		{
			byteBuffer[bytesInByteBuffer++] = b;
			if ( bytesInByteBuffer >= byteBuffer.Length )
			{
				FlushByteBuffer();
			}
		}

		private void TransferByte()
		{
			// Emits the most significant byte first, so the output is big-endian within the bit
			// stream.
			WriteByte( ( byte )( bitBuffer >> 24 ) );
			bitBuffer <<= 8;
			bitsInBitBuffer -= 8;
		}

		private void FlushByteBuffer()
		{
			output.Write( byteBuffer, 0, bytesInByteBuffer );
			bytesInByteBuffer = 0;
		}
		#endregion

		#region Private Data Members

		private Stream output;
		private int bytesInByteBuffer;
		private int bitsInBitBuffer;
		private uint bitBuffer;
		private byte[] byteBuffer = new byte[4096];
		#endregion
	}

	// This class buffers bytes read via ReadBits().
	internal class BitReader
	{
		#region Public Constructors

		/// <summary>
		/// Construct a BitReader.
		/// </summary>
		/// <param name="input">Stream to read bytes from.</param>
		public BitReader( Stream input )
		{
			this.input = input;
		}

		#endregion

		#region Public Methods
		public bool ReadBits( int bitCount, out uint bits )
		{
			bits = 0;
			while ( bitsInBitBuffer < bitCount )
			{
				if ( !TransferByte() )
				{
					return false;
				}
			}
			// Takes the top bitCount bits; bitCount must be between 1 and 32, since a shift by 32
			// on a uint is taken mod 32.
			bits = bitBuffer >> ( 32 - bitCount );
			bitBuffer <<= bitCount;
			bitsInBitBuffer -= bitCount;
			return true;
		}
		#endregion

		#region Private Methods
		private bool TransferByte()
		{
			if ( currentByte >= bytesInByteBuffer && !FillByteBuffer() )
			{
				return false;
			}
			// Places the new byte directly below the bits already buffered. This assumes no more
			// than 24 bits are buffered at the time.
			bitBuffer |= ( uint )( byteBuffer[currentByte++] ) << ( 24 - bitsInBitBuffer );
			bitsInBitBuffer += 8;
			return true;
		}

		private bool FillByteBuffer()
		{
			currentByte = 0;
			bytesInByteBuffer = input.Read( byteBuffer, 0, byteBuffer.Length );
			if ( bytesInByteBuffer == 0 )
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Private Data Members

		private Stream input;
		private int bytesInByteBuffer;
		private int currentByte;
		private int bitsInBitBuffer;
		private uint bitBuffer;
		private byte[] byteBuffer = new byte[4096];
		#endregion
	}
}
