/*
 * Kinds of file a document can hold: generic or PDF.
 */
namespace EVVIVO.Portability.Contracts
{
    public enum DocumentFileType
    {
        Generic,
        PDF
    }
}
