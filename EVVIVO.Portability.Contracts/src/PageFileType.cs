/*
 * Kinds of page file: document-specific, JPEG, TIFF or generic-text XML.
 */
namespace EVVIVO.Portability.Contracts
{
    public enum PageFileType
    {
        DocumentSpecific,
        Image_JPEG,
        Image_TIFF,
        XML_GenericText
    }
}
