using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class to convert a png to tiff
    /// </summary>
    public class PNGToTIFF : BaseTiffConverter<IPNGFileType>
    {
        /// <summary>
        /// The MIME type this converter accepts as input; it must be the registered PNG type.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "image/png";
            }
        }
    }
}
