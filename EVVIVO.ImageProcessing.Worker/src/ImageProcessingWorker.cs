/*
 * Handles an image-processing work request by reading barcodes from the requested file and
 * returning that result's payload as the response; the logger and progress notifier go unused.
 */
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.ImageProcessing.IPC.Contracts;
using EVVIVO.IPC.Contracts;

namespace EVVIVO.ImageProcessing.Worker
{
    public class ImageProcessingWorker : WorkerContractBase<ImageProcessingWork, ImageProcessingWorkResponse, ImageProcessingWorkProgress>
    {
        public override ImageProcessingWorkResponse DoWork(ImageProcessingWork work, IIpcLogger ipcLogger, IProgessNotifier<ImageProcessingWorkProgress> progress)
        {
            // Index zero is always present because GetBarcodes adds exactly one result.
            ImageProcessingWorkResponse result = new ImageProcessingWorkResponse(BarcodeHelper.GetBarcodes(work.FileName)[0].Payload);
            return result;
        }

        /// <summary>
        /// The worker holds no fields, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
        }

        public override void OnHostExit()
        {
        }
    }
}
