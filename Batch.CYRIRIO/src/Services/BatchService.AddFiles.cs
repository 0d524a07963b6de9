/*
 * Stores incoming binaries (page files, document files and external page files) for a batch, then
 * records each addition as domain events in the batch's node system. Each public method resolves a
 * container with _getContainer(locationId, batchId, true), reads the current node state, calls
 * ensureBatchFilesNode, stores each binary through one of the _storeBinary_* helpers, and queues
 * commands on the builder passed to CommitChangesAsync. Commands target either the Batch aggregate
 * (node = batchId) or the Document aggregate (node = documentId), take their Area from
 * _locationIdToRegionMap[locationId], and carry Version 0. A false result from CommitChangesAsync
 * becomes a thrown Exception. Most methods then reload state and return a fresh BatchProjection,
 * so the caller sees the events just committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain;
using Batch.CYRIRIO.Domain.Projections;
using static Batch.CYRIRIO.Domain.Services.IBatchService;
using Batch.CYRIRIO.Utilities;
using Batch.CYRIRIO.Utilities.Projections;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Common;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Domain.Events;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Commands;
using CYRIRIO.SystemsLayer.Domain;
using Newtonsoft.Json;

namespace Batch.CYRIRIO.Services
{
  public partial class BatchService : IBatchService
  {
    /// <summary>
    /// Adds page files that already sit in blob storage, reached through each input's connection
    /// string name, to one document. Each file is stored inside the commit callback, so all
    /// binaries are written before the commit reports success or failure. Each file gets a
    /// PageFileAdded on the batch aggregate, and OCR files also get a PageOcrTextChanged. Every
    /// command in the call shares opId. The method returns the projection reloaded after the
    /// commit.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddPageFiles_ByBatchBlobAsync(Guid locationId, Guid batchId,
                                                                                                Guid documentId, IEnumerable<PageFileInput> files)
    {
      var opName = _getOperationName("AddPageFiles_ByBatchBlobAsync");
      var system = _getContainer(locationId, batchId, true);

      var state = await system.NodeSystem.GetCurrentStateAsync();
      // The projection is taken once, before the commit. Index calculations below therefore see
      // only pages that existed at this point, not pages queued earlier in this same call.
      var batchProj = state.ToBatchProjection(batchId);

      Guid opId = Guid.NewGuid();

      // The files node is ensured before any binary is stored. The reassigned state is not read
      // again until the reload after the commit.
      state = await ensureBatchFilesNode(system, state);
      var saved = await system.NodeSystem.CommitChangesAsync
      (
        async builder =>
        {
          foreach (var fileAdded in files)
          {
            System.Diagnostics.Debug.WriteLine("fileAdded");

            // A null stream with shouldClose false is passed, and PageFileId serves as the
            // binary's id. That is why the event below sets BinaryIdentifier and Id to the same
            // PageFileId.
            await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, fileAdded.ConnectionStringName,
                                          batchId, fileAdded.PageFileId, null, _binaryStrategy, false, fileAdded.FileNameHint, fileAdded.MimeTypeHint,
                                          opId, "AddPageFiles_ByBatchBlobAsync");
            // The index is one past the highest first-arrangement index among the document's
            // pages, or 1 when no page has an arrangement. Example: first arrangement indexes 2, 3
            // and 7 give 8. Because batchProj is never refreshed, every file in one call gets the
            // same value. First(...) throws InvalidOperationException if documentId is not in the
            // projection.
            var fileMaxIndex = batchProj.Documents.First(x => x.Id == documentId).Pages.Any(p => p.Arrangement.Any()) ?
                              batchProj.Documents.First(x => x.Id == documentId).Pages.Max(x => x.Arrangement.First().Index) + 1
                              : 1;
            // PageFileAdded is routed to the batch node (SourceNodeId and NodeId = batchId), not
            // to the document node as in the stream-based page methods further down.
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                Event = new PageFileAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  BinaryIdentifier = fileAdded.PageFileId,
                  Extension = Path.GetExtension(fileAdded.FileNameHint),
                  Id = fileAdded.PageFileId,
                  PageId = fileAdded.PageId,
                  Index = fileMaxIndex,
                  Type = fileAdded.PageFileType,
                  Version = fileAdded.Version,
                  ExternalFile = fileAdded.External
                },
                SourceNodeId = batchId,
                Version = 0,
                OperationId = opId,
                NodeId = batchId
              }
            );
            // OCR page files get a second event. That event has its own new OperationId, while the
            // enclosing Command keeps the shared opId.
            if (fileAdded.PageFileType == PageFileType.OCR)
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                  Event = new PageOcrTextChanged()
                  {
                    OperationId = Guid.NewGuid(),
                    PageFileId = fileAdded.PageFileId,
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    PageId = fileAdded.PageId
                  },
                  SourceNodeId = batchId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = batchId
                }
              );
            }
          }
        }
      );

      // By this point every binary in the loop has already been stored. The exception only reports
      // that the events were not committed.
      if (!saved) throw new Exception("Binaries not added to batch, pages not updated");

      // State is reloaded so the returned projection reflects the committed PageFileAdded events
      // rather than the pre-commit batchProj.
      state = await system.NodeSystem.GetCurrentStateAsync();
      return state.ToBatchProjection(batchId);
    }

    /// <summary>
    /// Blob variant whose inputs carry ProxyFunction and ClusterFolder. These are passed to storage
    /// and copied onto PageFileAdded. The page each file lands on comes from
    /// AddMissingPagesAndArrangement, which may queue its own commands on the same builder. OCR
    /// files also get a document-level DocumentPageOcrAdded. It returns the resolved page ids
    /// instead of a reloaded projection.
    /// </summary>
    public async System.Threading.Tasks.Task<List<Guid>> AddPageFiles_ByBatchAzureBlobAsync(Guid locationId, Guid batchId,
                                                                                                    Guid documentId, IEnumerable<BlobPageFileInput> files)
    {
      var opName = _getOperationName("AddPageFiles_ByBatchAzureBlobAsync");
      var system = _getContainer(locationId, batchId, true);

      var state = await system.NodeSystem.GetCurrentStateAsync();
      var batchProj = state.ToBatchProjection(batchId);

      Guid opId = Guid.NewGuid();

      state = await ensureBatchFilesNode(system, state);

      // Filled from inside the commit callback with one entry per input file, in input order. The
      // same page id can appear more than once when several files resolve to one page.
      var pageIds = new List<Guid>();
      var saved = await system.NodeSystem.CommitChangesAsync
      (
        async builder =>
        {
          foreach (var fileAdded in files)
          {
            System.Diagnostics.Debug.WriteLine("fileAdded");

            await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, fileAdded.ProxyFunction, fileAdded.ClusterFolder,
                                          batchId, fileAdded.PageFileId, null, _binaryStrategy, false, fileAdded.FileNameHint, fileAdded.MimeTypeHint,
                                          opId, "AddPageFiles_ByBatchAzureBlobAsync");


            // Every input that shares this file's DocumentFileId gets the smallest Index in that
            // group. Example: three inputs for one document file with indexes 4, 2 and 3 each get
            // 2. The full files sequence is re-enumerated for every file in the loop.
            var pageIndex = files
              .Where(f => f.DocumentFileId == fileAdded.DocumentFileId)
              .Select(f => f.Index)
              .Min();

            // This call receives the pre-commit projection, the builder, the region, a fresh Guid,
            // the requested page and page-file ids, the group's pageIndex, the file type and
            // version, _combining and opId. The page id it returns, not fileAdded.PageId, is used
            // for every event below and for the returned list.
            var finalPageId = this.AddMissingPagesAndArrangement(batchProj, documentId, fileAdded.DocumentFileId, _locationIdToRegionMap[locationId], Guid.NewGuid(), builder, fileAdded.PageId, fileAdded.PageFileId, pageIndex, fileAdded.Type, fileAdded.Version, this._combining, opId);

            // Same rule as the other blob method: one past the highest first-arrangement index, or
            // 1 when none exists. It is read from the unrefreshed batchProj.
            var fileMaxIndex = batchProj.Documents.First(x => x.Id == documentId).Pages.Any(p => p.Arrangement.Any()) ?
                               batchProj.Documents.First(x => x.Id == documentId).Pages.Max(x => x.Arrangement.First().Index) + 1
                               : 1;
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                Event = new PageFileAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  BinaryIdentifier = fileAdded.PageFileId,
                  Extension = Path.GetExtension(fileAdded.FileNameHint),
                  Id = fileAdded.PageFileId,
                  PageId = finalPageId,
                  Index = fileMaxIndex,
                  Type = fileAdded.Type,
                  Version = fileAdded.Version,
                  ExternalFile = fileAdded.External,
                  ProxyFunction = fileAdded.ProxyFunction,
                  ClusterFolder = fileAdded.ClusterFolder
                },
                SourceNodeId = batchId,
                Version = 0,
                OperationId = opId,
                NodeId = batchId
              }
            );
            // OCR files are recorded twice. PageOcrTextChanged goes to the batch aggregate, and
            // DocumentPageOcrAdded goes to the document aggregate (node = documentId). Both use
            // finalPageId.
            if (fileAdded.Type == PageFileType.OCR)
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                  Event = new PageOcrTextChanged()
                  {
                    OperationId = Guid.NewGuid(),
                    PageFileId = fileAdded.PageFileId,
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    PageId = finalPageId
                  },
                  SourceNodeId = batchId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = batchId
                }
              );
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                  Event = new DocumentPageOcrAdded()
                  {
                    OperationId = Guid.NewGuid(),
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    PageId = finalPageId,
                    PageFileId = fileAdded.PageFileId
                  },
                  SourceNodeId = documentId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = documentId
                }
              );
            }

            // Add PageId to the list to be returned
            pageIds.Add(finalPageId);
          }
        }
      );

      // No state reload happens here. The caller receives only the page ids collected during the
      // commit callback.
      if (!saved) throw new Exception("Binaries not added to batch, pages not updated");

      return pageIds;
    }

    /// <summary>
    /// Registers document files from blob storage. Each file is stored under its DocumentFileId and
    /// gets a DocumentFileAdded on the batch. Then either the existing document's original file is
    /// set, or a new document is added at the next free document index. The method returns the
    /// reloaded projection.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddDocumentFiles_ByBatchBlob_Async(Guid locationId, Guid batchId, IEnumerable<DocFileInput> files)
    {
      var opName = _getOperationName("AddDocumentFiles_ByBatchBlob_Async");
      var system = _getContainer(locationId, batchId, true);
      var state = await system.NodeSystem.GetCurrentStateAsync();
      var batchProj = state.ToBatchProjection(batchId);

      Guid opId = Guid.NewGuid();

      state = await ensureBatchFilesNode(system, state);

      // Starts one past the highest document Index in the batch, or at 1 for an empty batch.
      // Example: documents at 1, 2 and 5 give 6. Two new documents in this call then take 6 and 7.
      int nextIdx = batchProj.Documents.Any()
                    ? batchProj.Documents.Max(doc => doc.Index) + 1
                    : 1;

      var saved = await system.NodeSystem.CommitChangesAsync
      (
        async builder =>
        {
          foreach (var fileAdded in files)
          {
            await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, fileAdded.ConnectionStringName,
                                          batchId, fileAdded.DocumentFileId, null, this._binaryStrategy, false,
                                          fileAdded.FileNameHint, fileAdded.MimeTypeHint, opId,
                                          $"AddDocumentFiles_ByBatchBlob_Async");

            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                Event = new DocumentFileAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = fileAdded.DocumentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  BinaryIdentifier = fileAdded.DocumentFileId,
                  Extension = Path.GetExtension(fileAdded.FileNameHint),
                  Id = fileAdded.DocumentFileId,
                  Type = fileAdded.Type,
                  OriginalFileName = fileAdded.FileName,
                  Version = fileAdded.Version,
                  ExternalFile = fileAdded.External
                },
                SourceNodeId = batchId,
                Version = 0,
                OperationId = opId,
                NodeId = batchId
              }
            );
            // An Original or Document file for a document already in the pre-commit projection
            // sets that document's original file. Any other file type, or a document id not yet in
            // the projection, takes the else branch. Because batchProj is not refreshed, two
            // inputs naming the same new DocumentId both take the else branch.
            if ((fileAdded.Type == DocumentFileType.Original || fileAdded.Type == DocumentFileType.Document) && batchProj.Documents.Any(d => d.Id == fileAdded.DocumentId))
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                  Event = new OriginalDocumentFileSet
                  {
                    OperationId = Guid.NewGuid(),
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = fileAdded.DocumentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    FileOriginalName = fileAdded.FileName,
                    OriginalDocumentFileId = fileAdded.DocumentFileId
                  },
                  SourceNodeId = fileAdded.DocumentId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = fileAdded.DocumentId
                }
              );
            }
            else
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                  Event = new DocumentAdded()
                  {
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = fileAdded.DocumentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    OriginalFileName = fileAdded.FileName,
                    OriginalDocumentFileId = fileAdded.DocumentFileId,
                    Index = nextIdx,
                    CreationMethod = fileAdded.CreationMethod,
                    OperationId = opId
                  },
                  SourceNodeId = batchId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = batchId
                }
              );
              // The counter advances only when a DocumentAdded is queued, so
              // OriginalDocumentFileSet cases do not use up an index.
              nextIdx++;
            }
          }
        }
      );

      if (!saved) throw new Exception("Binary not added to batch");

      state = await system.NodeSystem.GetCurrentStateAsync();
      return state.ToBatchProjection(batchId);
    }

    /// <summary>
    /// Adds one document file from a stream. The work runs in three guarded stages: validation,
    /// binary storage, and event commit. Each stage wraps any failure in an AggregateException.
    /// That wrapper holds the original exception plus a message tagged "failure 1/2/3" and a JSON
    /// dump of the data for that stage: the projection, the connection string name, or the stored
    /// BinaryInfo.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddDocumentFile_ByStreamAsync
    (
      Guid locationId,
      Guid batchId,
      Stream stream,
      Guid documentId,
      Guid documentFileId,
      DocumentFileType docFileType,
      bool shouldCloseStream = true,
      string fileNameHint = null,
      string mimeTypeHint = null,
      string connectionStringName = null
    )
    {
      // Declared outside the try so the first catch can serialize it. It is still null there if
      // ToBatchProjection throws.
      BatchProjection batchProj = null;
      var opName = _getOperationName("AddDocumentFile_ByStreamAsync");
      var system = _getContainer(locationId, batchId, true);

      var ns = await system.NodeSystem.GetCurrentStateAsync();
      ns = await ensureBatchFilesNode(system, ns);

      try
      {
        batchProj = ns.ToBatchProjection(batchId);
        // A duplicate is reported only when the document exists as a node, appears in the
        // projection, has a Files list, and that list already holds documentFileId. Otherwise the
        // file is accepted. The throw below is caught by the surrounding catch and rethrown as
        // "failure 1".
        var docExists = NodeUtilities.NodeExists(ns.Node, documentId);
        var targetDocument = batchProj.Documents
                                      .FirstOrDefault(x => x.Id == documentId);
        if (docExists && targetDocument != null && targetDocument.Files != null && targetDocument.Files.Any(f => f.DocumentFileId == documentFileId))
        {
          throw new Exception("Binary not added to batch. The document " + documentId.ToString() + " already has a document file with id " + documentFileId.ToString());
        }
      }
      catch (Exception ex)
      {
        throw new AggregateException(ex, new Exception("AddDocumentFile_ByStreamAsync failure 1 BatchProj=" + Newtonsoft.Json.JsonConvert.SerializeObject(batchProj)));
      }

      Guid opId = Guid.NewGuid();
      BinaryInfo binaryInfo = null;

      try
      {
        // A non-null connection string name sends the stream to blob storage. Otherwise the binary
        // is stored locally. In both cases the stream and shouldCloseStream are passed through
        // unchanged.
        if (connectionStringName != null)
        {
          binaryInfo = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName,
                                                      batchId, documentFileId, stream, this._binaryStrategy, shouldCloseStream, fileNameHint,
                                                      mimeTypeHint, opId, $"AddDocumentFile_ByStreamAsync");
        }
        else
        {
          binaryInfo = await _storeBinary_byLocalAsync(stream, documentFileId, shouldCloseStream, fileNameHint,
                                                       mimeTypeHint, system.BinarySystem, opId, "AddDocumentFile_ByStreamAsync");
        }
      }
      catch (Exception ex)
      {
        throw new AggregateException(ex, new Exception("AddDocumentFile_ByStreamAsync failure 2 ConnectionStringName=" + Newtonsoft.Json.JsonConvert.SerializeObject(connectionStringName)));
      }

      try
      {
        // Same next-index rule as the batch blob method: highest document Index + 1, or 1 when the
        // batch has no documents. It is computed from the projection read before storage.
        int nextIdx = batchProj.Documents.Any()
              ? batchProj.Documents.Max(doc => doc.Index) + 1
              : 1;
        // The extension comes from the stored binary's FileNameHint. OriginalFileName in the
        // events below uses the caller's fileNameHint argument, which may be null.
        var extension = Path.GetExtension(binaryInfo.FileNameHint);
        var saved = await system.NodeSystem.CommitChangesAsync
        (
          builder =>
          {
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                Event = new DocumentFileAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  BinaryIdentifier = binaryInfo.Identifier,
                  Extension = extension,
                  Id = documentFileId,
                  Type = docFileType,
                  OriginalFileName = fileNameHint,
                  Version = null,
                  ExternalFile = false
                },
                SourceNodeId = batchId,
                Version = 0,
                OperationId = opId,
                NodeId = batchId
              }
            );
            // Same branch rule as the blob method. An Original or Document file for a document
            // already in the projection updates that document. Anything else adds a new document
            // at nextIdx.
            if ((docFileType == DocumentFileType.Original || docFileType == DocumentFileType.Document) && batchProj.Documents.Any(d => d.Id == documentId))
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                  Event = new OriginalDocumentFileSet
                  {
                    OperationId = Guid.NewGuid(),
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    FileOriginalName = fileNameHint,
                    OriginalDocumentFileId = documentFileId
                  },
                  SourceNodeId = documentId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = documentId
                }
              );
            }
            else
            {
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                  Event = new DocumentAdded()
                  {
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    OriginalFileName = fileNameHint,
                    OriginalDocumentFileId = documentFileId,
                    Index = nextIdx,
                    OperationId = opId
                  },
                  SourceNodeId = batchId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = batchId
                }
              );
            }
          }
        );
        // This throw happens inside the third try, so a failed commit surfaces as an
        // AggregateException tagged "failure 3" with the BinaryInfo dump.
        if (!saved) throw new Exception("Binary not added to batch");
        var state = await system.NodeSystem.GetCurrentStateAsync();
        return state.ToBatchProjection(batchId);
      }
      catch (Exception ex)
      {
        throw new AggregateException(ex, new Exception("AddDocumentFile_ByStreamAsync failure 3 BinaryInfo=" + Newtonsoft.Json.JsonConvert.SerializeObject(binaryInfo)));
      }
    }

    /// <summary>
    /// Adds one document file read from a path that _storeBinary_byLocationAsync can reach. Unlike
    /// the stream variant, failures propagate without AggregateException wrapping. Both the
    /// extension and the original file name come from the stored binary's FileNameHint.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddDocumentFile_ByLocationAsync
    (
      Guid locationId,
      Guid batchId,
      string fullyAccessiblePath,
      Guid documentId,
      Guid documentFileId,
      DocumentFileType docFileType
    )
    {
      var opName = _getOperationName("AddDocumentFile_ByLocationAsync");
      var system = _getContainer(locationId, batchId, true);
      var ns = await system.NodeSystem.GetCurrentStateAsync();
      ns = await ensureBatchFilesNode(system, ns);

      var batchProj = ns.ToBatchProjection(batchId);
      var docExists = NodeUtilities.NodeExists(ns.Node, documentId);
      var targetDocument = batchProj.Documents.FirstOrDefault(x => x.Id == documentId);
      // Same duplicate rule as the stream variant. The exception is raised before anything is
      // stored.
      if (docExists && targetDocument != null && targetDocument.Files != null && targetDocument.Files.Any(f => f.DocumentFileId == documentFileId))
      {
        throw new Exception("Binary not added to batch. The document " + documentId.ToString() + " already has a document file with id " + documentFileId.ToString());
      }

      Guid opId = Guid.NewGuid();
      var binaryInfo = await _storeBinary_byLocationAsync(system.NodeSystem, fullyAccessiblePath, documentFileId, system.BinarySystem, opId,
                                                            batchId, "AddDocumentFile_ByLocationAsync");
      // The next document index comes from getNextDocumentIndex over the state returned by
      // ensureBatchFilesNode, not from an inline Max over batchProj.
      var nextIdx = getNextDocumentIndex(batchId, ns);
      var extension = Path.GetExtension(binaryInfo.FileNameHint);
      var saved = await system.NodeSystem.CommitChangesAsync
      (
        builder =>
        {
          builder.AddCommand
          (
            new Command()
            {
              AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
              Event = new DocumentFileAdded()
              {
                Area = _locationIdToRegionMap[locationId],
                BatchId = batchId,
                DocumentId = documentId,
                GroupEventType = GroupedEventType.CreateDocument,
                IterationEventId = Guid.NewGuid(),
                BinaryIdentifier = binaryInfo.Identifier,
                Extension = extension,
                Id = documentFileId,
                Type = docFileType,
                OriginalFileName = binaryInfo.FileNameHint,
                Version = null,
                ExternalFile = false
              },
              SourceNodeId = batchId,
              Version = 0,
              OperationId = opId,
              NodeId = batchId
            }
          );
          // An Original or Document file for a known document records OriginalDocumentFileSet on
          // that document. Otherwise a DocumentAdded creates the document at nextIdx.
          if ((docFileType == DocumentFileType.Original || docFileType == DocumentFileType.Document) && batchProj.Documents.Any(d => d.Id == documentId))
          {
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                Event = new OriginalDocumentFileSet
                {
                  OperationId = Guid.NewGuid(),
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  FileOriginalName = binaryInfo.FileNameHint,
                  OriginalDocumentFileId = documentFileId
                },
                SourceNodeId = documentId,
                Version = 0,
                OperationId = opId,
                NodeId = documentId
              }
            );
          }
          else
          {
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Batch),
                Event = new DocumentAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  OriginalFileName = binaryInfo.FileNameHint,
                  OriginalDocumentFileId = documentFileId,
                  Index = nextIdx,
                  OperationId = opId
                },
                SourceNodeId = batchId,
                Version = 0,
                OperationId = opId,
                NodeId = batchId
              }
            );
          }
        }
      );
      if (!saved) throw new Exception("BinaryInfo not added to batch");

      // The state is reloaded so the returned projection includes the new document file and either
      // the document update or the new document.
      ns = await system.NodeSystem.GetCurrentStateAsync();
      return ns.ToBatchProjection(batchId);
    }

    /// <summary>
    /// Adds one page file from a stream to a page of a document, creating the page if its node does
    /// not exist yet. The binary is stored before the duplicate check, so a rejected duplicate
    /// still leaves a stored binary. The events go to the document aggregate, and the method
    /// returns the reloaded batch projection.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddPageFile_ByStreamAsync
    (
      Guid locationId,
      Guid batchId,
      Guid documentId,
      Guid pageId,
      Stream stream,
      Guid pageFileId,
      int version,
      PageFileType pageFileType,
      bool shouldCloseStream = true,
      string fileNameHint = null,
      string mimeTypeHint = null,
      string connectionStringName = null
    )
    {
      var opName = _getOperationName("AddPageFile_ByStreamAsync");
      var system = _getContainer(locationId, batchId, true);

      Guid opId = Guid.NewGuid();
      BinaryInfo binaryInfo = null;
      if (connectionStringName != null)
      {
        binaryInfo = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName,
                                                    batchId, pageFileId, stream, this._binaryStrategy, shouldCloseStream, fileNameHint,
                                                    mimeTypeHint, opId, $"AddPageFile_ByStreamAsync");

      }
      else
      {
        // Store the file in the container bin folder
        binaryInfo = await _storeBinary_byLocalAsync(stream, pageFileId, shouldCloseStream, fileNameHint,
                                                        mimeTypeHint, system.BinarySystem, opId, "AddPageFile_ByStreamAsync");
      }

      var extension = Path.GetExtension(binaryInfo.FileNameHint);
      var state = await system.NodeSystem.GetCurrentStateAsync();
      state = await ensureBatchFilesNode(system, state);

      var pageNodeExists = NodeUtilities.NodeExists(state.Node, pageId);
      // The page list comes from projecting the document node found in the current state, not from
      // the batch projection used elsewhere.
      Node docnode = NodeUtilities.FindNode(state.Node, documentId);
      var docPages = docnode.ToDocumentProjection(state).Pages;
      var targetPage = docPages
        .FirstOrDefault(x => x.Id == pageId);
      // The upload is rejected only when the page node exists, is listed among this document's
      // pages, and already holds pageFileId.
      if (pageNodeExists && targetPage != null && targetPage.PageFiles != null && targetPage.PageFiles.Any(pf => pf.PageFileId == pageFileId))
      {
        throw new Exception("Page file binary not added to the page. The page " + pageId.ToString() + " already has a page file with id " + pageFileId.ToString());
      }

      // The next page position is the highest page Index + 1, or 1 when the document has no pages.
      // Example: pages at 1 and 3 give 4. It is used only if the page has to be created.
      var nextIdx = docPages.Any()
              ? docPages.Max(doc => doc.Index) + 1
              : 1;
      var completed = await system.NodeSystem.CommitChangesAsync
      (
        builder =>
        {
          // DocumentPageAdded is queued before PageFileAdded, so within one commit the page exists
          // before the file is attached to it.
          if (!pageNodeExists)
          {
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                Event = new DocumentPageAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  PageId = pageId,
                  Index = nextIdx
                },
                SourceNodeId = documentId,
                Version = 0,
                OperationId = opId,
                NodeId = documentId
              }
            );
          }
          // The page file's Index is fixed at 1 here, whereas the batch blob methods compute it
          // from arrangements.
          builder.AddCommand
          (
            new Command()
            {
              AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
              Event = new PageFileAdded()
              {
                Area = _locationIdToRegionMap[locationId],
                BatchId = batchId,
                DocumentId = documentId,
                GroupEventType = GroupedEventType.CreateDocument,
                IterationEventId = Guid.NewGuid(),
                BinaryIdentifier = binaryInfo.Identifier,
                Extension = extension,
                Id = pageFileId,
                PageId = pageId,
                Index = 1,
                Type = pageFileType,
                Version = version,
                ExternalFile = false
              },
              SourceNodeId = documentId,
              Version = 0,
              OperationId = opId,
              NodeId = documentId
            }
          );
        }
      );
      if (!completed) throw new Exception("Page file binary not added to the page");
      state = await system.NodeSystem.GetCurrentStateAsync();
      return state.ToBatchProjection(batchId);
    }

    /// <summary>
    /// Same flow as AddPageFile_ByStreamAsync, with one extra MetadataSet on the document aggregate
    /// in the same commit. Storage, the optional page creation, the page file and the metadata are
    /// all carried by one opId.
    /// </summary>
    public async System.Threading.Tasks.Task<BatchProjection> AddPageFileWithMetadata_ByStreamAsync
    (
      Guid locationId,
      Guid batchId,
      Guid documentId,
      Guid pageId,
      Stream stream,
      Guid pageFileId,
      int version,
      PageFileType pageFileType,
      IEnumerable<BatchMetadataParameterValue> metadataToSet,
      bool shouldCloseStream = true,
      string fileNameHint = null,
      string mimeTypeHint = null,
      string connectionStringName = null
    )
    {
      var opName = _getOperationName("AddPageFileWithMetadata_ByStreamAsync");
      var system = _getContainer(locationId, batchId, true);

      Guid opId = Guid.NewGuid();
      BinaryInfo binaryInfo = null;
      if (connectionStringName != null)
      {
        // Store the file in the blob storage
        binaryInfo = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName,
                                                    batchId, pageFileId, stream, this._binaryStrategy, shouldCloseStream, fileNameHint,
                                                    mimeTypeHint, opId, $"AddPageFileWithMetadata_ByStreamAsync");

      }
      else
      {
        // Store the file in the container bin folder
        binaryInfo = await _storeBinary_byLocalAsync(stream, pageFileId, shouldCloseStream, fileNameHint,
                                                        mimeTypeHint, system.BinarySystem, opId, "AddPageFileWithMetadata_ByStreamAsync");
      }

      var extension = Path.GetExtension(binaryInfo.FileNameHint);
      var state = await system.NodeSystem.GetCurrentStateAsync();
      state = await ensureBatchFilesNode(system, state);

      var pageNodeExists = NodeUtilities.NodeExists(state.Node, pageId);
      var batchProj = state.ToBatchProjection(batchId);
      // Single throws if documentId is missing from the projection or appears more than once.
      var docPages = batchProj.Documents.Single(x => x.Id == documentId).Pages;
      var nextIdx = docPages.Any()
              ? docPages.Max(doc => doc.Index) + 1
              : 1;
      var targetPage = docPages.FirstOrDefault(x => x.Id == pageId);
      // Unlike the plain stream variant, this condition does not require targetPage to be non-null
      // once the page node exists.
      if (pageNodeExists && targetPage.PageFiles != null && targetPage.PageFiles.Any(pf => pf.PageFileId == pageFileId))
      {
        throw new Exception("Page file binary not added to the page. The page " + pageId.ToString() + " already has a page file with id " + pageFileId.ToString());
      }
      var completed = await system.NodeSystem.CommitChangesAsync
      (
        builder =>
        {
          if (!pageNodeExists)
          {
            builder.AddCommand
            (
              new Command()
              {
                AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                Event = new DocumentPageAdded()
                {
                  Area = _locationIdToRegionMap[locationId],
                  BatchId = batchId,
                  DocumentId = documentId,
                  GroupEventType = GroupedEventType.CreateDocument,
                  IterationEventId = Guid.NewGuid(),
                  PageId = pageId,
                  Index = nextIdx
                },
                SourceNodeId = documentId,
                Version = 0,
                OperationId = opId,
                NodeId = documentId
              }
            );
          }
          builder.AddCommand
          (
            new Command()
            {
              AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
              Event = new PageFileAdded()
              {
                Area = _locationIdToRegionMap[locationId],
                BatchId = batchId,
                DocumentId = documentId,
                GroupEventType = GroupedEventType.CreateDocument,
                IterationEventId = Guid.NewGuid(),
                BinaryIdentifier = binaryInfo.Identifier,
                Extension = extension,
                Id = pageFileId,
                PageId = pageId,
                Index = 1,
                Type = pageFileType,
                Version = version,
                ExternalFile = false
              },
              SourceNodeId = documentId,
              Version = 0,
              OperationId = opId,
              NodeId = documentId
            }
          );
          // Each BatchMetadataParameterValue maps Bucket to Category, Key to ParameterName and
          // Value to ParameterValue. The event is tagged UpdatePage with an empty session id and
          // type. metadataToSet is enumerated only when the callback runs.
          builder.AddCommand
          (
            new Command()
            {
              AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
              Event = new MetadataSet()
              {
                Area = _locationIdToRegionMap[locationId],
                BatchId = batchId,
                DocumentId = documentId,
                GroupEventType = GroupedEventType.UpdatePage,
                IterationEventId = Guid.NewGuid(),
                Parameters = metadataToSet.Select(bp => new MetadataParameterValue() { Category = bp.Bucket, ParameterName = bp.Key, ParameterValue = bp.Value }).ToList(),
                SessionId = Guid.Empty,
                SessionType = "",
                OperationId = opId
              },
              SourceNodeId = documentId,
              Version = 0,
              OperationId = opId,
              NodeId = documentId
            }
          );
        }
      );
      if (!completed) throw new Exception("Page file binary and metadata not added to the page");
      state = await system.NodeSystem.GetCurrentStateAsync();
      return state.ToBatchProjection(batchId);
    }

    /// <summary>
    /// Stores a set of external page files, then commits them to one document. Phase one stores
    /// every stream under a new Guid and builds three lists that line up by position: page keys,
    /// page existence flags, and linked binary info. Phase two walks those lists together. For each
    /// item it may add the page, then records ExternalPageFileAdded, then records a MetadataSet
    /// marking the page read-only. It returns one hash/identifier pair per input, in input order.
    /// </summary>
    public async System.Threading.Tasks.Task<List<BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStreamAsync
    (
      Guid locationId,
      Guid batchId,
      Guid documentId, IEnumerable<AddExternalPageFileWithMetadataBatchCYRIRIO> batch,
      string connectionStringName = null
    )
    {
      var opName = _getOperationName("AddExternalPageFileWithMetadataBatch_ByStreamAsync");
      var system = _getContainer(locationId, batchId, true);
      var state = await system.NodeSystem.GetCurrentStateAsync();
      state = await ensureBatchFilesNode(system, state);

      var binaryInfoLst = new List<LinkedBinaryInfo>();
      var extensionLst = new List<string>();
      var pageExists = new List<bool>();
      List<PageToKeyInfo> lst = new List<PageToKeyInfo>();
      foreach (var item in batch)
      {
        // Validation happens per item inside the storage loop. A null key on a later item throws
        // after earlier items' binaries have already been stored, and before any event is
        // committed.
        if (item.FileRecordKey == null) throw new Exception("All supporting page files must define FileRecordKey (cannot be null)");

        // Existence is checked against the state loaded before the loop. Two items that name the
        // same new PageId are therefore both flagged as missing.
        pageExists.Add(NodeUtilities.NodeExists(state.Node, item.PageId));

        // This opId covers only the storage of this item. The commit phase generates its own new
        // opId for each item.
        Guid opId = Guid.NewGuid();
        Guid externalFileId = Guid.NewGuid();
        BinaryInfo binaryInfo = null;
        // The close flag is passed as true for every item. Blob storage is chosen for all items or
        // for none, depending only on connectionStringName.
        if (connectionStringName != null)
          binaryInfo = await _storeBinary_byBlobAsync(system.NodeSystem, system.BinarySystem, connectionStringName,
                                                      batchId, externalFileId, item.FileStream, this._binaryStrategy, true, item.FileNameHint,
                                                      item.MimeTypeHint, opId, $"AddExternalPageFileWithMetadataBatch_ByStreamAsync");
        else
          binaryInfo = await _storeBinary_byLocalAsync(item.FileStream, externalFileId, true, item.FileNameHint,
                                                        item.MimeTypeHint, system.BinarySystem, opId, "AddExternalPageFileWithMetadataBatch_ByStreamAsync");

        // The stored binary's fields are copied into a LinkedBinaryInfo, adding LinkedFileId and
        // Version. LinkedFileId becomes the string form of BasedOnPageFileId, or null when that is
        // null.
        binaryInfoLst.Add(new LinkedBinaryInfo()
        {
          Hash = binaryInfo.Hash,
          Identifier = binaryInfo.Identifier,
          MimeTypeHint = binaryInfo.MimeTypeHint,
          FileNameHint = binaryInfo.FileNameHint,
          LengthHint = binaryInfo.LengthHint,
          HashStrategyId = binaryInfo.HashStrategyId,
          FetchBinaryStrategyId = binaryInfo.FetchBinaryStrategyId,
          FetchBinaryStrategyParameters = binaryInfo.FetchBinaryStrategyParameters,
          GroupingEventId = binaryInfo.GroupingEventId,
          GroupEventType = binaryInfo.GroupEventType,
          Created = binaryInfo.Created,
          LinkedFileId = item.BasedOnPageFileId?.ToString(),
          Version = item.Version
        });

        lst.Add(new PageToKeyInfo() { FileRecordKey = item.FileRecordKey, PageId = item.PageId });

        extensionLst.Add(Path.GetExtension(item.FileNameHint));
      }

      var completed = await system.NodeSystem.CommitChangesAsync
      (
        builder =>
        {
          // The three lists are advanced in step. Each storage iteration appends exactly one entry
          // to each list, so they have equal length, and entry i in every list belongs to input
          // item i.
          using (var enumerator1 = lst.GetEnumerator())
          using (var enumerator2 = pageExists.GetEnumerator())
          using (var enumerator3 = binaryInfoLst.GetEnumerator())
          {
            while (enumerator1.MoveNext() && enumerator2.MoveNext() && enumerator3.MoveNext())
            {
              PageToKeyInfo item = enumerator1.Current;
              bool pageExist = enumerator2.Current;
              // The LinkedBinaryInfo entry is assigned to a BinaryInfo variable and passed as the
              // event's BinaryInfo.
              BinaryInfo binaryInfo = enumerator3.Current;

              Guid opId = Guid.NewGuid();
              if (!pageExist)
              {
                // Pages created here are given Index 0, unlike the stream methods, which place new
                // pages after the highest existing index.
                builder.AddCommand
                (
                  new Command()
                  {
                    AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                    Event = new DocumentPageAdded()
                    {
                      Area = _locationIdToRegionMap[locationId],
                      BatchId = batchId,
                      DocumentId = documentId,
                      GroupEventType = GroupedEventType.CreateDocument,
                      IterationEventId = Guid.NewGuid(),
                      PageId = item.PageId,
                      Index = 0
                    },
                    SourceNodeId = documentId,
                    Version = 0,
                    OperationId = opId,
                    NodeId = documentId
                  }
                );
              }
              // Each ExternalPageFileAdded gets a fresh Id that is unrelated to the Guid the
              // binary was stored under. It links the stored binary to the page through
              // FileRecordKey.
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                  Event = new ExternalPageFileAdded()
                  {
                    Id = Guid.NewGuid(),
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.CreateDocument,
                    IterationEventId = Guid.NewGuid(),
                    BinaryInfo = binaryInfo,
                    PageId = item.PageId,
                    FileRecordKey = item.FileRecordKey
                  },
                  SourceNodeId = documentId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = documentId
                }
              );
              // Every external file is followed by a MetadataSet with one parameter, in category
              // DateAndSignature with reference type Page: ReadOnly = "true".
              builder.AddCommand
              (
                new Command()
                {
                  AggRootType = typeof(Batch.CYRIRIO.Domain.AggRoots.Document),
                  Event = new MetadataSet
                  {
                    Area = _locationIdToRegionMap[locationId],
                    BatchId = batchId,
                    DocumentId = documentId,
                    GroupEventType = GroupedEventType.UpdatePage,
                    IterationEventId = Guid.NewGuid(),
                    Parameters = new List<MetadataParameterValue>()
                            {
                                new MetadataParameterValue(){Category="DateAndSignature", ReferenceType="Page", ParameterName="ReadOnly", ParameterValue="true"}
                            },
                    SessionId = Guid.Empty,
                    SessionType = "",
                    OperationId = opId
                  },
                  SourceNodeId = documentId,
                  Version = 0,
                  OperationId = opId,
                  NodeId = documentId
                }
              );
            }
          }
        }
      );
      if (!completed) throw new Exception("External page files not added to the document");
      state = await system.NodeSystem.GetCurrentStateAsync();

      // The result is built from binaryInfoLst, so it has one entry per input item, in order, even
      // when several items share a page.
      return binaryInfoLst.Select(x => new BinaryInfoIdentifier() { Hash = x.Hash, Identifier = x.Identifier }).ToList();
    }
  }
}
