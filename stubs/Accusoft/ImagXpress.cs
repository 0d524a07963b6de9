// Stand-in for Accusoft ImagXpress (Accusoft.ImagXpressSdk): only the members the product calls.
// Images are loaded with System.Drawing (first page of a TIFF, or any format GDI+ reads).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Accusoft.ImagXpressSdk
{
    public class ImagXpress : IDisposable
    {
        public ImagXpress()
        {
            Licensing = new Licensing("ImagXpress");
        }

        public Licensing Licensing { get; }

        public void Dispose()
        {
        }
    }

    public class ImageX : IDisposable
    {
        private ImageX(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; set; }

        public int BitsPerPixel => Image.GetPixelFormatSize(Bitmap.PixelFormat);

        public int Width => Bitmap.Width;

        public int Height => Bitmap.Height;

        public static ImageX FromFile(ImagXpress imagXpress, string fileName)
        {
            imagXpress.Licensing.CheckLicensed();
            return new ImageX((Bitmap)Image.FromFile(fileName));
        }

        public static ImageX FromStream(ImagXpress imagXpress, Stream stream)
        {
            imagXpress.Licensing.CheckLicensed();
            return new ImageX((Bitmap)Image.FromStream(stream));
        }

        public void Dispose()
        {
            Bitmap?.Dispose();
            Bitmap = null;
        }
    }

    public class ImageXView : IDisposable
    {
        public ImageX Image { get; set; }

        public void Dispose()
        {
            Image?.Dispose();
        }
    }

    public enum PaletteType
    {
        Optimized = 0,
        Fixed = 1
    }

    public enum DitherType
    {
        NoDither = 0,
        Ordered = 1
    }

    public class Processor : IDisposable
    {
        private readonly ImageX _image;

        public Processor(ImagXpress imagXpress, ImageX image)
        {
            imagXpress.Licensing.CheckLicensed();
            _image = image;
        }

        /// <summary>Converts the image in place to the given depth (24 or 32 bits per pixel); no palette or dither applies to those.</summary>
        public void ColorDepth(int bitsPerPixel, PaletteType paletteType, DitherType ditherType)
        {
            // A request for 1, 4 or 8 bits also ends as 32 bits per pixel here, whereas ImagXpress
            // reduces the image to that depth using the given palette and dither.
            var format = bitsPerPixel == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
            var old = _image.Bitmap;
            var converted = new Bitmap(old.Width, old.Height, format);
            using (var graphics = Graphics.FromImage(converted))
            {
                graphics.Clear(Color.White);
                graphics.DrawImage(old, 0, 0, old.Width, old.Height);
            }
            _image.Bitmap = converted;
            old.Dispose();
        }

        public void Dispose()
        {
        }
    }
}
