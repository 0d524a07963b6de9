/*
 * Drives the structural operations of the batch service through one sequence and checks the order
 * of documents and pages after each step. A second test checks that unknown pages are refused.
 * Every step works on the state left by the step before it, so the expected id orders follow from
 * the whole chain, and changing one call changes every later assertion. Positions passed to
 * reorder and split count from 1. Index values are renumbered from 1 after removals and splits.
 * The batch's event log is read at the end to find the split recorded under its own group type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Projections;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    public class BatchStructureTests
    {
        /// <summary>
        /// Returns the ids of a document's pages in stored order. Single throws if the document is
        /// absent or appears twice.
        /// </summary>
        private static Guid[] _pages(BatchProjection batch, Guid documentId) =>
            batch.Documents.Single(d => d.Id == documentId).Pages.Select(p => p.Id).ToArray();

        [Fact]
        public async Task DocumentsAndPagesAreAddedCopiedMovedSplitReorderedAndRemoved()
        {
            using (var host = new BatchHost())
            {
                var svc = host.Batches;
                Guid batchId = Guid.NewGuid(), doc1 = Guid.NewGuid(), doc2 = Guid.NewGuid();
                Guid p1 = Guid.NewGuid(), p2 = Guid.NewGuid(), p3 = Guid.NewGuid();
                var batch = await svc.CreateBatchAsync(host.Cache, batchId, "scan 1");
                Assert.Equal("scan 1", batch.Name);
                // A newly created batch reports schema version 2.
                Assert.Equal(2, batch.SchemaVersion);
                await svc.AddDocumentAsync(host.Cache, batchId, doc1);
                await svc.AddDocumentAsync(host.Cache, batchId, doc2);
                foreach (var page in new[] { p1, p2, p3 })
                    await svc.AddPageAsync(host.Cache, batchId, doc1, page);
                batch = await svc.UpdateBatchNameAsync(host.Cache, batchId, "scan 2");
                Assert.Equal("scan 2", batch.Name);
                Assert.Equal(new[] { doc1, doc2 }, batch.Documents.Select(d => d.Id));
                Assert.Equal(new[] { p1, p2, p3 }, _pages(batch, doc1));

                // Reordering p3 to position 1 turns p1,p2,p3 into p3,p1,p2, so positions count
                // from 1.
                batch = (BatchProjection)await svc.ReorderPageAsync(host.Cache, batchId, doc1, p3, 1);
                Assert.Equal(new[] { p3, p1, p2 }, _pages(batch, doc1));
                // A moved page is appended to the target document, so doc1 keeps p3,p2 and doc2
                // gets p1.
                batch = (BatchProjection)await svc.MovePageAsync(host.Cache, batchId, doc1, doc2, p1);
                Assert.Equal(new[] { p3, p2 }, _pages(batch, doc1));
                Assert.Equal(new[] { p1 }, _pages(batch, doc2));
                batch = (BatchProjection)await svc.ReorderDocumentAsync(host.Cache, batchId, doc2, 1);
                Assert.Equal(new[] { doc2, doc1 }, batch.Documents.Select(d => d.Id));

                var copy = Guid.NewGuid();
                // The copy takes the new id given here and is appended after p1, while p2 stays in
                // doc1.
                batch = (BatchProjection)await svc.CopyPageAsync(host.Cache, batchId, doc1, doc2, p2, copy);
                Assert.Equal(new[] { p1, copy }, _pages(batch, doc2));
                // Copying doc1 (p3,p2) appends a third document with two pages at the end of the
                // list.
                batch = (BatchProjection)await svc.CopyDocumentAsync(host.Cache, batchId, doc1);
                Assert.Equal(3, batch.Documents.Count);
                Assert.Equal(2, batch.Documents[2].Pages.Count);

                // Splitting doc1 at position 2 keeps p3 and moves p2 into a new document appended
                // as the fourth. Document indices are then renumbered 1 to 4.
                batch = (BatchProjection)await svc.SplitDocumentAsync(host.Cache, batchId, doc1, 2, null);
                Assert.Equal(new[] { p3 }, _pages(batch, doc1));
                Assert.Equal(new[] { p2 }, batch.Documents[3].Pages.Select(p => p.Id));
                Assert.Equal(new[] { 1, 2, 3, 4 }, batch.Documents.Select(d => d.Index));

                // doc2 is first after the earlier reorder. Removing p1 leaves only the copy,
                // renumbered to Index 1.
                batch = await svc.RemovePageAsync(host.Cache, batchId, doc2, p1);
                Assert.Equal(new[] { copy }, _pages(batch, doc2));
                Assert.Equal(1, batch.Documents[0].Pages[0].Index);
                batch = (BatchProjection)await svc.RemoveAllPagesAsync(host.Cache, batchId, doc2);
                Assert.Empty(_pages(batch, doc2));
                // Removing doc2 renumbers the remaining three documents 1 to 3.
                batch = await svc.RemoveDocumentAsync(host.Cache, batchId, doc2);
                Assert.Equal(new[] { 1, 2, 3 }, batch.Documents.Select(d => d.Index));
                // With the last argument false, the returned value reports IsMissing, yet the copy
                // is still applied. The final check finds one more document than the last
                // projection held.
                Assert.True((await svc.CopyDocumentAsync(host.Cache, batchId, doc1, 1, false)).IsMissing);

                var events = await svc.GetEvents(host.Cache, batchId, null);
                Assert.Contains(events, e => e.GroupEventType == "SplitDocumentAsync");
                Assert.Equal(batch.Documents.Count + 1, (await svc.GetBatchAsync(host.Cache, batchId)).Documents.Count);
            }
        }

        [Fact]
        public async Task PageThatIsNotInTheBatchIsRefused()
        {
            using (var host = new BatchHost())
            {
                Guid batchId = Guid.NewGuid(), doc = Guid.NewGuid();
                await host.Batches.CreateBatchAsync(host.Cache, batchId, "scan");
                await host.Batches.AddDocumentAsync(host.Cache, batchId, doc);
                // RemovePageAsync throws InvalidOperationException for a page id that the document
                // does not hold.
                await Assert.ThrowsAsync<InvalidOperationException>(() => host.Batches.RemovePageAsync(host.Cache, batchId, doc, Guid.NewGuid()));
                // MovePagesAsync reports the same case as a plain Exception. xUnit's ThrowsAsync
                // matches the exact type, so a subclass would fail this check.
                var ex = await Assert.ThrowsAsync<Exception>(() => host.Batches.MovePagesAsync(host.Cache, batchId, doc, doc, new[] { Guid.NewGuid() }));
                Assert.StartsWith("Move pages operation failed. There is no page with id", ex.Message);
            }
        }
    }
}
