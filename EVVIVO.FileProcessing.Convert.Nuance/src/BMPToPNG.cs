/*
 * Converts BMP input to PNG by reusing the shared PNG conversion pipeline. The only thing this
 * class adds is the BMP input MIME type.
 */
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Converter for BMP to PNG
    /// </summary>
    public class BMPToPNG : BasePNGConverter<IBMPFileType>
    {
        public override string InputMimeType => "image/bmp";
    }
}
