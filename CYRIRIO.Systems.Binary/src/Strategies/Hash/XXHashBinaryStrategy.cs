using System.IO;
using System.Text;
using Extensions.Data;
using CYRIRIO.Common.Contracts;

namespace CYRIRIO.Systems.Binary.Strategies.Hash
{
    /// <summary>
    /// an implementation of the IHashBinaryStrategy interface using XXHash hashing. this strategy is very fast and may be used for demonstration or small algorithms. Since it doesn't use cryptographic hashing it may not be used for long-term archive storage.
    /// </summary>
    public class XXHashBinaryStrategy : IHashBinaryStrategy
    {
        public const string StrategyId = "XXHash";

        public string HashBinaryStrategyId { get; } = StrategyId;

        /// <summary>
        /// XXHash64 yields 8 bytes, so 16 hex characters against SHA256's 64. HashStrategyId is
        /// what tells the two kinds of hash apart.
        /// </summary>
        private static string toReadableHash(byte[] hash)
        {
            var sb = new StringBuilder();
            foreach (var b in hash)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        public string ComputeHash(byte[] data)
        {
            byte[] hash;

            // A fresh hasher per call keeps the registered singleton free of shared hash state
            // under concurrent use.
            using (var xh = XXHash64.Create())
            {
                hash = xh.ComputeHash(data);
            }

            return toReadableHash(hash);
        }

        public string ComputeHash(Stream data)
        {
            byte[] hash;
            using (var xh = XXHash64.Create())
            {
                hash = xh.ComputeHash(data);
            }

            return toReadableHash(hash);
        }
    }
}
