/*
 * A document at position Index, with its own files, pages and metadata, read and written by class
 * key and value key.
 */
using System.Collections.Generic;

namespace EVVIVO.Portability.Contracts
{
    public interface IDocument
    {
        IDictionary<string, IDictionary<string, string>> Metadata { get; }
        IDocumentFiles Files { get; }
        IPages Pages { get; }
        int Index { get; }
        string GetMetadata(string classKey, string valueKey);
        void SetMetadata(string classKey, string valueKey, string value);
    }
}
