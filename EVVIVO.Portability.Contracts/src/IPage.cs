/*
 * A page at position Index, with its own files and metadata read and written by class and value
 * key.
 */
using System.Collections.Generic;

namespace EVVIVO.Portability.Contracts
{
    public interface IPage
    {
        IDictionary<string, IDictionary<string, string>> Metadata { get; }
        IPageFiles Files { get; }
        int Index { get; }
        string GetMetadata(string classKey, string valueKey);
        void SetMetadata(string classKey, string valueKey, string value);
    }
}
