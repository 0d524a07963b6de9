/*
 * Tests BarcodeProcessor on the TIFF page from TestPage, which has one Code 128 barcode near the
 * top and one Code 39 barcode near the bottom. The tests read with the default settings, then
 * narrow the results with FilterBarcodes by symbology, field rectangle, read direction and value
 * regex. They also check the exceptions for a missing licence and a missing file. Each test sets
 * the static licence flag itself, because that state outlives a single test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Accusoft.ImagXpressSdk;
using ApiGenerator.Contracts.Objects;
using EVVIVO.ImageProcessing.Barcode.Contracts;
using Xunit;

namespace EVVIVO.ImageProcessing.Barcode.Tests
{
    public class BarcodeProcessorTests
    {
        private static ApiReturn<List<BarcodeResult>> Read(string path)
        {
            var processor = new BarcodeProcessor();
            // The null argument is cast to ApiParameter<List<BarcodeSymbology>> so that the right
            // overload is chosen. The settings are the config definition's defaults.
            return processor.Read(path, processor.GetConfigDefinition().BuildDefaultValues(), (ApiParameter<List<BarcodeSymbology>>)null);
        }

        [Fact]
        public void ReadsEveryBarcodeOfAPageWithTheDefaultSettings()
        {
            Licensing.SetLicensedForTests(true);

            var barcodes = Read(TestPage.Make()).Payload;

            Assert.Equal(2, barcodes.Count);
            var code128 = barcodes.Single(b => b.Type == BarcodeSymbology.Code128);
            var code39 = barcodes.Single(b => b.Type == BarcodeSymbology.Code39);
            Assert.Equal("INV-2024-0042", code128.Value);
            Assert.Equal("BATCH7", code39.Value);
            // The ranges match where TestPage draws the 200 px high codes: Code 128 at y 150–350
            // and Code 39 at y 1200–1400. The page size matches the 1200 x 1600 bitmap.
            Assert.InRange(code128.Location.Top, 150, 350);
            Assert.InRange(code39.Location.Top, 1200, 1400);
            Assert.Equal(1200, code39.PageWidth);
            Assert.Equal(1600, code39.PageHeight);
        }

        [Fact]
        public void FilterKeepsOnlyTheAskedSymbologyAreaAndSequence()
        {
            Licensing.SetLicensedForTests(true);
            var processor = new BarcodeProcessor();
            var barcodes = Read(TestPage.Make()).Payload;

            var code39Only = processor.FilterBarcodes(barcodes, new BarcodeIdentification { Symbology = { BarcodeSymbology.Code39 }, SequenceNumber = 0 }).Payload;
            // The rectangle 0, 0, 1200, 800 is the top half of the page, which holds only the Code
            // 128 barcode.
            var topHalf = processor.FilterBarcodes(barcodes, new BarcodeIdentification { Symbology = { BarcodeSymbology.Auto }, SequenceNumber = 0, FieldRectangle = new Rectangle(0, 0, 1200, 800) }).Payload;
            // Reading from the bottom upward leaves only the lowest barcode, the Code 39 one.
            var firstFromBottom = processor.FilterBarcodes(barcodes, new BarcodeIdentification { Symbology = { BarcodeSymbology.Auto }, ReadDirection = ReadDirection.BottomTop }).Payload;
            // "([" is not a valid regular expression. The failure comes back inside the ApiReturn,
            // as an error with a null payload, instead of being thrown.
            var badRegex = processor.FilterBarcodes(barcodes, new BarcodeIdentification { Symbology = { BarcodeSymbology.Auto }, ValueRegex = "([" });

            Assert.Equal("BATCH7", code39Only.Single().Value);
            Assert.Equal("INV-2024-0042", topHalf.Single().Value);
            Assert.Equal("BATCH7", firstFromBottom.Single().Value);
            Assert.Null(badRegex.Payload);
            Assert.True(badRegex.HasError());
        }

        [Fact]
        public void ReadFailsUnlicensedOrWithoutTheFile()
        {
            var page = TestPage.Make();

            Licensing.SetLicensedForTests(false);
            Assert.Throws<LicensingException>(() => Read(page));

            // The licence is turned back on so that the second failure can only come from the
            // missing file.
            Licensing.SetLicensedForTests(true);
            Assert.Throws<FileNotFoundException>(() => Read(page + ".missing"));
        }
    }
}
