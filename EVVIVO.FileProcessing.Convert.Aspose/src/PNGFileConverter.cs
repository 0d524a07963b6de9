using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
    /// <summary>
    /// Converts files into PNG images
    /// </summary>
    public abstract class PNGFileConverter<InType> : FileConverter,
        IFileConverter,
        IFileConverter<InType, IPNGFileType>
        where InType : IFileType
    {
        /// <summary>
        /// Each concrete converter supplies its input MIME type and settings. The output is always
        /// PNG, whatever the input type.
        /// </summary>
        public abstract string InputMimeType { get; }
        public abstract IConfigDefinition GetConvertConfigDefinition();

        public string OutputMimeType { get { return "image/png"; } }

        /// <summary>
        /// Converts the inputFiles to png output files usinng
        /// options specified in the convertParameters.
        /// Available paremeters are:
        /// -- DPI
        /// -- ColorDepth.
        /// </summary>
        /// <param name="inputFiles">Input files</param>
        /// <param name="convertParameters">parameters</param>
        /// <returns>
        ///     Enumerable collection of output file streams
        /// </returns>
        public virtual IEnumerable<IFileType> Convert(
            IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            var streams = Utility.GetStreamCollection(inputFiles);
            // Select is deferred, so each PNGFileType wrapper is built only when the result is
            // enumerated, and built again on every new enumeration.
            return Convert(streams, ImageFormat.Png, convertParameters).Select(stream => new PNGFileType(stream));
        }

        /// <summary>
        /// Converts the inputFiles to png output files usinng
        /// options specified in the convertParameters.
        /// Available paremeters are:
        /// -- DPI
        /// -- ColorDepth.
        /// </summary>
        /// <param name="inputFiles">Input files</param>
        /// <param name="convertParameters">parameters</param>
        /// <returns>
        ///     Enumerable collection of output file streams
        /// </returns>
        public virtual IEnumerable<string> Convert(
            IEnumerable<IFileType> inputFiles, Func<int /*pageIndex*/, string /*pageFilePath */> getPageFile, ParameterList convertParameters = null)
        {
            var streams = Utility.GetStreamCollection(inputFiles);
            // Returns page file paths instead of file objects. getPageFile maps a page index to
            // the path used for that page.
            return Convert(streams, ImageFormat.Png, getPageFile, convertParameters);
        }

        /// <summary>
        /// Converts the inputFiles to png output files usinng
        /// options specified in the convertParameters.
        /// Available paremeters are:
        /// -- DPI
        /// -- ColorDepth.
        /// </summary>
        /// <param name="inputFiles">Input files</param>
        /// <param name="convertParameters">parameters</param>
        /// <returns>
        ///     Enumerable collection of output file streams
        /// </returns>
        public IEnumerable<IPNGFileType> Convert(IEnumerable<InType> inputFiles,
            ParameterList convertParameters = null)
        {
            // The final Cast throws InvalidCastException during enumeration if an override of the
            // virtual overload yields items that are not IPNGFileType.
            return Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<IPNGFileType>();
        }

        /// <summary>
        /// Converts the inputFiles to png output files usinng
        /// options specified in the convertParameters.
        /// Available paremeters are:
        /// -- DPI
        /// -- ColorDepth.
        /// </summary>
        /// <param name="inputFiles">Input files</param>
        /// <param name="convertParameters">parameters</param>
        /// <returns>
        ///     Enumerable collection of output file streams
        /// </returns>
        public IEnumerable<string> Convert(IEnumerable<InType> inputFiles,
            Func<int /*pageIndex*/, string /*pageFilePath */> getPageFile, ParameterList convertParameters = null)
        {
            // Inputs are widened to IFileType so the virtual overload, including any override of
            // it, does the conversion.
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }
    }
}
