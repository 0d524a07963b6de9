/*
 * Makes a 1200 x 1600 white TIFF page in the temp folder with two ZXing-drawn barcodes, 800 x 200
 * px each, at known places, and returns its path. Make leaves the file in place for the caller.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;

namespace EVVIVO.ImageProcessing.Barcode.Tests
{
    public static class TestPage
    {
        /// <summary>A TIFF page with a Code 128 barcode in its top half and a Code 39 barcode in its bottom half.</summary>
        public static string Make()
        {
            // A random file name lets each call write a new file without clashing with earlier
            // ones.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            using (var page = new Bitmap(1200, 1600))
            using (var graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                // Both codes start at x 100. Code 128 covers y 150–350 and Code 39 covers y
                // 1200–1400, so one lies in each half of the page.
                graphics.DrawImage(Code(BarcodeFormat.CODE_128, "INV-2024-0042"), 100, 150);
                graphics.DrawImage(Code(BarcodeFormat.CODE_39, "BATCH7"), 100, 1200);
                page.Save(path, ImageFormat.Tiff);
            }
            return path;
        }

        private static Bitmap Code(BarcodeFormat format, string value)
        {
            var writer = new BarcodeWriter { Format = format };
            writer.Options.Width = 800;
            writer.Options.Height = 200;
            return writer.Write(value);
        }
    }
}
