/*
 * Empty progress message for image-processing work, with no data of its own.
 */
using EVVIVO.IPC.Contracts;
using System.Security.Cryptography;

namespace EVVIVO.ImageProcessing.IPC.Contracts
{
    public class ImageProcessingWorkProgress : IWorkerProgressResponse
    {
    }
}
