/*
 * Client-side proxy for batch container operations. Each async method fills a request object with
 * its arguments, sends it through the injected IRequestService along with a string naming the
 * operation, and returns the response's Result. Each async method has a blocking twin that calls
 * it and waits for it. Every method takes an optional requestSettings argument and hands that
 * argument straight to SendRequestAsync, so a call that omits it sends null rather than the
 * settings given to the constructor. The operations cover pinging, hashing, stream access,
 * creating and uploading batches, and querying or removing authority and cache containers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DRAROLIO.Communication.Contracts.Exchange;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services.Generated;
namespace DispatchLayer.Contracts.Services.Generated
{

	/// <summary>
	/// No state changes between calls, so one instance can serve any sequence of these operations.
	/// </summary>
	public class IDispatchLayerContainerService_ConsumerService: IConsumerService
	{
		/// <summary>
		/// Request transport, assigned once at construction.
		/// </summary>
		IRequestService _clientComm;
		/// <summary>
		/// Stored at construction; the methods below send their own requestSettings parameter
		/// instead of this value.
		/// </summary>
		IConsumerServiceInstanceSettings _requestSettings;
		public IDispatchLayerContainerService_ConsumerService(IRequestService client, IConsumerServiceInstanceSettings requestSettings = null)
		{
			_clientComm = client;
			_requestSettings = requestSettings;
		}
		/// <summary>
		/// The request carries no fields, and the DateTime in the response is returned as is.
		/// </summary>
		public async Task<System.DateTime> PingAsync(IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_PingRequest command = new IDispatchLayerContainerService_PingRequest();
			// ConfigureAwait(false) keeps the continuation off the caller's synchronization
			// context, which matters because the blocking twins wait on this task.
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_PingRequest, IDispatchLayerContainerService_PingResponse>(command, requestSettings, "PingAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocks until PingAsync completes; GetResult surfaces the original exception instead of
		/// an AggregateException.
		/// </summary>
		public System.DateTime Ping(IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.DateTime> s = PingAsync(requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends the whole BatchToken and returns the string from the response.
		/// </summary>
		public async Task<System.String> GetBatchFileHashAsync( DispatchLayer.Contracts.Domain.BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetBatchFileHashRequest command = new IDispatchLayerContainerService_GetBatchFileHashRequest();
			command.token=token;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetBatchFileHashRequest, IDispatchLayerContainerService_GetBatchFileHashResponse>(command, requestSettings, "GetBatchFileHashAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous form of the hash lookup that forwards the same settings.
		/// </summary>
		public System.String GetBatchFileHash( DispatchLayer.Contracts.Domain.BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.String> s = GetBatchFileHashAsync( token, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Returns a StreamToken from the response, not the data itself; the stream service's
		/// methods take that token or its identifier.
		/// </summary>
		public async Task<StreamToken> GetBatchStreamAsync( DispatchLayer.Contracts.Domain.BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetBatchStreamRequest command = new IDispatchLayerContainerService_GetBatchStreamRequest();
			command.token=token;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetBatchStreamRequest, IDispatchLayerContainerService_GetBatchStreamResponse>(command, requestSettings, "GetBatchStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking wrapper around GetBatchStreamAsync.
		/// </summary>
		public StreamToken GetBatchStream( DispatchLayer.Contracts.Domain.BatchToken token, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<StreamToken> s = GetBatchStreamAsync( token, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends two identifiers, the new hash and the destination connection string name as four
		/// separate request fields, and returns the BatchToken from the response.
		/// </summary>
		public async Task<DispatchLayer.Contracts.Domain.BatchToken> CreateBatchFromStreamAsync(System.Guid batchId, System.Guid streamId, System.String newFileHash, System.String fileDestinationConnectionStringName, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_CreateBatchFromStreamRequest command = new IDispatchLayerContainerService_CreateBatchFromStreamRequest();
			command.batchId=batchId;
			command.streamId=streamId;
			command.newFileHash=newFileHash;
			command.fileDestinationConnectionStringName=fileDestinationConnectionStringName;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_CreateBatchFromStreamRequest, IDispatchLayerContainerService_CreateBatchFromStreamResponse>(command, requestSettings, "CreateBatchFromStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Waits on CreateBatchFromStreamAsync with the same five arguments.
		/// </summary>
		public DispatchLayer.Contracts.Domain.BatchToken CreateBatchFromStream(System.Guid batchId, System.Guid streamId, System.String newFileHash, System.String fileDestinationConnectionStringName, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<DispatchLayer.Contracts.Domain.BatchToken> s = CreateBatchFromStreamAsync(batchId, streamId, newFileHash, fileDestinationConnectionStringName, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// lockId is nullable and is copied as is, so null goes into the request when no lock is
		/// given; the data is referred to by streamId rather than sent inline.
		/// </summary>
		public async Task<DispatchLayer.Contracts.Domain.BatchToken> UploadBatchFromStreamAsync(System.Guid batchId, System.Guid? lockId, System.Guid streamId, System.String newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_UploadBatchFromStreamRequest command = new IDispatchLayerContainerService_UploadBatchFromStreamRequest();
			command.batchId=batchId;
			command.lockId=lockId;
			command.streamId=streamId;
			command.newFileHash=newFileHash;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_UploadBatchFromStreamRequest, IDispatchLayerContainerService_UploadBatchFromStreamResponse>(command, requestSettings, "UploadBatchFromStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking upload by stream identifier.
		/// </summary>
		public DispatchLayer.Contracts.Domain.BatchToken UploadBatchFromStream(System.Guid batchId, System.Guid? lockId, System.Guid streamId, System.String newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<DispatchLayer.Contracts.Domain.BatchToken> s = UploadBatchFromStreamAsync(batchId, lockId, streamId, newFileHash, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Unlike the stream variant, the byte array itself is put in the request, so its size goes
		/// directly into the message; the array reference is assigned, not copied.
		/// </summary>
		public async Task<DispatchLayer.Contracts.Domain.BatchToken> UploadBatchFromBytesAsync(System.Guid batchId, System.Guid? lockId, System.Byte[] bytes, System.String newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_UploadBatchFromBytesRequest command = new IDispatchLayerContainerService_UploadBatchFromBytesRequest();
			command.batchId=batchId;
			command.lockId=lockId;
			command.bytes=bytes;
			command.newFileHash=newFileHash;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_UploadBatchFromBytesRequest, IDispatchLayerContainerService_UploadBatchFromBytesResponse>(command, requestSettings, "UploadBatchFromBytesAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous byte upload that forwards lockId and settings unchanged.
		/// </summary>
		public DispatchLayer.Contracts.Domain.BatchToken UploadBatchFromBytes(System.Guid batchId, System.Guid? lockId, System.Byte[] bytes, System.String newFileHash, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<DispatchLayer.Contracts.Domain.BatchToken> s = UploadBatchFromBytesAsync(batchId, lockId, bytes, newFileHash, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends only the batch id and returns the response's bool.
		/// </summary>
		public async Task<System.Boolean> RemoveBatchFromAuthorityAsync(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest command = new IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest();
			command.batchId=batchId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest, IDispatchLayerContainerService_RemoveBatchFromAuthorityResponse>(command, requestSettings, "RemoveBatchFromAuthorityAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking removal wrapper.
		/// </summary>
		public System.Boolean RemoveBatchFromAuthority(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.Boolean> s = RemoveBatchFromAuthorityAsync(batchId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// The return type is nullable, so callers must handle a null DateTime coming back in the
		/// response.
		/// </summary>
		public async Task<System.DateTime?> GetAuthorityContainerLastAccessTimeAsync(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest command = new IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest();
			command.batchId=batchId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest, IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeResponse>(command, requestSettings, "GetAuthorityContainerLastAccessTimeAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Waits on the async lookup and passes a null result through.
		/// </summary>
		public System.DateTime? GetAuthorityContainerLastAccessTime(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.DateTime?> s = GetAuthorityContainerLastAccessTimeAsync(batchId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Takes no arguments besides settings and returns the IList object from the response.
		/// </summary>
		public async Task<IList<System.String>> GetAllAuthorityContainerIdsAsync(IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest command = new IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest();
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest, IDispatchLayerContainerService_GetAllAuthorityContainerIdsResponse>(command, requestSettings, "GetAllAuthorityContainerIdsAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous listing built on the async form.
		/// </summary>
		public IList<System.String> GetAllAuthorityContainerIds(IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<IList<System.String>> s = GetAllAuthorityContainerIdsAsync(requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Returns a 64-bit length for the cache container of the given batch.
		/// </summary>
		public async Task<System.Int64> GetCacheContainerLengthAsync(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetCacheContainerLengthRequest command = new IDispatchLayerContainerService_GetCacheContainerLengthRequest();
			command.batchId=batchId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetCacheContainerLengthRequest, IDispatchLayerContainerService_GetCacheContainerLengthResponse>(command, requestSettings, "GetCacheContainerLengthAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking wrapper around the cache length query.
		/// </summary>
		public System.Int64 GetCacheContainerLength(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.Int64> s = GetCacheContainerLengthAsync(batchId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Same shape as the cache query but addressed to the authority container, through a
		/// separate request type and label.
		/// </summary>
		public async Task<System.Int64> GetAuthorityContainerLengthAsync(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_GetAuthorityContainerLengthRequest command = new IDispatchLayerContainerService_GetAuthorityContainerLengthRequest();
			command.batchId=batchId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_GetAuthorityContainerLengthRequest, IDispatchLayerContainerService_GetAuthorityContainerLengthResponse>(command, requestSettings, "GetAuthorityContainerLengthAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous authority length query.
		/// </summary>
		public System.Int64 GetAuthorityContainerLength(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.Int64> s = GetAuthorityContainerLengthAsync(batchId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends the batch id and returns the bool from the response.
		/// </summary>
		public async Task<System.Boolean> IsBatchInAuthorityAsync(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerContainerService_IsBatchInAuthorityRequest command = new IDispatchLayerContainerService_IsBatchInAuthorityRequest();
			command.batchId=batchId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerContainerService_IsBatchInAuthorityRequest, IDispatchLayerContainerService_IsBatchInAuthorityResponse>(command, requestSettings, "IsBatchInAuthorityAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking form of the authority membership check; like every twin here, it forwards the
		/// caller's settings unchanged.
		/// </summary>
		public System.Boolean IsBatchInAuthority(System.Guid batchId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<System.Boolean> s = IsBatchInAuthorityAsync(batchId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}

	}

}
