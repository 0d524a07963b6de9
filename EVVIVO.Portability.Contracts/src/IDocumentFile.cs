/*
 * A file of a document, marked generic or PDF by Type.
 */
namespace EVVIVO.Portability.Contracts
{
    public interface IDocumentFile : IFile
    {
        DocumentFileType Type { get; }
    }
}
