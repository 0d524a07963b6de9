using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.Nuance;
using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Base Class to use as a parent for Nuance SDK converters. These converters will require that a 64-bit Nuance binary is present on the system and that the environment PATHs are set.
    /// </summary>
    public abstract class BaseConverter : NuanceProcessor
    {
        private const string CompanyName = "AlvaDor";
        private const string ProductName = "Capture Server Pro";

        /// <summary>
        /// Written into the settings as the largest width and height an image may have, in pixels.
        /// </summary>
        private const int MaxImageDimensionInPixels = 65536;
        /// <summary>
        /// ConvertFiles resets this to 1, while CondenseFiles adds every input's page count to it.
        /// </summary>
        protected int PageCount = 0;
        /// <summary>
        /// Receives the input file's format so that a subclass can choose the output format from
        /// it.
        /// </summary>
        protected abstract IMF_FORMAT GetOutputType(ParameterList convertParameters, IMF_FORMAT imageFormat);

        /// <summary>
        /// Abstract method for creating a Nuance Image Settings Collection object from a known AlvaDor convert options json configuration
        /// </summary>
        /// <param name="convertParameters"></param>
        /// <returns></returns>
        protected abstract SettingCollection BuildSettingsCollection(ParameterList convertParameters);

        /// <summary>
        /// Abstract method for performing transformations on the Nuance Image Page object
        /// </summary>
        /// <param name="page"></param>
        /// <param name="convertParameters"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        protected abstract Page TransformImage(Page page, ParameterList convertParameters, SettingCollection settings);

        /// <summary>
        /// The Builder that holds the Image Converter Configuration Definition
        /// </summary>
        internal ConfigurationBuilder Builder = new ConfigurationBuilder();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BaseConverter()
        {
            // Licensing runs before Init, and every new converter instance repeats both.
            LicenseEngine();
            Engine.Init(CompanyName, ProductName, true, Assembly.GetExecutingAssembly().CodeBase);
        }

        /// <summary>
        /// Method for Converting an in-memory file stream to an image type modified with the parameters specified in the ParameterList
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="convertParameters"></param>
        /// <returns></returns>
        public virtual IEnumerable<Stream> ProcessStreams(IEnumerable<Stream> streams, ParameterList convertParameters = null)
        {
            using (var settings = BuildSettingsCollection(convertParameters))
            {
                // Condensing happens only when the Condense parameter exists and is true. A
                // missing or false value converts page by page.
                if (convertParameters.BooleanParameters
                        .FirstOrDefault(p => p.Name == nameof(BaseConvertParameterValuesConstants.Condense))?.Value != true)
                {
                    // ConvertFiles is a lazy iterator, so ToList runs it now, while settings is
                    // still alive. Without ToList, pages would convert after the using block had
                    // disposed settings.
                    return ConvertFiles(streams, convertParameters, settings).ToList();
                }
                // This path needs no ToList: the inner CondenseFiles writes every page before
                // returning, and the lazy Select only opens the finished file.
                return CondenseFiles(streams, convertParameters, settings);
            }
        }

        /// <summary>
        /// Method for Converting an in-memory file stream to an image type modified with the parameters specified in the ParameterList
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="convertParameters"></param>
        /// <returns></returns>
        public virtual IEnumerable<string> ProcessStreams(IEnumerable<Stream> streams, Func<int, string> getPageOutputPath, ParameterList convertParameters = null)
        {
            using (var settings = BuildSettingsCollection(convertParameters))
            {
                if (convertParameters.BooleanParameters
                        .FirstOrDefault(p => p.Name == nameof(BaseConvertParameterValuesConstants.Condense))?.Value != true)
                {
                    // ToList is needed here for the same reason as in the stream overload.
                    return ConvertFiles(streams, getPageOutputPath, convertParameters, settings).ToList();
                }
                return CondenseFiles(streams, getPageOutputPath, convertParameters, settings);
            }
        }

        /// <summary>
        /// Converts the streams to pages and joins them into a single multi-page file
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="convertParameters"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private IEnumerable<Stream> CondenseFiles(IEnumerable<Stream> streams, ParameterList convertParameters, SettingCollection settings)
        {
            // Convert the files to pages on disk
            return
                CondenseFiles(streams, page =>
                {
                    // Called once, with page 0, so the whole condensed output goes to one temp
                    // file.
                    var tempFolder = Path.GetTempPath();
                    if (convertParameters.ContainsStringParameterValue(nameof(BaseConvertParameterValuesConstants.TempDirectory)))
                    {
                        var tempDirectory = convertParameters.GetStringParameterValue(nameof(BaseConvertParameterValuesConstants.TempDirectory));
                        if (!string.IsNullOrWhiteSpace(tempDirectory))
                        {
                            tempFolder = tempDirectory;

                            if (!Directory.Exists(tempFolder))
                            {
                                Directory.CreateDirectory(tempFolder);
                            }
                        }
                    }
                    // A fresh GUID per call keeps conversions that share a folder from writing to
                    // the same file.
                    return Path.Combine(tempFolder, $"{Guid.NewGuid()}.tmp");
                }, convertParameters, settings)
                    .Select(x => GetSelfDeletingFileStream(x));
        }

        /// <summary>
        /// Converts the streams to pages and joins them into a single multi-page file
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="convertParameters"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private IEnumerable<string> CondenseFiles(IEnumerable<Stream> streams, Func<int, string> getPageOutputPath, ParameterList convertParameters, SettingCollection settings)
        {
            var closeStream = true;
            if (convertParameters.ContainsBooleanParameterValue(nameof(BaseConvertParameterValuesConstants.CloseStream)))
            {
                closeStream = convertParameters.GetBooleanParameterValue(nameof(BaseConvertParameterValuesConstants.CloseStream));
            }

            // Convert the files to pages on disk
            var condenseOutputPath = getPageOutputPath(0); // For this case we only need to know the first file output path

            // Pages from all streams land in that one file, in input order.
            foreach (var stream in streams)
            {
                using (var nuanceFile = GenerateImage(stream, settings, closeStream))
                {
                    // An empty stream yields no image and contributes no pages.
                    if (nuanceFile == null)
                    {
                        continue;
                    }
                    var outputFormat = GetOutputType(convertParameters, nuanceFile.GetImageFormat());
                    PageCount += nuanceFile.NuanceImage.PageCount;

                    for (int i = 0; i < nuanceFile.NuanceImage.PageCount; i++)
                    {
                        var page = new Page(nuanceFile.NuanceImage, i, null, false);
                        try
                        {
                            page = TransformImage(page, convertParameters, settings);
                            // Applied after TransformImage so that the DPI parameter overrides any
                            // resolution the transform set. The name comes from the PNG parameter
                            // set but applies to every output type.
                            if (convertParameters.ContainsIntegerParameterValue(nameof(ImageConvertToPNGParameterValues.DPI)))
                            {
                                var dpi = convertParameters.IntegerParameters.First(p => p.Name == nameof(ImageConvertToPNGParameterValues.DPI)).Value;
                                SIZE size;
                                size.cx = dpi;
                                size.cy = dpi;
                                page.SetResolution(size);
                            }

                            // We always save condensed images to multi-page
                            page[IMAGEINDEX.II_CURRENT].Save(condenseOutputPath, outputFormat, true, true);
                        }
                        finally
                        {
                            page.Dispose();
                        }
                    }
                }
            }
            return new[] { condenseOutputPath };
        }

        /// <summary>
        /// Converts the streams to files
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="convertParameters"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private IEnumerable<Stream> ConvertFiles(IEnumerable<Stream> streams, ParameterList convertParameters, SettingCollection settings)
        {
            // Convert the files to pages on disk
            var tempFolder = Path.GetTempPath();
            if (convertParameters.ContainsStringParameterValue(nameof(BaseConvertParameterValuesConstants.TempDirectory)))
            {
                var tempDirectory = convertParameters.GetStringParameterValue(nameof(BaseConvertParameterValuesConstants.TempDirectory));
                if (!string.IsNullOrWhiteSpace(tempDirectory))
                {
                    tempFolder = tempDirectory;

                    if (!Directory.Exists(tempFolder))
                    {
                        Directory.CreateDirectory(tempFolder);
                    }
                }
            }
            // Each returned stream deletes its temp file when it is disposed, so the caller owns
            // the cleanup.
            return
                ConvertFiles(streams, _ => Path.Combine(tempFolder, $"{Guid.NewGuid()}.tmp"), convertParameters, settings)
                .Select(x => GetSelfDeletingFileStream(x));
        }

        /// <summary>
        /// Converts the streams to files
        /// </summary>
        /// <param name="streams"></param>
        /// <param name="getPageOutputPath">Method that generates an output path for the page file</param>
        /// <param name="convertParameters"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private IEnumerable<string> ConvertFiles(IEnumerable<Stream> streams, Func<int, string> getPageOutputPath, ParameterList convertParameters, SettingCollection settings)
        {
            // Null means taking pages in order from 0, capped by MaxPagesToConvert and by each
            // file's page count.
            int[] pagesToConvert = null;
            var maxPagesToConvert = int.MaxValue;
            var closeStream = true;

            if (convertParameters.ContainsStringParameterValue(nameof(BaseConvertParameterValuesConstants.PagesToConvertJson)))
            {
                var pagesToConvertJson = convertParameters.GetStringParameterValue(nameof(BaseConvertParameterValuesConstants.PagesToConvertJson));
                if (!string.IsNullOrWhiteSpace(pagesToConvertJson))
                {
                    // Expects a JSON array of zero-based page indexes, such as "[0,2]". The same
                    // list is used for every stream, without the cap.
                    pagesToConvert = JsonConvert.DeserializeObject<int[]>(pagesToConvertJson);
                }
            }

            if (convertParameters.ContainsIntegerParameterValue(nameof(BaseConvertParameterValuesConstants.MaxPagesToConvert)))
            {
                maxPagesToConvert = convertParameters.GetIntegerParameterValue(nameof(BaseConvertParameterValuesConstants.MaxPagesToConvert));
            }
            if (convertParameters.ContainsBooleanParameterValue(nameof(BaseConvertParameterValuesConstants.CloseStream)))
            {
                closeStream = convertParameters.GetBooleanParameterValue(nameof(BaseConvertParameterValuesConstants.CloseStream));
            }

            PageCount = 1;
            foreach (var stream in streams)
            {

                using (var nuanceFile = GenerateImage(stream, settings, closeStream))
                {
                    if (nuanceFile == null)
                    {
                        continue;
                    }
                    var outputFormat = GetOutputType(convertParameters, nuanceFile.GetImageFormat());

                    // Example: a 5-page file with MaxPagesToConvert 3 converts pages 0, 1 and 2.
                    // An explicit list is taken as given.
                    var indexesToConvert = pagesToConvert == null ?
                        Enumerable.Range(0, Math.Min(nuanceFile.NuanceImage.PageCount, maxPagesToConvert)).ToList() :
                        pagesToConvert.ToList();

                    // The index passed to getPageOutputPath restarts for each stream, so a path
                    // built from the index alone repeats across streams.
                    foreach (var pageIndex in indexesToConvert)
                    {
                        // We need to open the image page-by-page and transform each page before saving out
                        var pageOutPath = getPageOutputPath(pageIndex);
                        var page = new Page(nuanceFile.NuanceImage, pageIndex, null, false);
                        try
                        {
                            page = TransformImage(page, convertParameters, settings);
                            if (convertParameters.ContainsIntegerParameterValue(nameof(ImageConvertToPNGParameterValues.DPI)))
                            {
                                var dpi = convertParameters.IntegerParameters.First(p => p.Name == nameof(ImageConvertToPNGParameterValues.DPI)).Value;
                                SIZE size;
                                size.cx = dpi;
                                size.cy = dpi;
                                page.SetResolution(size);
                            }

                            // Each page goes to its own path, with the multi-page flag false,
                            // unlike the condensed save.
                            page[IMAGEINDEX.II_CURRENT].Save(pageOutPath, outputFormat, false, true);
                        }
                        finally
                        {
                            page.Dispose();
                        }

                        // A path is yielded only after its page is saved and disposed, and nothing
                        // converts until the caller enumerates.
                        yield return pageOutPath;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the input file as a stream
        /// </summary>
        /// <param name="tempPath"></param>
        /// <returns></returns>
        internal Stream GetSelfDeletingFileStream(string tempPath)
        {
            // DeleteOnClose removes the temp file when the stream is disposed, and FileShare.None
            // blocks other opens in the meantime.
            return new FileStream(tempPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }

        internal NuanceImageObject BuildReadImageFile(Stream stream, SettingCollection settings, bool closeStream)
        {
            // A null using resource is allowed, so with closeStream false the caller keeps
            // ownership and the stream stays open. With true, the stream is disposed as soon as
            // the image object is constructed.
            using (closeStream ? stream : null)
            {
                // Length needs a seekable stream. An empty stream returns null, which callers
                // skip.
                if (stream.Length == 0)
                {
                    return null;
                }
                // rewind the stream position if it was readed in any previous action 
                stream.Seek(0, SeekOrigin.Begin);
                return new NuanceImageObject(stream, settings);
            }
        }

        /// <summary>
        /// Builds an image object from the provided stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="settings"></param>
        /// <param name="closeStream"></param>
        /// <returns></returns>
        internal NuanceImageObject GenerateImage(Stream stream, SettingCollection settings, bool closeStream)
        {
            var file = BuildReadImageFile(stream, settings, closeStream);
            // These run after the read, on the same settings collection that later GenerateImage
            // calls also use.
            settings["Kernel.Img.Max.Pix.X"].IntValue = MaxImageDimensionInPixels;
            settings["Kernel.Img.Max.Pix.Y"].IntValue = MaxImageDimensionInPixels;
            return file;
        }
    }
}
