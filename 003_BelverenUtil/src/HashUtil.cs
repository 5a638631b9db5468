using System;

namespace Belveren.Util
{
    /// <summary>
    /// The HashUtil class houses static methods that are helpful for constructing basic GetHashCode() for
    /// underlying custom classes and structures.
    /// 
    /// Has methods to generate hash without using anything else in the class, and which use the primitive in this class.
    /// </summary>
    public class HashUtil
    {
        private const int prime = 352654597;

        /// <summary>
        /// Hashes a string two characters at a time, alternating between two running hashes.
        /// </summary>
        public static int Hash(String s)
        {
            unchecked
            {
                int hash1 = HashUtil.prime;
                int hash2 = hash1;
                int index = 0;

                // Each pass consumes up to four characters: two into hash1 and the next two into
                // hash2.
                for (int i = s.Length; i > 0; i -= 4)
                {
                    // For an int, >> is an arithmetic shift, so the sign bit is copied into the
                    // high bits. An empty string skips the loop and returns a fixed value.
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ HashUtil.GetIntValue(s, index);
                    // Stops when two or fewer characters remain, so those characters feed only
                    // hash1.
                    if (i <= 2)
                        break;
                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ HashUtil.GetIntValue(s, index + 1);
                    index += 2;
                }

                return hash1 + hash2 * 0x5d588b65;
            }
        }

        private static int GetIntValue(String s, int index)
        {
            // Packs two characters per int, the first in the low 16 bits and the second in the
            // high 16 bits, so "AB" becomes 0x00420041. An odd trailing character leaves the high
            // half zero.
            int value = s[index * 2];

            if (((index * 2) + 1) < s.Length)
            {
                value = value | (s[(index * 2) + 1] << 16);
            }

            return value;
        }

        /// <summary>
        /// This method combines hash1 and hash2 and returns the result.
        /// </summary>
        public static int CombineHashCodes(int hash1,int hash2)
        {
            // Computes hash1 * 33 ^ hash2. The result depends on argument order.
            return ((hash1 << 5) + hash1 ) ^ hash2;
        }
    }
}
