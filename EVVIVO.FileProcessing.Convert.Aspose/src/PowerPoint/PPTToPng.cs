/*
 * Converts PowerPoint input to PNG images by pulling a stream from each input file and handing the
 * streams to a shared PowerPointConverter with the PNG format. The typed overloads only cast and
 * delegate to the untyped ones, so all work runs through two methods. One wraps each resulting
 * stream in a PNG file object; the other returns whatever strings the converter yields for the
 * page names that getPageFile supplies.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;


namespace EVVIVO.FileProcessing.Convert.Aspose.PowerPoint
{
    public class PPTToPng : IFileConverter<IPPTFileType, IPNGFileType>, IFileConverter
    {
        ConfigurationBuilder Builder = new ConfigurationBuilder();
        PowerPointConverter Converter = new PowerPointConverter();

        public string InputMimeType { get { return "application/vnd.ms-powerpoint"; } }

        public string OutputMimeType { get { return "image/png"; } }



        public IEnumerable<IPNGFileType> Convert(IEnumerable<IPPTFileType> inputFiles, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<IPNGFileType>();
        }
        public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            var streams = Utility.GetStreamCollection(inputFiles);
            // Select is lazy, so each PNGFileType wrapper is created only as the caller enumerates
            // the result.
            return Converter.Convert(streams, ImageFormat.Png, convertParameters).Select(stream => new PNGFileType(stream));
        }
        public IEnumerable<string> Convert(IEnumerable<IPPTFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }
        public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            var streams = Utility.GetStreamCollection(inputFiles);
            return Converter.Convert(streams, ImageFormat.Png, getPageFile, convertParameters);
        }


        public IConfigDefinition GetConvertConfigDefinition()
        {
            // The settings start from the default TIFF conversion options and add a
            // PagesToConvertJson string setting whose default is null.
            var builder = Builder.GetDefaultConvertToTIFFOptions(false);
            builder.AddStringConfigSetting("PagesToConvertJson").WithDefaultValue(null);

            return builder.BuildConfigDefinition();
        }

    }
}
