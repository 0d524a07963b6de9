/*
 * Describes the PDF-input converter built on BaseTiffConverter: it reports application/pdf as its
 * input type and defines the configuration settings a caller supplies, starting from the shared
 * TIFF-output defaults.
 */
using Kofax.OmniPageCSDK.ArgTypes;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System.IO;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    public class PDFToTIFF : BaseTiffConverter<IPDFFileType>
    {
        public override string InputMimeType => "application/pdf";

        public override IConfigDefinition GetConvertConfigDefinition()
        {
            IConfigurationBuilder builder = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, true);

            builder.AddIntegerConfigSetting("KLEngineTimeout")
                .WithDefaultValue(180000); // Default is 3 mins

            // A null default means no page selection is supplied unless the caller sets one.
            Builder.AddStringConfigSetting("PagesToConvertJson")
                .WithDefaultValue(null);

            // Path.GetTempPath() runs each time the definition is built, so the default follows
            // the current environment's temp folder.
            Builder.AddStringConfigSetting("TempDirectory")
                .WithDefaultValue(Path.GetTempPath());

            return builder.BuildConfigDefinition();
        }
    }
}
