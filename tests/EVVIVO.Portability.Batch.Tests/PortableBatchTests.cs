/*
 * Tests PortableBatch, which holds documents with files and pages, pages with files, and metadata
 * buckets at each level. The batch is saved as a zip to its own path or to a stream and reopened
 * to check what survived. Other tests cover adding, removing and moving at each level, with
 * indexes renumbered; metadata overwrites and missing keys; and refusal of files the batch does
 * not hold. Each test instance works in its own temp folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVVIVO.Portability.Contracts;
using Ionic.Zip;
using Xunit;

namespace EVVIVO.Portability.Batch.Tests
{
    public class PortableBatchTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so a new GUID folder keeps every test's files apart.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "klpb-" + Guid.NewGuid().ToString("N"));

        public PortableBatchTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string BatchPath => Path.Combine(_folder, "upload.klpb");

        private static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// Reads the file's stream from its current position to the end as text.
        /// </summary>
        private static string Content(IFile file) => new StreamReader(file.GetFileStream()).ReadToEnd();

        private static List<string> Entries(Stream klpb)
        {
            // The stream was just written, so it is rewound before the zip is read. The entry
            // names are sorted so the assertions don't depend on zip order.
            klpb.Position = 0;
            using (var zip = ZipFile.Read(klpb))
            {
                return zip.EntryFileNames.OrderBy(name => name).ToList();
            }
        }

        [Fact]
        public void CreatesABatchFileWithMetadataAtEachLevelAndReopensIt()
        {
            var onDisk = Path.Combine(_folder, "scan.pdf");
            // "pdf bytes" is 9 characters, which gives the Size of 9 checked after reopening.
            File.WriteAllText(onDisk, "pdf bytes");
            using (var batch = new PortableBatch(BatchPath))
            {
                Assert.Empty(batch.Documents);
                batch.Name = "Invoices";
                batch.SetMetadata("General", "BatchSourceName", "Mailroom");
                var document = batch.Documents.Add();
                document.SetMetadata("Index", "Customer", "ACME");
                // A file added from a disk path keeps that file's name, scan.pdf.
                document.Files.Add(onDisk, DocumentFileType.PDF).SetMetadata("File", "Origin", "disk");
                document.Files.Add("notes.txt", Text("notes"), DocumentFileType.Generic);
                var page = document.Pages.Add();
                page.SetMetadata("Page", "Side", "front");
                page.Files.Add("front.tif", Text("tiff bytes"), PageFileType.Image_TIFF).SetMetadata("Image", "Dpi", "300");
                page.Files.Add("front.xml", Text("<ocr/>"), PageFileType.XML_GenericText);
                // Save with no argument writes to the path the batch was opened with.
                batch.Save();
            }

            using (var batch = new PortableBatch(BatchPath))
            {
                Assert.Equal("Invoices", batch.Name);
                Assert.Equal("Mailroom", batch.GetMetadata("General", "BatchSourceName"));
                var document = Assert.Single(batch.Documents);
                Assert.Equal("ACME", document.GetMetadata("Index", "Customer"));
                // Files keep the order in which they were added.
                Assert.Equal(new[] { "scan.pdf", "notes.txt" }, document.Files.Select(file => file.Name));
                Assert.Equal(DocumentFileType.PDF, document.Files[0].Type);
                Assert.Equal(DocumentFileType.Generic, document.Files[1].Type);
                Assert.Equal("disk", document.Files[0].GetMetadata("File", "Origin"));
                Assert.Equal(9, document.Files[0].Size);
                Assert.Equal("pdf bytes", Content(document.Files[0]));
                // The content is read a second time to show that every GetFileStream call gives
                // the whole file again.
                Assert.Equal("pdf bytes", Content(document.Files[0]));
                Assert.Equal("notes", Content(document.Files[1]));
                var page = Assert.Single(document.Pages);
                Assert.Equal("front", page.GetMetadata("Page", "Side"));
                Assert.Equal(PageFileType.Image_TIFF, page.Files[0].Type);
                Assert.Equal(PageFileType.XML_GenericText, page.Files[1].Type);
                Assert.Equal("300", page.Files[0].GetMetadata("Image", "Dpi"));
                Assert.Equal("tiff bytes", Content(page.Files[0]));
                Assert.Equal("tiff bytes", Content(page.Files[0]));
                Assert.Equal("<ocr/>", Content(page.Files[1]));
            }
        }

        [Fact]
        public void SavesIntoItsOwnFileAgainAndAgain()
        {
            using (var batch = new PortableBatch(BatchPath))
            {
                var document = batch.Documents.Add();
                // A 5000-character file is saved, and then the batch is saved again into the same
                // file it was opened on. The first file must still read back in full afterward.
                document.Files.Add("first.txt", Text(new string('1', 5000)), DocumentFileType.Generic);
                batch.Save();
                document.Files.Add("second.txt", Text("second"), DocumentFileType.Generic);
                batch.Save();
                Assert.Equal(5000, Content(document.Files[0]).Length);
            }

            using (var batch = new PortableBatch(BatchPath))
            {
                var files = batch.Documents[0].Files;
                Assert.Equal("second", Content(files[1]));
                // Removal by index. After saving and reopening, the remaining file is renumbered
                // to index 0.
                files.Remove(0);
                batch.Save();
            }

            using (var batch = new PortableBatch(BatchPath))
            {
                var file = Assert.Single(batch.Documents[0].Files);
                Assert.Equal("second", Content(file));
                Assert.Equal(0, file.Index);
            }
        }

        [Fact]
        public void InMemoryBatchSavesToAStreamAndReopensFromIt()
        {
            var saved = new MemoryStream();
            using (var batch = new PortableBatch())
            {
                batch.Documents.Add().Pages.Add().Files.Add("page.jpg", Text("jpeg"), PageFileType.Image_JPEG);
                // An in-memory batch takes Save with no target as well as Save to a stream.
                batch.Save();
                batch.Save(saved);
            }

            using (var batch = new PortableBatch(saved))
            {
                var file = batch.Documents[0].Pages[0].Files[0];
                Assert.Equal(PageFileType.Image_JPEG, file.Type);
                Assert.Equal("jpeg", Content(file));
                batch.Documents.Add();
                // Save with no target writes back into the stream the batch was opened from. The
                // copy below reads it back with two documents.
                batch.Save();
            }

            using (var batch = new PortableBatch(new MemoryStream(saved.ToArray())))
            {
                Assert.Equal(2, batch.Documents.Count());
            }
        }

        [Fact]
        public void RemovingDocumentsPagesAndFilesDeletesTheirEntries()
        {
            var saved = new MemoryStream();
            using (var batch = new PortableBatch())
            {
                var first = batch.Documents.Add();
                first.Files.Add("first.pdf", Text("1"), DocumentFileType.PDF);
                var second = batch.Documents.Add();
                second.Files.Add("kept.pdf", Text("2"), DocumentFileType.PDF);
                second.Files.Add("dropped.pdf", Text("3"), DocumentFileType.PDF);
                second.Pages.Add().Files.Add("dropped.tif", Text("4"), PageFileType.Image_TIFF);
                second.Pages.Add().Files.Add("kept.tif", Text("5"), PageFileType.Image_TIFF);
                // Removal works by object or by index. The document and page that remain are
                // renumbered to index 0.
                batch.Documents.Remove(first);
                second.Pages.Remove(0);
                second.Files.Remove(second.Files[1]);
                Assert.Equal(0, second.Index);
                Assert.Equal(0, second.Pages[0].Index);
                batch.Save(saved);
            }

            // Only batch.xml and the two kept files remain. Entry names end with "_" plus the file
            // name, so no entry is left behind for any removed item.
            var entries = Entries(saved);
            Assert.Equal(3, entries.Count);
            Assert.Contains("batch.xml", entries);
            Assert.Contains(entries, name => name.EndsWith("_kept.pdf"));
            Assert.Contains(entries, name => name.EndsWith("_kept.tif"));
            using (var batch = new PortableBatch(saved))
            {
                var document = Assert.Single(batch.Documents);
                Assert.Equal("kept.pdf", Assert.Single(document.Files).Name);
                Assert.Equal("kept.tif", Assert.Single(Assert.Single(document.Pages).Files).Name);
            }
        }

        [Fact]
        public void MovesDocumentsPagesAndFilesToTheFrontAndBack()
        {
            var saved = new MemoryStream();
            using (var batch = new PortableBatch())
            {
                foreach (var name in new[] { "b", "c", "d" })
                {
                    batch.Documents.Add().SetMetadata("Index", "Name", name);
                }
                // Add(0) inserts at the front, giving a b c d. Move(3, 0) brings d to the front: d
                // a b c. Move(2, d) then puts d at index 2: a b d c.
                batch.Documents.Add(0).SetMetadata("Index", "Name", "a");
                batch.Documents.Move(3, 0);
                batch.Documents.Move(2, batch.Documents[0]);
                Assert.Equal("abdc", string.Concat(batch.Documents.Select(document => document.GetMetadata("Index", "Name"))));

                var pages = batch.Documents[0].Pages;
                var first = pages.Add();
                var second = pages.Add();
                // Move(from, to) swaps the two pages, and Move(1, second) moves them back, so the
                // overload with an item takes the target index first.
                pages.Move(1, 0);
                Assert.Same(second, pages[0]);
                pages.Move(1, second);
                Assert.Same(first, pages[0]);

                var files = pages[0].Files;
                foreach (var name in new[] { "1.tif", "2.tif", "3.tif" })
                {
                    files.Add(name, Text(name), PageFileType.Image_TIFF);
                }
                // 1 2 3 becomes 2 3 1, Move(0, "1.tif") makes 1 2 3 again, and moving 3.tif to
                // index 1 gives 1 3 2.
                files.Move(0, 2);
                files.Move(0, "1.tif");
                files.Move(1, files[2]);
                Assert.Equal(new[] { "1.tif", "3.tif", "2.tif" }, files.Select(file => file.Name));
                Assert.Equal(new[] { 0, 1, 2 }, files.Select(file => file.Index));
                batch.Save(saved);
            }

            using (var batch = new PortableBatch(saved))
            {
                Assert.Equal("abdc", string.Concat(batch.Documents.Select(document => document.GetMetadata("Index", "Name"))));
                // Each file's content is its own name, so comparing content shows the order
                // survived the save.
                Assert.Equal(new[] { "1.tif", "3.tif", "2.tif" }, batch.Documents[0].Pages[0].Files.Select(Content));
            }
        }

        [Fact]
        public void MetadataIsOverwrittenWithinABucketAndAMissingKeyThrows()
        {
            using (var batch = new PortableBatch())
            {
                // Setting the same bucket and key again replaces the value. The bucket keeps one
                // value per key: checked, then ops.
                batch.SetMetadata("General", "Status", "new");
                batch.SetMetadata("General", "Status", "checked");
                batch.SetMetadata("General", "Owner", "ops");
                Assert.Equal(new[] { "checked", "ops" }, batch.Metadata["General"].Values);
                // A missing key and a missing bucket both throw KeyNotFoundException.
                Assert.Throws<KeyNotFoundException>(() => batch.GetMetadata("General", "Missing"));
                Assert.Throws<KeyNotFoundException>(() => batch.GetMetadata("Missing", "Status"));
            }
        }

        [Fact]
        public void FilesThatTheBatchDoesNotHoldAreRefused()
        {
            using (var other = new PortableBatch())
            using (var batch = new PortableBatch())
            {
                // This file belongs to another batch.
                var stranger = other.Documents.Add().Files.Add("stranger.pdf", Text("x"), DocumentFileType.PDF);
                var files = batch.Documents.Add().Files;
                files.Add("own.pdf", Text("y"), DocumentFileType.PDF);
                // An unknown name and a foreign file both give FileNotFoundException, and the
                // batch's own file list stays unchanged.
                Assert.Throws<FileNotFoundException>(() => files.Move(0, "missing.pdf"));
                Assert.Throws<FileNotFoundException>(() => files.Remove(stranger));
                Assert.Single(files);
            }
        }
    }
}
