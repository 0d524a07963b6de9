/*
 * Renders Aspose.Words documents page by page into bitmaps and saves each page as an image, either
 * to files named by a callback or to new memory streams. Both Convert overloads read their options
 * through getParameters. Then, for each input stream, they load a Document, choose page indices,
 * size each page with getPageSize, render it onto a white bitmap and pass it to
 * Utility.TransformAndSaveImage. Both are iterators, so option parsing and loading happen only
 * once the result is enumerated. The constructor installs the shared static license first.
 */
using Autofac;
using Aspose.Words;
using Aspose.Words.Rendering;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
    /// <summary>
    /// Converts files into image formats (TIFF or PNG) using for various
    /// input formats using Aspose.Words
    /// </summary>
    public class FileConverter
    {
        #region Data 

        /// <summary>
        /// Stamped into each bitmap's metadata only; the pixel size comes from the DPI parameter,
        /// so the two can differ.
        /// </summary>
        private const int DEFAULT_RESOLUTION = 96;

        private const float SCALE = 1f;

        /// <summary>
        /// Each converter instance has its own builder, which subclasses start their config
        /// definitions from.
        /// </summary>
        internal ConfigurationBuilder Builder = new ConfigurationBuilder();

        private static global::Aspose.Words.License _license;
        
        #endregion

        #region Constructor

        internal FileConverter()
        {
            // Tries up to five times, and only while the license is not yet set. A
            // NullReferenceException costs one attempt, waits a second and is logged as a warning,
            // while other exceptions leave the constructor. After five failures the loop just ends
            // and construction still succeeds.
            var count = 5;
            do
            {
                try
                {
                    if (!License.IsLicensed)
                    {
                        License.SetLicense(new MemoryStream(Resources.Aspose_Total));
                    }
                }
                catch (NullReferenceException e)
                {
                    count--;
                    Thread.Sleep(1000);
                    EventLog.WriteEntry("CS5", e.ToString(), EventLogEntryType.Warning);
                    continue;
                }
                break;
            } while (count > 0);
        }

        #endregion

        #region FileConverter

        /// <summary>
        /// Gets the license.
        /// </summary>
        public static global::Aspose.Words.License License
        {
            get
            {
                // Created on first access and then shared by all converters through the static
                // field.
                if (_license == null)
                {
                    _license = new global::Aspose.Words.License();
                }
                return _license;
            }
        }

        /// <summary>
        /// Saves each rendered page to the path from getImagePath and yields that path. The
        /// callback gets only the page index, so with several input streams the same index, and
        /// possibly the same path, recurs; File.Create overwrites an existing file.
        /// </summary>
        public IEnumerable<string> Convert(
            IEnumerable<Stream> streams, ImageFormat outputType, Func<int /*pageIndex*/, string/*pageFilePath */> getImagePath, ParameterList convertParameters = null)
        {
            int[] pagesToConvert;
            int maxPagesToConvert;
            int DPI;
            bool closeStream;
            getParameters(convertParameters, out pagesToConvert, out maxPagesToConvert, out DPI, out closeStream);

            foreach (System.IO.Stream stream in streams)
            {
                // With CloseStream false the using gets null and leaves the caller's stream open.
                // Otherwise the stream is disposed once its pages are done or the enumeration is
                // disposed.
                using (closeStream ? stream : null)
                {
                    Document doc = new Document(stream);

                    // Without a list, pages run from 0 to the smaller of page count and
                    // MaxPagesToConvert: 12 pages capped at 5 give 0 to 4. A given list is used as
                    // is, in order, duplicates included.
                    var pageIndices = pagesToConvert == null ?
                                    Enumerable.Range(0, Math.Min(doc.PageCount, maxPagesToConvert)).ToList()
                                    : pagesToConvert.ToList();

                    foreach (var i in pageIndices)
                    {
                        var pageSize = getPageSize(convertParameters, DPI, doc, i);

                        using (var bitmap = new Bitmap(pageSize.Width, pageSize.Height))
                        {
                            bitmap.SetResolution(DEFAULT_RESOLUTION, DEFAULT_RESOLUTION);
                            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                            {
                                // Clears to white first so areas the page does not paint stay
                                // white rather than transparent.
                                graphics.Clear(System.Drawing.Color.White);
                               
                                doc.RenderToSize(i, graphics, 0, 0, pageSize.Width, pageSize.Height);

                                var fileName = getImagePath(i);

                                using (var outputStream = File.Create(fileName))
                                {
                                    Utility.TransformAndSaveImage(bitmap, outputStream, pageSize.Width, pageSize.Height, outputType,
                                               convertParameters);
                                };
                                // Yielded after the output file is closed, so the caller can open
                                // it at once.
                                yield return fileName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same page pipeline as the file overload, but each page goes into a new MemoryStream that
        /// the caller then owns.
        /// </summary>
        public IEnumerable<System.IO.Stream> Convert(
            IEnumerable<Stream> streams, ImageFormat outputType, ParameterList convertParameters = null)
        {
            int[] pagesToConvert;
            int maxPagesToConvert;
            int DPI;
            bool closeStream;
            getParameters(convertParameters, out pagesToConvert, out maxPagesToConvert, out DPI, out closeStream);

            foreach (System.IO.Stream stream in streams)
            {
                using (closeStream ? stream: null)
                {
                    Document doc = new Document(stream);

                    var pageIndices = pagesToConvert == null ?
                                    Enumerable.Range(0, Math.Min(doc.PageCount, maxPagesToConvert)).ToList()
                                    : pagesToConvert.ToList();

                    foreach (var i in pageIndices)
                    {
                        var pageSize = getPageSize(convertParameters, DPI, doc, i);

                        using (var bitmap = new Bitmap(pageSize.Width, pageSize.Height))
                        {
                            bitmap.SetResolution(DEFAULT_RESOLUTION, DEFAULT_RESOLUTION);
                            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                            {
                                graphics.Clear(System.Drawing.Color.White);

                                doc.RenderToSize(i, graphics, 0, 0, pageSize.Width, pageSize.Height);

                                var outputStream = new MemoryStream();

                                Utility.TransformAndSaveImage(bitmap, outputStream, pageSize.Width, pageSize.Height, outputType,
                                           convertParameters);

                                yield return outputStream;
                            }
                        }
                    }
                }
            }
        }
        
        #endregion
        

        #region private method

        /// <summary>
        /// Pixel size of the page at the given DPI, rescaled by Utility.GetScaledDimensions when a
        /// Width integer parameter is present.
        /// </summary>
        private static Size getPageSize(ParameterList convertParameters, int DPI, Document doc, int index)
        {
            Size size = doc.GetPageInfo(index).GetSizeInPixels(SCALE, DPI);

            if (!convertParameters.ContainsIntegerParameterValue("Width"))
            {
                return size;
            }

            return Utility.GetScaledDimensions(size, convertParameters.GetIntegerParameterValue("Width"));
        }

        private static void getParameters(ParameterList convertParameters, out int[] pagesToConvert, out int maxPagesToConvert, out int DPI, out bool closeStream)
        {
            pagesToConvert = null;

            if (convertParameters.ContainsStringParameterValue("PagesToConvertJson"))
            {
                var pagesToConvertJson = convertParameters.GetStringParameterValue("PagesToConvertJson");

                if (!string.IsNullOrWhiteSpace(pagesToConvertJson))
                {
                    // Expects a JSON array of zero-based indices, so "[0,2]" renders the first and
                    // third pages; null or blank text keeps the default.
                    pagesToConvert = JsonConvert.DeserializeObject<int[]>(pagesToConvertJson);
                }
            }

            maxPagesToConvert = int.MaxValue;
            if (convertParameters.ContainsIntegerParameterValue("MaxPagesToConvert"))
            {
                maxPagesToConvert = convertParameters.GetIntegerParameterValue("MaxPagesToConvert");
            }

            // DPI has no default: First throws InvalidOperationException when no integer parameter
            // is named DPI.
            DPI = convertParameters.IntegerParameters.First(p => p.Name == "DPI").Value;

            // Input streams are closed unless CloseStream is explicitly false.
            closeStream = true;
            if(convertParameters.ContainsBooleanParameterValue("CloseStream"))
            {
                closeStream = convertParameters.GetBooleanParameterValue("CloseStream");
            }
            
        }

        #endregion
    }
}
