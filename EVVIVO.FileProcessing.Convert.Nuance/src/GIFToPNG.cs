using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class to perform a gif to png conversion
    /// </summary>
    public class GIFToPNG : BasePNGConverter<IGIFFileType>
    {
        /// <summary>
        /// The MIME type this converter accepts as input; GIF sources go through the shared PNG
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
