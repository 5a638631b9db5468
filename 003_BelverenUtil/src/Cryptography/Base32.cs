namespace Belveren.Util.Cryptography {
	using System;
	using System.Text;

	/// <summary>
	/// Allows encoding to a Base32 format
	/// </summary>
	public class Base32 {

		// the actual characters used
		private static char[] charactersMap = "ybndrfg8ejkmcpqxot1uwisza345h769".ToCharArray();

		/// <summary>
		/// Convert an array of bytes to a string using Base32 encoding
		/// </summary>
		/// <param name="input">The array of bytes to be converted</param>
		/// <returns>The Base32 string representing the input</returns>
		public static string Encode(byte[] input) {

			// check for null input
			if (input == null) {
				throw new ArgumentNullException("input");
			}

			// we will be examining each byte of input, from left to right
			// we'll keep track of which data in each byte still needs to be converted
			// current index specifies which bytes haven't yet been examined
			// bitOffsetIndex keeps track of which bits have not yet been handled (since we may only use some)
			int bitOffsetIndex = 0;

			// index character, the index character is the 5 bit value that represents the equivelant base32 character
			int indexCharacter;

			// character, the character we are currently examining
			int character;

			// temp will either be the next byte after character, or 0 when there is none
			int temp;

			// holds the character encoded in bas32
			StringBuilder sb = new StringBuilder((int)Math.Ceiling((double)input.Length * 8 / 5));

			// loop through each character in input
			for (int currentInputCharacterIndex = 0; currentInputCharacterIndex < input.Length; currentInputCharacterIndex++) {
				// assign character, this is he character we are currently examining
				character = input[currentInputCharacterIndex];

				// Offsets 0 to 3 leave at least five unread bits in this byte. For example, at
				// offset 3 the shift is 0 and the low five bits are taken.
				if (bitOffsetIndex <= 3) {
					// the index character is within the current byte entirely
					// extract it: shift it right by (3 - bitOffsetIndex) then and it with 00011111
					indexCharacter = (character >> (3 - bitOffsetIndex)) & 31;

					// we used 5 bits this loop, increment by five then mod 8 (which handles when our index flows to the next byte)
					bitOffsetIndex = (bitOffsetIndex + 5) % 8;

					// append the character
					sb.Append(charactersMap[indexCharacter]);

					// At offset 0 the byte ended exactly on a 5-bit boundary, so no bits spill
					// into the next byte.
					if (bitOffsetIndex == 0) {
						// the byte has been fully used, move on to the next byte
						continue;
					}
				}


				// we couldn't entirely fit the index into this byte (or the last bit had just been used)
				// either utilize the next byte, or 0

				// access index + 1 if index + 1 < input.Length
				// otherwise use 0 to fill up the last index 
				// (0's required because without them the remainder at the end could not be converted)
				if (currentInputCharacterIndex + 1 < input.Length) {
					// The next byte supplies the remaining low bits. The outer loop still visits
					// that byte later, at the new offset.
					temp = input[currentInputCharacterIndex + 1];
				}
				else {
					// when there are no more bytes, there is no impact on value if we use \0 or some other carefully filled in character
					temp = 0;
				}

				// apply the mask
				// keep only the bits of character that remain after bitOffsetIndex
				indexCharacter = character & (255 >> bitOffsetIndex);

				// we used whatever remained of the bits in character
				// increment bitOffsetIndex by 5 and mod 8 again (because we integer value isn't immeadiately 'updated' we need to do it on the next line explicitly)
				bitOffsetIndex = (bitOffsetIndex + 5) % 8;

				// make room for the bits taken from the next byte
				indexCharacter <<= bitOffsetIndex;

				// fill in the leading bits of the next byte
				indexCharacter |= temp >> (8 - bitOffsetIndex);

				// Every byte reaches an append, so the output length is ceil(bits/5). For example,
				// 1 byte gives 2 characters and 5 bytes give 8. No padding characters are added.
				sb.Append(charactersMap[indexCharacter]);
			}

			return sb.ToString();
		}
	}
}
