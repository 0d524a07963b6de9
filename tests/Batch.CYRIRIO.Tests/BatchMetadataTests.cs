/*
 * Tests metadata on each level of a batch: the batch itself, a document, a page and a page file.
 * Values are grouped as bucket, key and value. Each upsert merges into what is stored, and each
 * remove deletes single keys. Every call returns the whole batch projection, so the test reads its
 * results straight from the returned value. The page file is created first because the metadata
 * calls address it by batch, document, page and file ids together. A final combined upsert sets
 * batch, document and page values in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    public class BatchMetadataTests
    {
        /// <summary>
        /// Pairs the arguments as key, value, key, value, so "Customer","ACME","Order","17" gives
        /// two values. Length / 2 is integer division, so an odd trailing key is dropped.
        /// </summary>
        private static BatchMetadataParameterValue[] _set(string bucket, params string[] keyValues) =>
            Enumerable.Range(0, keyValues.Length / 2).Select(i => new BatchMetadataParameterValue { Bucket = bucket, Key = keyValues[2 * i], Value = keyValues[2 * i + 1] }).ToArray();

        /// <summary>
        /// Builds a one-element removal list that names only a bucket and a key, since no value is
        /// needed to remove.
        /// </summary>
        private static BatchMetadataParameter[] _remove(string bucket, string key) =>
            new[] { new BatchMetadataParameter { Bucket = bucket, Key = key } };

        [Fact]
        public async Task MetadataOnBatchDocumentPageAndPageFile()
        {
            using (var host = new BatchHost())
            {
                var svc = host.Batches;
                Guid batchId = Guid.NewGuid(), doc = Guid.NewGuid(), page = Guid.NewGuid(), file = Guid.NewGuid();
                await svc.CreateBatchAsync(host.Cache, batchId, "scan");
                await svc.AddDocumentAsync(host.Cache, batchId, doc);
                // Creates the page and its page file in one call, so the later metadata calls can
                // address both by id.
                await svc.AddPageFile_ByStreamAsync(host.Cache, batchId, doc, page, BatchFileTests.Text("image"), file, 1, PageFileType.Origin, fileNameHint: "p.png");

                await svc.UpsertBatchMetadataAsync(host.Cache, batchId, _set("Index", "Customer", "ACME", "Order", "17"));
                // Upserting only Order leaves Customer in place, because upsert merges keys into
                // the bucket instead of replacing it. Order becomes 18 and Customer stays ACME.
                var batch = await svc.UpsertBatchMetadataAsync(host.Cache, batchId, _set("Index", "Order", "18"));
                Assert.Equal("18", batch.Metadata["Index"]["Order"]);
                Assert.Equal("ACME", batch.Metadata["Index"]["Customer"]);
                batch = await svc.RemoveBatchMetadataAsync(host.Cache, batchId, _remove("Index", "Customer"));
                // Order is still in the bucket, so indexing Index here does not depend on how an
                // emptied bucket is kept.
                Assert.False(batch.Metadata["Index"].ContainsKey("Customer"));

                await svc.UpsertDocumentMetadataAsync(host.Cache, batchId, doc, _set("Class", "Type", "Invoice"));
                await svc.UpsertPageMetadataAsync(host.Cache, batchId, doc, page, _set("Scan", "Side", "front", "Dpi", "200"));
                batch = await svc.UpsertPageFileMetadataAsync(host.Cache, batchId, doc, page, file, _set("Image", "Color", "bw"));
                Assert.Equal("Invoice", batch.Documents[0].Metadata["Class"]["Type"]);
                Assert.Equal("front", batch.Documents[0].Pages[0].Metadata["Scan"]["Side"]);
                Assert.Equal("bw", batch.Documents[0].Pages[0].PageFiles[0].Metadata["Image"]["Color"]);

                await svc.RemoveDocumentMetadataAsync(host.Cache, batchId, doc, _remove("Class", "Type"));
                await svc.RemovePageMetadataAsync(host.Cache, batchId, doc, page, _remove("Scan", "Dpi"));
                batch = await svc.RemovePageFileMetadataAsync(host.Cache, batchId, doc, page, file, _remove("Image", "Color"));
                // Each of these buckets lost its only key, yet the test indexes the bucket before
                // calling ContainsKey. It therefore expects an emptied bucket to remain present.
                Assert.False(batch.Documents[0].Metadata["Class"].ContainsKey("Type"));
                Assert.False(batch.Documents[0].Pages[0].Metadata["Scan"].ContainsKey("Dpi"));
                Assert.False(batch.Documents[0].Pages[0].PageFiles[0].Metadata["Image"].ContainsKey("Color"));

                // Document values are keyed by document id. Page values are keyed by a
                // PageIdentifier that combines the document id and the page id.
                var all = await svc.UpsertAllMetadataAsync(host.Cache, batchId, _set("Index", "Order", "19"),
                    new Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> { { doc, _set("Class", "Type", "Receipt") } },
                    new Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> { { new PageIdentifier { DocumentId = doc, PageId = page }, _set("Scan", "Side", "back") } },
                    returnBatchProjection: true);
                // With returnBatchProjection true the result is cast to BatchProjection. The three
                // values show that every level was updated in the same call.
                batch = (BatchProjection)all;
                Assert.Equal(new[] { "19", "Receipt", "back" }, new[] { batch.Metadata["Index"]["Order"], batch.Documents[0].Metadata["Class"]["Type"], batch.Documents[0].Pages[0].Metadata["Scan"]["Side"] });
            }
        }
    }
}
