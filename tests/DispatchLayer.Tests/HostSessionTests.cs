/*
 * Drives a batch service host session, built by Sessions.Host over a fresh folder, through the
 * life of a batch: created under a lock, edited in the Cache, committed to the Authority, then
 * unlocked. Each test gets its services from the session with GetService and passes the BatchToken
 * returned by the lock service into every later call, so the calls run in the order create or
 * lock, edit, commit, unlock. The tests also check that writes are refused without the current
 * lock, and that a committed container can be read as bytes, removed and uploaded back. They check
 * that connection strings never appear as plain text in the session's JSON files, and that a batch
 * can be migrated into a second host session.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Domain.Exceptions;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Services;
using EVVIVO.Events.Contracts;
using EVVIVO.Events.Contracts.Domain.Enum;
using EVVIVO.Events.Contracts.Objects;
using Xunit;

namespace DispatchLayer.Tests
{
    /// <summary>
    /// The batch service host's side, in one process: its session's services working on its own Cache and Authority.
    /// </summary>
    public class HostSessionTests
    {
        /// <summary>
        /// Wraps one bucket, key and value in the one-element array the metadata upsert methods
        /// take; the assertions read it back as Metadata[bucket][key].
        /// </summary>
        private static BatchMetadataParameterValue[] Value(string bucket, string key, string value) =>
            new[] { new BatchMetadataParameterValue { Bucket = bucket, Key = key, Value = value } };

        /// <summary>
        /// Follows one batch end to end in a single host session and checks that what was written
        /// in the Cache is found in the Authority projection after CommitBatch.
        /// </summary>
        [Fact]
        public async Task BatchIsCreatedEditedCommittedAndUnlocked()
        {
            using (var host = Sessions.Host())
            {
                var locks = host.GetService<IDispatchLayerLockService>();
                var batches = host.GetService<IDispatchLayerBatchService>();
                var batchId = Guid.NewGuid();
                // The token returned here is a HOST token and is the key for every edit below; the
                // user name passed here is what GetLocker reports later.
                var token = await locks.CreateBatch(batchId, "scan 1", false, "ann");
                Assert.Equal(BatchTokenType.HOST, token.TokenType);

                var documentId = Guid.NewGuid();
                Guid firstPage = Guid.NewGuid(), secondPage = Guid.NewGuid();
                await batches.AddDocument(token, documentId);
                // Two pages are added so the split below leaves one page on each side.
                await batches.AddPage(token, documentId, firstPage);
                await batches.AddPage(token, documentId, secondPage);
                var content = Sessions.Content(5000);
                // AddPageFile is the extension in Sessions: it puts the bytes through a stream
                // made available to the batch and returns the new page file id.
                var pageFileId = await batches.AddPageFile(token, documentId, firstPage, content);
                await batches.UpsertBatchMetadata(token, Value("General", "Source", "scanner"));
                await batches.UpsertPageMetadata(token, documentId, secondPage, Value("Index", "Invoice", "42"));
                // Splitting the two-page document at page 2 leaves page 1 in the first document
                // and moves page 2 into a new one, hence the counts { 1, 1 }; the page carrying
                // the Invoice metadata therefore ends up in Documents[1].
                var split = await batches.SplitDocument(token, documentId, 2, null, true); // pages count from 1
                Assert.Equal(new[] { 1, 1 }, split.Projection.Documents.Select(d => d.Pages.Count));
                // The first page stayed in the first document, so its page file is still read by
                // the same document, page and file ids after the split.
                Assert.Equal(content, await host.ReadPageFile(token, documentId, firstPage, pageFileId));

                // This PropertyList carries the workflowId that the commit event is expected to
                // report further down.
                var metadata = new PropertyList();
                metadata.SetStringProperty("workflowId", "wf-7");
                await host.GetService<IDispatchLayerAuditService>().AddAuditEntry(token, Guid.NewGuid(), "workflow", "Scan", "scanned", metadata);
                // Exactly one audit entry exists, so the workflowId on the commit event can only
                // come from it.
                Assert.Single((await host.GetService<IDispatchLayerAuditService>().GetAudit(token)).AuditEntries);

                // CommitBatch returns a new token, used afterwards for unlocking.
                var committed = await locks.CommitBatch(token);
                // The Authority projection is read by batch id alone, with no token.
                var authority = await locks.ReadAuthorityBatchProjection(batchId);
                Assert.Equal("scanner", authority.Metadata["General"]["Source"]);
                // Documents[1] is the document the split created; its only page is the former
                // second page.
                Assert.Equal("42", authority.Documents[1].Pages[0].Metadata["Index"]["Invoice"]);

                // the commit tells the event router what changed, under the workflow of the last audit entry
                var events = await host.GetService<IEventRouter>().QueryEvents(EventCollection.Events, new EventsQuery());
                // Assert.Contains allows other events to be present; the matching one has the
                // change name as its last scope, the batch id as text and the workflowId from the
                // audit entry.
                Assert.Contains(events, e => e.Scopes.SequenceEqual(new[] { "batch", "workitem", "UpsertBatchMetadata" })
                    && e.StringProperties["batchId"] == batchId.ToString() && e.StringProperties["workflowId"] == "wf-7");

                // The lock id is kept before unlocking so a token with it can be validated
                // afterwards.
                var lockId = committed.LockId;
                // The lock is still held by the creating user after commit; only UnlockBatch
                // releases it.
                Assert.Equal("ann", (await locks.GetLocker(batchId)).LockUser);
                await locks.UnlockBatch(committed);
                // After UnlockBatch the old lock id no longer validates, while the batch itself
                // still exists.
                Assert.False(await locks.ValidateLockToken(new BatchToken { BatchId = batchId, LockId = lockId }));
                Assert.True(await locks.ValidateBatchExists(batchId));
            }
        }

        /// <summary>
        /// Checks that writes with a wrong or missing LockId are refused, that after commit and
        /// unlock a write addressed at the location UnlockBatch returned fails even with a valid
        /// lock id, and that the relocked token itself is accepted.
        /// </summary>
        [Fact]
        public async Task WritesNeedTheBatchLockAndNeverTouchTheAuthority()
        {
            using (var host = Sessions.Host())
            {
                var locks = host.GetService<IDispatchLayerLockService>();
                var batches = host.GetService<IDispatchLayerBatchService>();
                var token = await locks.CreateBatch(Guid.NewGuid(), "locked", false);
                // Identical to the real token except for a fresh LockId.
                var wrong = new BatchToken { BatchId = token.BatchId, LocationId = token.LocationId, LockId = Guid.NewGuid(), TokenType = token.TokenType };

                // xUnit's ThrowsAsync matches the exact type, so the container service throws
                // InvalidBatchLockTokenException here, while the batch writes below throw a plain
                // Exception.
                await Assert.ThrowsAsync<InvalidBatchLockTokenException>(() => host.GetService<IDispatchLayerContainerService>().GetBatchFileHash(wrong));
                await Assert.ThrowsAsync<Exception>(() => batches.AddDocument(wrong, Guid.NewGuid()));
                // A token with no LockId at all.
                await Assert.ThrowsAsync<Exception>(() => batches.AddDocument(new BatchToken { BatchId = token.BatchId, LocationId = token.LocationId }, Guid.NewGuid()));

                var committed = await locks.CommitBatch(token);
                // UnlockBatch returns a token whose LocationId is the location used for the
                // refused write below.
                var atAuthority = (await locks.UnlockBatch(committed)).LocationId;
                var relocked = await locks.LockBatch(token.BatchId, false);
                await Assert.ThrowsAsync<Exception>(() => batches.AddDocument(new BatchToken { BatchId = token.BatchId, LocationId = atAuthority, LockId = relocked.LockId }, Guid.NewGuid()));
                // The refused writes added nothing, so after relocking the batch holds only the
                // document added here.
                Assert.Single((await batches.AddDocument(relocked, Guid.NewGuid())).Documents);
            }
        }

        /// <summary>
        /// Commits a one-document batch, reads its container as bytes, removes it from the
        /// Authority, uploads the bytes into the Cache and commits them back.
        /// </summary>
        [Fact]
        public async Task ContainersMoveAsStreamsAndBytes()
        {
            using (var host = Sessions.Host())
            {
                var locks = host.GetService<IDispatchLayerLockService>();
                var containers = host.GetService<IDispatchLayerContainerService>();
                var token = await locks.CreateBatch(Guid.NewGuid(), "container", false);
                await host.GetService<IDispatchLayerBatchService>().AddDocument(token, Guid.NewGuid());
                // Commit and unlock in one line; the unlocked token is what the container reads
                // below use.
                var committed = await locks.UnlockBatch(await locks.CommitBatch(token));

                byte[] bytes;
                // GetBatchStream gives a stream token and the stream service turns it into a
                // readable Stream.
                using (var stream = await host.GetService<IDispatchLayerStreamService>().GetStream(await containers.GetBatchStream(committed)))
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    bytes = copy.ToArray();
                }
                // The bytes read equal the Authority container's length, so the stream covered the
                // whole container.
                Assert.Equal(await containers.GetAuthorityContainerLength(token.BatchId), bytes.LongLength);
                // The hash is taken while the batch is still in the Authority and is handed to the
                // upload below.
                var hash = await containers.GetBatchFileHash(committed);

                // taken out of the authority, then brought back from its bytes
                Assert.True(await containers.RemoveBatchFromAuthority(token.BatchId));
                Assert.False(await containers.IsBatchInAuthority(token.BatchId));
                // The upload lands in the Cache, not the Authority: the returned token is a Cache
                // token and the Cache container has the same length.
                var uploaded = await containers.UploadBatchFromBytes(token.BatchId, null, bytes, hash);
                Assert.Equal(BatchTokenType.Cache, uploaded.TokenType);
                Assert.Equal(bytes.LongLength, await containers.GetCacheContainerLength(token.BatchId));
                // Committing the uploaded token puts the container back in the Authority, where it
                // is listed, has an access time and still holds its one document.
                await locks.CommitBatch(uploaded);
                Assert.Contains(token.BatchId.ToString(), await containers.GetAllAuthorityContainerIds());
                Assert.NotNull(await containers.GetAuthorityContainerLastAccessTime(token.BatchId));
                Assert.Single((await locks.ReadAuthorityBatchProjection(token.BatchId)).Documents);
                // the commit locked it: an upload without its lock is refused
                await Assert.ThrowsAsync<InvalidBatchLockTokenException>(() => containers.UploadBatchFromBytes(token.BatchId, null, bytes, hash));
                // Ping returns a UTC time; a minute either way of the test's clock allows for run
                // time.
                Assert.InRange(await containers.Ping(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            }
        }

        /// <summary>
        /// Checks that a connection string added on the Host route can be listed, fetched and
        /// removed there, and that its text is not stored in plain form in the session's files.
        /// </summary>
        [Fact]
        public async Task BlobConnectionStringsAreKeptEncrypted()
        {
            // The folder is made here rather than inside Host so the test can search its JSON
            // files afterwards.
            var folder = Sessions.NewFolder();
            using (var host = Sessions.Host(folder))
            {
                var strings = host.GetService<IDispatchLayerBlobConnectionStringService>();
                // The true argument comes back as IsReadOnly on the stored entry.
                Assert.True(await strings.AddConnectionString("AZURE_BLOB", "archive", "UseDevelopmentStorage=true", "batches", true, DispatchLayerRoute.Host));
                Assert.Equal("archive", (await strings.ListConnectionStrings(DispatchLayerRoute.Host)).Single().ConnectionStringName);
                var found = await strings.GetConnectionString("archive", DispatchLayerRoute.Host);
                Assert.True(found.IsReadOnly && found.IsOnHost);
                // An entry added on the Host route is not found on the Bot route; the lookup
                // throws InvalidDataException rather than returning null.
                await Assert.ThrowsAsync<InvalidDataException>(() => strings.GetConnectionString("archive", DispatchLayerRoute.Bot));
                // Every JSON file under the folder, at any depth, is read and concatenated before
                // searching for the plain text.
                Assert.DoesNotContain("UseDevelopmentStorage", string.Concat(Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).Select(File.ReadAllText)));

                // Removal reports true and leaves the Host list empty.
                Assert.True(await strings.RemoveConnectionString("archive", DispatchLayerRoute.Host));
                Assert.Empty(await strings.ListConnectionStrings(DispatchLayerRoute.Host));
            }
        }

        /// <summary>
        /// Copies a batch with a page file and document metadata from one host session into another
        /// and reads it back from the target.
        /// </summary>
        [Fact]
        public async Task BatchMigratesIntoAnotherDispatchLayer()
        {
            // Two independent host sessions, each with its own folder and port.
            using (var source = Sessions.Host())
            using (var target = Sessions.Host())
            {
                var batches = source.GetService<IDispatchLayerBatchService>();
                var token = await source.GetService<IDispatchLayerLockService>().CreateBatch(Guid.NewGuid(), "migrating", false);
                Guid documentId = Guid.NewGuid(), pageId = Guid.NewGuid();
                await batches.AddDocument(token, documentId);
                await batches.AddPage(token, documentId, pageId);
                // Seed 2 gives bytes that differ from the seed-1 content used elsewhere.
                var content = Sessions.Content(3000, 2);
                var pageFileId = await batches.AddPageFile(token, documentId, pageId, content);
                await batches.UpsertDocumentMetadata(token, documentId, Value("Index", "Customer", "ACME"));

                // MigrateBatch runs on the source and is handed the target's lock and batch
                // services; the token it returns is valid on the target and is used to read the
                // page file there.
                var migrated = await source.GetService<IBatchMigrationService>().MigrateBatch(
                    target.GetService<IDispatchLayerLockService>(), target.GetService<IDispatchLayerBatchService>(), token, null);

                // The migrated batch is in the target's Authority with its name, document metadata
                // and page bytes intact.
                var copy = await target.GetService<IDispatchLayerLockService>().ReadAuthorityBatchProjection(token.BatchId);
                Assert.Equal("migrating", copy.Name);
                Assert.Equal("ACME", copy.Documents.Single().Metadata["Index"]["Customer"]);
                Assert.Equal(content, await target.ReadPageFile(migrated, documentId, pageId, pageFileId));
            }
        }
    }
}
