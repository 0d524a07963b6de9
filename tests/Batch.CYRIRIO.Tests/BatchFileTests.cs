/*
 * Exercises adding, reading, moving and removing page and document files of a batch, from streams
 * and from paths on disk, along with the metadata and external file links kept with pages. Each
 * test builds a fresh BatchHost, creates a batch and a document, then checks the batch projection
 * returned by each call and the bytes read back. Text and Read are shared with the other test
 * classes to make input streams and turn stored files back into strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using CYRIRIO.Systems.Binary.Domain;
using Newtonsoft.Json;
using Xunit;

namespace Batch.CYRIRIO.Tests
{
    public class BatchFileTests
    {
        /// <summary>
        /// UTF-8 bytes, so the file sizes asserted below are the byte counts of the ASCII text.
        /// </summary>
        internal static MemoryStream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// Awaits the service's file lookup, reads the whole stream as text, then disposes the
        /// wrapper.
        /// </summary>
        internal static async Task<string> Read(Task<StreamContainer> file)
        {
            using (var wrapper = (await file).Wrapper)
                return new StreamReader(await wrapper.GetStreamAsync()).ReadToEnd();
        }

        /// <summary>
        /// Builds a single metadata value in one bucket, the shape the metadata-taking calls
        /// expect.
        /// </summary>
        private static BatchMetadataParameterValue[] _md(string bucket, string key, string value) =>
            new[] { new BatchMetadataParameterValue { Bucket = bucket, Key = key, Value = value } };

        [Fact]
        public async Task PageAndDocumentFilesByStreamAndByLocation()
        {
            using (var host = new BatchHost())
            {
                var svc = host.Batches;
                Guid batchId = Guid.NewGuid(), doc = Guid.NewGuid(), page = Guid.NewGuid(), newPage = Guid.NewGuid();
                await svc.CreateBatchAsync(host.Cache, batchId, "scan");
                await svc.AddDocumentAsync(host.Cache, batchId, doc);
                await svc.AddPageAsync(host.Cache, batchId, doc, page);

                Guid image = Guid.NewGuid(), ocr = Guid.NewGuid(), onDisk = Guid.NewGuid();
                await svc.AddPageFile_ByStreamAsync(host.Cache, batchId, doc, page, Text("page image"), image, 1, PageFileType.Origin, fileNameHint: "page.tif");
                // newPage is not yet in the document, so adding a file to it creates the page
                // after the existing one, hence index 2.
                var batch = await svc.AddPageFileWithMetadata_ByStreamAsync(host.Cache, batchId, doc, newPage, Text("page text"), ocr, 1, PageFileType.OCR,
                    _md("Ocr", "Engine", "tesseract"), fileNameHint: "page.txt");
                var added = batch.Documents[0].Pages.Single(p => p.Id == newPage);
                Assert.Equal(2, added.Index);
                Assert.Equal("tesseract", added.Metadata["Ocr"]["Engine"]);
                // The extension comes from the name hint, and the size of 9 is the byte length of
                // "page text".
                Assert.Equal(new[] { ".txt", "page.txt", "9" }, new[] { added.PageFiles[0].Extension, added.PageFiles[0].FileName, added.PageFiles[0].FileSize.ToString() });

                var path = Path.Combine(host.Folder, "scan.xml");
                File.WriteAllText(path, "<page/>");
                // The by-location calls are reached through the concrete BatchService, hence the
                // cast; the file at path is added to the page and read back below.
                batch = await ((Batch.CYRIRIO.Services.BatchService)svc).AddPageFile_ByLocationAsync(host.Cache, batchId, doc, page, path, onDisk, PageFileType.XML_GenericText);
                // Page files keep the order they were added in: the stream file first, then the
                // one from disk.
                Assert.Equal(new[] { PageFileType.Origin, PageFileType.XML_GenericText }, batch.Documents[0].Pages[0].PageFiles.Select(f => f.Type).ToArray());
                Assert.Equal("page image", await Read(svc.GetPageFileAsync(host.Cache, batchId, doc, page, image)));
                // A page file can also be looked up by its type instead of its id.
                Assert.Equal("page text", await Read(svc.GetPageFileAsync(host.Cache, batchId, doc, newPage, PageFileType.OCR)));
                Assert.Equal("<page/>", await Read(svc.GetPageFileAsync(host.Cache, batchId, doc, page, onDisk)));

                // a document file of a new document creates it; the original file of an existing one joins it
                Guid newDoc = Guid.NewGuid(), pdf = Guid.NewGuid(), original = Guid.NewGuid();
                // newDoc does not exist yet, so this creates it as the second document.
                batch = await svc.AddDocumentFile_ByStreamAsync(host.Cache, batchId, Text("%PDF"), newDoc, pdf, DocumentFileType.PDF, fileNameHint: "doc.pdf");
                Assert.Equal(new[] { pdf }, batch.Documents.Single(d => d.Id == newDoc).Files.Select(f => f.Id));
                Assert.Equal(2, batch.Documents.Single(d => d.Id == newDoc).Index);
                batch = await svc.AddDocumentFile_ByStreamAsync(host.Cache, batchId, Text("original"), doc, original, DocumentFileType.Original, fileNameHint: "in.eml");
                // Adding the original file to doc adds no document, so the count stays at 2.
                Assert.Equal(2, batch.Documents.Count);
                Assert.Equal("original", await Read(svc.GetDocumentFileAsync(host.Cache, batchId, doc, original)));
                Guid scanned = Guid.NewGuid();
                // The same disk file is added again, now as a document file placed after the
                // original one.
                batch = await ((Batch.CYRIRIO.Services.BatchService)svc).AddDocumentFile_ByLocationAsync(host.Cache, batchId, path, doc, scanned, DocumentFileType.Generic);
                Assert.Equal(new[] { original, scanned }, batch.Documents[0].Files.Select(f => f.Id));
                Assert.Equal("<page/>", await Read(svc.GetDocumentFileAsync(host.Cache, batchId, doc, scanned)));
                // Moving appends the file after the PDF already in the target document.
                batch = await svc.MoveDocumentFileAsync(host.Cache, batchId, original, newDoc);
                Assert.Equal(new[] { pdf, original }, batch.Documents.Single(d => d.Id == newDoc).Files.Select(f => f.Id));
                batch = await svc.RemoveDocumentFileAsync(host.Cache, batchId, newDoc, pdf);
                // Removing the on-disk page file leaves only the stream file on the page, while
                // the PDF removal leaves newDoc with just the moved file.
                batch = await svc.RemovePageFileAsync(host.Cache, batchId, doc, page, onDisk);
                Assert.Equal(new[] { original }, batch.Documents.Single(d => d.Id == newDoc).Files.Select(f => f.Id));
                Assert.Single(batch.Documents[0].Pages[0].PageFiles);
            }
        }

        [Fact]
        public async Task PageFilesInBatchesAndExternalFiles()
        {
            using (var host = new BatchHost())
            {
                var svc = host.Batches;
                Guid batchId = Guid.NewGuid(), doc = Guid.NewGuid(), page1 = Guid.NewGuid(), page2 = Guid.NewGuid();
                await svc.CreateBatchAsync(host.Cache, batchId, "scan");
                await svc.AddDocumentAsync(host.Cache, batchId, doc);
                Guid file1 = Guid.NewGuid(), file2 = Guid.NewGuid();
                // One call adds two new pages with their files, in the given order; only the first
                // carries metadata, set on its page file.
                var batch = await svc.AddPageFileWithMetadataBatch_ByStreamAsync(host.Cache, batchId, doc, new[]
                {
                    new AddPageFileWithMetadataBatchCYRIRIO { PageId = page1, PageFileId = file1, FileStream = Text("one"), FileNameHint = "1.jpg", PageFileType = PageFileType.Image_JPEG, MetadataToSet = _md("Scan", "Dpi", "300") },
                    new AddPageFileWithMetadataBatchCYRIRIO { PageId = page2, PageFileId = file2, FileStream = Text("two"), FileNameHint = "2.jpg", PageFileType = PageFileType.Image_JPEG }
                });
                Assert.Equal(new[] { page1, page2 }, batch.Documents[0].Pages.Select(p => p.Id));
                Assert.Equal("300", batch.Documents[0].Pages[0].PageFiles[0].Metadata["Scan"]["Dpi"]);

                // The external file is stored as a batch blob whose id comes back, and the page
                // gets a link to the page file it was based on.
                var stored = await svc.AddExternalPageFileWithMetadataBatch_ByStreamAsync(host.Cache, batchId, doc, new[]
                {
                    new AddExternalPageFileWithMetadataBatchCYRIRIO { PageId = page2, FileRecordKey = "OcrData", FileStream = Text("{ocr}"), FileNameHint = "ocr.json", BasedOnPageFileId = file2, Version = 3 }
                });
                batch = await svc.GetBatchAsync(host.Cache, batchId);
                var metadata = batch.Documents[0].Pages[1].Metadata;
                // The link is kept as JSON in the ExternalMetadata bucket, keyed by the
                // FileRecordKey given above.
                var link = JsonConvert.DeserializeObject<LinkedBinaryInfo>(metadata["ExternalMetadata"]["OcrData"]);
                Assert.Equal(file2.ToString(), link.LinkedFileId);
                // Adding the external file also marks the page read-only in the DateAndSignature
                // bucket.
                Assert.Equal("true", metadata["DateAndSignature"]["ReadOnly"]);
                Assert.Equal("{ocr}", await Read(svc.GetBatchBlobAsync(host.Cache, batchId, stored.Single())));
            }
        }
    }
}
