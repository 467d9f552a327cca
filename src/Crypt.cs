/*
 * Turns a short string into Base64 text and back. Encrypt pads the string with random bytes,
 * stores its length in the last byte, reverses the buffer and encrypts it with Rijndael under the
 * fixed Key and IV. Decrypt undoes these steps, so the two methods must keep the same Key, IV and
 * byte layout, because Decrypt finds the length in the first decrypted byte. Blank input gives an
 * empty string both ways, and a Decrypt failure is logged and returns null.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxsaRen.ExchangeRateImport
{
    internal static class Crypt
    {
        private static readonly byte[] Key = System.Guid.Parse("00000000-0000-0000-0000-000000000000").ToByteArray();
        private static readonly byte[] IV = System.Guid.Parse("00000000-0000-0000-0000-000000000001").ToByteArray();

        internal static string Encrypt(string unencryptedString)
        {
            // Null, empty and whitespace-only input skip encryption; for null the null-conditional
            // makes the comparison false.
            if (unencryptedString?.Trim().Length > 0)
            {
                // Create a randomized array of bytes the same size as the string, but at least 80 in size
                var bytes = new byte[System.Math.Max(unencryptedString.Length + 1, 80)];
                // Positions past the string stay random; Convert.ToByte in the copy below throws
                // for a character above 255, so only single-byte characters can be stored.
                using (var random = RandomNumberGenerator.Create())
                    random.GetBytes(bytes);

                // Where we have credential characters, set the bytes at the end equal to the characters
                for (var i = 0; i < unencryptedString.Length; i++)
                    bytes[i] = System.Convert.ToByte(unencryptedString[i]);

                // Last byte contains the length of the string
                bytes[bytes.Length - 1] = (byte)unencryptedString.Length;

                // Reverse the array
                System.Array.Reverse(bytes);

                // At this point the length byte sits at index 0: "abc" in an 80-byte buffer has
                // become [3, random…, 'c', 'b', 'a'].
                using (var symmetric = SymmetricAlgorithm.Create("Rijndael"))
                {
                    using (var output = new MemoryStream())
                    {
                        using (var encryptStream = new CryptoStream(output, symmetric.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                        {
                            encryptStream.Write(bytes, 0, bytes.Length);
                            encryptStream.Flush();
                        }

                        // The output is read only after the inner using has disposed the
                        // CryptoStream, because disposing it writes the final padded block.
                        bytes = output.ToArray();
                    }
                }

                return System.Convert.ToBase64String(bytes, 0, bytes.Length);
            }

            return string.Empty;
        }

        internal static string Decrypt(string encryptedString)
        {
            if (encryptedString?.Trim().Length > 0)
            {
                try
                {
                    var primitive = System.Convert.FromBase64String(encryptedString);
                    var endOfPrimitive = new byte[256];
                    var decryptedLength = 0;

                    using (var symmetric = SymmetricAlgorithm.Create("Rijndael"))
                    {

                        using (var input = new MemoryStream())
                        {

                            using (var decryptStream = new CryptoStream(input, symmetric.CreateDecryptor(Key, IV), CryptoStreamMode.Read))
                            {
                                input.Write(primitive, 0, primitive.Length);
                                input.Flush();
                                input.Position = 0;

                                // The plaintext goes into a 256-byte buffer, and decryptedLength
                                // counts how many bytes were actually read.
                                decryptedLength = decryptStream.Read(endOfPrimitive, 0, primitive.Length);
                            }
                        }
                    }

                    // Index 0 holds the length byte written by Encrypt, so it is read before the
                    // reversal moves it to the end.
                    var unencryptedStringLength = endOfPrimitive[0];

                    // Reversing only the bytes that were read puts the characters back at the
                    // start: [3, …, 'c', 'b', 'a'] becomes ['a', 'b', 'c', …, 3].
                    System.Array.Reverse(endOfPrimitive, 0, decryptedLength);

                    var unencryptedString = new StringBuilder(256);
                    // Only the first length-many bytes are kept, and zero bytes among them are
                    // dropped.
                    for (var i = 0; i < unencryptedStringLength; i++)
                        if (endOfPrimitive[i] > 0)
                            unencryptedString.Append(System.Convert.ToChar(endOfPrimitive[i]));

                    return unencryptedString.ToString();
                }
                catch
                {
                    Log.Write("Could not decrypt password");
                    return null;
                }
            }

            return string.Empty;
        }
    }
}
