/*
 * Receives batch uploads over a WCF service in chunks. Each chunk's bytes are appended to a file
 * in a configured upload folder, and when a chunk marks the upload complete, the whole file's MD5
 * is checked against the caller's value. On a match, uploadBatch passes the file to
 * ConvertToBatch, which reads it as a portable batch and rebuilds its metadata, documents,
 * document files, pages and page files through the dispatch-layer batch service. The batch is then
 * committed, unlocked and given an initial work item, and the file is deleted. One instance serves
 * all calls, sharing a lazily built, expiring Cluster and a cached machine name.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using ApiGenerator.Contracts.Objects;

using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;

using CoreService.Dispatch;
using CoreService.Extensions;

using Capture.Core.Data.Configuration;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;

using EVVIVO.Events.Contracts;

using EVVIVO.Portability.Contracts;
using EVVIVO.Portability.Batch;

using EVVIVO.Logging.Contracts;

using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;

using DRAROLIO.Communication.Contracts.Exchange;

using Capture.Core.Utility;
using Capture.Core.Data.Api.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace CoreService
{
    /// <summary>
    /// Single instance with Multiple concurrency means one object handles all calls at the same
    /// time, so instance fields are shared by concurrent uploads; here they are only set in
    /// initializers and the constructor. AddressFilterMode.Any accepts messages whatever their To
    /// address.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class CoreServiceMTOM : ICoreServiceMTOM
    {
        /// <summary>
        /// Added to generated upload file names, and to the name passed to CheckFileHash, so
        /// callers of CheckFileHash supply the name without it.
        /// </summary>
        private const string UploadExtension = ".klup";
		/// <summary>
		/// Metadata bucket in which ConvertToBatch looks for a BatchSourceName entry when the
		/// caller gave no source name.
		/// </summary>
		private const string GeneralKey = "General";
		private const string SystemKey = "System";

		//We do not want to change the name of the source for legacy systems, so this value is static.
		private const string ObsoleteSourceIdentifier = "Legacy";

        /// <summary>
        /// Shared by every call through the Cluster property and replaced whenever it is null or
        /// reports IsExpired.
        /// </summary>
        private static Cluster _cluster;
        private static object _clusterLock = new object();

        private static object _machineNameLock = new object();
        /// <summary>
        /// Volatile so a value written inside the lock is seen by threads that read it without
        /// taking the lock.
        /// </summary>
        private static volatile string _machineName = null;
        /// <summary>
        /// Callers that see null each take the lock in turn and call Machine.GetFQMachine; the
        /// result prefixes generated upload file names so files from different machines sharing one
        /// folder do not collide.
        /// </summary>
        internal string _MachineName
        {
            get
            {
                if (_machineName == null)
                {
                    lock (_machineNameLock)
                    {
                        _machineName = Machine.GetFQMachine();
                    }
                }
                return _machineName;
            }
        }

        /// <summary>
        /// Read when the instance is built; int.Parse on the following settings throws if a key is
        /// missing or not a number, so construction fails rather than an upload.
        /// </summary>
        private string _uploadPath =
            ConfigurationManager.AppSettings["UploadPath"];
        private int _bufferSize =
            int.Parse(ConfigurationManager.AppSettings["MTOMBuffer"]);
        /// <summary>
        /// Number of extra open attempts after the first failure, each preceded by a sleep of
        /// _retrySleep milliseconds; for example 3 and 500 allow four attempts spread over about
        /// 1.5 seconds.
        /// </summary>
        private int _retryCount =
            int.Parse(ConfigurationManager.AppSettings["FileHandleRetryCount"]);
        private int _retrySleep =
            int.Parse(ConfigurationManager.AppSettings["FileHandleRetrySleepMilliseconds"]);
        private string _batchServiceLocalCache =
            ConfigurationManager.AppSettings["BatchServiceLocalCache"];

        private IEventRouter _eventRouter;
        private ILogger _logger;
        private BatchServiceFactory _batchServiceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreServiceMTOM"/> class.
        /// </summary>
        /// <param name="batchServiceFactory">The batch service factory.</param>
        /// <param name="eventRouter">The event router.</param>
        /// <param name="logger">The logger.</param>
        public CoreServiceMTOM(BatchServiceFactory batchServiceFactory,
            IEventRouter eventRouter, ILogger logger)
        {
            _batchServiceFactory = batchServiceFactory;

            _eventRouter = eventRouter;
            _logger = logger;
        }

        /// <summary>
        /// Each read may rebuild the Cluster with a fresh CoreDB connection and logs the refresh,
        /// so uploadBatch, which reads it several times, can get different instances if expiry
        /// falls between reads.
        /// </summary>
        private Cluster Cluster
        {
            get
            {
                if (_cluster == null || _cluster.IsExpired)
                {
                    lock (_clusterLock)
                    {
                        _logger.WriteClusterCacheRefreshLog("MTOM Service Cluster Set");

                        _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()), _eventRouter, _logger, false);
                    }
                }
                return _cluster;
            }
        }

        /// <inheritdoc />
        /// <exception cref="DispatchLayerException"/>
        public void Ping() { }

        /// <inheritdoc />
        /// <exception cref="DispatchLayerException"/>
        [Obsolete("The BatchUploadRequest version of this method is obsolete; please use IdentifiableBatchUploadRequest and provide a batch source name and user identifier.")]
        public async Task<BatchUploadResponse> UploadBatch(BatchUploadRequest uploadRequest)
        {
            // Legacy requests carry no user token or source name, so an empty token and the fixed
            // legacy source are passed.
            return await this.uploadBatch(uploadRequest.UploadBytes,
											  uploadRequest.MD5, 
											  uploadRequest.CompletesUpload,
											  uploadRequest.AppendName,
											  string.Empty,
											  ObsoleteSourceIdentifier
											  );
        }

		/// <inheritdoc />
		/// <exception cref="DispatchLayerException"/>
		public async Task<BatchUploadResponse> UploadIdentifiableBatch(IdentifiableBatchUploadRequest uploadRequest)
		{
			// The request's own user token and source name go to the events and, when the source
			// name is blank, are filled in from the batch's metadata.
			return await this.uploadBatch(uploadRequest.UploadBytes,
											 uploadRequest.MD5,
											 uploadRequest.CompletesUpload,
											 uploadRequest.AppendName,
											 uploadRequest.UserToken,
											 uploadRequest.SourceName
											 );
		}

        /// <summary>
        /// Handles one chunk. The first chunk has no appendName and gets a new file name, which is
        /// returned in response.AppendName so the caller can send it back with later chunks.
        /// Success is set only on failure paths; otherwise it keeps BatchUploadResponse's default.
        /// </summary>
        private async Task<BatchUploadResponse> uploadBatch(byte[] uploadBytes, string md5, bool completesUpload, string appendName, string userToken, string sourceName)
        {
            BatchUploadResponse response = new BatchUploadResponse();

            IDispatchLayerBatchService batchService = await _batchServiceFactory.GetBatchService();
            IDispatchLayerLockService lockService = await _batchServiceFactory.GetBatchLockService();

            // A new GUID is made on every call, including later chunks. The id given to the batch
            // is therefore the GUID of the completing call, not of the first chunk.
            Guid newBatchGuid = System.Guid.NewGuid();
            System.IO.FileStream stream = null;

            string path = string.Empty;
            bool success = false;
            string context = "UploadBatch";

            // Shared by the success event and the exception event; numDocuments or exception is
            // added later depending on the outcome.
            IDictionary<string, string> eventData = new Dictionary<string, string>()
            {
                { "userToken", userToken }
            ,
                { "sourceName", sourceName }
            };

            try
            {
                // For example, with machine name node1, the first chunk writes to
                // node1_{guid}.klup under _uploadPath.
                if (string.IsNullOrEmpty(appendName))
                {
                    path = System.IO.Path.Combine(_uploadPath,
                        string.Format("{0}_{1}{2}", _MachineName, newBatchGuid, UploadExtension));
                }
                else
                {
                    // GetFileName keeps only the last segment of the returned name, so later
                    // chunks reopen a file directly inside _uploadPath.
                    path = System.IO.Path.Combine(_uploadPath,
                        string.Format("{0}", System.IO.Path.GetFileName(appendName)));
                }

                FileInfo fileInfo = new FileInfo(path);
                response.AppendName = fileInfo.Name;
                int retryCount = _retryCount;
                // The bare catch treats any open failure as retryable. With _retryCount 0 there is
                // exactly one attempt, after which stream stays null and the exception below is
                // thrown.
                while (stream == null)
                {
                    try
                    {
                        // OpenOrCreate lets the first chunk create the file and later chunks
                        // reopen the same one.
                        stream = fileInfo.Open(System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    }
                    catch
                    {
                        if (retryCount == 0)
                            break;
                        retryCount--;
                        Thread.Sleep(_retrySleep);
                    }
                }

                if (stream == null)
                {
                    throw new Exception("Could not create output stream");
                }
                else
                {
                    // Appends after all earlier chunks. Sending the same chunk twice stores its
                    // bytes twice, and the final hash then fails.
                    stream.Position = stream.Length; //append
                    stream.Write(uploadBytes, 0, uploadBytes.Length);

                    if (completesUpload)
                    {
                        // Rewound so the hash covers the whole file, not just this chunk.
                        stream.Position = 0;

                        using (var md = System.Security.Cryptography.MD5.Create("MD5"))
                        {
                            // The caller's md5 must be the Base64 of the raw hash, the same form
                            // CheckFileHash returns, and is compared case-sensitively. On a
                            // mismatch the file is left on disk and no exception is raised.
                            if (Convert.ToBase64String(md.ComputeHash(stream)) != md5)
                            {
                                response.Success = false;
                                response.Exception = "MD5 hash match failed.";
                            }
                            else
                            {
                                success = true;
                            }
                        }

                        if (success)
                        {
                            ConfirmClusterConfiguration();

                            // Closed before ConvertToBatch so PortableBatch can open the same file
                            // by path.
                            stream.Close();
                            stream.Dispose();

                            BatchToken batchToken = await ConvertToBatch(fileInfo, newBatchGuid, sourceName);

                            if (batchToken != null)
                            {
                                global::Batch.CYRIRIO.Domain.Projections.BatchProjection batch = await batchService.GetBatch(batchToken);
                                Capture.Core.Data.Configuration.ActivityProcess entryProcess = null;
                                // Looked up by name. SingleOrDefault throws if more than one entry
                                // matches, and the exception is reported through the catch below.
                                var getEntryActivityProcesses = ActivityProcessLogic.Get(Cluster, name: "Entry Process");
                                if (getEntryActivityProcesses != null && getEntryActivityProcesses.Payload.Count() > 0)
                                {
                                    entryProcess = new Capture.Core.Data.Configuration.ActivityProcess(Cluster, getEntryActivityProcesses.Payload.SingleOrDefault());
                                }
                                Capture.Core.Data.Api.Configuration.Role activityProcessingRole = null;
                                var getActivityRoles = RoleLogic.Get(Cluster, name: "Activity Processing");
                                if (getActivityRoles != null && getActivityRoles.Payload.Count() > 0)
                                {
                                    activityProcessingRole = getActivityRoles.Payload.SingleOrDefault();
                                }

                                // Commit comes before unlock, and both come before the work item
                                // is created, so the work item refers to a committed batch.
                                batchToken = await lockService.CommitBatch(batchToken);
                                batchToken = await lockService.UnlockBatch(batchToken);

                                //Sledgehammer:  We need to create the initial work item.  This is a partial duplication of code from core service.

                                Cluster.CoreDB.CreateWorkItem(batchToken.BatchId,
                                    activityProcessingRole.Id,
                                    entryProcess.FirstActivityID.Value,
                                    batch.Name
                                );

                                // Deleted only after the batch and work item exist. Any earlier
                                // failure leaves the file in the upload folder.
                                FileSystem.DeleteFileRetry(path);

                                // Recorded only on success; the count comes from the projection
                                // fetched before commit.
                                eventData.Add("numDocuments", batch.Documents.Count().ToString());

                                this._eventRouter.WriteCoreMTOMEvent(newBatchGuid.ToString(), eventData, new string[] { "add", context });

                                batch = null;
                                entryProcess = null;
                                activityProcessingRole = null;
                            }
                            else
                            {
                                throw new Exception("Could not create batch in batch service.");
                            }

                            batchToken = null;
                        }
                        else
                        {
                            stream.Close();
                            stream.Dispose();
                        }
                    }
                    else
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from opening, hashing, conversion, commit or work-item creation
                // lands here and becomes a failed response carrying the full exception text
                // instead of a fault.
                response.Success = false;
                response.Exception = ex.ToString();

                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }

                eventData.Add("exception", ex.ToString());
                // Uses an empty GUID rather than the batch id, so exception events cannot be tied
                // to a batch by that identifier.
                this._eventRouter.WriteCoreMTOMEvent(Guid.Empty.ToString(), eventData, new string[] { "add", "exception", context });
            }

            return response;
        }

        private void ConfirmClusterConfiguration()
        {
        }

        /// <inheritdoc />
        public string CheckFileHash(string FileName)
        {
            // FileName gets the upload extension but is not joined to _uploadPath, so a relative
            // name resolves against the process's current directory.
            using (MD5 cryptoProvider = MD5.Create())
            {
                using (FileStream stream = FileSystem.OpenFileStreamRetry(FileName + UploadExtension,
                    FileMode.Open,
                    FileAccess.Read))
                {
                    // Returns Base64 of the hash, the same form uploadBatch compares against the
                    // caller's md5.
                    return Convert.ToBase64String(cryptoProvider.ComputeHash(stream));
                }
            }
        }

        private string GenerateBatchName()
        {
            PreciseDateTime pdt = PreciseDateTime.GetInstance();
            // Produces eight date digits, a dash, then hours, minutes, seconds and three
            // millisecond digits, used only when the portable batch carries no name.
            return pdt.Now.ToString("yyyyMMdd-HHmmssfff");
        }

        /// <summary>
        /// Creates the batch with the caller's id, writes batch metadata, then for each document
        /// adds the document, its metadata, its files and its pages with their metadata and files.
        /// It raises one event per document. Any service failure propagates to uploadBatch's catch.
        /// </summary>
        private async Task<BatchToken> ConvertToBatch(System.IO.FileInfo fileInfo, Guid batchId, string sourceName)
        {
            IDispatchLayerBatchService batchService = await _batchServiceFactory.GetBatchService();
            IDispatchLayerLockService lockService = await _batchServiceFactory.GetBatchLockService();

            BatchToken batchToken = null;

            using (PortableBatch klpb = new PortableBatch(fileInfo.FullName))
            {
                var name = GenerateBatchName();
                // A name stored in the portable batch takes precedence over the generated
                // timestamp name.
                if (!String.IsNullOrEmpty(klpb.Name))
                    name = klpb.Name;

                batchToken = await lockService.CreateBatch(batchId, name, true);

                //Add batch metadata
                List<BatchMetadataParameterValue> metadata = new List<BatchMetadataParameterValue>();

                global::Batch.CYRIRIO.Domain.Projections.BatchProjection batchProjection;

                // Flattens nested buckets into Bucket/Key/Value entries; a bucket General holding
                // two keys yields two entries.
                foreach (KeyValuePair<string, IDictionary<string, string>> bucket in klpb.Metadata)
                {
                    foreach (KeyValuePair<string, string> kvp in bucket.Value)
                    {
                        BatchMetadataParameterValue t = new BatchMetadataParameterValue
                        {
                            Bucket = bucket.Key,
                            Key = kvp.Key,
                            Value = kvp.Value
                        };
                        metadata.Add(t);
                    }
                }

                batchProjection = await batchService.UpsertBatchMetadata(batchToken, metadata);

                // Only use source metadata if not provided via call to UploadIdentifiableBatch (KLUFP-56)
				if (string.IsNullOrWhiteSpace(sourceName) && batchProjection.Metadata != null &&
                    batchProjection.Metadata.ContainsKey(GeneralKey) && batchProjection.Metadata[GeneralKey].ContainsKey("BatchSourceName"))
                {
					// Read from the projection returned after the upsert, so it reflects the
					// metadata just written. Only this method's per-document events see the
					// change; uploadBatch's eventData keeps the caller's value.
					sourceName = batchProjection.Metadata[GeneralKey]["BatchSourceName"];
				}

                //Convert and add documents
                foreach (IDocument doc in klpb.Documents)
                {
                    // Document ids are freshly generated here rather than taken from the portable
                    // batch.
                    Guid docId = Guid.NewGuid();
                    List<BatchMetadataParameterValue> documentMetadata = new List<BatchMetadataParameterValue>();

                    // The document must exist before its metadata, files and pages are attached to
                    // docId.
                    batchProjection = await batchService.AddDocument(batchToken, docId);

                    foreach (KeyValuePair<string, IDictionary<string, string>> bucket in doc.Metadata)
                    {
                        foreach (KeyValuePair<string, string> kvp in bucket.Value)
                        {
                            BatchMetadataParameterValue t = new BatchMetadataParameterValue
                            {
                                Bucket = bucket.Key,
                                Key = kvp.Key,
                                Value = kvp.Value
                            };
                            documentMetadata.Add(t);
                        }
                    }
                    batchProjection = await batchService.UpsertDocumentMetadata(batchToken, docId, documentMetadata);

                    //Add document files
                    foreach (IDocumentFile docFile in doc.Files)
                    {
                        Guid docFileId = Guid.NewGuid();

                        using (var docFileStream = docFile.GetFileStream())
                        {
                            // Each stream is first registered with the batch and then attached by
                            // its StreamId; the using block disposes it only after the attach call
                            // returns.
                            var streamToken = await batchService.MakeStreamAvailableToBatch(batchToken, docFileStream, true);
                            batchProjection = await batchService.AddDocumentFile_ByStream(batchToken, streamToken.StreamId, docId, docFileId,
                                                                                EnumerationDiplomacy(docFile.Type), docFile.Name);
                        }
                    }

                    //Add pages
                    foreach (IPage page in doc.Pages)
                    {
                        Guid pageFileId = Guid.NewGuid();
                        List<BatchMetadataParameterValue> pageMetadata = new List<BatchMetadataParameterValue>();

                        // The page must be added under docId before its metadata and files can
                        // reference pageFileId.
                        batchProjection = await batchService.AddPage(batchToken, docId, pageFileId);

                        foreach (KeyValuePair<string, IDictionary<string, string>> bucket in page.Metadata)
                        {
                            foreach (KeyValuePair<string, string> kvp in bucket.Value)
                            {
                                BatchMetadataParameterValue t = new BatchMetadataParameterValue
                                {
                                    Bucket = bucket.Key,
                                    Key = kvp.Key,
                                    Value = kvp.Value
                                };
                                pageMetadata.Add(t);
                            }
                        }

                        batchProjection = await batchService.UpsertPageMetadata(batchToken, docId, pageFileId, pageMetadata);

                        //Add page files
                        foreach (IPageFile pageFile in page.Files)
                        {
                            using (var docFileStream = pageFile.GetFileStream())
                            {
                                var streamToken = await batchService.MakeStreamAvailableToBatch(batchToken, docFileStream, true);
                                // Each page file gets a new GUID, and its type is mapped through
                                // ConvertPageFileType, which throws for unmapped values.
                                batchProjection = await batchService.AddPageFile_ByStream(batchToken, docId, pageFileId, streamToken.StreamId,
                                    Guid.NewGuid(), 0, ConvertPageFileType(pageFile.Type));
                            }
                        }
                    }

                    // Records the document id, page count and resolved source name for each
                    // document; events are tagged update so they differ from the final add event
                    // in uploadBatch.
                    IDictionary<string, string> eventData = new Dictionary<string, string>()
                    {
                        { "documentId", docId.ToString() },
                        { "numPages", doc.Pages.Count().ToString()},
                        { "sourceName", sourceName}
                    };
                    this._eventRouter.WriteCoreMTOMEvent(batchId.ToString(), eventData, new string[] { "update", "UploadBatch" });
                }
            }

            return batchToken;
        }

        /// <summary>
        /// Maps only Generic and PDF; any other value throws, which aborts ConvertToBatch and is
        /// reported by uploadBatch's catch.
        /// </summary>
        private static global::Batch.CYRIRIO.Domain.Projections.DocumentFileType EnumerationDiplomacy(EVVIVO.Portability.Contracts.DocumentFileType x)
        {
            switch (x)
            {
                case EVVIVO.Portability.Contracts.DocumentFileType.Generic:
                    return global::Batch.CYRIRIO.Domain.Projections.DocumentFileType.Generic;
                case EVVIVO.Portability.Contracts.DocumentFileType.PDF:
                    return global::Batch.CYRIRIO.Domain.Projections.DocumentFileType.PDF;
            }
            throw new Exception(string.Format("Document File Type not supported: {0}", x));
        }

        /// <summary>
        /// Maps the four listed page file types one to one; any other value throws with the
        /// unsupported type in the message.
        /// </summary>
        private static global::Batch.CYRIRIO.Domain.Projections.PageFileType ConvertPageFileType(EVVIVO.Portability.Contracts.PageFileType x)
        {
            switch (x)
            {
                case EVVIVO.Portability.Contracts.PageFileType.DocumentSpecific:
                    return global::Batch.CYRIRIO.Domain.Projections.PageFileType.DocumentSpecific;
                case EVVIVO.Portability.Contracts.PageFileType.Image_JPEG:
                    return global::Batch.CYRIRIO.Domain.Projections.PageFileType.Image_JPEG;
                case EVVIVO.Portability.Contracts.PageFileType.Image_TIFF:
                    return global::Batch.CYRIRIO.Domain.Projections.PageFileType.Image_TIFF;
                case EVVIVO.Portability.Contracts.PageFileType.XML_GenericText:
                    return global::Batch.CYRIRIO.Domain.Projections.PageFileType.XML_GenericText;
            }
            throw new Exception(string.Format("Page File Type not supported: {0}", x));
        }
    }
}
