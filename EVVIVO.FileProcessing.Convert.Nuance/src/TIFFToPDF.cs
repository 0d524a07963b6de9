/*
 * Converts TIFF input into PDF through BaseConverter's pipeline. Its overrides fix the output
 * format to PDF, pass pages through unchanged and carry only the engine timeout into the engine
 * settings. The Convert overloads turn inputs into IFileType, open one stream per file and hand
 * them to ProcessStreams. One overload wraps each output stream as a PDFFileType; the other
 * returns strings from the page-file callback. Parameters should be built from
 * GetConvertConfigDefinition, because settings are fetched by name with First, which throws when a
 * name is absent.
 */
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    public class TIFFToPDF : BaseConverter, IFileConverter<ITIFFileType,IPDFFileType>
    {
        #region Version 1.9.0

        /// <summary>
        /// A per-instance builder; GetConvertConfigDefinition adds its settings to it.
        /// </summary>
        private ConfigurationBuilder Builder = new ConfigurationBuilder();

        #endregion

        public string InputMimeType => "image/tiff";
        public string OutputMimeType => "application/pdf";

        private const int _maxImageDimensionInPixels = 32000;

        /// <summary>
        /// The incoming image format is ignored, so every input is written as PDF.
        /// </summary>
        protected override IMF_FORMAT GetOutputType(ParameterList convertParameters, IMF_FORMAT imageFormat)
        {
            return IMF_FORMAT.IMF_PDF;
        }

        public IConfigDefinition GetConvertConfigDefinition()
        {
            IConfigurationBuilder builder = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);

            builder.AddIntegerConfigSetting("KLEngineTimeout")
                .WithDefaultValue(180000); //Default is 3 min

            Builder.AddStringConfigSetting("PagesToConvertJson")
                .WithDefaultValue(null);

            Builder.AddStringConfigSetting("TempDirectory")
                .WithDefaultValue(Path.GetTempPath());

            Builder.AddBoolConfigSetting("Condense")
                .WithDefaultValue(true);

            return builder.BuildConfigDefinition();
        }

        protected override SettingCollection BuildSettingsCollection(ParameterList convertParameters)
        {
            SettingCollection settingCollection = new SettingCollection();

            // Copies KLEngineTimeout into the engine's Kernel.Timeout. For example, the default
            // 180000 becomes 180000.
            settingCollection["Kernel.Timeout"].IntValue = convertParameters.IntegerParameters.First(p => p.Name == "KLEngineTimeout").Value;

            return settingCollection;
        }

        /// <summary>
        /// No per-page transformation is applied; the page goes to output as it came in.
        /// </summary>
        protected override Page TransformImage(Page page, ParameterList convertParameters, SettingCollection settings)
        {
            return page;
        }

        public IEnumerable<IPDFFileType> Convert(IEnumerable<ITIFFileType> inputFiles, ParameterList convertParameters = null)
        {
            // Casting to IFileType selects the untyped overload instead of recursing into this
            // one. The result is then cast back to IPDFFileType.
            return Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<IPDFFileType>();
        }

        public IEnumerable<string> Convert(IEnumerable<ITIFFileType> inputFiles, System.Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }

        /// <summary>
        /// This is an iterator, so the Condense override and stream opening only run once the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            // Overrides any caller-supplied Condense value with true. The getPageFile overload
            // does not do this.
            convertParameters.BooleanParameters.First(p => p.Name == "Condense").Value = true;

            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);
            
            IEnumerable<Stream> outStreams = ProcessStreams(streams, convertParameters);

            foreach (var stream in outStreams)
            {
                // PageCount is read as each stream is yielded, so the metadata records its value
                // at that moment.
                yield return new PDFFileType(stream, new Dictionary<string,string>() { {"PageCount",PageCount.ToString() } });
            }
        }

        public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, System.Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);

            return ProcessStreams(streams, getPageFile, convertParameters);
        }
    }
}
