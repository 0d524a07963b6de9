/*
 * Converts RTF documents (application/rtf) into PNG images, one per page. Rendering is inherited
 * from the base converters; this class supplies only the input MIME type and the option set.
 */
using Autofac;
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
   
    public class RTFToPng : PNGFileConverter<IRTFFileType>
    {
        public override string InputMimeType
        {
            get { return "application/rtf"; }
        }

        public override EVVIVO.FileProcessing.Common.Configuration.IConfigDefinition GetConvertConfigDefinition()
        {
            IConfigurationBuilder builder = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder);

            // With the null default, pages are taken in order until MaxPagesToConvert or the end
            // of the document.
            builder.AddStringConfigSetting("PagesToConvertJson")
                    .WithDefaultValue(null);

            return builder.BuildConfigDefinition();
        }
    }
}
