/*
 * Reads barcodes from an image file path or stream with the Accusoft ImagXpress and BarcodeXpress
 * SDKs and returns them as BarcodeResult objects. Both public Read overloads pass only the payload
 * to ReadBarcodes, which loads the image and calls GetBarodeResultsFromImage. That method converts
 * deep-colour images to 24 bits per pixel, runs one analysis pass for each entry in
 * _supportedBarcodes and hands the combined results to BuildResults. BuildResults maps each SDK
 * type to a BarcodeSymbology through GetBarcodeType.
 */
using Accusoft.BarcodeXpressSdk;
using Accusoft.ImagXpressSdk;
using ApiGenerator.Contracts.Objects;
using EVVIVO.Accusoft;
using EVVIVO.ImageProcessing.Barcode.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;

namespace EVVIVO.ImageProcessing.Barcode.Accusoft
{
    public class AccusoftBarcodeProcessor : IBarcodeProcessor, IDisposable
    {
        /// <summary>
        /// Each array holds one barcode type, so each entry becomes a separate Analyze pass; the
        /// list order sets the order of the results.
        /// </summary>
        private readonly List<BarcodeType[]> _supportedBarcodes = new List<BarcodeType[]>()
        {
            new BarcodeType[] { (BarcodeType)0 },
            new BarcodeType[] { (BarcodeType)30 },
            new BarcodeType[] { (BarcodeType)25 },
            new BarcodeType[] { (BarcodeType)24 },
            new BarcodeType[] { (BarcodeType)26 },
            new BarcodeType[] { (BarcodeType)22 }
        };

        public void Dispose()
        {
        }

        /// <summary>
        /// Used only by GetConfigDefinition.
        /// </summary>
        ConfigurationBuilder Builder = new ConfigurationBuilder();

        public ApiReturn<List<BarcodeResult>> Read(ApiParameter<string> fileName, ApiParameter<List<BarcodeSymbology>> requestedSymbology, ApiParameter<ParameterList> ExtendedProperties)
        {
            return new ApiReturn<List<BarcodeResult>> { Payload = ReadBarcodes(fileName.Payload) };
        }

        public ApiReturn<List<BarcodeResult>> Read(ApiParameter<Stream> fileStream, ApiParameter<List<BarcodeSymbology>> requestedSymbology, ApiParameter<ParameterList> ExtendedProperties)
        {
            return new ApiReturn<List<BarcodeResult>> { Payload = ReadBarcodes(fileStream.Payload) };
        }

        /// <summary>
        /// The nested using blocks dispose the loaded image, the view and the ImagXpress instance
        /// in reverse order once the results list has been built.
        /// </summary>
        public List<BarcodeResult> ReadBarcodes(string filePath)
        {
            using (var imagXpress = AccusoftHelper.GetImageXpress())
            using (var imageXView = new ImageXView())
            using (imageXView.Image = ImageX.FromFile(imagXpress, filePath))
            {
                return GetBarodeResultsFromImage(imagXpress, imageXView.Image);
            }
        }

        /// <summary>
        /// The stream is read by ImageX.FromStream but is not disposed here, so the caller keeps
        /// ownership of it.
        /// </summary>
        public List<BarcodeResult> ReadBarcodes(Stream fileStream)
        {
            using (var imagXpress = AccusoftHelper.GetImageXpress())
            using (var imageXView = new ImageXView())
            using (imageXView.Image = ImageX.FromStream(imagXpress, fileStream))
            {
                return GetBarodeResultsFromImage(imagXpress, imageXView.Image);
            }
        }

        private List<BarcodeResult> GetBarodeResultsFromImage(ImagXpress imagXpress, ImageX image)
        {
            // Starts empty so each pass can append its results.
            Result[] results = new Result[] { };

            if (image == null)
            {
                throw new Exception("No File");
            }
            // Images deeper than 24 bits are reduced to 24 bits in place before analysis, and the
            // processor is disposed straight after the conversion.
            if (image.BitsPerPixel > 24)
            {
                using (Processor processor = new Processor(imagXpress, image))
                {
                    processor.ColorDepth(24, (PaletteType)1, (DitherType)0);
                }
            }
            using (var barcodeXpress = AccusoftHelper.GetBarcodeXpress())
            {
                foreach (var barcodeType in _supportedBarcodes)
                {
                    // These settings are reapplied before every pass, and each pass reads only the
                    // single type set in BarcodeTypes.
                    barcodeXpress.reader.CPUOptimizationEnabled = false;
                    barcodeXpress.reader.BarcodeTypes = barcodeType;
                    // Appends this pass's results to the array, so passes that find 2, 0 and 1
                    // barcodes give an array of 3.
                    results = results.Concat(barcodeXpress.reader.Analyze(image)).ToArray();
                }
                return BuildResults(results, image.Width, image.Height);
            }
        }

        private List<BarcodeResult> BuildResults(Result[] results, int width, int height)
        {
            // Sequence numbers follow the concatenated pass order, so the three results above are
            // numbered 0, 1 and 2.
            int i = 0;
            var returnResults = new List<BarcodeResult>();
            foreach (var result in results)
            {
                // Every result records the width and height of the whole page alongside its own
                // Area.
                returnResults.Add(new BarcodeResult
                {
                    Location = result.Area,
                    Type = GetBarcodeType(result.BarcodeType),
                    ValidCheckSum = result.ValidCheckSum,
                    Value = result.BarcodeValue,
                    Sequence = i++,
                    PageWidth = width,
                    PageHeight = height
                });
            }

            return returnResults;
        }

        /// <summary>
        /// Some symbologies are reached from two SDK values, and any value without a case falls
        /// through to Mixed.
        /// </summary>
        private BarcodeSymbology GetBarcodeType(BarcodeType barcodeType)
        {
            switch (barcodeType)
            {
                case (BarcodeType)30: return BarcodeSymbology.Postnet;
                case (BarcodeType)25: return BarcodeSymbology.PDF417;
                case (BarcodeType)26: return BarcodeSymbology.PDF417Fast;
                case (BarcodeType)9:
                case (BarcodeType)10:
                    return BarcodeSymbology.Code128;
                case (BarcodeType)14: return BarcodeSymbology.Code39;
                case (BarcodeType)24: return BarcodeSymbology.Code93;
                case (BarcodeType)15:
                case (BarcodeType)16:
                    return BarcodeSymbology.Div2of5;
                case (BarcodeType)22: return BarcodeSymbology.ITF14;
                case (BarcodeType)17: return BarcodeSymbology.QR;
                case (BarcodeType)11:
                    return BarcodeSymbology.Mailmark;
                case (BarcodeType)2: return BarcodeSymbology.EAN8;
                default:
                    return BarcodeSymbology.Mixed;
            }
        }

        /// <summary>
        /// Returns whatever the shared Builder produces; no settings are added to it in this class.
        /// </summary>
        public IConfigDefinition GetConfigDefinition()
        {
            return Builder.BuildConfigDefinition();
        }
    }
}
