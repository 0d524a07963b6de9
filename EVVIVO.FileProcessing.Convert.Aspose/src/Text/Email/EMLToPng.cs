/*
 * Email converter that reads RFC 822 (.eml) messages and produces PNG pages. The shared
 * EmailConverter base does the loading, rendering and attachment handling; this class only
 * supplies the MIME types, the load options, the image format and the output wrapper.
 */
using Aspose.Email;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Common.FileTypes;

namespace EVVIVO.FileProcessing.Convert.Aspose.Text.Email
{
    public class EMLToPng : EmailConverter<IEMLFileType, IPNGFileType>
    {
        public EMLToPng(IConverterLocator convertlocator, IFileTypeLocator fileTypeLocator) : base(convertlocator, fileTypeLocator)
        { }

        public override string InputMimeType
        {
            get
            {
                return "message/rfc822";
            }
        }

        public override string OutputMimeType
        {
            get
            {
                return "image/png";
            }
        }

        internal override LoadOptions GetOptions()
        {
            return new EmlLoadOptions();
        }


        internal override ImageFormat GetOutputType()
        {
            return System.Drawing.Imaging.ImageFormat.Png;
        }
        /// <summary>
        /// Wraps each image stream together with the metadata dictionary that the base collected
        /// for it.
        /// </summary>
        internal override IFileType GetOutputObject(System.IO.Stream stream, Dictionary<string, string> metadata)
        {
            return new PNGFileType(stream, metadata);
        }
    }

}
