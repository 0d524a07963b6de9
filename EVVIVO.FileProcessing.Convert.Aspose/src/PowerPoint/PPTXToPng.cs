/*
 * Renders each slide of PPTX presentations as a PNG image through a PowerPointConverter owned by
 * the instance. The typed overloads cast to IFileType and forward to the untyped ones, which open
 * the input streams and pass them on with ImageFormat.Png. One pair yields PNG file objects over
 * in-memory streams, and the other writes each slide to a path from a callback and yields the
 * paths. Unlike the TIFF converters, no required-parameter check runs before conversion.
 */
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System;

namespace EVVIVO.FileProcessing.Convert.Aspose.PowerPoint
{
    public class PPTXToPng : IFileConverter<IPPTXFileType, IPNGFileType>
    {
        public string InputMimeType
        {
            get
            {
                return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
            }
        }

        public string OutputMimeType
        {
            get
            {
                return "image/png";
            }
        }

        public IEnumerable<IPNGFileType> Convert(IEnumerable<IPPTXFileType> inputFiles, ParameterList convertParameters = null)
        {
            IEnumerable<IFileType> result = Convert(inputFiles.Cast<IFileType>(), convertParameters);
            return result.Cast<IPNGFileType>();
        }

        public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            // Rendering is deferred because Converter.Convert is an iterator, so no slide is read
            // from these streams until the result is enumerated.
            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);

            IEnumerable<Stream> streamsOut = Converter.Convert(streams, outputType: ImageFormat.Png, convertParameters: convertParameters);

            return streamsOut.Select(stream => new PNGFileType(stream));
        }

        public IEnumerable<string> Convert(IEnumerable<IPPTXFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }

        public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);

            return Converter.Convert(streams, outputType: ImageFormat.Png, getImagePath: getPageFile, convertParameters: convertParameters);
        }
        #region Configuration

        public IConfigDefinition GetConvertConfigDefinition()
        {
            // Uses the default TIFF option set plus PagesToConvertJson, which defaults to null so
            // that every slide up to MaxPagesToConvert is rendered.
            IConfigurationBuilder configBuilder = Common.DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);
            configBuilder.AddStringConfigSetting("PagesToConvertJson").WithDefaultValue(null);
            return configBuilder.BuildConfigDefinition();
        }

        #endregion

        #region Variables

        private ConfigurationBuilder Builder = new ConfigurationBuilder();
        private PowerPointConverter Converter = new PowerPointConverter();

        #endregion
    }
}
