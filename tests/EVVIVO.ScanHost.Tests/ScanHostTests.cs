/*
 * Drives ScanHost end to end: each test lists the TWAIN sources or runs a blocking scan, then
 * checks the TIFF files written into a fresh temporary store. The Scan helper wires the host's
 * callbacks into the page list, message list and completion flag, polls IsRunning until the worker
 * ends, then waits out the host's trailing Finished state. Tags reads the TIFF header fields that
 * the assertions compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BitMiracle.LibTiff.Classic;
using EVVIVO.ScanHost.Contracts;
using EVVIVO.ScanHost.Contracts.Configuration.Profile;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;
using Xunit;

namespace EVVIVO.ScanHost.Tests
{
    /// <summary>ScanHost starting a real EVVIVO.ScanWorker process over the virtual TWAIN scanner; one worker at a time.</summary>
    public class ScanHostTests : IDisposable
    {
        /// <summary>
        /// Passed as the installation path to both GetScanners and BeginScan.
        /// </summary>
        private static readonly string InstallationPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own directory, created in
        /// the constructor and deleted recursively in Dispose.
        /// </summary>
        private readonly string _store = Path.Combine(Path.GetTempPath(), "scanhost-" + Guid.NewGuid());
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Each entry is a saved page path and the compressed flag the host reported for it.
        /// </summary>
        private readonly List<KeyValuePair<string, bool>> _pages = new List<KeyValuePair<string, bool>>();
        private bool _completed;

        public ScanHostTests()
        {
            Directory.CreateDirectory(_store);
        }

        public void Dispose()
        {
            Directory.Delete(_store, true);
        }

        private static ScannerInformation Scanner(string name)
        {
            // Single throws if no source, or more than one, has that name.
            return ScanHost.GetScanners(new ConsoleLogger(), InstallationPath).Single(s => s.ScannerName == name);
        }

        private void Scan(ScannerInformation scanner, ScanSettings settings, string store)
        {
            // Messages arrive as batches and are appended in order, so tests can compare the whole
            // sequence.
            ScanHost.BeginScan(scanner, new ConsoleLogger(), (path, compressed) => _pages.Add(new KeyValuePair<string, bool>(path, compressed)),
                () => _completed = true, _messages.AddRange, settings, store, true, InstallationPath);
            // The host answers itself Finished for up to a second after its worker exits: let that pass before the next call.
            while (ScanHost.IsRunning())
            {
                Thread.Sleep(50);
            }
            Thread.Sleep(1500);
        }

        /// <summary>Width, height, bits per sample, samples per pixel, compression and x resolution of a TIFF file.</summary>
        private static object[] Tags(string path)
        {
            using (var tiff = Tiff.Open(path, "r"))
            {
                // Only x resolution is read with a null check, so a file without it yields 0 there
                // instead of throwing.
                return new object[]
                {
                    tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt(),
                    tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt(), tiff.GetField(TiffTag.SAMPLESPERPIXEL)[0].ToInt(),
                    (Compression)tiff.GetField(TiffTag.COMPRESSION)[0].ToInt(), (int)Math.Round(tiff.GetField(TiffTag.XRESOLUTION)?[0].ToFloat() ?? 0)
                };
            }
        }

        [Fact]
        public void ListsTheTwainSources()
        {
            var scanners = ScanHost.GetScanners(new ConsoleLogger(), InstallationPath);

            // The ids follow the listing order, so "0" is the Virtual Scanner and "1" the
            // ImageTrac source.
            Assert.Equal(new[] { "Virtual Scanner", "Virtual ImageTrac DS" }, scanners.Select(s => s.ScannerName));
            Assert.Equal(new[] { "0", "1" }, scanners.Select(s => s.ScannerId));
            Assert.All(scanners, s => Assert.Equal("TWAIN", s.ScannerType));
        }

        [Fact]
        public void ScansGrayscaleDuplexPagesAtTheSetSizeAndResolution()
        {
            Scan(Scanner("Virtual Scanner"), new ScanSettings { Mode = ColorMode.GrayScale, Resolution = 200, Type = ScanType.Duplex, Size = PaperSize.Letter }, _store);

            Assert.True(_completed);
            Assert.Empty(_messages);
            // Duplex gives two sides per sheet: 4 pages here against 2 in the simplex scans.
            Assert.Equal(4, _pages.Count);
            Assert.All(_pages, p =>
            {
                Assert.Equal(_store, Path.GetDirectoryName(p.Key));
                // Letter at 200 dpi is 8.5×200 = 1700 by 11×200 = 2200 pixels; grayscale means 8
                // bits in one sample, stored uncompressed.
                Assert.Equal(new object[] { 1700, 2200, 8, 1, Compression.NONE, 200 }, Tags(p.Key));
            });
        }

        [Fact]
        public void UnsupportedSettingsComeBackAsMessagesAndTheScanGoesOn()
        {
            Scan(Scanner("Virtual Scanner"), new ScanSettings { Mode = ColorMode.BlackWhite, Resolution = 1200, Size = PaperSize.Auto }, _store);

            // Each rejected capability yields one message, and the exact order is asserted.
            Assert.Equal(new[]
            {
                "Capability: ICAP_XRESOLUTION does not support value: 1200",
                "Capability: ICAP_YRESOLUTION does not support value: 1200",
                "Setting this capability is not supported: ICAP_AUTOMATICBORDERDETECTION",
                "Capability: ICAP_SUPPORTEDSIZES does not support value: NONE"
            }, _messages);
            Assert.True(_completed);
            // The scanner keeps its own letter size and 200 dpi; bitonal pages come Group 4 compressed.
            Assert.Equal(2, _pages.Count);
            Assert.All(_pages, p =>
            {
                Assert.True(p.Value);
                // Bitonal means 1 bit in one sample, and the page callback reports it as
                // compressed.
                Assert.Equal(new object[] { 1700, 2200, 1, 1, Compression.CCITTFAX4, 200 }, Tags(p.Key));
            });
        }

        [Fact]
        public void AnImageTracTakesNativeTransfersThatTheWorkerSaves()
        {
            Scan(Scanner("Virtual ImageTrac DS"), new ScanSettings { Mode = ColorMode.Color, Resolution = 100, Size = PaperSize.A5, Orientation = PageOrientation.Landscape }, _store);

            Assert.True(_completed);
            Assert.Equal(2, _pages.Count);
            // A5 landscape at 100 dpi is 8.27×100 = 827 by 5.83×100 = 583; colour is 8 bits in
            // three samples. Only these four tags are compared.
            Assert.All(_pages, p => Assert.Equal(new object[] { 827, 583, 8, 3 }, Tags(p.Key).Take(4)));
        }

        [Fact]
        public void AFailedTransferReachesTheHostAsAnError()
        {
            // A path that is never created, so saving a transferred page fails.
            var missing = Path.Combine(_store, "missing");

            // Assert.Throws matches the exact type, so the host must raise a plain Exception, not
            // a subclass.
            var error = Assert.Throws<Exception>(() => Scan(Scanner("Virtual Scanner"), new ScanSettings(), missing));

            Assert.Contains("acquire error", error.Message);
            Assert.Empty(_pages);
        }
    }
}
