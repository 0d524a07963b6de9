/*
 * Reads barcodes from one image file by asking a BarcodeProcessor for its configuration
 * definition, building that definition's default values and passing them to Read with a null
 * symbology parameter.
 */
using ApiGenerator.Contracts.Objects;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.ImageProcessing.Barcode;
using EVVIVO.ImageProcessing.Barcode.Contracts;
using System.Collections.Generic;

namespace EVVIVO.ImageProcessing.Worker
{
    public class BarcodeHelper
    {
        public static List<ApiReturn<List<BarcodeResult>>> GetBarcodes(string filePath)
        {
            List<ApiReturn<List<BarcodeResult>>> results = new List<ApiReturn<List<BarcodeResult>>>();
            BarcodeProcessor processor = new BarcodeProcessor();

            IConfigDefinition config = processor.GetConfigDefinition();
            results.Add(processor.Read(
                filePath,
                config.BuildDefaultValues(),
                (ApiParameter<List<BarcodeSymbology>>)null));

            // The list holds exactly one entry, the result of the single Read call, so callers can
            // index it at zero.
            return results;
        }
    }
}
