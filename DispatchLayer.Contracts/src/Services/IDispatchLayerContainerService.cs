/*
 * Covers a batch's stored container: reading its file hash or stream, creating or uploading a
 * batch from a stream id, Stream or byte array along with a new file hash, and querying or
 * removing the authority copy. The create members take only a batch id, while the upload members
 * also take a nullable lock id.
 */
using DispatchLayer.Contracts.Domain;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Batch.CYRIRIO.Services;
using DRAROLIO.Communication.Contracts.Exchange;
using System.IO;

namespace DispatchLayer.Contracts.Services
{
    /// <summary>
    ///     Defines all operations that are available over Dispatch Layer services
    /// </summary>
    public interface IDispatchLayerContainerService
    {
        Task<DateTime> Ping(IConsumerServiceInstanceSettings requestSettings = null);
        Task<string> GetBatchFileHash(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        Task<StreamToken> GetBatchStream(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchToken> CreateBatchFromStream(Guid batchId, Guid streamId, string newFileHash, string fileDestinationConnectionStringName, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Takes a Stream directly rather than a stream id, and has no request-settings parameter.
        /// </summary>
        Task<BatchToken> CreateLocalBatchFromStream(Guid batchId, Stream stream, string newFileHash);
        Task<BatchToken> UploadBatchFromStream(Guid batchId, Guid? lockId, Guid streamId, string newFileHash, IConsumerServiceInstanceSettings requestSettings = null);
        Task<BatchToken> UploadBatchFromBytes(Guid batchId, Guid? lockId, byte[] bytes, string newFileHash, IConsumerServiceInstanceSettings requestSettings = null);
        Task<bool> RemoveBatchFromAuthority(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The result is nullable, so callers must handle a missing access time.
        /// </summary>
        Task<DateTime?> GetAuthorityContainerLastAccessTime(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<IList<string>> GetAllAuthorityContainerIds(IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The cache and authority container lengths are returned separately as long values.
        /// </summary>
        Task<long> GetCacheContainerLength(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<long> GetAuthorityContainerLength(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<bool> IsBatchInAuthority(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
    }
}
