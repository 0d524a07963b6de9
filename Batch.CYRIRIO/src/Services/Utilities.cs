/*
 * Computes a hash of a file or stream and renders the digest as uppercase hexadecimal, using a
 * 256-entry table built once when the type is initialized.
 */
using System.IO;
using System.Security.Cryptography;

namespace Batch.CYRIRIO.Services
{
    public static class Utilities
    {
        static readonly uint[] _lookup32 = CreateLookup32();

        static uint[] CreateLookup32()
        {
            var result = new uint[256];
            for (int i = 0; i < 256; i++)
            {
                string s = i.ToString("X2");
                // Packs the two hex characters of byte i into one uint, the first in the low 16
                // bits and the second in the high 16 bits. For i = 171, "AB" gives 'A' | 'B' <<
                // 16.
                result[i] = s[0] + ((uint)s[1] << 16);
            }
            return result;
        }

        static string ByteArrayToHexViaLookup32(byte[] bytes)
        {
            var lookup32 = _lookup32;
            // Each byte yields two characters, so a 16-byte MD5 digest becomes a 32-character
            // string.
            var result = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                var val = lookup32[bytes[i]];
                result[2 * i] = (char)val;
                result[2 * i + 1] = (char)(val >> 16);
            }
            return new string(result);
        }

        public static string GetHashFromStream(HashAlgorithm hashAlg, Stream stream)
        {
            // ComputeHash reads from the stream's current position to its end, so callers must
            // rewind first when they need the whole content hashed.
            var b = hashAlg.ComputeHash(stream);
            return ByteArrayToHexViaLookup32(b);
        }

        public static string GetHash(HashAlgorithm hashAlg, string fileName)
        {
            using (var stream = System.IO.File.OpenRead(fileName))
            {
                // Reads the file through a 1,000,000-byte buffer, and both streams are closed when
                // the hash returns.
                using (var bufferedStream = new BufferedStream(stream, 1000 * 1000))
                {
                    return GetHashFromStream(hashAlg, bufferedStream);
                }
            }
        }
    }
}
