// Stand-in for the XXHash64 class of the package Extensions.Data.xxHash.core20, which no registry here serves.
// It hands the hashing on to System.IO.Hashing's XxHash64 (seed 0) and returns the hash as the original did:
// the 64-bit value's bytes in little-endian order.
using System;
using System.Security.Cryptography;

namespace Extensions.Data
{
    public sealed class XXHash64 : HashAlgorithm
    {
        private System.IO.Hashing.XxHash64 _hash = new System.IO.Hashing.XxHash64();

        private XXHash64()
        {
            HashSizeValue = 64;
        }

        public static new XXHash64 Create()
        {
            return new XXHash64();
        }

        public override void Initialize()
        {
            _hash.Reset();
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _hash.Append(new ReadOnlySpan<byte>(array, ibStart, cbSize));
        }

        protected override byte[] HashFinal()
        {
            return BitConverter.GetBytes(_hash.GetCurrentHashAsUInt64());
        }
    }
}
