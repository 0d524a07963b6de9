using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class for converting a gif to tiff
    /// </summary>
    public class GIFToTIFF : BaseTiffConverter<IGIFFileType>
    {
        /// <summary>
        /// The MIME type this converter accepts as input; GIF sources go through the shared TIFF
        /// conversion.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "image/gif";
            }
        }
    }
}
