/*
 * Email converter that reads RFC 822 (.eml) messages and produces TIFF images, plugging EML load
 * options, the TIFF format and TIFF output objects into the shared EmailConverter pipeline.
 */
using Aspose.Email;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using EVVIVO.FileProcessing.Common.FileTypes;

namespace EVVIVO.FileProcessing.Convert.Aspose.Text.Email
{

    public class EMLToTiff : EmailConverter<IEMLFileType, ITIFFileType>
    {
        public override string InputMimeType { get { return "message/rfc822"; } }

        public override string OutputMimeType { get { return "image/tiff"; } }

        public EMLToTiff(IConverterLocator convertlocator, IFileTypeLocator fileTypeLocator) : base(convertlocator, fileTypeLocator)
        {
        }

        /// <summary>
        /// Used by the base each time it loads an input stream as a MAPI message.
        /// </summary>
        internal override LoadOptions GetOptions()
        {
            return new EmlLoadOptions();
        }


        internal override ImageFormat GetOutputType()
        {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }
        /// <summary>
        /// Pairs each TIFF stream with its metadata.
        /// </summary>
        internal override IFileType GetOutputObject(System.IO.Stream stream, Dictionary<string, string> metadata)
        {
            return new TIFFileType(stream, metadata);
        }
    }
}
