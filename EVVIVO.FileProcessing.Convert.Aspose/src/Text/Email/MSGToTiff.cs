/*
 * Email converter that reads Outlook .msg files and produces TIFF images, supplying MSG load
 * options, the TIFF format and TIFF output objects to the shared EmailConverter pipeline.
 */
using Aspose.Email;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Convert.Common;
using System.Collections.Generic;
using System.Drawing.Imaging;
using EVVIVO.FileProcessing.Common.FileTypes;

namespace EVVIVO.FileProcessing.Convert.Aspose.Text.Email
{
    public class MSGToTiff : EmailConverter<IMSGFileType, ITIFFileType>
    {
        public MSGToTiff(IConverterLocator convertlocator, IFileTypeLocator fileTypeLocator) : base(convertlocator, fileTypeLocator)
        { }

        public override string InputMimeType
        {
            get
            {
                return "application/vnd.ms-outlook";
            }
        }

        /// <summary>
        /// The base also passes this to the converter locator, so attachments are converted to TIFF
        /// as well.
        /// </summary>
        public override string OutputMimeType
        {
            get
            {
                return "image/tiff";
            }
        }

        internal override LoadOptions GetOptions()
        {
            return new MsgLoadOptions();
        }

        internal override ImageFormat GetOutputType()
        {
            return System.Drawing.Imaging.ImageFormat.Tiff;
        }
        /// <summary>
        /// Each TIFF stream keeps the metadata the base attached to it.
        /// </summary>
        internal override IFileType GetOutputObject(System.IO.Stream stream, Dictionary<string, string> metadata)
        {
            return new TIFFileType(stream, metadata);
        }

    }

}
