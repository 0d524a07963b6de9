/*
 * A named batch of documents, carrying metadata nested by class and value key.
 */
using System.Collections.Generic;

namespace EVVIVO.Portability.Contracts
{
    public interface IBatch
    {
        string Name { get; }
        IDictionary<string, IDictionary<string, string>> Metadata { get; }
        IDocuments Documents { get; }
    }
}
