/*
 * Builds the shared PNG conversion path for any input file type on top of the OmniPage-based
 * BaseConverter. Public Convert calls turn the input files into streams and pass them to the
 * inherited ProcessStreams. ProcessStreams calls back into BuildSettingsCollection, GetOutputType
 * and TransformImage. Each result is then wrapped as a PNG file, or written through a per-page
 * file callback. Width and ColorDepth act as defaults that a "Width" or "ColorDepth" parameter
 * overrides for a single call.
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
    public abstract class BasePNGConverter<InType> : BaseConverter, IFileConverter, IFileConverter<InType, IPNGFileType> where InType : IFileType
    {
        /// <summary>
        /// A width of 0 or less keeps the original page size; a positive value rescales every page
        /// to that width.
        /// </summary>
        internal int Width = 0;
        internal int ColorDepth;

        public abstract string InputMimeType { get; }

        public string OutputMimeType => "image/png";

        protected override SettingCollection BuildSettingsCollection(ParameterList convertParameters)
        {
            var commonParameter = new SettingCollection();
            // The "KLEngineTimeout" parameter is required here, because First throws if it is
            // absent. GetConvertConfigDefinition gives it a default of 180000.
            commonParameter["Kernel.Timeout"].IntValue = convertParameters.IntegerParameters.First(p => p.Name == "KLEngineTimeout").Value;
            return commonParameter;
        }

        protected override IMF_FORMAT GetOutputType(ParameterList convertParameters, IMF_FORMAT imageFormat) => IMF_FORMAT.IMF_PNG;

        /// <summary>
        /// Keeps the aspect ratio by scaling the height by the same factor as the width. For
        /// example, a 2000x1000 image with width 500 gives a factor of 0.25 and a size of 500x250.
        /// The height is truncated, not rounded.
        /// </summary>
        private SIZE GetPNGSize(IMG_INFO iMG_INFO, int width)
        {
            Double zoomFactor = (Double)width / iMG_INFO.Size.cx;
            return new SIZE(width, (Int32)(iMG_INFO.Size.cy * zoomFactor));
        }

        protected override Page TransformImage(Page page, ParameterList convertParameters, SettingCollection settings)
        {
            // Per-call parameters take precedence over the instance defaults without changing
            // those fields.
            int width = Width;
            int colorDepth = ColorDepth;
            if (convertParameters.ContainsIntegerParameterValue("Width"))
                width = convertParameters.GetIntegerParameterValue("Width");
            if (convertParameters.ContainsIntegerParameterValue("ColorDepth"))
                colorDepth = convertParameters.GetIntegerParameterValue("ColorDepth");

            // With a positive width, the page is always resized and re-rendered at colorDepth.
            // Otherwise it is re-rendered at its own size only when its bits per pixel differ from
            // colorDepth, and the page is returned unchanged when they match.
            if (width > 0)
                return page[IMAGEINDEX.IMG_ORIGINAL].Transform(GetPNGSize(page[IMAGEINDEX.IMG_ORIGINAL].ImageInfo, width), (UInt16)colorDepth);
            else if (width <= 0 && page[IMAGEINDEX.IMG_ORIGINAL].ImageInfo.BitsPerPixel != (Int32)colorDepth)
                return page[IMAGEINDEX.IMG_ORIGINAL].Transform(page[IMAGEINDEX.IMG_ORIGINAL].ImageInfo.Size, (UInt16)colorDepth);
            return page;
        }


        /// <summary>
        /// This is an iterator, so nothing is converted until the result is enumerated. Each PNG's
        /// "PageCount" metadata is read from PageCount at the moment that item is yielded.
        /// </summary>
        public virtual IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            IEnumerable<Stream> streams = inputFiles.GetStreamCollection();
            IEnumerable<Stream> outStreams = ProcessStreams(streams, convertParameters);

            foreach (var item in outStreams)
                yield return new PNGFileType(item, new Dictionary<string, string> { { "PageCount", PageCount.ToString() } });
        }

        public virtual IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            IEnumerable<Stream> streams = inputFiles.GetStreamCollection();
            return ProcessStreams(streams, getPageFile, convertParameters);
        }

        /// <summary>
        /// The typed overloads only cast to and from the untyped ones, so overriding the untyped
        /// versions changes both paths.
        /// </summary>
        public IEnumerable<IPNGFileType> Convert(IEnumerable<InType> inputFiles, ParameterList convertParameters = null)
            => Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<IPNGFileType>();

        public IEnumerable<string> Convert(IEnumerable<InType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
            => Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);

        public virtual IConfigDefinition GetConvertConfigDefinition()
        {
            // The timeout setting is added to the shared Builder before the definition is built.
            Builder.AddIntegerConfigSetting("KLEngineTimeout").WithDefaultValue(180000);
            return Builder.BuildConfigDefinition();
        }

    }

}
