/*
 * Checks that settings objects from the v151 contract convert into the current configuration types
 * through their constructors. One test checks which separation type the old scan options select
 * and that its settings travel as a JSON string; the other checks that the scanner's identity
 * carries over while mode, resolution and scan type come out as fixed values.
 */
using System.Collections.Generic;
using EVVIVO.ScanHost.Contracts.Configuration;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;
using Newtonsoft.Json;
using Xunit;
using v151 = EVVIVO.ScanHost.Contracts.Versioned.v151;

namespace EVVIVO.ScanHost.Contracts.Tests
{
    public class UpgradeTests
    {
        [Fact]
        public void ScanOptionsBecomeBlankPageOrPageCountSeparation()
        {
            // A threshold of 2048 selects BlankPage, and the Settings JSON deserialises back to
            // that same threshold.
            var blank = new SeparationSettings(new v151.ScanOptions { BlankPageBytesThreshold = 2048 });
            Assert.Equal(SeparationType.BlankPage, blank.Type);
            Assert.Equal(2048, JsonConvert.DeserializeObject<BlankPageSeparationSettings>(blank.Settings).BlankPageBytesThreshold);

            // With the threshold at -1 and a page-count list given, the choice falls to PageCount,
            // and the list survives the JSON round trip in order.
            var count = new SeparationSettings(new v151.ScanOptions { BlankPageBytesThreshold = -1, PagesPerDocumentOptions = new List<int> { 2, 3 } });
            Assert.Equal(SeparationType.PageCount, count.Type);
            Assert.Equal(new[] { 2, 3 }, JsonConvert.DeserializeObject<PageCountSeparationOptions>(count.Settings).PagesPerDocumentOptions);
        }

        [Fact]
        public void ScannerSettingsKeepTheScannerAndTakeTodaysDefaults()
        {
            // Only type, name and the ShowConfiguration flag are asserted to carry over; the
            // colour mode, 300 dpi and simplex asserted below are not in the old object.
            var upgraded = new ScannerSettings(new v151.ScannerSettings { Type = "TWAIN", ScannerId = "0", ScannerName = "Virtual", ShowConfiguration = true });
            Assert.Equal("Virtual", upgraded.ScannerInformation.ScannerName);
            Assert.Equal("TWAIN", upgraded.ScannerInformation.ScannerType);
            Assert.Equal(ColorMode.BlackWhite, upgraded.ScanSettings.Mode);
            Assert.Equal(300, upgraded.ScanSettings.Resolution);
            Assert.Equal(ScanType.Simplex, upgraded.ScanSettings.Type);
            Assert.True(upgraded.ScanSettings.ShowConfiguration);
        }
    }
}
