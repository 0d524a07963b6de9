/*
 * A file held in a batch: display and internal name, size, position, metadata by class and value
 * key, and a stream over its content.
 */
using System.Collections.Generic;
using System.IO;

namespace EVVIVO.Portability.Contracts
{
    public interface IFile
    {
        string Name { get; }
        string InternalName { get; }
        long Size { get; }
        int Index { get; }
        IDictionary<string, IDictionary<string, string>> Metadata { get; }
        string GetMetadata(string classKey, string valueKey);
        void SetMetadata(string classKey, string valueKey, string value);
        Stream GetFileStream();
    }
}
