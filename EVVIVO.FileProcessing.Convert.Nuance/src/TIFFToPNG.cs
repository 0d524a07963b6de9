using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.Objects;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class to convert a tiff to png
    /// </summary>
    public class TIFFToPNG : BasePNGConverter<ITIFFileType>
    {
        /// <summary>
        /// Supplies the TIFF input type for the PNG base.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "image/tiff";
            }
        }

        /// <summary>
        /// Converts a ParameterList into a Nuance Setting Collection object
        /// </summary>
        /// <param name="convertParameters"></param>
        /// <returns></returns>
        protected override SettingCollection BuildSettingsCollection(ParameterList convertParameters)
        {
            // Stored on the instance for TransformImage. A parameter with the same name can still
            // override it per page.
            Width = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.Width)).Value;

            // Required here even though the definition supplies a default of 0.
            ColorDepth = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.ColorDepth)).Value;

            var returnValue = new SettingCollection();
            returnValue["Kernel.Timeout"].IntValue = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.KLEngineTimeout)).Value;

            return returnValue;
        }

        /// <summary>
        /// Sets all configuration definition options for the TIFFToPNG converter.
        /// </summary>
        /// <returns></returns>
        public override IConfigDefinition GetConvertConfigDefinition()
        {
            // Image Parameters
            Builder.AddIntegerConfigSetting(nameof(ImageConvertToPNGParameterValues.Width)).WithDefaultValue(1000);
            // 0 means no fixed depth is requested. TransformImage then compares it with the page's
            // bits per pixel.
            Builder.AddIntegerConfigSetting(nameof(PNGConvertParameterValues.ColorDepth)).WithDefaultValue(0);

            // Additional Parameters
            Builder.AddBoolConfigSetting(nameof(BaseConvertParameterValuesConstants.Condense)).WithDefaultValue(false);
            // This is the time in milliseconds that nuance will wait for an awnser from the Low Level Processor
            Builder.AddIntegerConfigSetting(nameof(PNGConvertParameterValues.KLEngineTimeout)).WithDefaultValue(180000);
            // Null means no page selection is set by default.
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.PagesToConvertJson)).WithDefaultValue((string)null);
            // Evaluated each time the definition is built.
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.TempDirectory)).WithDefaultValue(System.IO.Path.GetTempPath());

            return Builder.BuildConfigDefinition();
        }
    }
}
