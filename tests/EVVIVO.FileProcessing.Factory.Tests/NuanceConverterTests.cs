/*
 * Checks that the converter factory finds converters and that they work. A factory is built over
 * the plug-ins in the test's base directory once both licence flags are set. The tests look
 * converters up by a MIME-type pair or by file-type interfaces, read their default settings, and
 * run real conversions. Each result is checked for page count, pixel size, sample pixels, TIFF
 * tags or PDF page count. Inputs come from TestFile, which builds a PDF, TIFF or JPEG in memory
 * with known sizes and known black areas. The licensing failure runs through UnlicensedProbe,
 * because licence states last for the whole process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Autofac.Core.Registration;
using BitMiracle.LibTiff.Classic;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using Kofax.OmniPageCSDK.Objects;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace EVVIVO.FileProcessing.Factory.Tests
{
    public class NuanceConverterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets a factory of
        /// its own, and Dispose releases it.
        /// </summary>
        private readonly FileProcessingFactory _factory;

        public NuanceConverterTests()
        {
            // every lookup by MIME type builds the converters of both plug-ins
            Engine.SetLicensedForTesting();
            // Both flags are needed. Licensing only the second one still makes a lookup fail with
            // the engine's LicensingException, as the last test shows.
            Aspose.Licensing.SetLicensedForTesting();
            // The plug-ins are loaded from the folder the test assembly runs in.
            _factory = new FileProcessingFactory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose() => _factory.Dispose();

        [Fact]
        public void FindsConvertersByMimeTypesAndByFileTypes()
        {
            // Looking up by MIME types gives a converter that is checked by its runtime type name.
            // Looking up by file-type interfaces gives one that is checked by the MIME types it
            // reports.
            var byName = _factory.GetConverterByName("application/pdf", "image/png");
            Assert.Equal("PDFToPNG", byName.GetType().Name);

            var byType = _factory.GetConverter<ITIFFileType, IPDFFileType>();
            Assert.Equal("image/tiff", byType.InputMimeType);
            Assert.Equal("application/pdf", byType.OutputMimeType);
        }

        [Fact]
        public void TypesThatNoPluginServesAreRefused()
        {
            // The two lookups refuse in different ways. By name, a pair that no plug-in serves
            // gives null. The generic lookup lets the container's ComponentNotRegisteredException
            // through.
            Assert.Null(_factory.GetConverterByName("image/png", "application/msword"));
            Assert.Throws<ComponentNotRegisteredException>(() => _factory.GetConverter<IXPSFileType, IPDFFileType>());
        }

        [Fact]
        public void ConfigDefinitionGivesTheDefaultSettings()
        {
            // BuildDefaultValues turns a converter's config definition into a parameter set filled
            // with each parameter's default, which is read back by name and type.
            var tiff = _factory.GetConverterByName("application/pdf", "image/tiff").GetConvertConfigDefinition().BuildDefaultValues();
            Assert.Equal("LZW", tiff.GetStringParameterValue("Compression"));
            Assert.Equal(300, tiff.GetIntegerParameterValue("DPI"));
            Assert.Equal(24, tiff.GetIntegerParameterValue("ColorDepth"));
            Assert.True(tiff.GetBooleanParameterValue("ConfigureFiles"));
            Assert.Equal(180000, tiff.GetIntegerParameterValue("KLEngineTimeout"));

            var png = _factory.GetConverterByName("image/tiff", "image/png").GetConvertConfigDefinition().BuildDefaultValues();
            Assert.Equal(1000, png.GetIntegerParameterValue("Width"));
            // PNG output defaults to a colour depth of 0, unlike the 24 used by TIFF output.
            Assert.Equal(0, png.GetIntegerParameterValue("ColorDepth"));
            Assert.False(png.GetBooleanParameterValue("Condense"));
        }

        [Theory]
        [InlineData("application/pdf", 2)]
        [InlineData("image/tiff", 3)]
        [InlineData("image/jpeg", 1)]
        public void ConvertsEveryPageToPngOfTheAskedWidth(string inputMimeType, int pages)
        {
            var converter = _factory.GetConverterByName(inputMimeType, "image/png");
            var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();
            // Only the width is set, so the height comes from the page shape. Every test page is
            // 2:1 (288 x 144 pt, or 300 x 150 px), so 400 px wide gives 200 px high.
            parameters.SetIntegerParameter("Width", 400);

            // The image overload returns one file per input page, and ToList runs the whole
            // conversion before the count is checked.
            var images = converter.Convert(new[] { TestFile(inputMimeType) }, parameters).ToList();

            Assert.Equal(pages, images.Count);
            foreach (var file in images)
                using (file)
                using (var image = new Bitmap(file.GetStream()))
                {
                    Assert.Equal("image/png", file.GetMimeType());
                    // On the first PDF page the rectangle covers 20–120 by 20–70 pt. At 400/288 px
                    // per pt that is about 28–167 by 28–97 px, so (100, 50) falls inside it.
                    Assert.Equal(400, image.Width);
                    Assert.Equal(200, image.Height);
                    // every test page is black there and white in its lower right corner
                    Assert.True(image.GetPixel(100, 50).R < 64);
                    Assert.True(image.GetPixel(390, 190).R > 192);
                }
        }

        [Theory]
        [InlineData("application/pdf", 2)]
        [InlineData("image/tiff", 3)]
        public void WritesEveryPageAsTiffWithTheAskedCompression(string inputMimeType, int pages)
        {
            var converter = _factory.GetConverterByName(inputMimeType, "image/tiff");
            var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();
            // CCITT Group 4 is a bilevel compression, so the colour depth is lowered to 1 bit
            // along with it.
            parameters.SetStringParameter("Compression", FileCompression.CCITT4.ToString());
            parameters.SetIntegerParameter("ColorDepth", 1);
            // A fresh folder with a GUID name keeps runs apart, and the finally block deletes it
            // even when an assertion fails.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                // This overload takes a function from page index to output path and returns the
                // paths it wrote.
                var written = converter.Convert(new[] { TestFile(inputMimeType) }, i => Path.Combine(folder, $"page{i}.tif"), parameters).ToList();

                // Pages are numbered from 0 and the paths come back in page order: page0.tif,
                // page1.tif, and so on.
                Assert.Equal(Enumerable.Range(0, pages).Select(i => Path.Combine(folder, $"page{i}.tif")), written);
                foreach (var path in written)
                    using (var tiff = Tiff.Open(path, "r"))
                    {
                        Assert.Equal(1, tiff.NumberOfDirectories());
                        Assert.Equal(Compression.CCITTFAX4, (Compression)tiff.GetField(TiffTag.COMPRESSION)[0].ToInt());
                        Assert.Equal(1, tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt());
                        // a 288 x 144 pt PDF page at 300 DPI; the TIFF pages keep their pixels
                        Assert.Equal(inputMimeType == "application/pdf" ? 1200 : 300, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                        // 288 pt is 4 inches, so the PDF pages come out 4 × 300 = 1200 px wide.
                        // Both inputs get the default 300 DPI in the resolution tag.
                        Assert.Equal(300, (int)tiff.GetField(TiffTag.XRESOLUTION)[0].ToFloat());
                    }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void JoinsTiffPagesIntoOnePdf()
        {
            var converter = _factory.GetConverter<ITIFFileType, IPDFFileType>();
            var parameters = converter.GetConvertConfigDefinition().BuildDefaultValues();

            // The generic converter takes ITIFFileType input, hence the cast. Its one output file
            // holds every page of the input.
            var pdf = converter.Convert(new[] { (ITIFFileType)TestFile("image/tiff") }, parameters).Single();

            using (pdf)
            using (var document = PdfReader.Open(pdf.GetStream(), PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, document.PageCount);
                // The page count also comes back as a string in the output file's metadata.
                Assert.Equal("3", pdf.GetMetadata()["PageCount"]);
                // 300 x 150 px at 300 DPI
                Assert.Equal(72, document.Pages[0].Width.Point, 1);
            }
        }

        [Fact]
        public void UnlicensedEngineGivesItsLicensingError()
        {
            // Passing false, true leaves the engine unlicensed and licenses the other plug-in. The
            // assertion matches the text of the exception that the lookup threw inside the fresh
            // domain.
            Assert.Contains("LicensingException: The OmniPage engine is not licensed", UnlicensedProbe.ErrorOfLookup("application/pdf", "image/png", false, true));
        }

        /// <summary>A two-page PDF of 288 x 144 pt pages, a three-page TIFF of 300 x 150 px pages, or such a JPEG that stores no resolution.</summary>
        internal static IFileType TestFile(string mimeType)
        {
            // One stream serves all three branches. Only the branch for the asked MIME type writes
            // to it, and anything other than PDF or JPEG gets the TIFF.
            var stream = new MemoryStream();
            if (mimeType == "application/pdf")
            {
                using (var document = new PdfDocument())
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var page = document.AddPage();
                        page.Width = XUnit.FromPoint(288);
                        page.Height = XUnit.FromPoint(144);
                        using (var graphics = XGraphics.FromPdfPage(page))
                            graphics.DrawRectangle(XBrushes.Black, 20 + 40 * i, 20, 100, 50);
                    }
                    // The false argument keeps PdfSharp from closing the stream, so PDFFileType
                    // can still use it.
                    document.Save(stream, false);
                }
                return new PDFFileType(stream);
            }
            if (mimeType == "image/jpeg")
            {
                using (var image = new Bitmap(300, 150))
                {
                    using (var graphics = Graphics.FromImage(image))
                    {
                        graphics.Clear(Color.White);
                        graphics.FillRectangle(Brushes.Black, 0, 0, 150, 150);
                    }
                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                // The image was just saved into the stream, so it is rewound before being handed
                // on.
                stream.Position = 0;
                return new JPGFileType(stream);
            }
            // LibTiff writes through TiffStream into the memory stream; "test" is only the name
            // LibTiff gives that client.
            using (var tiff = Tiff.ClientOpen("test", "w", stream, new TiffStream()))
            {
                for (int page = 0; page < 3; page++)
                {
                    // Every page becomes its own directory, so all tags are set again before its
                    // rows are written.
                    tiff.SetField(TiffTag.IMAGEWIDTH, 300);
                    tiff.SetField(TiffTag.IMAGELENGTH, 150);
                    tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                    tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
                    tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                    tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                    // 150 rows per strip makes each page a single strip.
                    tiff.SetField(TiffTag.ROWSPERSTRIP, 150);
                    tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
                    var row = new byte[300 * 3];
                    for (int y = 0; y < 150; y++)
                    {
                        for (int x = 0; x < row.Length; x++)
                            row[x] = (byte)(x / 3 < 150 + 50 * page ? 0 : 255);
                        tiff.WriteScanline(row, y);
                    }
                    // WriteDirectory finishes the current page; the next SetField calls start a
                    // new one.
                    tiff.WriteDirectory();
                }
            }
            // The written bytes are copied into a new stream that starts at position 0.
            return new TIFFileType(new MemoryStream(stream.ToArray()));
        }
    }
}
