/*
 * Renders slides of Aspose.Slides presentations to images, as in-memory streams or as files at
 * paths chosen by the caller. Both Convert iterators share one flow. getParams reads slide
 * selection and stream ownership, each input stream is opened as a Presentation, and each selected
 * slide becomes a thumbnail sized by GetPageSize. Utility.TransformAndSaveImage then encodes that
 * thumbnail. Each constructed instance sets the license on a shared static License object, and all
 * rendering waits until the returned sequence is enumerated.
 */
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

namespace EVVIVO.FileProcessing.Convert.Aspose.PowerPoint
{
    #region Support

    internal class PowerPointConverter
    {
        #region Variables

        private ConfigurationBuilder builder = new ConfigurationBuilder();

        private static global::Aspose.Slides.License _license;
        private const int DEFAULT_RESOLUTION = 96;
        private const float SCALE = 1f;
        private const double POINT_PIXEL_CONVERSION = 8;

        #endregion

        #region Constructor(s)

        internal PowerPointConverter()
        {
            // Makes up to five attempts, and each NullReferenceException costs one attempt, a
            // one-second pause and an event-log warning, with continue jumping to the while check.
            // After five failures the constructor returns without throwing, while other exception
            // types propagate.
            int count = 5;
            do
            {
                try
                {
                    License.SetLicense(new MemoryStream(Resources.Aspose_Total));
                }
                catch (NullReferenceException ex)
                {
                    count--;
                    Thread.Sleep(1000);
                    EventLog.WriteEntry("CS5",ex.ToString(), EventLogEntryType.Warning);
                    continue;
                }
                break;
            } while (count > 0);
        }

        #endregion

        #region Properties

        public static global::Aspose.Slides.License License
        {
            get
            {
                // Created on first access and then shared by every instance, because the field is
                // static.
                if (_license == null)
                {
                    _license = new global::Aspose.Slides.License();
                }
                return _license;
            }
        }

        #endregion

        #region Helper Methods

        public IEnumerable<string> Convert(IEnumerable<Stream> streams, ImageFormat outputType, Func<int, string> getImagePath, ParameterList convertParameters = null)
        {
            IEnumerable<int> pagesToConvert = null;
            int maxPagesToConvert;
            bool closeStream;

            getParams(convertParameters, out pagesToConvert, out maxPagesToConvert, out closeStream);

            foreach (Stream fileStream in streams)
            {
                // When closeStream is false, the using receives null, which C# allows and which
                // disposes nothing, so the caller's stream stays open. By default each input
                // stream is disposed once its presentation is finished.
                using (closeStream ? fileStream : null)
                {
                    using (global::Aspose.Slides.Presentation presentation = new global::Aspose.Slides.Presentation(fileStream))
                    {
                        // Without an explicit list, slides 0 to min(count, max)-1 are rendered, so
                        // 12 slides with MaxPagesToConvert 5 give indices 0 to 4. An explicit list
                        // is used as given, without MaxPagesToConvert or the slide count.
                        List<int> pageIndices = pagesToConvert == null ? Enumerable.Range(0, Math.Min(presentation.Slides.Count, maxPagesToConvert)).ToList()
                                                                       : pagesToConvert.ToList();

                        foreach (int pageIndex in pageIndices)
                        {
                            System.Drawing.Size originalSize = GetPageSize(presentation);
                            // With a Width parameter the size comes from
                            // Utility.GetScaledDimensions using that width; otherwise the full
                            // computed slide size is used.
                            System.Drawing.Size pageSize = convertParameters.ContainsIntegerParameterValue("Width")
                                                        ? pageSize = Utility.GetScaledDimensions(originalSize, convertParameters.GetIntegerParameterValue("Width"))
                                                        : originalSize;

                            using (Bitmap page = presentation.Slides[pageIndex].GetThumbnail(pageSize))
                            {
                                // The callback receives the zero-based index of the slide being
                                // written.
                                string filePath = getImagePath(pageIndex);

                                using (FileStream outStream = File.OpenWrite(filePath))
                                {
                                    Utility.TransformAndSaveImage(page, outStream, pageSize.Width, pageSize.Height, outputType, convertParameters);
                                }

                                // Yielded after the output file is closed, so the path names a
                                // complete image, and the bitmap is disposed when enumeration
                                // moves on.
                                yield return filePath;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets defaults first: no page list, no page cap (int.MaxValue) and closing of input
        /// streams. PagesToConvertJson must be a JSON integer array such as [0,2], and a blank
        /// value leaves the list null.
        /// </summary>
        private static void getParams(ParameterList convertParameters, out IEnumerable<int> pagesToConvert, out int maxPagesToConvert, out bool closeStream)
        {
            pagesToConvert = null;

            if (convertParameters.ContainsStringParameterValue("PagesToConvertJson"))
            {
                string pageJson = convertParameters.GetStringParameterValue("PagesToConvertJson");

                if (!string.IsNullOrWhiteSpace(pageJson))
                {
                    pagesToConvert = JsonConvert.DeserializeObject<int[]>(pageJson);
                }
            }

            maxPagesToConvert = int.MaxValue;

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

        public IEnumerable<Stream> Convert(IEnumerable<Stream> streams, ImageFormat outputType, ParameterList convertParameters = null)
        {
            IEnumerable<int> pagesToConvert = null;
            int maxPagesToConvert;
            bool closeStream;

            getParams(convertParameters, out pagesToConvert, out maxPagesToConvert, out closeStream);


            foreach (Stream fileStream in streams)
            {
                using (closeStream ? fileStream : null)
                {
                    using (global::Aspose.Slides.Presentation presentation = new global::Aspose.Slides.Presentation(fileStream))
                    {
                        List<int> pageIndices = pagesToConvert == null ? Enumerable.Range(0, Math.Min(presentation.Slides.Count, maxPagesToConvert)).ToList()
                                                                       : pagesToConvert.ToList();

                        foreach (int pageIndex in pageIndices)
                        {

                            System.Drawing.Size originalSize = GetPageSize(presentation);
                            System.Drawing.Size pageSize = convertParameters.ContainsIntegerParameterValue("Width")
                                                        ? pageSize = Utility.GetScaledDimensions(originalSize, convertParameters.GetIntegerParameterValue("Width"))
                                                        : originalSize;

                            using (Bitmap page = presentation.Slides[pageIndex].GetThumbnail(pageSize))
                            {

                                // Each slide gets a new MemoryStream that is not disposed here, so
                                // the consumer of the sequence owns it.
                                Stream tempStream = new MemoryStream();

                                Utility.TransformAndSaveImage(page, tempStream, pageSize.Width, pageSize.Height, outputType, convertParameters);

                                yield return tempStream;
                            }
                        }
                    }
                }
            }
        }

        private System.Drawing.Size GetPageSize(global::Aspose.Slides.Presentation presentation)
        {
            // Multiplies the slide size by POINT_PIXEL_CONVERSION and truncates to int, so a 720
            // by 540 slide gives 5760 by 4320 pixels, the same for every slide.
            return new System.Drawing.Size((int)(presentation.SlideSize.Size.Width * POINT_PIXEL_CONVERSION), (int)(presentation.SlideSize.Size.Height * POINT_PIXEL_CONVERSION));
        }

        #endregion
    }
    #endregion
}
