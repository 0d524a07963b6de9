/*
 * Converts plain text (text/plain) into PNG page images via Aspose.Words layout. Everything but
 * the input MIME type and the configuration definition is inherited from PNGFileConverter and
 * FileConverter.
 */
using Autofac;
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
 
    public class TXTToPng : PNGFileConverter<ITXTFileType>
    {
        public override string InputMimeType
        {
            get { return "text/plain"; }
        }

        public override EVVIVO.FileProcessing.Common.Configuration.IConfigDefinition GetConvertConfigDefinition()
        {
            IConfigurationBuilder builder = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder);

            // Left null, every laid-out page is rendered up to MaxPagesToConvert.
            builder.AddStringConfigSetting("PagesToConvertJson")
                    .WithDefaultValue(null);

            return builder.BuildConfigDefinition();
        }
    }
}
