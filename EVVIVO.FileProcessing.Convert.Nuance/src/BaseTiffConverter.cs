/*
 * Builds the shared TIFF conversion path for any input file type on top of the OmniPage-based
 * BaseConverter. The caller's parameters first pass the ConfirmRequiredConvertToTiff check. They
 * then select the TIFF compression format and the engine settings (JPEG quality, default DPI,
 * timeout and load flags). A "ColorDepth" parameter optionally re-renders each page. The inherited
 * ProcessStreams drives these overrides, and its output streams are wrapped as TIFF files or
 * written through a per-page file callback.
 */
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    public abstract class BaseTiffConverter<InType> : BaseConverter, IFileConverter, IFileConverter<InType, ITIFFileType> where InType : IFileType
    {

        public abstract string InputMimeType { get; }

        public string OutputMimeType => "image/tiff";

        protected override IMF_FORMAT GetOutputType(ParameterList convertParameters, IMF_FORMAT imageFormat)
        {
            // Enum.Parse throws if the "Compression" string is not a FileCompression name, and
            // First throws if the parameter is missing.
            var compression = (FileCompression)Enum.Parse(typeof(FileCompression), convertParameters.StringParameters.First(p => p.Name == "Compression").Value);
            var configureOutputFiles = convertParameters.BooleanParameters.First(p => p.Name == "ConfigureFiles").Value;

            // Each supported compression maps to one TIFF output format, for example CCITT4 to
            // Group 4 and Rle to PackBits.
            if (compression.Equals(FileCompression.CCITT4))
                return IMF_FORMAT.IMF_TIF_G4;
            else if (compression.Equals(FileCompression.Rle))
                return IMF_FORMAT.IMF_TIF_PACKBITS;
            if (compression.Equals(FileCompression.None))
                return IMF_FORMAT.IMF_TIF_NOCOMPR;
            else if (compression.Equals(FileCompression.JPEG))
                return IMF_FORMAT.IMF_TIF_JPEG;
            else if (compression.Equals(FileCompression.JBIG))
                return IMF_FORMAT.IMF_TIF_JBIG;
            else if (compression.Equals(FileCompression.LZW))
                return IMF_FORMAT.IMF_TIF_LZW_TIFF;
            // Reached for any FileCompression value that has no mapping above.
            throw new ArgumentException($"Found unknown compression type: {compression}");
        }

        protected override SettingCollection BuildSettingsCollection(ParameterList convertParameters)
        {
            // "Compression", "DPI" and "ConfigureFiles" are all required here, even when DPI ends
            // up unused because ConfigureFiles is false.
            var compression = (FileCompression)Enum.Parse(typeof(FileCompression), convertParameters.StringParameters.First(p => p.Name == "Compression").Value);
            var dpi = convertParameters.IntegerParameters.First(p => p.Name == "DPI").Value;
            var configureOutputFiles = convertParameters.BooleanParameters.First(p => p.Name == "ConfigureFiles").Value;

            SettingCollection settings = new SettingCollection();

            // "JpegQuality" is read, and therefore required, only for JPEG compression.
            if (compression.Equals(FileCompression.JPEG))
            {
                var quality = convertParameters.IntegerParameters.First(p => p.Name == "JpegQuality").Value;
                settings["Kernel.Imf.JPG.Quality"].IntValue = quality;
            }
            // When ConfigureFiles is true, the DPI parameter becomes the engine's default DPI
            // instead of the DPI read from the source files.
            if (configureOutputFiles)
            {
                settings["Kernel.Imf.DefaultDPI"].IntValue = dpi;
                // Disables keeping original input file properties
                settings["Kernel.Imf.PDF.LoadOriginalDPI"].BoolValue = false;
            }
            // Unlike the PNG converter, the timeout is optional here; without it, the engine's own
            // setting is left as is.
            if (convertParameters.IntegerParameters.Any(p => p.Name == "KLEngineTimeout"))
            {
                settings["Kernel.Timeout"].IntValue = convertParameters.IntegerParameters.First(p => p.Name == "KLEngineTimeout").Value;
            }
            // The same fixed load-flags value is applied to every TIFF conversion, regardless of
            // the parameters.
            settings.ImfLoadFlags = 103022580u;


            return settings;
        }

        /// <summary>
        /// Only the color depth can change here. The page size is always kept, and without a
        /// "ColorDepth" parameter the page passes through untouched.
        /// </summary>
        protected override Page TransformImage(Page page, ParameterList convertParameters, SettingCollection settings)
        {
            if (convertParameters.ContainsIntegerParameterValue("ColorDepth"))
            {
                var depth = convertParameters.GetIntegerParameterValue("ColorDepth");
                return page[IMAGEINDEX.IMG_ORIGINAL].Transform((UInt16)depth);
            }
            return page;
        }

        /// <summary>
        /// Because this method is an iterator, the required-parameter check runs only when
        /// enumeration starts, not when Convert is called.
        /// </summary>
        public virtual IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            DefaultOptionsConvert.ConfirmRequiredConvertToTiff(convertParameters);

            IEnumerable<Stream> streams = inputFiles.GetStreamCollection();
            IEnumerable<Stream> outStreams = ProcessStreams(streams, convertParameters);

            foreach (var item in outStreams)
                yield return new TIFFileType(item, new Dictionary<string, string> { { "PageCount", PageCount.ToString() } });
        }

        /// <summary>
        /// This overload is not an iterator, so the parameter check runs immediately when it is
        /// called.
        /// </summary>
        public virtual IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            DefaultOptionsConvert.ConfirmRequiredConvertToTiff(convertParameters);
            IEnumerable<Stream> streams = inputFiles.GetStreamCollection();
            return ProcessStreams(streams, getPageFile, convertParameters);
        }


        public virtual IConfigDefinition GetConvertConfigDefinition()
        {
            // Starts from the standard TIFF options and adds the engine timeout with a default of
            // 180000.
            IConfigurationBuilder outputBuilder = DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);
            outputBuilder.AddIntegerConfigSetting("KLEngineTimeout").WithDefaultValue(180000);
            return outputBuilder.BuildConfigDefinition();
        }

        /// <summary>
        /// The typed overloads only cast and delegate, so overriding the untyped versions changes
        /// both paths.
        /// </summary>
        public IEnumerable<ITIFFileType> Convert(IEnumerable<InType> inputFiles, ParameterList convertParameters = null)
            => Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<ITIFFileType>();

        public IEnumerable<string> Convert(IEnumerable<InType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
            => Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);



    }
}
