/*
 * Converts BMP input to TIFF by reusing the shared TIFF conversion pipeline. Compression, DPI and
 * color-depth handling all come from the base class; this class only declares the BMP input MIME
 * type.
 */
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Linq.Expressions;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// A converter that converts BMP to TIFF.
    /// </summary>
    public class BMPToTIFF : BaseTiffConverter<IBMPFileType>
    {
        public override string InputMimeType => "image/bmp";

    }
}
