/*
 * Describes reader-writer locks looked up by name: get a Lock, acquire and release read or write
 * access on it, then remove it.
 */
using System.Threading.Tasks;

namespace CYRIRIO.SystemsLayer
{
    public interface INamedReaderWriterLocker
    {
        Lock GetLock(string name);
        Task GetReadLock(Lock rwLock, string operationNameForLog);
        Task GetWriteLock(Lock rwLock, string operationNameForLog);
        void ReleaseReadLock(Lock rwLock);
        void ReleaseWriteLock(Lock rwLock);
        void RemoveLock(string name);
    }
}
