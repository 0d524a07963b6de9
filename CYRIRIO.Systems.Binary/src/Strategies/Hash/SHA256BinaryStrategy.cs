/*
 * Hashes byte arrays or streams with SHA-256 and returns the digest as lowercase hex: 64
 * characters for the 32-byte result.
 */
using CYRIRIO.Common.Contracts;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CYRIRIO.Systems.Binary.Strategies.Hash
{
    /// <summary>
    /// SHA256 implementation of the hash binary strategy interface.
    /// </summary>
    public class SHA256HashBinaryStrategy : IHashBinaryStrategy
    {
        public const string StrategyId = "SHA256";

        public string HashBinaryStrategyId { get; } = StrategyId;

        private SHA256 _alg;

        public SHA256HashBinaryStrategy()
        {
        }

        private static string toReadableHash(byte[] hash)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits; for example, the byte value 10
                // becomes 0a.
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public string ComputeHash(byte[] data)
        {
            byte[] hash;
            // A new SHA256 instance is created and disposed on each call, so one strategy object
            // holds no hash state between calls.
            using (var alg = SHA256.Create())
            {
                hash = alg.ComputeHash(data);
            }

            return toReadableHash(hash);
        }

        public string ComputeHash(Stream data)
        {
            byte[] hash;
            // The stream is read from its current position to its end and is left open.
            using (var alg = SHA256.Create())
            {
                hash = alg.ComputeHash(data);
            }

            return toReadableHash(hash);
        }
    }
}
