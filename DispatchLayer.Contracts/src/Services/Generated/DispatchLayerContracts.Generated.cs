/*
 * Defines the typed reply objects, the numeric kind identifiers for requests and replies, and the
 * handler contract that links a typed request to a reply callback. Each reply class carries a
 * Result of its call's return type, a Guid Ticket, an Errors map and a Response discriminator. The
 * Response discriminator starts as the DispatchLayerResponse member spelled like the class, so a
 * reply's kind can be read from the value itself. DispatchLayerRequest is the key type for
 * IRequestHandler. ITypedRequestHandler lets a handler take the concrete request type and answer
 * through a Func<IResponse, Task> it is handed, rather than through a return value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Contracts.Pipeline;
using IO = System.IO;
namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Reply to a container length query; the shape below (Result, Ticket, Errors, Response)
    /// repeats in every reply class of this namespace, with only the Result type and the default
    /// Response member changing.
    /// </summary>
    public class IDispatchLayerContainerService_GetAuthorityContainerLengthResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// Holds the length as a long, so values beyond the int range fit; it reads 0 until
        /// assigned, which looks the same as a real length of 0.
        /// </summary>
        public long Result { get; set; }

        /// <summary>
        /// Nothing in this class assigns Ticket, so it keeps its default until the code building
        /// the reply sets it.
        /// </summary>
        public Guid Ticket { get; set; }

        /// <summary>
        /// Errors has no initializer and is null on a fresh instance, so readers must check for
        /// null before looking up keys; with string keys, assigning through the indexer to an
        /// existing key replaces the earlier message.
        /// </summary>
        public Dictionary<string, string> Errors { get; set; }
        /// <summary>
        /// The initializer runs at construction, before any object initializer, so a caller or
        /// deserializer that sets Response afterwards overrides it; keep the member name matching
        /// the class, or the reply is labelled as a different kind.
        /// </summary>
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerContainerService_GetAuthorityContainerLengthResponse;
    }
    /// <summary>
    /// Reply to an authority membership check for a batch.
    /// </summary>
    public class IDispatchLayerContainerService_IsBatchInAuthorityResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// A bool defaults to false, so a reply built without setting Result reads as false even
        /// when Errors holds the real outcome.
        /// </summary>
        public bool Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerContainerService_IsBatchInAuthorityResponse;
    }
    /// <summary>
    /// Reply to closing a remote stream; Result is a plain success flag.
    /// </summary>
    public class IDispatchLayerStreamService_CloseRemoteStreamResponse : IDispatchLayerResponse
    {
        public bool Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerStreamService_CloseRemoteStreamResponse;
    }
    /// <summary>
    /// Reply carrying the bytes read from a remote stream.
    /// </summary>
    public class IDispatchLayerStreamService_GetRemoteStreamBytesResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// Null until assigned, which differs from an empty array; callers need to handle both null
        /// and a zero length.
        /// </summary>
        public byte[] Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerStreamService_GetRemoteStreamBytesResponse;
    }
    /// <summary>
    /// Reply to creating a remote temporary stream; its Result is a reference type and stays null
    /// until set.
    /// </summary>
    public class IDispatchLayerStreamService_CreateRemoteTempStreamResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// The type is named by a qualified path from another namespace rather than through a using
        /// directive, so a type with the same short name elsewhere does not collide here.
        /// </summary>
        public Batch.CYRIRIO.Services.StreamToken Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerStreamService_CreateRemoteTempStreamResponse;
    }
    /// <summary>
    /// Reply to a remote stream write; Result is a success flag with the same false default as the
    /// other bool replies.
    /// </summary>
    public class IDispatchLayerStreamService_WriteRemoteStreamResponse : IDispatchLayerResponse
    {
        public bool Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerStreamService_WriteRemoteStreamResponse;
    }
    /// <summary>
    /// Reply whose Result is a live Stream object instead of a byte array.
    /// </summary>
    public class IDispatchLayerStreamService_GetStreamResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// The alias-qualified form IO:: looks the name up only through the alias declared above,
        /// so it always resolves to System.IO.Stream even if another type named Stream is visible
        /// in this namespace.
        /// </summary>
        public IO::Stream Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerStreamService_GetStreamResponse;
    }
    /// <summary>
    /// Reply carrying one blob connection string record.
    /// </summary>
    public class IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// Null until assigned, so a lookup that finds nothing can leave Result unset and report
        /// through Errors instead.
        /// </summary>
        public Domain.Blobs.BlobConnectionStringDTO Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse;
    }
    /// <summary>
    /// Reply carrying every blob connection string record returned by the call.
    /// </summary>
    public class IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// A null list and an empty list are different states here; readers should handle both.
        /// </summary>
        public List<Domain.Blobs.BlobConnectionStringDTO> Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse;
    }
    /// <summary>
    /// Reply to adding a blob connection string; Result is a success flag.
    /// </summary>
    public class IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse : IDispatchLayerResponse
    {
        public bool Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse;
    }
    /// <summary>
    /// Reply to removing a blob connection string; Result is a success flag.
    /// </summary>
    public class IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse : IDispatchLayerResponse
    {
        public bool Result { get; set; }

        public Guid Ticket { get; set; }

        public Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse;
    }
    /// <summary>
    /// Request kinds use long as the underlying type so the explicit values can span the full
    /// 64-bit range, negatives included. Because every value is written out, reordering or
    /// inserting members leaves the others unchanged. C# accepts two members with the same value,
    /// and such members would then be indistinguishable, so a new member needs a value not already
    /// used in this enum.
    /// </summary>
    public enum DispatchLayerRequest : long
    {
        /// <summary>
        /// Batch service requests begin here; the member name gives service and operation joined by
        /// an underscore, and a second underscore in some names marks a variant of the same
        /// operation.
        /// </summary>
        IDispatchLayerBatchService_AddDocumentRequest = 1226401468005741659,
        IDispatchLayerBatchService_AddPageRequest = -2667931664194878181,
        IDispatchLayerBatchService_CopyDocumentRequest = 2907455258614495608,
        IDispatchLayerBatchService_CopyDocumentWithIndexRequest = -1232033149949139420,
        IDispatchLayerBatchService_CopyPageRequest = 2373809368754197673,
        IDispatchLayerBatchService_CopyPageWithIndexRequest = 8580781246916982318,
        IDispatchLayerBatchService_MoveDocumentFileRequest = 7387095210751268649,
        IDispatchLayerBatchService_MovePageRequest = -7996368902801196821,
        IDispatchLayerBatchService_MovePagesRequest = -2579465389780049183,
        IDispatchLayerBatchService_ReorderDocumentRequest = 6811296885667894616,
        IDispatchLayerBatchService_ReorderPageRequest = -2738465332273901913,
        IDispatchLayerBatchService_RemoveBatchMetadataRequest = 7504057734567464202,
        IDispatchLayerBatchService_RemoveDocumentRequest = -2610488204249608641,
        IDispatchLayerBatchService_RemoveDocumentFileRequest = 7187506541644500548,
        IDispatchLayerBatchService_RemoveDocumentMetadataRequest = -1864796266204324939,
        IDispatchLayerBatchService_RemovePageRequest = 1067616722004313198,
        IDispatchLayerBatchService_RemoveAllPagesRequest = -4922642254553815542,
        IDispatchLayerBatchService_RemovePageFileRequest = 3491544597041703032,
        IDispatchLayerBatchService_RemovePageFileMetadataRequest = 1087541241454478402,
        IDispatchLayerBatchService_RemovePageMetadataRequest = -1377837332592546860,
        IDispatchLayerBatchService_SliceDocumentRequest = -6752042165445155465,
        IDispatchLayerBatchService_SplitDocumentRequest = 4200542449928590510,
        IDispatchLayerBatchService_UpdateBatchNameRequest = 2459786397044139550,
        IDispatchLayerBatchService_UpsertBatchMetadataRequest = -2044013611760536628,
        IDispatchLayerBatchService_UpsertDocumentMetadataRequest = 1694980912130308113,
        IDispatchLayerBatchService_UpsertPageFileMetadataRequest = -4379189463081869550,
        IDispatchLayerBatchService_UpsertPageMetadataRequest = 5869700022210558091,
        /// <summary>
        /// The _ByBatchBlob and _ByStream suffixes separate variants of one operation that differ
        /// in how their input is supplied.
        /// </summary>
        IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest = -3701516588556430876,
        IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest = 1655253655841971477,
        IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest = -6462207462505945446,
        IDispatchLayerBatchService_MigrateLocationHashRequest = -2902253761401873259,
        IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest = -165228215121908394,
        IDispatchLayerBatchService_AddPageFile_ByStreamRequest = -2783399074213133355,
        IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest = -6630811270856967043,
        IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest = 6244193680118525799,
        IDispatchLayerBatchService_UpsertAllMetadataRequest = -5796571185393862151,
        IDispatchLayerBatchService_GetBatchRequest = -6638957198523851709,
        IDispatchLayerBatchService_RemoveBatchRequest = -5489991436834338909,
        IDispatchLayerBatchService_AbortBatchRequest = 5695513061103524829,
        IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest = -3523478062047892297,
        IDispatchLayerBatchService_AddBatchBlobRequest = -980199562697386158,
        IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest = -2465384678344547601,
        IDispatchLayerBatchService_DeleteBlobsRequest = 1148707317782776186,
        IDispatchLayerBatchService_GetBatchFileRequest = 8568888530138904088,
        IDispatchLayerBatchService_GetDocumentFileRequest = -558414138651477050,
        IDispatchLayerBatchService_GetPageFileRequest = 3495028964513125795,
        IDispatchLayerBatchService_GetPageFileWithTypeRequest = -6904680647064377999,
        IDispatchLayerBatchService_GetEventsRequest = -3022678247611355715,
        /// <summary>
        /// Audit service requests.
        /// </summary>
        IDispatchLayerAuditService_EnableAuditRequest = 6707212800909950631,
        IDispatchLayerAuditService_AddAuditEntryRequest = 4867024683946250322,
        IDispatchLayerAuditService_GetAuditRequest = 7949680750812918206,
        /// <summary>
        /// Lock service requests.
        /// </summary>
        IDispatchLayerLockService_CommitBatchRequest = 4848943080626382804,
        IDispatchLayerLockService_CreateBatchRequest = -5302118417494976955,
        IDispatchLayerLockService_CreateBatchFromExistingRequest = -7829263910865027257,
        IDispatchLayerLockService_LockBatchRequest = -4508677015195099252,
        IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest = 1445668592895146250,
        IDispatchLayerLockService_ReadAuthorityPageFileByTypeRequest = 9026057601408118927,
        IDispatchLayerLockService_ReadAuthorityPageFileRequest = -3449369355465415890,
        IDispatchLayerLockService_ReadAuthorityDocumentFileRequest = 56912508487340124,
        IDispatchLayerLockService_UnlockBatchRequest = -8559864276574829507,
        IDispatchLayerLockService_ValidateLockTokenRequest = 4457957570199805109,
        IDispatchLayerLockService_ValidateBatchExistsRequest = -2399769964605319874,
        IDispatchLayerLockService_GetLockerRequest = 5888913570852204522,
        /// <summary>
        /// Container service requests.
        /// </summary>
        IDispatchLayerContainerService_PingRequest = 6585096700321192125,
        IDispatchLayerContainerService_GetBatchFileHashRequest = 958453414875740276,
        IDispatchLayerContainerService_GetBatchStreamRequest = -8666114610314752275,
        IDispatchLayerContainerService_CreateBatchFromStreamRequest = 1546127021697748205,
        IDispatchLayerContainerService_UploadBatchFromStreamRequest = -4967983813582084249,
        IDispatchLayerContainerService_UploadBatchFromBytesRequest = -7993271709880054797,
        IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest = 6013607972233526485,
        IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest = -2669547702304311184,
        IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest = -2663707645483230415,
        IDispatchLayerContainerService_GetCacheContainerLengthRequest = -7472711048087753233,
        /// <summary>
        /// Pairs with the GetAuthorityContainerLength reply class at the top of the namespace.
        /// </summary>
        IDispatchLayerContainerService_GetAuthorityContainerLengthRequest = 1545300526131454950,
        /// <summary>
        /// Pairs with the IsBatchInAuthority reply class.
        /// </summary>
        IDispatchLayerContainerService_IsBatchInAuthorityRequest = 8677407781720005770,
        /// <summary>
        /// Stream service requests; each of these has a reply class declared above.
        /// </summary>
        IDispatchLayerStreamService_CloseRemoteStreamRequest = -5145974501195013057,
        IDispatchLayerStreamService_GetRemoteStreamBytesRequest = 7765788002939360956,
        IDispatchLayerStreamService_CreateRemoteTempStreamRequest = -6543038962764401134,
        IDispatchLayerStreamService_WriteRemoteStreamRequest = -1643382551219772574,
        IDispatchLayerStreamService_GetStreamRequest = 6319456749857802266,
        /// <summary>
        /// Blob connection string service requests; each also has a reply class declared above.
        /// </summary>
        IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest = 8296039339376463692,
        IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest = -6170904941194461340,
        IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest = 8007725517297707338,
        IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest = 6912377167808580625
    }
    /// <summary>
    /// Reply kinds, also long-based with explicit values. Each reply class above takes its default
    /// Response from this enum. Values are set member by member, so a reply's value cannot be
    /// computed from its request's value; look up the member by name.
    /// </summary>
    public enum DispatchLayerResponse : long
    {
        /// <summary>
        /// Member names mirror the request names with Request replaced by Response, which is how a
        /// request kind and its reply kind are paired by name.
        /// </summary>
        IDispatchLayerBatchService_AddDocumentResponse = -996023644004263031,
        IDispatchLayerBatchService_AddPageResponse = 478405731818753177,
        IDispatchLayerBatchService_CopyDocumentResponse = 452462417483514370,
        IDispatchLayerBatchService_CopyDocumentWithIndexResponse = -1733144227928347653,
        IDispatchLayerBatchService_CopyPageResponse = 8620274798870193570,
        IDispatchLayerBatchService_CopyPageWithIndexResponse = -4268311539227470296,
        IDispatchLayerBatchService_MoveDocumentFileResponse = 2477719871643781987,
        IDispatchLayerBatchService_MovePageResponse = 4466816086151904642,
        IDispatchLayerBatchService_MovePagesResponse = 1478648226896548997,
        IDispatchLayerBatchService_ReorderDocumentResponse = 8069982420155144455,
        IDispatchLayerBatchService_ReorderPageResponse = 4006271181082651556,
        IDispatchLayerBatchService_RemoveBatchMetadataResponse = 1589181730224975112,
        IDispatchLayerBatchService_RemoveDocumentResponse = 9054325211482557383,
        IDispatchLayerBatchService_RemoveDocumentFileResponse = 847863752282362429,
        IDispatchLayerBatchService_RemoveDocumentMetadataResponse = 5915471467902386829,
        IDispatchLayerBatchService_RemovePageResponse = -6139891991036816817,
        IDispatchLayerBatchService_RemoveAllPagesResponse = 8999527571733529264,
        IDispatchLayerBatchService_RemovePageFileResponse = -1368916350664661961,
        IDispatchLayerBatchService_RemovePageFileMetadataResponse = -8991866876649295391,
        IDispatchLayerBatchService_RemovePageMetadataResponse = -5760586598794184746,
        IDispatchLayerBatchService_SliceDocumentResponse = 6192252317352877146,
        IDispatchLayerBatchService_SplitDocumentResponse = 1122188969905470609,
        IDispatchLayerBatchService_UpdateBatchNameResponse = -7479599602647339767,
        IDispatchLayerBatchService_UpsertBatchMetadataResponse = -1671441600545636838,
        IDispatchLayerBatchService_UpsertDocumentMetadataResponse = -2343050461523177090,
        IDispatchLayerBatchService_UpsertPageFileMetadataResponse = -3747700765397626380,
        IDispatchLayerBatchService_UpsertPageMetadataResponse = 3699780955615119278,
        IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse = 3792297618809692727,
        IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse = 7003152196439096078,
        IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse = -4690391838405536093,
        IDispatchLayerBatchService_MigrateLocationHashResponse = -6870159037787497974,
        IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse = -5403481397997352041,
        IDispatchLayerBatchService_AddPageFile_ByStreamResponse = 6156210053411002578,
        IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse = -2240604647516238012,
        IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse = 3746854286810764553,
        IDispatchLayerBatchService_UpsertAllMetadataResponse = 1848851900588879309,
        IDispatchLayerBatchService_GetBatchResponse = -4654298820399092635,
        IDispatchLayerBatchService_RemoveBatchResponse = -4604608796099990147,
        IDispatchLayerBatchService_AbortBatchResponse = 820991723147574511,
        IDispatchLayerBatchService_MakeStreamAvailableToBatchResponse = -5768859906019648494,
        IDispatchLayerBatchService_AddBatchBlobResponse = -3862237057723222352,
        IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse = -7046509294382050805,
        IDispatchLayerBatchService_DeleteBlobsResponse = 2637726569461946683,
        IDispatchLayerBatchService_GetBatchFileResponse = 3118891072563149764,
        IDispatchLayerBatchService_GetDocumentFileResponse = -2968025779716029801,
        IDispatchLayerBatchService_GetPageFileResponse = 2117923346648795556,
        IDispatchLayerBatchService_GetPageFileWithTypeResponse = -160257799147116490,
        IDispatchLayerBatchService_GetEventsResponse = -6306235829819874255,
        IDispatchLayerAuditService_EnableAuditResponse = 7414884740454192781,
        IDispatchLayerAuditService_AddAuditEntryResponse = -7907113598747960490,
        IDispatchLayerAuditService_GetAuditResponse = 26921701918715413,
        IDispatchLayerLockService_CommitBatchResponse = 1789753394218564932,
        IDispatchLayerLockService_CreateBatchResponse = 3777902071777177708,
        IDispatchLayerLockService_CreateBatchFromExistingResponse = 1624033111994478413,
        IDispatchLayerLockService_LockBatchResponse = -6004635027842057120,
        IDispatchLayerLockService_ReadAuthorityBatchProjectionResponse = -1232218153658975238,
        IDispatchLayerLockService_ReadAuthorityPageFileByTypeResponse = -6664710259388609168,
        IDispatchLayerLockService_ReadAuthorityPageFileResponse = 2707519532296283002,
        IDispatchLayerLockService_ReadAuthorityDocumentFileResponse = -327874040214870608,
        IDispatchLayerLockService_UnlockBatchResponse = -7522032297349405507,
        IDispatchLayerLockService_ValidateLockTokenResponse = 1829052289386047340,
        IDispatchLayerLockService_ValidateBatchExistsResponse = -134942400121234149,
        IDispatchLayerLockService_GetLockerResponse = 8237182776283928077,
        IDispatchLayerContainerService_PingResponse = -1625687635893182280,
        IDispatchLayerContainerService_GetBatchFileHashResponse = -7475922400488400887,
        IDispatchLayerContainerService_GetBatchStreamResponse = -2022761395146419052,
        IDispatchLayerContainerService_CreateBatchFromStreamResponse = -2457826284335939337,
        IDispatchLayerContainerService_UploadBatchFromStreamResponse = 3877988744277622981,
        IDispatchLayerContainerService_UploadBatchFromBytesResponse = 1724175469413462374,
        IDispatchLayerContainerService_RemoveBatchFromAuthorityResponse = 3704766228190769897,
        IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeResponse = -4795854395827299544,
        IDispatchLayerContainerService_GetAllAuthorityContainerIdsResponse = -8501440250193613108,
        IDispatchLayerContainerService_GetCacheContainerLengthResponse = 5643349501638961848,
        /// <summary>
        /// From here down are the members used as Response defaults by the reply classes in this
        /// namespace; renaming one breaks the matching initializer at compile time, while changing
        /// its number alters the value those replies carry.
        /// </summary>
        IDispatchLayerContainerService_GetAuthorityContainerLengthResponse = 2878588566632497777,
        IDispatchLayerContainerService_IsBatchInAuthorityResponse = -8914986796977431170,
        /// <summary>
        /// Defaults for the stream reply classes.
        /// </summary>
        IDispatchLayerStreamService_CloseRemoteStreamResponse = -7107277502214342298,
        IDispatchLayerStreamService_GetRemoteStreamBytesResponse = 8969917913791982374,
        IDispatchLayerStreamService_CreateRemoteTempStreamResponse = 6962059899928812216,
        IDispatchLayerStreamService_WriteRemoteStreamResponse = 8052728545677708740,
        IDispatchLayerStreamService_GetStreamResponse = 8474642180717705320,
        /// <summary>
        /// Defaults for the blob connection string reply classes.
        /// </summary>
        IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse = -1625344959711815783,
        IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse = 8843240972946778445,
        IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse = 3358026376546776159,
        IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse = 7691276949538109895
    }
    /// <summary>
    /// The constraint limits TRequest to IDispatchLayerRequest types. Because the interface extends
    /// IRequestHandler&lt;DispatchLayerRequest&gt;, an implementer also takes on whatever that base
    /// interface requires, keyed by the request enum.
    /// </summary>
    public interface ITypedRequestHandler<TRequest> : IRequestHandler<DispatchLayerRequest> where TRequest : IDispatchLayerRequest
    {
        /// <summary>
        /// The reply is not returned; the handler builds an IResponse and passes it to
        /// sendResponse, awaiting the Task it gives back. The Task from this method completes when
        /// the handler finishes. The interface does not limit how many times sendResponse is
        /// called, so that count is left to implementers and their callers.
        /// </summary>
        Task HandleRequestAsync(TRequest command, Func<IResponse, Task> sendResponse);
    }
}
