/*
 * Carries the barcode results back as the worker's answer to image-processing work.
 */
using EVVIVO.ImageProcessing.Barcode.Contracts;
using EVVIVO.IPC.Contracts;
using System.Collections.Generic;

namespace EVVIVO.ImageProcessing.IPC.Contracts
{
    public class ImageProcessingWorkResponse : IWorkerResponse
    {
        public List<BarcodeResult> BarcodeResultList { get; set; }

        /// <summary>
        /// The list reference is stored as given, so null or an empty list passes through
        /// unchanged.
        /// </summary>
        public ImageProcessingWorkResponse(List<BarcodeResult> barcodeResultList)
        {
            BarcodeResultList = barcodeResultList;
        }

    }
}
