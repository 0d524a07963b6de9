/*
 * Works on remote streams addressed by Guid: create a temporary stream with a size hint and an
 * optional batch id, write bytes at a position, read a byte range, close the stream, or obtain a
 * Stream from a StreamToken.
 */
using Batch.CYRIRIO.Services;
using DRAROLIO.Communication.Contracts.Exchange;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Contracts.Services
{
    public interface IDispatchLayerStreamService
    {
        Task<bool> CloseRemoteStream(Guid streamId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Both start and length are long, so a read covers a byte range rather than necessarily
        /// the whole stream.
        /// </summary>
        Task<byte[]> GetRemoteStreamBytes(Guid streamId, long start, long length, IConsumerServiceInstanceSettings requestSettings = null);
        Task<StreamToken> CreateRemoteTempStream(Guid? batchId, long sizeHint, IConsumerServiceInstanceSettings requestSettings = null);
        Task<bool> WriteRemoteStream(Guid streamId, long position, byte[] data, IConsumerServiceInstanceSettings requestSettings = null);
        Task<Stream> GetStream(StreamToken streamInfo, IConsumerServiceInstanceSettings requestSettings = null);
    }
}
