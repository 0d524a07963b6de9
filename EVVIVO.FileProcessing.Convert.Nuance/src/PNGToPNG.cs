using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class to perform a png to png conversion
    /// </summary>
    public class PNGToPNG : BasePNGConverter<IPNGFileType>
    {
        /// <summary>
        /// Input and output share the type image/png; this class only declares the accepted input.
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
