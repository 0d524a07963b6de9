using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using System.IO;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Converter class to convert a tiff file to a tiff file
    /// </summary>
    public class TIFFToTIFF : BaseTiffConverter<ITIFFileType>
    {
        /// <summary>
        /// Accepts image/tiff; unlike the other TIFF converters, this one also supplies its own
        /// configuration settings.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "image/tiff";
            }
        }

        /// <summary>
        /// Retrieves the Configuration Definition for the TIFFToTIFF Converter
        /// </summary>
        /// <returns></returns>
        public override IConfigDefinition GetConvertConfigDefinition()
        {
            // Starts from the shared TIFF options, and the engine timeout is added to this same
            // definition so that it is built along with them.
            var sharedDefinition = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);

            // Image Engine Parameters
            sharedDefinition.AddIntegerConfigSetting(nameof(ImageConvertToPNGParameterValues.KLEngineTimeout)).WithDefaultValue(180000);

            // Additional Parameters
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.PagesToConvertJson)).WithDefaultValue((string)null);
            // The default is read from the host account's temp folder each time this definition is
            // built.
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.TempDirectory)).WithDefaultValue(System.IO.Path.GetTempPath());

            return sharedDefinition.BuildConfigDefinition();
        }
    }
}
