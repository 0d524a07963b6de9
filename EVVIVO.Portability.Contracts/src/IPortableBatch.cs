/*
 * A batch with batch-level metadata that can be saved, with the target stream optional.
 */
using System.IO;

namespace EVVIVO.Portability.Contracts
{
    public interface IPortableBatch : IBatch
    {
        void Save(Stream saveStream = null);
        string GetMetadata(string classKey, string valueKey);
        void SetMetadata(string classKey, string valueKey, string value);
    }
}
