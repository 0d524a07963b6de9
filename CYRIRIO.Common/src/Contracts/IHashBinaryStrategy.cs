using System.IO;

namespace CYRIRIO.Common.Contracts
{
    /// <summary>
    /// A way of hashing binaries; the hash is returned as a readable string.
    /// </summary>
    public interface IHashBinaryStrategy
    {
        string HashBinaryStrategyId { get; }
        string ComputeHash(byte[] data);
        string ComputeHash(Stream data);
    }
}
