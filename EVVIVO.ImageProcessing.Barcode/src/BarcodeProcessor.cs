using ApiGenerator.Contracts.Objects;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.ImageProcessing.Barcode.Accusoft;
using EVVIVO.ImageProcessing.Barcode.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace EVVIVO.ImageProcessing.Barcode
{
    /// <summary>
    /// Thin front over AccusoftBarcodeProcessor that does reading through it and does the filtering
    /// itself. Each public call creates and disposes its own processor, so no reader state carries
    /// over between calls.
    /// </summary>
    public class BarcodeProcessor
    {
        /// <summary>
        /// Reads barcodes based on a specified filename
        /// </summary>
        /// <param name="fileName">File path of the file to read barcodes from</param>
        /// <param name="requestedSymbology">List of barcode symbologies the processor should be looking for (Empty or null means check for all symbologies)</param>
        /// <param name="ExtendedProperties">Configuration to override based on FileProcessing settings</param>
        /// <returns>API result containing the barcode value or message explaining the failure to find a barcode</returns>
        public ApiReturn<List<BarcodeResult>> Read(ApiParameter<string> fileName, ApiParameter<ParameterList> ExtendedProperties, ApiParameter<List<BarcodeSymbology>> requestedSymbology = null)
        {
            // The result is returned from inside the using block, so the processor is disposed
            // only after its Read has produced the ApiReturn.
            using (var processor = new AccusoftBarcodeProcessor())
            {
                // The inner Read takes the symbology list before ExtendedProperties, which is the
                // reverse of this method's parameter order.
                return processor.Read(fileName, requestedSymbology, ExtendedProperties);
            }
        }

        /// <summary>
        /// Reads barcodes based on a input stream
        /// </summary>
        /// <param name="fileStream">Input filestream that should contain a tiff file</param>
        /// <param name="requestedSymbology">List of barcode symbologies the processor should be looking for (Empty or null means check for all symbologies)</param>
        /// <param name="ExtendedProperties">Configuration to override based on FileProcessing settings</param>
        /// <returns>API result containing the barcode value or message explaining the failure to find a barcode</returns>
        public ApiReturn<List<BarcodeResult>> Read(ApiParameter<Stream> fileStream, ApiParameter<ParameterList> ExtendedProperties, ApiParameter<List<BarcodeSymbology>> requestedSymbology = null)
        {
            using (var processor = new AccusoftBarcodeProcessor())
            {
                return processor.Read(fileStream, requestedSymbology, ExtendedProperties);
            }
        }
        /// <summary>
        /// Filter barcodes from a list into usable values.
        /// </summary>
        /// <param name="barcodes">Payload of barcode values</param>
        /// <param name="identifier">Input value used to identify which barcodes to filter</param>
        /// <returns>API result of barcode value or empty</returns>
        public ApiReturn<List<BarcodeResult>> FilterBarcodes(ApiParameter<List<BarcodeResult>> barcodes, ApiParameter<BarcodeIdentification> identifier)
        {
            var result = new ApiReturn<List<BarcodeResult>>();
            try
            {
                // A null or empty input leaves Payload null with no errors, rather than setting it
                // to an empty list.
                if (barcodes.Payload == null || !barcodes.Payload.Any())
                {
                    return result;
                }

                //Filter barcodes based on BarcodeSymbology & Location in document.
                var filteredBarcodes = barcodes.Payload.Where((b) => BarcodeSymbologyMatch(b.Type, identifier.Payload.Symbology)
                                                          && InArea(b.Location, identifier.Payload.FieldRectangle));

                //Check for and apply any Regex
                if (!string.IsNullOrWhiteSpace(identifier.Payload.ValueRegex))
                {
                    // IsMatch is unanchored, so the pattern may match anywhere in the value unless
                    // it carries its own ^ and $.
                    filteredBarcodes = filteredBarcodes.Where((b) => Regex.IsMatch(b.Value, identifier.Payload.ValueRegex));
                }

                //If SequenceNumber greater than 0, filter the list and return the barcode with specified SequenceNumber.
                if (identifier.Payload.SequenceNumber > 0)
                {
                    // SequenceNumber is 1-based. For example, 2 selects index 1, the second
                    // barcode in the chosen read order.
                    var index = identifier.Payload.SequenceNumber - 1;
                    // An out-of-range sequence number yields an empty list, not an error.
                    if (index < filteredBarcodes.Count())
                    {
                        //Order barcodes, based on ReadDirection, into objects array.
                        var barcodeResults = OrderBarcodeResultsByDirection(filteredBarcodes, identifier.Payload.ReadDirection);
                        // Ordering happens only after the count check, so the index is applied to
                        // the direction-ordered list, not to detection order.
                        result.Payload = new List<BarcodeResult> { barcodeResults.ElementAt(index) };
                    }
                    else
                    {
                        result.Payload = new List<BarcodeResult>();
                    }
                }
                else
                {
                    // When SequenceNumber is 0 or negative, every match is returned in the order
                    // the reader reported it, with ReadDirection ignored.
                    result.Payload = filteredBarcodes.ToList();
                }
            }
            catch (Exception ex)
            {
                // Failures, including an invalid ValueRegex pattern, are reported on the result
                // rather than thrown.
                result.AddError("Error reading barcode", ex);
            }
            return result;
        }

        /// <summary>
        /// Retrieves the <see cref="IConfigDefinition"/> of the Accusoft Barcode Processor
        /// </summary>
        public IConfigDefinition GetConfigDefinition()
        {
            // The returned definition is used after the processor that produced it has been
            // disposed.
            using (var processor = new AccusoftBarcodeProcessor())
            {
                return processor.GetConfigDefinition();
            }
        }

        #region Private Methods

        /// <summary>
        /// Determines if a barcode is in a specific area.
        /// </summary>
        /// <param name="resultLocation">Barcodes location.</param>
        /// <param name="specifiedArea">Area to check if it is in.</param>
        /// <returns>True if the barcode is in the area; False otherwise.</returns>
        private bool InArea(Rectangle resultLocation, Rectangle specifiedArea)
        {
            //If specifiedArea is an empty rectangle (top, left, right, bottom == 0), return true.
            if (specifiedArea.Left == 0 && specifiedArea.Top == 0 && specifiedArea.Right == 0 && specifiedArea.Bottom == 0)
            {
                return true;
            }

            //If the left, top points of resultLocation are within the bounds of specifiedArea
            if (resultLocation.Left >= specifiedArea.Left && resultLocation.Left <= specifiedArea.Right &&
                resultLocation.Top >= specifiedArea.Top && resultLocation.Top <= specifiedArea.Bottom)
            {
                return true;
            }

            //If the right, bottom points of resultLocation are within the bounds of specifiedArea
            if (resultLocation.Right >= specifiedArea.Left && resultLocation.Right <= specifiedArea.Right &&
                resultLocation.Bottom >= specifiedArea.Top && resultLocation.Bottom <= specifiedArea.Bottom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if a barcode symbology match or is specified.
        /// </summary>
        /// <param name="detectedBarcodeSymbology">Result barcode symbology.</param>
        /// <param name="desiredBarcodeSymbologies">Desired barcode symbology.</param>
        /// <returns>True if there is a match; False otherwise.</returns>
        private bool BarcodeSymbologyMatch(BarcodeSymbology detectedBarcodeSymbology, List<BarcodeSymbology> desiredBarcodeSymbologies)
        {
            // A null or empty desired list matches nothing, so every barcode is filtered out.
            if (desiredBarcodeSymbologies != null && desiredBarcodeSymbologies.Count > 0)
            {
                // Auto anywhere in the list accepts every detected symbology.
                if (desiredBarcodeSymbologies.Contains(BarcodeSymbology.Auto))
                {
                    return true;
                }
                return desiredBarcodeSymbologies.Any((s) =>
                {
                    if (s == detectedBarcodeSymbology)
                    {
                        return true;
                    }
                    else if (detectedBarcodeSymbology.Equals(BarcodeSymbology.Datalogic2Of5))
                    {
                        //Check if specified symbology is one of the types of Datalogic
                        return s.Equals(BarcodeSymbology.Datalogic2Of5)
                            || s.Equals(BarcodeSymbology.DatalogicCodabar)
                            || s.Equals(BarcodeSymbology.DatalogicCode128)
                            || s.Equals(BarcodeSymbology.DatalogicCode39)
                            || s.Equals(BarcodeSymbology.DatalogicIATA)
                            || s.Equals(BarcodeSymbology.DatalogicInterleaved2of5);
                    }
                    else if (detectedBarcodeSymbology.Equals(BarcodeSymbology.QRCode))
                    {
                        //check if specified symbology is one of the types of QRCode
                        return s.Equals(BarcodeSymbology.QRCode) || s.Equals(BarcodeSymbology.MicroQRCode);
                    }
                    return false;
                });
            }
            return false;
        }
        
        /// <summary>
        /// Orders a list of BarcodeResults based on a specified ReadDirection
        /// </summary>
        /// <param name="barcodeResults">List of BarcodeResults</param>
        /// <param name="direction">Read Direction</param>
        /// <returns>Ordered list of BarcodeResults</returns>
        private IEnumerable<BarcodeResult> OrderBarcodeResultsByDirection(IEnumerable<BarcodeResult> barcodeResults, ReadDirection direction)
        {
            // ToList materializes the sorted result, so the later ElementAt does not sort again.
            // OrderBy is stable, so ties keep detection order.
            if (barcodeResults != null && barcodeResults.Count() > 0)
            {
                switch (direction)
                {
                    // Up orders by ascending Y, Down by descending Y, Left by ascending X and
                    // Right by descending X.
                    case ReadDirection.Up:
                        return barcodeResults.OrderBy(br => br.Location.Y).ToList();
                    case ReadDirection.Down:
                        return barcodeResults.OrderByDescending(br => br.Location.Y).ToList();
                    case ReadDirection.Left:
                        return barcodeResults.OrderBy(br => br.Location.X).ToList();
                    case ReadDirection.Right:
                        return barcodeResults.OrderByDescending(br => br.Location.X).ToList();
                    // Any other direction keeps detection order.
                    default:
                        return barcodeResults;
                }
            }
            return barcodeResults;
        }
        #endregion
    }
}
