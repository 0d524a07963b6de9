using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using System;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class to perform a pdf to png conversion
    /// </summary>
    public class PDFToPNG : BasePNGConverter<IPDFFileType>
    {
        /// <summary>
        /// Supplies the PDF input type for the PNG base.
        /// </summary>
        public override string InputMimeType
        {
            get
            {
                return "application/pdf";
            }
        }

        /// <summary>
        /// Converts a ParameterList into a Nuance Setting Collection object
        /// </summary>
        /// <param name="convertParameters"></param>
        /// <returns></returns>
        protected override SettingCollection BuildSettingsCollection(ParameterList convertParameters)
        {
            // Stores the values on the instance for TransformImage. Concurrent conversions on one
            // instance would overwrite each other's values.
            Width = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.Width)).Value;

            // Required, because First throws when ColorDepth is missing, even though the config
            // defaults it to 0.
            ColorDepth = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.ColorDepth)).Value;

            var returnValue = new SettingCollection();
            // Read under its own key, replacing the base class lookup of the same name.
            returnValue["Kernel.Timeout"].IntValue = convertParameters.IntegerParameters.First(p => p.Name == nameof(PNGConvertParameterValues.KLEngineTimeout)).Value;

            return returnValue;
        }

        /// <summary>
        /// Sets all configuration definition options for the PDFToPNG converter.
        /// </summary>
        /// <returns></returns>
        public override IConfigDefinition GetConvertConfigDefinition()
        {
            // Image Parameters
            Builder.AddIntegerConfigSetting(nameof(ImageConvertToPNGParameterValues.Width)).WithDefaultValue(1000);
            // This is the time in milliseconds that nuance will wait for an awnser from the Low Level Processor
            Builder.AddIntegerConfigSetting(nameof(PNGConvertParameterValues.KLEngineTimeout)).WithDefaultValue(180000);
            // A depth of 0 with no width still differs from any real bits-per-pixel value, so
            // TransformImage then transforms the page with depth 0.
            Builder.AddIntegerConfigSetting(nameof(PNGConvertParameterValues.ColorDepth)).WithDefaultValue(0);
            // Null means the setting has no value by default.
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.PagesToConvertJson)).WithDefaultValue((string)null);
            // Evaluated each time the definition is built, so it follows the current user's temp
            // path.
            Builder.AddStringConfigSetting(nameof(BaseConvertParameterValuesConstants.TempDirectory)).WithDefaultValue(System.IO.Path.GetTempPath());

            return Builder.BuildConfigDefinition();
        }
    }
}
