/*
 * Carries one image-processing request over the worker contract, naming the image by file name
 * alone.
 */
using EVVIVO.IPC.Contracts;
using System.Security.Cryptography;

namespace EVVIVO.ImageProcessing.IPC.Contracts
{
    public class ImageProcessingWork : IWorkerRequest
    {
        public string FileName { get; set; }

        public ImageProcessingWork(string fileName)
        {
            FileName = fileName;
        }

    }
}
