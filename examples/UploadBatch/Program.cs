/*
 * Takes a batch's bytes from the file named in the second argument, or builds one with
 * PortableBatch, and sends them through an ICoreServiceMTOMSync channel in 64 KiB chunks. Every
 * request carries the Base64 MD5 of the whole batch and whether it is the last chunk. It also
 * carries the AppendName from the previous response, which is null on the first request, so the
 * chunks have to go strictly in order. The first response without Success stops the upload with
 * exit code 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using CoreService;
using CoreServiceHost;
using EVVIVO.Portability.Batch;
using EVVIVO.Portability.Contracts;

namespace UploadBatch
{
    /// <summary>
    /// Uploads a portable batch (.klpb) to a running CoreServiceHost in chunks, as a capture client does.
    /// Arguments: the upload service's address, then a .klpb file (without one it makes a batch of one document and one page).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : "http://127.0.0.1:8733/CoreServiceMTOM";
            var bytes = args.Length > 1 ? File.ReadAllBytes(args[1]) : MakeBatch();
            string md5;
            // The hash covers the whole batch, not a chunk, and the same value goes with every
            // request.
            using (var hash = MD5.Create()) md5 = Convert.ToBase64String(hash.ComputeHash(bytes));

            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var upload = new ChannelFactory<ICoreServiceMTOMSync>(binding, new EndpointAddress(address)).CreateChannel();
            string appendName = null;
            const int chunk = 64 * 1024;
            // Example: 150,000 bytes go as three chunks, at offsets 0, 65,536 and 131,072, the
            // last one 18,928 bytes long. A zero-length file sends no request at all.
            for (var offset = 0; offset < bytes.Length; offset += chunk)
            {
                // True only for the final chunk; when the length is an exact multiple of 65,536,
                // offset + chunk equals the length on that chunk.
                var last = offset + chunk >= bytes.Length;
                var response = upload.UploadIdentifiableBatch(new IdentifiableBatchUploadRequest(
                    bytes.Skip(offset).Take(chunk).ToArray(), md5, last, appendName, Environment.UserName, "UploadBatch example"));
                if (!response.Success)
                {
                    Console.WriteLine("Upload failed: " + response.Exception);
                    return 1;
                }

                // Passed into the next request, which ties each chunk to the one before it.
                appendName = response.AppendName;
                Console.WriteLine($"Sent {Math.Min(offset + chunk, bytes.Length)} of {bytes.Length} bytes as {appendName}");
            }

            Console.WriteLine("The batch is in the batch service and its work item in the work queue.");
            return 0;
        }

        /// <summary>
        /// Builds a batch of one document, whose one page holds a two-byte text file, and saves it
        /// to a temporary path. It returns the saved file's bytes and deletes the file.
        /// GetTempFileName creates an empty file, and that file is deleted first so PortableBatch
        /// starts with nothing at the path.
        /// </summary>
        private static byte[] MakeBatch()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            using (var batch = new PortableBatch(file))
            {
                // The name carries the local time down to the second.
                batch.Name = "example-" + DateTime.Now.ToString("yyyyMMdd-HHmmss");
                var page = batch.Documents.Add().Pages.Add();
                page.Files.Add("page.txt", new MemoryStream(new byte[] { 72, 105 }), PageFileType.XML_GenericText);
                batch.Save();
            }

            var bytes = File.ReadAllBytes(file);
            File.Delete(file);
            return bytes;
        }
    }
}
