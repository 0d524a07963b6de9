/*
 * Connects batch-service operations to a typed request and response exchange. Each class accepts
 * one kind of request object and passes fields from it, by position, to the matching method of an
 * injected IDispatchLayerBatchService. It then places the awaited return value in the Result
 * property of the paired response type and hands that response to the sendResponse callback. The
 * classes share no state with each other: each one holds only the service reference given to its
 * constructor. The order within a call is fixed: the service call completes, then the response is
 * built, and the callback is awaited last, so the handler's task ends only after the response has
 * been handed on.
 */
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Services;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Exchange;
using System;
using System.Collections.Generic;

namespace DispatchLayer.Contracts.Services.Generated
{
	/// <summary>
	/// Handles a batch-rename request by passing the token and the new name from the command to
	/// UpdateBatchName. Whatever that method returns becomes the response's Result. Every handler
	/// below repeats this shape, so the notes on this class apply to them as well.
	/// </summary>
	public class IDispatchLayerBatchService_UpdateBatchNameRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpdateBatchNameRequest>
	{
		/// <summary>
		/// This is the class's only field. It is assigned once in the constructor and used on each
		/// call to HandleRequestAsync, so the handler keeps no per-request state of its own.
		/// </summary>
		IDispatchLayerBatchService _svc;
		/// <summary>
		/// Names the request kind this handler answers. The enum member has the same name as the
		/// base class's generic argument, and the two must stay in step, because nothing in this
		/// class checks that an incoming command matches this value.
		/// </summary>
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpdateBatchNameRequest;

		/// <summary>
		/// The constructor does not check the service argument. A null value is stored as given and
		/// only fails later, when HandleRequestAsync calls through it.
		/// </summary>
		public IDispatchLayerBatchService_UpdateBatchNameRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		/// <summary>
		/// The service call is awaited first and the callback second. If the service call throws,
		/// the exception leaves this method through the await and sendResponse is never invoked, so
		/// that request gets no response from here.
		/// </summary>
		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpdateBatchNameRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// The arguments are positional, so they must follow the service method's parameter
			// list, not the order in which the command's fields are declared.
			var res = await _svc.UpdateBatchName(command.token, command.batchName);
			// The service's return value goes into Result as it is, with no check or translation,
			// so the caller receives exactly what the service produced.
			var response = new IDispatchLayerBatchService_UpdateBatchNameResponse { Result = res };
			// This call is awaited, so a failure while sending surfaces from HandleRequestAsync
			// instead of running unobserved.
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Handles a batch-level metadata upsert. It passes the token and the metadataToSet field to
	/// UpsertBatchMetadata and wraps the result in the matching response type.
	/// </summary>
	public class IDispatchLayerBatchService_UpsertBatchMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpsertBatchMetadataRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertBatchMetadataRequest;

		public IDispatchLayerBatchService_UpsertBatchMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpsertBatchMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.UpsertBatchMetadata(command.token, command.metadataToSet);
			var response = new IDispatchLayerBatchService_UpsertBatchMetadataResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Does the same kind of upsert one level down. Here documentId, passed between the token and
	/// the metadata, selects the document whose metadata the service updates.
	/// </summary>
	public class IDispatchLayerBatchService_UpsertDocumentMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpsertDocumentMetadataRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertDocumentMetadataRequest;

		public IDispatchLayerBatchService_UpsertDocumentMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpsertDocumentMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// The order is token, then documentId, then metadataToSet. Reordering these would
			// still compile wherever neighbouring parameter types agree, so any change has to be
			// checked against the service signature.
			var res = await _svc.UpsertDocumentMetadata(command.token, command.documentId, command.metadataToSet);
			var response = new IDispatchLayerBatchService_UpsertDocumentMetadataResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// This is the deepest of the metadata upserts. The document, page and page-file identifiers
	/// are passed from outer to inner, and metadataToSet comes last.
	/// </summary>
	public class IDispatchLayerBatchService_UpsertPageFileMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpsertPageFileMetadataRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertPageFileMetadataRequest;

		public IDispatchLayerBatchService_UpsertPageFileMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpsertPageFileMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.UpsertPageFileMetadata(command.token, command.documentId, command.pageId, command.pageFileId, command.metadataToSet);
			var response = new IDispatchLayerBatchService_UpsertPageFileMetadataResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Handles a page-level metadata upsert. It takes the same fields as the page-file handler
	/// above, minus pageFileId, and calls UpsertPageMetadata.
	/// </summary>
	public class IDispatchLayerBatchService_UpsertPageMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpsertPageMetadataRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertPageMetadataRequest;

		public IDispatchLayerBatchService_UpsertPageMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpsertPageMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.UpsertPageMetadata(command.token, command.documentId, command.pageId, command.metadataToSet);
			var response = new IDispatchLayerBatchService_UpsertPageMetadataResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Adds document files given by a collection on the command. The files field is passed through
	/// whole, with no empty or null check here, so those cases are left to
	/// AddDocumentFiles_ByBatchBlob.
	/// </summary>
	public class IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest;

		public IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.AddDocumentFiles_ByBatchBlob(command.token, command.files);
			var response = new IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Adds files to one page. The target is named by documentId, and the files collection is
	/// passed unchanged to AddPageFiles_ByBatchBlob.
	/// </summary>
	public class IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest;

		public IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.AddPageFiles_ByBatchBlob(command.token, command.documentId, command.files);
			var response = new IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// This request differs from the others: it carries two tokens instead of one, and its fields
	/// are PascalCase. FromBatchToken and ToBatchToken name the two batches, and DocumentId and
	/// Remove follow them unchanged.
	/// </summary>
	public class IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest;

		public IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// The source token comes first and the target token second. Swapping them would still
			// compile, because both are read from fields of the same request.
			var res = await _svc.CopyDocumentFromBatchToBatch(command.FromBatchToken, command.ToBatchToken, command.DocumentId, command.Remove);
			var response = new IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Passes token, id, deleteSource and connectionStringName, in that order, to
	/// MigrateLocationHash and returns its result.
	/// </summary>
	public class IDispatchLayerBatchService_MigrateLocationHashRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_MigrateLocationHashRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_MigrateLocationHashRequest;

		public IDispatchLayerBatchService_MigrateLocationHashRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_MigrateLocationHashRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.MigrateLocationHash(command.token, command.id, command.deleteSource, command.connectionStringName);
			var response = new IDispatchLayerBatchService_MigrateLocationHashResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// In this handler streamId comes before documentId. The page-file stream handlers below put
	/// documentId and pageId first and streamId after them, so edits must keep each call's own
	/// order.
	/// </summary>
	public class IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest;

		public IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// Eight values are passed here: the token, stream, document and file identifiers, the
			// file type, the two hints, and the connection string name last.
			var res = await _svc.AddDocumentFile_ByStream(command.token, command.streamId, command.documentId, command.documentFileId, command.docFileType, command.fileNameHint, command.mimeTypeHint, command.connectionStringName);
			var response = new IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Adds one page file read from a stream. The call passes version and pageFileType between
	/// pageFileId and the file-name and mime-type hints.
	/// </summary>
	public class IDispatchLayerBatchService_AddPageFile_ByStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddPageFile_ByStreamRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFile_ByStreamRequest;

		public IDispatchLayerBatchService_AddPageFile_ByStreamRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddPageFile_ByStreamRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// The order is token, documentId, pageId, streamId, pageFileId, version, pageFileType,
			// fileNameHint, mimeTypeHint, then connectionStringName.
			var res = await _svc.AddPageFile_ByStream(command.token, command.documentId, command.pageId, command.streamId, command.pageFileId, command.version, command.pageFileType, command.fileNameHint, command.mimeTypeHint, command.connectionStringName);
			var response = new IDispatchLayerBatchService_AddPageFile_ByStreamResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Extends the previous call with metadataToSet, so the page file and its metadata go to the
	/// service in one request instead of two.
	/// </summary>
	public class IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest;

		public IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// metadataToSet sits after pageFileType and before the two hints, so it is the eighth
			// of eleven arguments, not the last.
			var res = await _svc.AddPageFileWithMetadata_ByStream(command.token, command.documentId, command.pageId, command.streamId, command.pageFileId, command.version, command.pageFileType, command.metadataToSet, command.fileNameHint, command.mimeTypeHint, command.connectionStringName);
			var response = new IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Takes a whole collection of page-file entries in command.batch for a single documentId. One
	/// connectionStringName is passed alongside the collection.
	/// </summary>
	public class IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest;

		public IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.AddPageFileWithMetadataBatch_ByStream(command.token, command.documentId, command.batch, command.connectionStringName);
			var response = new IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Upserts batch, document and page metadata in a single service call. The
	/// returnBatchProjection flag is forwarded as the fifth argument, and the service decides what
	/// Result holds for each value of it.
	/// </summary>
	public class IDispatchLayerBatchService_UpsertAllMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_UpsertAllMetadataRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_UpsertAllMetadataRequest;

		public IDispatchLayerBatchService_UpsertAllMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_UpsertAllMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.UpsertAllMetadata(command.token, command.batchMetadata, command.documentsMetadata, command.pagesMetadata, command.returnBatchProjection);
			var response = new IDispatchLayerBatchService_UpsertAllMetadataResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// The simplest read in this group: only the token goes to GetBatch, and its result is returned
	/// as Result.
	/// </summary>
	public class IDispatchLayerBatchService_GetBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_GetBatchRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_GetBatchRequest;

		public IDispatchLayerBatchService_GetBatchRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_GetBatchRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.GetBatch(command.token);
			var response = new IDispatchLayerBatchService_GetBatchResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Removes a batch. The request type carries only a token and localOnlyBatch.
	/// </summary>
	public class IDispatchLayerBatchService_RemoveBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveBatchRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveBatchRequest;

		public IDispatchLayerBatchService_RemoveBatchRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveBatchRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// The second service argument is a literal null on every call, so a request routed
			// through this handler cannot supply a value for it.
			var res = await _svc.RemoveBatch(command.token, null, command.localOnlyBatch);
			var response = new IDispatchLayerBatchService_RemoveBatchResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Passes only the token to AbortBatch and returns what AbortBatch produces.
	/// </summary>
	public class IDispatchLayerBatchService_AbortBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AbortBatchRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AbortBatchRequest;

		public IDispatchLayerBatchService_AbortBatchRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AbortBatchRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.AbortBatch(command.token);
			var response = new IDispatchLayerBatchService_AbortBatchResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Forwards command.s and the closeStream flag, along with the token, to
	/// MakeStreamAvailableToBatch without any conversion in between.
	/// </summary>
	public class IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest;

		public IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.MakeStreamAvailableToBatch(command.token, command.s, command.closeStream);
			var response = new IDispatchLayerBatchService_MakeStreamAvailableToBatchResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Adds a blob to a batch under a caller-supplied identifier.
	/// </summary>
	public class IDispatchLayerBatchService_AddBatchBlobRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddBatchBlobRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddBatchBlobRequest;

		public IDispatchLayerBatchService_AddBatchBlobRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddBatchBlobRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			// connectionStringName comes before fileNameHint and mimeTypeHint here, the reverse of
			// the stream handlers above, where it comes last. The positional call has to keep this
			// order.
			var res = await _svc.AddBatchBlob(command.token, command.identifier, command.streamId, command.connectionStringName, command.fileNameHint, command.mimeTypeHint);
			var response = new IDispatchLayerBatchService_AddBatchBlobResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Takes the same four arguments as the page-file batch handler above (token, documentId, batch
	/// and connectionStringName), but calls AddExternalPageFileWithMetadataBatch_ByStream instead.
	/// </summary>
	public class IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest;

		public IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.AddExternalPageFileWithMetadataBatch_ByStream(command.token, command.documentId, command.batch, command.connectionStringName);
			var response = new IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Passes only the token to DeleteBlobs, and the result comes back in the usual wrapped
	/// response.
	/// </summary>
	public class IDispatchLayerBatchService_DeleteBlobsRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_DeleteBlobsRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_DeleteBlobsRequest;

		public IDispatchLayerBatchService_DeleteBlobsRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_DeleteBlobsRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.DeleteBlobs(command.token);
			var response = new IDispatchLayerBatchService_DeleteBlobsResponse { Result = res };
			await sendResponse(response);
		}
	}
	/// <summary>
	/// Fetches a single file of a batch. The token and binaryInfoIdentifier go to GetBatchFile, and
	/// its result is returned in the response's Result.
	/// </summary>
	public class IDispatchLayerBatchService_GetBatchFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_GetBatchFileRequest>
	{
		IDispatchLayerBatchService _svc;
		public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_GetBatchFileRequest;

		public IDispatchLayerBatchService_GetBatchFileRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
		{
			_svc = dispatchLayerBatchService;
		}

		public override async System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_GetBatchFileRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
		{
			var res = await _svc.GetBatchFile(command.token, command.binaryInfoIdentifier);
			var response = new IDispatchLayerBatchService_GetBatchFileResponse { Result = res };
			await sendResponse(response);
		}
	}
}
