using Accusoft.ImagXpressSdk;
using EVVIVO.ImageProcessing.IPC.Contracts;
using EVVIVO.ImageProcessing.Worker;
using EVVIVO.IPC.Contracts;

namespace EVVIVO.IPC.Host.Tests
{
    /// <summary>
    /// ImageProcessingWorker as a worker process loads it from this test assembly: in that process it unlocks
    /// the Accusoft stand-in (the test's own call) and reports progress before the real worker reads.
    /// </summary>
    public class LicensedImageProcessingWorker : ImageProcessingWorker
    {
        /// <summary>
        /// The flag is set here, inside the worker process, because the test process's licensing
        /// state does not carry over into another process.
        /// </summary>
        public override ImageProcessingWorkResponse DoWork(ImageProcessingWork work, IIpcLogger ipcLogger, IProgessNotifier<ImageProcessingWorkProgress> progress)
        {
            Licensing.SetLicensedForTests(true);
            // One progress message goes out before the base work starts, so the host always gets
            // progress before the response.
            progress.SendProgress(new ImageProcessingWorkProgress());
            return base.DoWork(work, ipcLogger, progress);
        }
    }
}
