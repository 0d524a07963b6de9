/*
 * Converts legacy PowerPoint presentations to TIFF images, one per slide, by passing their streams
 * to a PowerPointConverter with ImageFormat.Tiff. The typed overloads cast their inputs to
 * IFileType and forward to the untyped ones. The untyped overloads check the parameters, open the
 * input streams and call the converter. One pair returns TIFF file objects over in-memory streams.
 * The other writes each slide to a path from a callback and returns those paths.
 */
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Aspose.PowerPoint
{
    public class PPTToTiff : IFileConverter<IPPTFileType, ITIFFileType>
    {
        public string InputMimeType
        {
            get
            {
                return "application/vnd.ms-powerpoint";
            }
        }

        public string OutputMimeType
        {
            get
            {
                return "image/tiff";
            }
        }

        public IEnumerable<ITIFFileType> Convert(IEnumerable<IPPTFileType> inputFiles, ParameterList convertParameters = null)
        {
            // Forwards to the IFileType overload, where the parameter check runs now but slide
            // rendering waits until the result is enumerated.
            IEnumerable<ITIFFileType> result = Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<ITIFFileType>();
            return result;
        }

        public IEnumerable<string> Convert(IEnumerable<IPPTFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }

        public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            // This check runs when Convert is called, before any slide is rendered, because the
            // converter is an iterator and does nothing until enumerated.
            Common.DefaultOptionsConvert.ConfirmRequiredConvertToTiff(convertParameters);
            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);

            IEnumerable<Stream> streamsOut = Converter.Convert(streams, outputType: ImageFormat.Tiff, convertParameters: convertParameters);

            return streamsOut.Select(stream => new TIFFileType(stream));
        }

        public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            Common.DefaultOptionsConvert.ConfirmRequiredConvertToTiff(convertParameters);
            IEnumerable<Stream> streams = Utility.GetStreamCollection(inputFiles);

            return Converter.Convert(streams, outputType: ImageFormat.Tiff, getImagePath: getPageFile, convertParameters: convertParameters);
        }


        #region Configuration

        public IConfigDefinition GetConvertConfigDefinition()
        {
            // Starts from the shared TIFF option set and adds PagesToConvertJson, which the
            // converter reads as a JSON array of zero-based slide indices.
            IConfigurationBuilder configBuilder = Common.DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);
            configBuilder.AddStringConfigSetting("PagesToConvertJson").WithDefaultValue(null);
            return configBuilder.BuildConfigDefinition();
        }

        #endregion

        #region Variables

        /// <summary>
        /// Each instance owns its own PowerPointConverter, whose constructor applies the Aspose
        /// license, so creating this class also runs that license setup.
        /// </summary>
        private ConfigurationBuilder Builder = new ConfigurationBuilder();
        private PowerPointConverter Converter = new PowerPointConverter();

        #endregion
    }
}
