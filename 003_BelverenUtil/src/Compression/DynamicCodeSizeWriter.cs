/*
 * Queues codes, then Flush writes them all at one width, the fewest bits that hold the largest
 * code seen, and returns that width.
 */
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;

namespace Belveren.Util.Compression {
	class DynamicCodeSizeWriter : ICodeWriter {
		Stream output;
		uint maxCode = 255;
        Queue<uint> codes = new Queue<uint>( 4096 );

		public DynamicCodeSizeWriter( Stream output ) {
			this.output = output;
		}

		public void WriteCode( uint code ) {
			if( code > maxCode ) maxCode = code;
            codes.Enqueue( code );
		}

		public int Flush() {
			int bitsPerCode = 0;
			// Counts right shifts until the maximum reaches zero; since the maximum starts at 255,
			// the width is at least 8, and a largest code of 300 gives 9 bits.
			for( ; maxCode != 0; maxCode >>= 1 ) bitsPerCode++;

			BitWriter output = new BitWriter( this.output );
            foreach( uint code in codes ) {
				output.WriteBits( code, bitsPerCode );
			}
			output.Flush();

			return bitsPerCode;
		}
	}
}
