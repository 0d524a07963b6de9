/*
 * Renders word documents, workbooks, presentations and mails to page images through the converters
 * of a FileProcessingFactory, then checks page counts, sizes and that something was drawn. Each
 * input is built in memory with the matching library, wrapped in a file type, and passed to the
 * converter found by its MIME types, with default parameters plus a Width of 850. The pages come
 * back as streams, which are read into Bitmaps. The constructor marks both engines as licensed for
 * testing before building the factory, and xUnit calls Dispose after each test to release it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Convert.Common.Options;
using Kofax.OmniPageCSDK.Objects;
using MimeKit;
using NPOI.XSSF.UserModel;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace EVVIVO.FileProcessing.Factory.Tests
{
    public class AsposeConverterTests : IDisposable
    {
        private const string Docx = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        private readonly FileProcessingFactory _factory;
        private readonly FileTypeLocator _locator = new FileTypeLocator();

        public AsposeConverterTests()
        {
            // Both licensing calls come before the factory is created over the base directory.
            Engine.SetLicensedForTesting();
            Aspose.Licensing.SetLicensedForTesting();
            _factory = new FileProcessingFactory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose() => _factory.Dispose();

        [Theory]
        [InlineData(Docx, 2)]
        [InlineData("application/rtf", 1)]
        public void RendersWordDocumentsToTiffPages(string mimeType, int pages)
        {
            var input = new MemoryStream();
            // The DOCX gets 60 paragraphs, enough for two pages at the rendered size; the RTF is a
            // short letter that fits on one.
            if (mimeType == Docx)
                using (var document = WordprocessingDocument.Create(input, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                    document.AddMainDocumentPart().Document = new W.Document(new W.Body(
                        Enumerable.Range(1, 60).Select(i => new W.Paragraph(new W.Run(new W.Text($"Paragraph {i} of the letter."))))));
            else
            {
                var rtf = Encoding.ASCII.GetBytes(@"{\rtf1\ansi{\fonttbl\f0 Arial;}\f0 Dear customer,\par your invoice is attached.\par}");
                input.Write(rtf, 0, rtf.Length);
            }

            // The bytes are copied into a fresh MemoryStream so the converter reads from position
            // 0 rather than from the end where writing left input.
            var images = Convert(mimeType, "image/tiff", _locator.GetFileType(mimeType, new MemoryStream(input.ToArray())));

            Assert.Equal(pages, images.Count);
            // The pages keep an 8.5 : 11 ratio, so a width of 850 gives a height of 1100.
            Assert.All(images, image => Assert.Equal(new Size(850, 1100), image.Size));
            Assert.All(images, image => Assert.True(HasInk(image)));
        }

        [Fact]
        public void RendersEverySheetOfAWorkbookToPngPages()
        {
            var input = new MemoryStream();
            using (var workbook = new XSSFWorkbook())
            {
                var sheet = workbook.CreateSheet("Invoices");
                for (int r = 0; r < 60; r++)
                    sheet.CreateRow(r).CreateCell(0).SetCellValue($"Invoice {r}");
                workbook.CreateSheet("Totals").CreateRow(0).CreateCell(1).SetCellValue(1234.5);
                // Writing with true leaves the MemoryStream open, so its bytes can still be taken
                // afterwards.
                workbook.Write(input, true);
            }

            var images = Convert("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "image/png", new XLSXFileType(new MemoryStream(input.ToArray())));

            // 48 rows a page: the first sheet takes two pages, the second one
            Assert.Equal(3, images.Count);
            Assert.All(images, image => Assert.True(HasInk(image)));
        }

        [Fact]
        public void RendersEverySlideToItsOwnPage()
        {
            var input = new MemoryStream();
            using (var document = PresentationDocument.Create(input, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                var part = document.AddPresentationPart();
                // 9144000 x 6858000 EMU at 914400 EMU per inch is 10 x 7.5 inches; at 850 px wide
                // that gives 637.5, checked below as 637.
                part.Presentation = new P.Presentation(new P.SlideIdList(), new P.SlideSize { Cx = 9144000, Cy = 6858000 });
                for (uint i = 0; i < 3; i++)
                {
                    var slide = part.AddNewPart<SlidePart>();
                    slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(
                        new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text($"Slide {i + 1}"))))))));
                    // Slide ids start at 256 because a PresentationML slide id list takes no lower
                    // ids.
                    part.Presentation.SlideIdList.Append(new P.SlideId { Id = 256 + i, RelationshipId = part.GetIdOfPart(slide) });
                }
            }

            var images = Convert("application/vnd.openxmlformats-officedocument.presentationml.presentation", "image/png", new PPTXFileType(new MemoryStream(input.ToArray())));

            Assert.Equal(3, images.Count);
            Assert.All(images, image => Assert.Equal(new Size(850, 637), image.Size));
            Assert.All(images, image => Assert.True(HasInk(image)));
        }

        [Fact]
        public void RendersAMailAndItsAttachmentWithTheMailsMetadata()
        {
            // Subject, sender, To and Cc are set so the first page's metadata can be compared with
            // them; the Sensitivity header is checked later as "Confidential".
            var mail = new MimeMessage { Subject = "Scanned invoice", Date = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.Zero) };
            mail.From.Add(MailboxAddress.Parse("sender@example.com"));
            mail.To.Add(MailboxAddress.Parse("to@example.com"));
            mail.Cc.Add(MailboxAddress.Parse("cc@example.com"));
            mail.Headers.Add("Sensitivity", "Company-Confidential");
            var body = new BodyBuilder { TextBody = "Please find the scan attached." };
            // A 200 x 100 all-black PNG is attached twice under the same name, to see how the
            // second is renamed.
            using (var scan = new Bitmap(200, 100))
            using (var png = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(scan))
                    graphics.Clear(Color.Black);
                scan.Save(png, ImageFormat.Png);
                body.Attachments.Add("scan.png", png.ToArray(), ContentType.Parse("image/png"));
                body.Attachments.Add("scan.png", png.ToArray(), ContentType.Parse("image/png"));
            }
            mail.Body = body.ToMessageBody();
            var input = new MemoryStream();
            mail.WriteTo(input);

            var converter = _factory.GetConverter<IEMLFileType, ITIFFileType>();
            var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();
            // MessageWithSeparated gives the mail and each attachment a page of their own, so one
            // mail with two attachments yields three pages.
            parameters.SetStringParameter("Attachment", EmailAttachment.MessageWithSeparated.ToString());
            parameters.SetIntegerParameter("Width", 850);
            var pages = converter.Convert(new[] { new EMLFileType(new MemoryStream(input.ToArray())) }, parameters).ToList();

            Assert.Equal(3, pages.Count);
            var message = pages[0].GetMetadata();
            Assert.Equal("Scanned invoice", message["Subject"]);
            Assert.Equal("sender@example.com", message["From"]);
            Assert.Equal("to@example.com", message["To"]);
            Assert.Equal("cc@example.com", message["CC"]);
            Assert.Equal("2", message["AttachCount"]);
            Assert.Equal("Confidential", message["Sensitivity"]);
            Assert.Equal("scan.png", pages[1].GetMetadata()["AttachmentName"]);
            // The second attachment of the same name is reported as "scan (2).png".
            Assert.Equal("scan (2).png", pages[2].GetMetadata()["AttachmentName"]);
            // The attachment page keeps the attachment's 200 x 100 size rather than the 850 width.
            using (var attachment = Image.FromStream(pages[1].GetStream()))
                Assert.Equal(new Size(200, 100), attachment.Size);

            // written to files, the mail's and the attachments' pages each get a path of their own
            var folder = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // This overload takes a function that builds each output path and returns the paths it
            // wrote; three distinct paths mean no page overwrote another.
            var paths = converter.Convert(new[] { new EMLFileType(new MemoryStream(input.ToArray())) }, i => Path.Combine(folder, i + ".tif"), parameters).ToList();
            Assert.Equal(3, paths.Distinct().Count());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UnlicensedConverterGivesItsLicensingError()
        {
            // The lookup error text must carry the licensing message.
            Assert.Contains("is not licensed: the licence given is not valid", UnlicensedProbe.ErrorOfLookup(Docx, "image/tiff", true, false));
        }

        /// <summary>Converts one file to pages 850 px wide and reads them back.</summary>
        private List<Bitmap> Convert(string inputMimeType, string outputMimeType, IFileType input)
        {
            // The converter is found by the two MIME types, and its own defaults are kept apart
            // from Width.
            var converter = _factory.GetConverterByName(inputMimeType, outputMimeType);
            var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();
            parameters.SetIntegerParameter("Width", 850);
            return converter.Convert(new[] { input }, parameters).Select(page =>
            {
                Assert.Equal(outputMimeType, page.GetMimeType());
                using (page)
                    return new Bitmap(page.GetStream());
            }).ToList();
        }

        /// <summary>Whether anything dark was drawn in the page's upper left quarter.</summary>
        private static bool HasInk(Bitmap image)
        {
            // Samples every second pixel across the top quarter of rows and the left half of
            // columns, so for an 850 x 1100 page rows 0 to 274 and columns 0 to 424; a brightness
            // under 0.5 counts as ink.
            for (int y = 0; y < image.Height / 4; y += 2)
                for (int x = 0; x < image.Width / 2; x += 2)
                    if (image.GetPixel(x, y).GetBrightness() < 0.5)
                        return true;
            return false;
        }
    }
}
