/*
 * Client-side proxy for blob connection string operations. Each call copies its arguments into a
 * request object, sends it through the injected IRequestService under a label naming the
 * operation, and returns the Result property of the typed response. Get, List, Add and Remove each
 * come in three forms: an async method that uses the settings given to the constructor, an async
 * overload that takes settings per call, and a blocking method that waits on the first form. The
 * request service and default settings are held from construction onward, and no other state is
 * kept between calls, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DispatchLayer.Contracts.Domain.Blobs;
using DRAROLIO.Communication.Contracts.Exchange;
using DispatchLayer.Contracts.Services.Generated;
namespace DispatchLayer.Contracts.Services.Generated
{

	/// <summary>
	/// Every public method follows the same build-request, send, unwrap-Result pattern, so a new
	/// operation needs a request type, a response type and a matching label string.
	/// </summary>
	public class IDispatchLayerBlobConnectionStringService_ConsumerService: IConsumerService
	{
		/// <summary>
		/// Transport for every request this class sends; it is assigned once in the constructor and
		/// never replaced.
		/// </summary>
		IRequestService _clientComm;
		/// <summary>
		/// Default settings used only by the forms that take no settings parameter; this is null
		/// when the constructor's optional argument is omitted, and it is passed on unchanged.
		/// </summary>
		IConsumerServiceInstanceSettings _requestSettings;
		public IDispatchLayerBlobConnectionStringService_ConsumerService(IRequestService client, IConsumerServiceInstanceSettings requestSettings = null)
		{
			_clientComm = client;
			_requestSettings = requestSettings;
		}
		/// <summary>
		/// A call with just a name and a route binds to this overload rather than the next one,
		/// because C# prefers the candidate that needs no default parameter filled in; that is how
		/// the constructor's settings get used.
		/// </summary>
		public async Task<BlobConnectionStringDTO> GetConnectionStringAsync( String connectionStringName, DispatchLayerRoute route)
		{
			IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest();
			command.connectionStringName=connectionStringName;
			command.route=route;
			// With ConfigureAwait(false) the continuation does not need the caller's
			// synchronization context, so the blocking wrapper can wait on this task from a thread
			// that has one.
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest, IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse>(command, _requestSettings, "GetConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// The parameter _requestSettings shadows the field of the same name, so the value passed
		/// here goes to SendRequestAsync; passing null or omitting it does not fall back to the
		/// constructor's settings.
		/// </summary>
		public async Task<BlobConnectionStringDTO> GetConnectionStringAsync( String connectionStringName, DispatchLayerRoute route, IConsumerServiceInstanceSettings _requestSettings = null)
		{
			IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest();
			command.connectionStringName=connectionStringName;
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest, IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse>(command, _requestSettings, "GetConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Blocks the calling thread until the async form finishes, using the constructor's
		/// settings; GetResult rethrows the original exception rather than wrapping it in an
		/// AggregateException.
		/// </summary>
		public BlobConnectionStringDTO GetConnectionString( String connectionStringName, DispatchLayerRoute route)
		{
			Task<BlobConnectionStringDTO> s = GetConnectionStringAsync( connectionStringName, route);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends only the route and returns the list held in the response, as received.
		/// </summary>
		public async Task<List<BlobConnectionStringDTO>> ListConnectionStringsAsync(DispatchLayerRoute route)
		{
			IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest command = new IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest();
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest, IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse>(command, _requestSettings, "ListConnectionStringsAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Same request as the previous method, but the shadowing _requestSettings parameter
		/// replaces the constructor default for this call only.
		/// </summary>
		public async Task<List<BlobConnectionStringDTO>> ListConnectionStringsAsync(DispatchLayerRoute route, IConsumerServiceInstanceSettings _requestSettings = null)
		{
			IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest command = new IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest();
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest, IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse>(command, _requestSettings, "ListConnectionStringsAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Synchronous list; it waits on the form that uses the constructor's settings.
		/// </summary>
		public List<BlobConnectionStringDTO> ListConnectionStrings(DispatchLayerRoute route)
		{
			Task<List<BlobConnectionStringDTO>> s = ListConnectionStringsAsync(route);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Copies all six values into the request field by field, passing isReadOnly through
		/// unchanged, and returns the bool carried by the response.
		/// </summary>
		public async Task<bool> AddConnectionStringAsync( String blobStorageSystemId, String connectionStringName, String connectionString, String containerName, bool isReadOnly, DispatchLayerRoute route)
		{
			IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest();
			command.blobStorageSystemId=blobStorageSystemId;
			command.connectionStringName=connectionStringName;
			command.connectionString=connectionString;
			command.containerName=containerName;
			command.isReadOnly=isReadOnly;
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest, IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse>(command, _requestSettings, "AddConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Per-call settings variant of the add request; omitting the last argument sends null
		/// settings, not the field.
		/// </summary>
		public async Task<bool> AddConnectionStringAsync( String blobStorageSystemId, String connectionStringName, String connectionString, String containerName, bool isReadOnly, DispatchLayerRoute route, IConsumerServiceInstanceSettings _requestSettings = null)
		{
			IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest();
			command.blobStorageSystemId=blobStorageSystemId;
			command.connectionStringName=connectionStringName;
			command.connectionString=connectionString;
			command.containerName=containerName;
			command.isReadOnly=isReadOnly;
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest, IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse>(command, _requestSettings, "AddConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Blocking add that waits on the constructor-settings form and rethrows its exception
		/// directly.
		/// </summary>
		public bool AddConnectionString( String blobStorageSystemId, String connectionStringName, String connectionString, String containerName, bool isReadOnly, DispatchLayerRoute route)
		{
			Task<bool> s = AddConnectionStringAsync( blobStorageSystemId, connectionStringName, connectionString, containerName, isReadOnly, route);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}


		/// <summary>
		/// Sends the name and route and returns the response's bool; no check is made here on the
		/// name before sending.
		/// </summary>
		public async Task<bool> RemoveConnectionStringAsync( String connectionStringName, DispatchLayerRoute route)
		{
			IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest();
			command.connectionStringName=connectionStringName;
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest, IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse>(command, _requestSettings, "RemoveConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Removal with per-call settings, which shadow the field exactly as in the other
		/// overloads.
		/// </summary>
		public async Task<bool> RemoveConnectionStringAsync( String connectionStringName, DispatchLayerRoute route, IConsumerServiceInstanceSettings _requestSettings = null)
		{
			IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest command = new IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest();
			command.connectionStringName=connectionStringName;
			command.route=route;
			var res = await _clientComm.SendRequestAsync<IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest, IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse>(command, _requestSettings, "RemoveConnectionStringAsync").ConfigureAwait(false);
			return res.Result;

		}
		/// <summary>
		/// Synchronous removal built on the constructor-settings async form.
		/// </summary>
		public bool RemoveConnectionString( String connectionStringName, DispatchLayerRoute route)
		{
			Task<bool> s = RemoveConnectionStringAsync( connectionStringName, route);
			return s.ConfigureAwait(false).GetAwaiter().GetResult();

		}

	}

}
