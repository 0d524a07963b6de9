/*
 * Client-side proxy for remote stream operations: creating a temporary stream, writing and reading
 * byte ranges by position, closing it, and fetching a Stream for a StreamToken. Each async method
 * copies its arguments into a request, sends it through the injected IRequestService with an
 * operation label, and returns the response's Result. A blocking twin waits on each async method.
 * Streams are addressed by a Guid, so the identifier from CreateRemoteTempStreamAsync is what the
 * write, read and close calls expect.
 */
using System;
using System.Threading.Tasks;
using DRAROLIO.Communication.Contracts.Exchange;
using Batch.CYRIRIO.Services;
using System.IO;
using DispatchLayer.Contracts.Services.Generated;
namespace DispatchLayer.Contracts.Services.Generated
{
	/// <summary>
	/// Stateless between calls apart from the two references set in the constructor.
	/// </summary>
	public class IDispatchLayerStreamService_ConsumerService: IConsumerService
	{
		IRequestService _clientComm;
		/// <summary>
		/// Kept from construction, but each method passes its own requestSettings argument, so null
		/// is sent when that argument is omitted.
		/// </summary>
		IConsumerServiceInstanceSettings _requestSettings;
		public IDispatchLayerStreamService_ConsumerService(IRequestService client, IConsumerServiceInstanceSettings requestSettings = null)
		{
			_clientComm = client;
			_requestSettings = requestSettings;
		}
		/// <summary>
		/// Sends only the stream id and returns the response's bool.
		/// </summary>
		public async Task<bool> CloseRemoteStreamAsync(Guid streamId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerStreamService_CloseRemoteStreamRequest command = new IDispatchLayerStreamService_CloseRemoteStreamRequest();
			command.streamId=streamId;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerStreamService_CloseRemoteStreamRequest, IDispatchLayerStreamService_CloseRemoteStreamResponse>(command, requestSettings, "CloseRemoteStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocks until the close completes; GetResult rethrows the original exception.
		/// </summary>
		public bool CloseRemoteStream(Guid streamId, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<bool> s = CloseRemoteStreamAsync(streamId, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// start and length are 64-bit and copied without a range check here, so, for example,
		/// start 0 with length 4096 is sent exactly as given, as are negative values.
		/// </summary>
		public async Task<byte[]> GetRemoteStreamBytesAsync(Guid streamId, Int64 start, Int64 length, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerStreamService_GetRemoteStreamBytesRequest command = new IDispatchLayerStreamService_GetRemoteStreamBytesRequest();
			command.streamId=streamId;
			command.start=start;
			command.length=length;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerStreamService_GetRemoteStreamBytesRequest, IDispatchLayerStreamService_GetRemoteStreamBytesResponse>(command, requestSettings, "GetRemoteStreamBytesAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous range read over the async form.
		/// </summary>
		public byte[] GetRemoteStreamBytes(Guid streamId, Int64 start, Int64 length, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<byte[]> s = GetRemoteStreamBytesAsync(streamId, start, length, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// batchId is nullable, so a stream can be requested without a batch; sizeHint is sent as
		/// given.
		/// </summary>
		public async Task<StreamToken> CreateRemoteTempStreamAsync(Guid? batchId, Int64 sizeHint, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerStreamService_CreateRemoteTempStreamRequest command = new IDispatchLayerStreamService_CreateRemoteTempStreamRequest();
			command.batchId=batchId;
			command.sizeHint=sizeHint;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerStreamService_CreateRemoteTempStreamRequest, IDispatchLayerStreamService_CreateRemoteTempStreamResponse>(command, requestSettings, "CreateRemoteTempStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocking creation that returns the token from the async call.
		/// </summary>
		public StreamToken CreateRemoteTempStream(Guid? batchId, Int64 sizeHint, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<StreamToken> s = CreateRemoteTempStreamAsync(batchId, sizeHint, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// The data array and the position go into the request unchanged; the array reference is
		/// assigned, not copied.
		/// </summary>
		public async Task<bool> WriteRemoteStreamAsync(Guid streamId, Int64 position, byte[] data, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerStreamService_WriteRemoteStreamRequest command = new IDispatchLayerStreamService_WriteRemoteStreamRequest();
			command.streamId=streamId;
			command.position=position;
			command.data=data;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerStreamService_WriteRemoteStreamRequest, IDispatchLayerStreamService_WriteRemoteStreamResponse>(command, requestSettings, "WriteRemoteStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Synchronous write wrapper.
		/// </summary>
		public bool WriteRemoteStream(Guid streamId, Int64 position, byte[] data, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<bool> s = WriteRemoteStreamAsync(streamId, position, data, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends the whole StreamToken and returns the Stream object carried in the response.
		/// </summary>
		public async Task<Stream> GetStreamAsync( StreamToken streamInfo, IConsumerServiceInstanceSettings requestSettings = null)
		{
			IDispatchLayerStreamService_GetStreamRequest command = new IDispatchLayerStreamService_GetStreamRequest();
			command.streamInfo=streamInfo;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerStreamService_GetStreamRequest, IDispatchLayerStreamService_GetStreamResponse>(command, requestSettings, "GetStreamAsync").ConfigureAwait(false);
			return res.Result;

		}

		/// <summary>
		/// Blocks until the Stream is returned; the caller then holds that Stream.
		/// </summary>
		public Stream GetStream( StreamToken streamInfo, IConsumerServiceInstanceSettings requestSettings = null)
		{
			Task<Stream> s = GetStreamAsync( streamInfo, requestSettings);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}

	}

}
