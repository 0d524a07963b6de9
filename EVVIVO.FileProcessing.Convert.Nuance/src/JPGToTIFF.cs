using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class for converting a jpg to tiff
    /// </summary>
    public class JPGToTIFF : BaseTiffConverter<IJPGFileType>
    {
        /// <summary>
        /// Uses the registered type image/jpeg, which covers both .jpg and .jpeg files; image/jpg
        /// is not used.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "image/jpeg";
            }
        }
    }
}
