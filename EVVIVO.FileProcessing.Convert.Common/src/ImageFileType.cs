/*
 * Lists image compression schemes: CCITT fax, RLE, LZW, JPEG, JBIG, or none.
 */
namespace EVVIVO.FileProcessing.Convert.Common
{
    public enum FileCompression
    {
        CCITT4,
        CCITT3,
        Rle,
        LZW,
        None,
        JPEG,
        JBIG
    }
}
