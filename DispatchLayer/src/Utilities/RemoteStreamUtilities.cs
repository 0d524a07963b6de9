using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using DRAROLIO.Communication.Contracts.Exchange;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Utilities
{
    /// <summary>
    /// Moves streams between a client and the batch service host in chunks, through the stream service.
    /// </summary>
    public static class RemoteStreamUtilities
    {
        /// <summary>
        /// Every write and read moves at most this many bytes, 1,048,576.
        /// </summary>
        public const int ChunkSize = 1024 * 1024;
        /// <summary>
        /// Size hints up to 16,777,216 bytes are kept in memory. Larger hints use a temporary file.
        /// </summary>
        private const long KeepInMemoryUpTo = 16 * 1024 * 1024;

        /// <summary>
        /// An empty stream on this host for a client to write into: in memory when small, else a temporary file.
        /// </summary>
        public static StreamToken CreateTempStream(IStreamManagementService sts, long sizeHint, Guid? batchId)
        {
            // A hint of 0, which is sent for a stream that cannot seek, also picks memory. The
            // temporary file is deleted when the stream is closed.
            Stream stream = sizeHint <= KeepInMemoryUpTo
                ? new MemoryStream()
                : (Stream)new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
            var token = sts.AddStream(stream, batchId);
            token.Metadata["host"] = "true";
            return token;
        }

        /// <summary>
        /// Writes the rest of the stream into a new stream on the host, chunk by chunk; returns that stream's token.
        /// </summary>
        public static async Task<StreamToken> PushFileToRemoteStream(Stream stream, IDispatchLayerStreamService svc, IConsumerServiceInstanceSettings requestSettings = null, Guid? batchId = null)
        {
            // The hint is the number of bytes left from the current position. For example, a
            // length of 5,000,000 at position 1,000,000 gives 4,000,000. The hint is 0 when the
            // stream cannot seek.
            var token = await svc.CreateRemoteTempStream(batchId, stream.CanSeek ? stream.Length - stream.Position : 0, requestSettings);
            var buffer = new byte[ChunkSize];
            long position = 0;
            while (true)
            {
                var read = 0;
                int n;
                // A single read may return fewer bytes than asked, so the buffer is filled before
                // each send. Only the last chunk can be short.
                while (read < buffer.Length && (n = await stream.ReadAsync(buffer, read, buffer.Length - read)) > 0)
                    read += n;
                // End of input. An empty source still leaves a remote stream of length 0.
                if (read == 0)
                    break;
                var chunk = buffer;
                // Array.Resize copies into a new array, so the short last chunk carries no
                // leftover bytes and the buffer itself is unchanged.
                if (read < buffer.Length)
                    Array.Resize(ref chunk, read);
                if (!await svc.WriteRemoteStream(token.StreamId, position, chunk, requestSettings))
                    throw new IOException($"Could not write to the remote stream {token.StreamId} at {position}");
                // Positions count from 0 in the remote stream, not from the source stream's
                // starting position.
                position += read;
            }
            token.Length = position;
            return token;
        }

        /// <summary>
        /// Reads a stream of the host chunk by chunk into a temporary file, closes it on the host, and returns the file
        /// at its start.
        /// </summary>
        public static async Task<Stream> PullStreamFromRemote(StreamToken info, IDispatchLayerStreamService_ConsumerService svc, IConsumerServiceInstanceSettings requestSettings = null)
        {
            var file = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
            long position = 0;
            while (position < info.Length)
            {
                // Each request asks for at most one chunk and never reads past info.Length.
                var chunk = await svc.GetRemoteStreamBytesAsync(info.StreamId, position, Math.Min(ChunkSize, info.Length - position), requestSettings);
                // An empty chunk stops the loop early, so the file can end up shorter than
                // info.Length.
                if (chunk.Length == 0)
                    break;
                await file.WriteAsync(chunk, 0, chunk.Length);
                position += chunk.Length;
            }
            // This is reached only when no read has thrown.
            await svc.CloseRemoteStreamAsync(info.StreamId, requestSettings);
            // Rewinds the file so the caller reads it from the start.
            file.Position = 0;
            return file;
        }
    }
}
