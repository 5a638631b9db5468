/*
 * Builds random strings of ASCII letters from one shared cryptographic generator, locking it so
 * concurrent callers each fill their own byte buffer.
 */
using System;
using System.Security.Cryptography;

namespace Belveren.Security.IdentityProvider {
  public static class RandomString {
    const string characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
    static RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
	
    public static string Next(int length) {
      byte[] bytes = new byte[length];

      lock(randomNumberGenerator) {
        randomNumberGenerator.GetBytes(bytes);
      }

      // Each byte picks a letter by remainder, e.g. byte 200 gives 200 % 52 = 44, which is 'S'.
      char[] allowedbytes = Array.ConvertAll(bytes, b => characters[b % characters.Length]);
      return new string(allowedbytes);
    }
  }
}
