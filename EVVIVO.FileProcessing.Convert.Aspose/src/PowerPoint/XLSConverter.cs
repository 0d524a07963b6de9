/*
 * Renders Excel workbooks (XLS or XLSX) into page images, PNG or TIFF, with Aspose.Cells. The
 * constructor applies the embedded license and fixes the output image format from the subclass's
 * OutputMimeType; the four small subclasses at the end only choose the input and output MIME
 * types. Each typed and untyped Convert overload funnels into one of two stream-based iterators.
 * These open each stream as a workbook, render each worksheet page by page and keep a running page
 * index to pick pages. Page selection, page cap, stream closing, DPI, compression and width come
 * from a ParameterList read by GetParameters and GetRenderOptions, and nothing is rendered until
 * the caller enumerates.
 */
using Autofac;
using Aspose.Cells;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

    using Aspose.Cells.Rendering;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Common.Configuration;
using Newtonsoft.Json;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Convert.Common;


    namespace EVVIVO.FileProcessing.Convert.Aspose.PowerPoint
    {
        /// <summary>
        /// Base for the concrete converters below; InType and OutType only type the generic
        /// interface, while the work itself goes through IFileType and streams.
        /// </summary>
        public abstract class XLSConverter<InType, OutType> : IFileConverter, IFileConverter<InType, OutType>
        where InType : IFileType
        where OutType : IFileType
        {

            /// <summary>
            /// Handed to the default TIFF option builder whenever the configuration definition is
            /// built.
            /// </summary>
            private ConfigurationBuilder Builder = new ConfigurationBuilder();
            private ConfigurationBuilder builder = new ConfigurationBuilder();
            public abstract string InputMimeType { get; }
            public abstract string OutputMimeType { get; }
            /// <summary>
            /// Backing field for the License property, shared by all converter instances.
            /// </summary>
            private static License _license = null;
            /// <summary>
            /// Used for both axes in GetRenderOptions when no DPI parameter is given.
            /// </summary>
            private const int DEFAULT_RESOLUTION = 96;
            /// <summary>
            /// Set once in the constructor from OutputMimeType and passed as the output format to
            /// the stream-based Convert calls.
            /// </summary>
            readonly ImageFormat imageOutputFormat;

            internal XLSConverter()
            {
                // Up to five attempts at setting the license. Only a NullReferenceException
                // triggers a retry, after a one-second pause and a warning in the event log under
                // source "CS5". Any other exception propagates, and after the fifth failure the
                // loop ends without throwing.
                var count = 5;
                do
                {
                    try
                    {
                        // Each attempt reads from its own new MemoryStream over the embedded
                        // resource.
                        License.SetLicense(new System.IO.MemoryStream(Resources.Aspose_Total));
                    }
                    catch (NullReferenceException nre)
                    {
                        count--;
                        System.Threading.Thread.Sleep(1000);
                        EventLog.WriteEntry("CS5", nre.ToString(), EventLogEntryType.Warning);
                        continue;
                    }
                    break;
                } while (count > 0);

                // OutputMimeType is abstract and is called here from the base constructor, before
                // any subclass constructor body runs; this works because each subclass below
                // returns a string literal. An output type other than PNG or TIFF makes
                // construction fail.
                if (this.OutputMimeType == "image/png")
                {
                    this.imageOutputFormat = ImageFormat.Png;

                }
                else if (this.OutputMimeType == "image/tiff")
                {
                    this.imageOutputFormat = ImageFormat.Tiff;
                }
                else
                    throw new Exception("Currently unsupported output type for xls.");
            }

            /// <summary>
            /// Creates one License object on first access and returns that same object afterwards;
            /// the constructor calls SetLicense on it for each new converter.
            /// </summary>
            public static License License
            {
                get
                {
                    if (_license == null)
                        _license = new License();

                    return _license;

                }
            }

            /// <summary>
            /// Iterator yielding one MemoryStream per selected page. Because of yield return,
            /// parameters are read, workbooks opened and pages rendered only as the caller
            /// enumerates, and input streams and workbooks are disposed when enumeration moves past
            /// them or is stopped.
            /// </summary>
            public IEnumerable<Stream> Convert(IEnumerable<Stream> streams, ImageFormat outputType, ParameterList convertParameters = null)
            {
                int[] pagesToConvert = null;
                GetParameters(convertParameters, out pagesToConvert, out int maxPagesToConvert, out bool closeStream);

                foreach (var s in streams)
                {
                    // With closeStream false this is using(null), which C# allows and which
                    // disposes nothing, leaving the caller's stream open.
                    using (closeStream ? s : null)
                    {
                        using (var workbook = new global::Aspose.Cells.Workbook(s))
                        {
                            // pageIndex numbers rendered pages across all sheets of the current
                            // workbook and starts again at 0 for the next stream. Example:
                            // PagesToConvertJson "[0,2]", sheet one with two pages, sheet two with
                            // three; page 0 of sheet one is index 0 and is yielded, index 1 is
                            // skipped, page 0 of sheet two is index 2 and is yielded, the list
                            // becomes empty and work on the workbook stops.
                            var pageIndex = 0;
                            var convertNextSheet = true;
                            // Without explicit pages the list is 0 to maxPagesToConvert-1, so by
                            // default the first 65535 pages are eligible; it is a mutable copy
                            // because found indices are removed from it.
                            var selectedPages = pagesToConvert == null ? Enumerable.Range(0, maxPagesToConvert).ToList() : pagesToConvert.ToList();

                            foreach (var sheet in workbook.Worksheets)
                            {
                                // Render options are rebuilt for each sheet from the same
                                // parameters.
                                var oneSheetRender = new SheetRender(sheet, GetRenderOptions(convertParameters));
                                for (int pageNumberSheet = 0; pageNumberSheet < oneSheetRender.PageCount; pageNumberSheet++)
                                {
                                    if (selectedPages.Contains(pageIndex))
                                    {
                                        using (System.Drawing.Bitmap bitmap = oneSheetRender.ToImage(pageNumberSheet))
                                        {
                                            // When a Width integer parameter exists, the size
                                            // comes from Utility.GetScaledDimensions for that
                                            // width; otherwise the rendered bitmap's own size is
                                            // kept.
                                            var resizedDimensions = convertParameters.ContainsIntegerParameterValue("Width") ?
                                           Utility.GetScaledDimensions(bitmap.Size, convertParameters.GetIntegerParameterValue("Width")) : bitmap.Size;


                                            MemoryStream stream = new MemoryStream();

                                            Utility.TransformAndSaveImage(bitmap, stream, resizedDimensions.Width, resizedDimensions.Height, outputType, convertParameters);

                                            // The bitmap is still held by the using block while
                                            // the caller handles this stream and is disposed only
                                            // when enumeration resumes.
                                            yield return stream;

                                            // Remove drops one occurrence, so a duplicated index
                                            // in the JSON keeps the list non-empty and the
                                            // remaining sheets are still walked without yielding
                                            // more. An empty JSON array likewise yields nothing
                                            // but walks every page.
                                            selectedPages.Remove(pageIndex);
                                            if (selectedPages.Count == 0)
                                            {
                                                convertNextSheet = false;
                                                // break leaves the page loop; the flag then stops
                                                // the sheet loop, ending this workbook but not the
                                                // following streams.
                                                break;
                                            }
                                        }
                                    }
                                    pageIndex++;
                                }
                                if (!convertNextSheet) break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Same page selection and rendering as the stream overload, but each page is written
            /// to a file whose path the callback supplies, and that path is yielded.
            /// </summary>
            public IEnumerable<string> Convert(IEnumerable<Stream> streams, ImageFormat outputType, Func<int, string> getImagePath, ParameterList convertParameters = null)
            {
                int[] pagesToConvert = null;
                GetParameters(convertParameters, out pagesToConvert, out int maxPagesToConvert, out bool closeStream);
                foreach (var s in streams)
                {
                    using (closeStream ? s : null)
                    {
                        using (var workbook = new global::Aspose.Cells.Workbook(s))
                        {
                            var pageIndex = 0;
                            var convertNextSheet = true;
                            var selectedPages = pagesToConvert == null ? Enumerable.Range(0, maxPagesToConvert).ToList() : pagesToConvert.ToList();

                            foreach (var sheet in workbook.Worksheets)
                            {
                                var oneSheetRender = new SheetRender(sheet, GetRenderOptions(convertParameters));
                                for (int pageNumberSheet = 0; pageNumberSheet < oneSheetRender.PageCount; pageNumberSheet++)
                                {
                                    if (selectedPages.Contains(pageIndex))
                                    {
                                        using (System.Drawing.Bitmap bitmap = oneSheetRender.ToImage(pageNumberSheet))
                                        {
                                            var resizedDimensions = convertParameters.ContainsIntegerParameterValue("Width") ?
                                           Utility.GetScaledDimensions(bitmap.Size, convertParameters.GetIntegerParameterValue("Width")) : bitmap.Size;

                                            // The callback receives the workbook-relative page
                                            // index, so with several input streams the same
                                            // numbers recur for each workbook.
                                            var totalPath = getImagePath(pageIndex);
                                            // The file is closed before its path is yielded, so
                                            // the caller sees a fully written image.
                                            using (var fup = File.OpenWrite(totalPath))
                                            {
                                                Utility.TransformAndSaveImage(bitmap, fup, resizedDimensions.Width, resizedDimensions.Height, outputType, convertParameters);
                                            }
                                            yield return totalPath;

                                            selectedPages.Remove(pageIndex);
                                            if (selectedPages.Count == 0)
                                            {
                                                convertNextSheet = false;
                                                break;
                                            }
                                        }
                                    }
                                    pageIndex++;
                                }
                                if (!convertNextSheet) break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Sets defaults first so each missing parameter keeps its default: no explicit pages,
            /// a cap of 65535, and closing the input streams. A blank or whitespace JSON string
            /// counts as absent. Example: MaxPagesToConvert 3 with no JSON gives pages 0, 1 and 2;
            /// when a JSON array is present the callers ignore the cap.
            /// </summary>
            private static void GetParameters(ParameterList convertParameters, out int[] pagesToConvert, out int maxPagesToConvert, out bool closeStream)
            {
                pagesToConvert = null;
                if (convertParameters.ContainsStringParameterValue("PagesToConvertJson"))
                {
                    string json = convertParameters.GetStringParameterValue("PagesToConvertJson");
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        // The JSON must be an integer array such as "[0,2]"; indices are
                        // zero-based across all sheets of one workbook.
                        pagesToConvert = JsonConvert.DeserializeObject<int[]>(json);
                    }
                }
                maxPagesToConvert = 65535;
                if (convertParameters.ContainsIntegerParameterValue("MaxPagesToConvert"))
                {
                    maxPagesToConvert = convertParameters.GetIntegerParameterValue("MaxPagesToConvert");
                }
                closeStream = true;
                if (convertParameters.ContainsBooleanParameterValue("CloseStream"))
                {
                    closeStream = convertParameters.GetBooleanParameterValue("CloseStream");
                }
            }

            /// <summary>
            /// Builds the Aspose render settings: the same DPI on both axes, 96 unless a DPI
            /// integer parameter is given, and PNG rendering unless Compression names JPEG.
            /// </summary>
            private ImageOrPrintOptions GetRenderOptions(ParameterList convertParameters)
            {
                var option = new ImageOrPrintOptions();
                var resolution = DEFAULT_RESOLUTION;
                if (convertParameters.IntegerParameters.Any(p => p.Name == "DPI"))
                    resolution = convertParameters.IntegerParameters.First(p => p.Name == "DPI").Value;

                if (convertParameters.StringParameters.Any(p => p.Name == "Compression"))
                {

                    // Enum.Parse is case-sensitive here and throws for a name that is not a
                    // FileCompression member.
                    var fileCompression = (FileCompression)Enum.Parse(typeof(FileCompression), convertParameters.StringParameters.First(p => p.Name == "Compression").Value);
                    /// this is a special case where the compression is JPEG, then we want to try and get
                    /// the page as a JPEG and leave it as a JPEG when it goes through the file processing
                    /// pipeline.  This will improve performance as the JPEGs would previously
                    /// convert to PNG, if the compression came out as JPEG.

                    if (fileCompression == FileCompression.JPEG)
                    {
                        option.ImageType = global::Aspose.Cells.Drawing.ImageType.Jpeg;
                        // With JPEG compression a JpegQuality integer parameter must also be
                        // present, since First throws when nothing matches.
                        option.Quality = convertParameters.IntegerParameters.First(p => p.Name == "JpegQuality").Value;
                    }
                    else
                    {
                        ///default
                        option.ImageType = global::Aspose.Cells.Drawing.ImageType.Png;
                    }
                }
                else
                {
                    option.ImageType = global::Aspose.Cells.Drawing.ImageType.Png;
                }

                option.HorizontalResolution = resolution;
                option.VerticalResolution = resolution;

                return option;
            }

            /// <summary>
            /// Maps the shared FileCompression values to Aspose TIFF compression; JPEG, and any
            /// value not listed, fall back to no compression.
            /// </summary>
            private global::Aspose.Cells.Rendering.TiffCompression GetTiffCompression(FileCompression fileCompression)
            {
                switch (fileCompression)
                {
                    case FileCompression.CCITT3: return global::Aspose.Cells.Rendering.TiffCompression.CompressionCCITT3;
                    case FileCompression.CCITT4: return global::Aspose.Cells.Rendering.TiffCompression.CompressionCCITT4;
                    case FileCompression.LZW: return global::Aspose.Cells.Rendering.TiffCompression.CompressionLZW;
                    case FileCompression.Rle: return global::Aspose.Cells.Rendering.TiffCompression.CompressionRle;
                    case FileCompression.None: return global::Aspose.Cells.Rendering.TiffCompression.CompressionNone;
                    case FileCompression.JPEG: return global::Aspose.Cells.Rendering.TiffCompression.CompressionNone;
                }
                return global::Aspose.Cells.Rendering.TiffCompression.CompressionNone;
            }

            /// <summary>
            /// Bit depth 1 gives 1-bit indexed pixels; 24 and every other value give 24-bit RGB.
            /// </summary>
            private System.Drawing.Imaging.PixelFormat GetPixelFormat(int value)
            {
                switch (value)
                {
                    case 1: return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                    case 24: return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                }
                return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            }

            #region IFileConverter<IFileType, IFileType> Members


            /// <summary>
            /// Wraps each rendered stream in the file type matching OutputMimeType. Select over the
            /// iterator keeps it lazy, so rendering errors surface during enumeration, not at this
            /// call.
            /// </summary>
            public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
            {
                var inputStreams = Utility.GetStreamCollection(inputFiles);
                if (OutputMimeType == "image/png")
                {
                    return Convert(inputStreams, imageOutputFormat, convertParameters).Select(stream => new PNGFileType(stream));
                }
                else
                    if (OutputMimeType == "image/tiff")
                {
                    return Convert(inputStreams, imageOutputFormat, convertParameters).Select(stream => new TIFFileType(stream));
                }
                else
                    throw new Exception("Converter currently only supports tiff or png as output format");
            }

            /// <summary>
            /// imageOutputFormat was chosen by the constructor, so the caller supplies only the
            /// path callback.
            /// </summary>
            public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
            {
                return Convert(Utility.GetStreamCollection(inputFiles), imageOutputFormat, getPageFile, convertParameters);
            }
            #endregion

            #region IConfigurable Members

            /// <summary>
            /// Starts from the shared default TIFF options and adds PagesToConvertJson with a null
            /// default, which GetParameters treats as no explicit page list.
            /// </summary>
            public IConfigDefinition GetConvertConfigDefinition()
            {
                var configBuilder = Common.DefaultOptionsConvert.GetDefaultConvertToTIFFOptions(Builder, false);
                configBuilder.AddStringConfigSetting("PagesToConvertJson").WithDefaultValue(null);
                return configBuilder.BuildConfigDefinition();
            }
            #endregion

            #region IFileConverter<InType,OutType> Members


            public IEnumerable<OutType> Convert(IEnumerable<InType> inputFiles, ParameterList convertParameters = null)
            {
                // Casting this to IFileConverter selects the IFileType overload instead of this
                // method. The final Cast needs the PNGFileType or TIFFileType objects to implement
                // OutType; a mismatch would throw InvalidCastException only while enumerating.
                return ((IFileConverter)this).Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<OutType>();
            }

            public IEnumerable<string> Convert(IEnumerable<InType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
            {
                // Same interface cast as above, so the file-output work is done by the IFileType
                // overload.
                return ((IFileConverter)this).Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
            }

            #endregion
        }

        /// <summary>
        /// XLS workbooks rendered to PNG pages.
        /// </summary>
        public class XLSToPng : XLSConverter<IXLSFileType, IPNGFileType>
        {
            public override string InputMimeType
            {
                get { return "application/vnd.ms-excel"; }
            }

            public override string OutputMimeType
            {
                get { return "image/png"; }
            }

        }

        /// <summary>
        /// XLS workbooks rendered to TIFF pages.
        /// </summary>
        public class XLSToTiff : XLSConverter<IXLSFileType, ITIFFileType>
        {
            public override string InputMimeType
            {
                get { return "application/vnd.ms-excel"; }
            }

            public override string OutputMimeType
            {
                get { return "image/tiff"; }
            }
        }

        /// <summary>
        /// XLSX workbooks rendered to PNG pages.
        /// </summary>
        public class XLSXToPng : XLSConverter<IXLSXFileType, IPNGFileType>
        {
            public override string InputMimeType
            {
                get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"; }
            }

            public override string OutputMimeType
            {
                get { return "image/png"; }
            }
        }

        /// <summary>
        /// XLSX workbooks rendered to TIFF pages.
        /// </summary>
        public class XLSXToTiff : XLSConverter<IXLSXFileType, ITIFFileType>
        {
            public override string InputMimeType
            {
                get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"; }
            }

            public override string OutputMimeType
            {
                get { return "image/tiff"; }
            }
        }
    }
