// Stand-in for the argument types of the Kofax OmniPage CSDK (Kofax.OmniPageCSDK.ArgTypes):
// only the members that EVVIVO.Nuance and EVVIVO.FileProcessing.Convert.Nuance use.
namespace Kofax.OmniPageCSDK.ArgTypes
{
    /// <summary>Image file formats: what a page is read as and saved to.</summary>
    public enum IMF_FORMAT
    {
        IMF_AUTO,
        IMF_PNG,
        IMF_PDF,
        IMF_TIF_G4,
        IMF_TIF_PACKBITS,
        IMF_TIF_NOCOMPR,
        IMF_TIF_JPEG,
        IMF_TIF_JBIG,
        IMF_TIF_LZW_TIFF
    }

    /// <summary>Which image of a page; transforms work in place, so both name the page's current image.</summary>
    public enum IMAGEINDEX
    {
        II_CURRENT,
        IMG_ORIGINAL
    }

    public enum FILEOPENMODE
    {
        FOP_READ
    }

    /// <summary>How a PDF is encrypted: not at all, openable without a password, or behind one.</summary>
    public enum ENCRYPT_LEVEL
    {
        ENCRYPT_NONE,
        ENCRYPT_OPEN,
        ENCRYPT_PASSWORD
    }

    public struct SIZE
    {
        public int cx;
        public int cy;

        public SIZE(int cx, int cy)
        {
            this.cx = cx;
            this.cy = cy;
        }
    }

    public struct IMG_INFO
    {
        public SIZE Size;
        public int BitsPerPixel;
    }
}
