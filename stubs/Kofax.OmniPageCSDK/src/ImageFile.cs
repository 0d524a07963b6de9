// Stand-in for the image file of the Kofax OmniPage CSDK: reads PDF pages (rendered with Docnet.Core,
// PDFium), TIFF pages (LibTiff.NET) and BMP/JPG/PNG/GIF images (System.Drawing) into page rasters.
using BitMiracle.LibTiff.Classic;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using Kofax.OmniPageCSDK.ArgTypes;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Kofax.OmniPageCSDK.Objects
{
    public class ImageFile : IDisposable
    {
        private const int DefaultDpi = 300;

        private readonly byte[] _bytes;
        private readonly IDocReader _pdf;
        private readonly Tiff _tiff;
        private readonly int _pdfDpi;

        internal SettingCollection Settings { get; }

        public int PageCount { get; }

        public ENCRYPT_LEVEL PDFEncryptionLevel { get; }

        /// <summary>
        /// Opens an image file; the path is a file path or a memory address written "*{address},{length}".
        /// </summary>
        public ImageFile(string path, FILEOPENMODE mode, IMF_FORMAT format, SettingCollection settings)
        {
            Engine.CheckStarted();
            Settings = settings ?? new SettingCollection();
            _bytes = ReadBytes(path);

            if (StartsWith("%PDF"))
            {
                _pdfDpi = Settings.GetInt("Kernel.Imf.DefaultDPI", DefaultDpi);
                var encrypted = Encoding.ASCII.GetString(_bytes).Contains("/Encrypt");
                try
                {
                    _pdf = DocLib.Instance.GetDocReader(_bytes, new PageDimensions(_pdfDpi / 72.0));
                    PageCount = _pdf.GetPageCount();
                    PDFEncryptionLevel = encrypted ? ENCRYPT_LEVEL.ENCRYPT_OPEN : ENCRYPT_LEVEL.ENCRYPT_NONE;
                }
                catch (Exception) when (encrypted)
                {
                    PDFEncryptionLevel = ENCRYPT_LEVEL.ENCRYPT_PASSWORD;
                }
            }
            else if (StartsWith("II*\0") || StartsWith("MM\0*"))
            {
                _tiff = Tiff.ClientOpen("image", "r", new MemoryStream(_bytes), new TiffStream());
                PageCount = _tiff.NumberOfDirectories();
            }
            else
            {
                PageCount = 1;
            }
        }

        public void GetPageInfo(int index, ref IMG_INFO info, ref IMF_FORMAT format)
        {
            var raster = LoadPage(index);
            info = new IMG_INFO { Size = new SIZE(raster.Width, raster.Height), BitsPerPixel = raster.Bpp };
            format = raster.Format;
        }

        internal Raster LoadPage(int index)
        {
            if (index < 0 || index >= PageCount)
                throw new ArgumentOutOfRangeException(nameof(index), $"The file has {PageCount} page(s).");
            if (_pdf != null)
            {
                using (var page = _pdf.GetPageReader(index))
                    return Raster.FromBgra(page.GetImage(), page.GetPageWidth(), page.GetPageHeight(), _pdfDpi, 24, IMF_FORMAT.IMF_PDF);
            }
            if (_tiff != null)
                return ReadTiffPage(index);
            using (var image = new Bitmap(new MemoryStream(_bytes)))
            {
                var format = image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png) ? IMF_FORMAT.IMF_PNG : IMF_FORMAT.IMF_AUTO;
                return Raster.FromBitmap(image, Image.GetPixelFormatSize(image.PixelFormat), format);
            }
        }

        private Raster ReadTiffPage(int index)
        {
            _tiff.SetDirectory((short)index);
            var width = _tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
            var height = _tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            var bits = (_tiff.GetField(TiffTag.BITSPERSAMPLE)?[0].ToInt() ?? 1) * (_tiff.GetField(TiffTag.SAMPLESPERPIXEL)?[0].ToInt() ?? 1);
            var dpi = _tiff.GetField(TiffTag.XRESOLUTION)?[0].ToFloat() ?? 96f;
            var compression = (Compression)(_tiff.GetField(TiffTag.COMPRESSION)?[0].ToInt() ?? 1);

            var abgr = new int[width * height];
            if (!_tiff.ReadRGBAImageOriented(width, height, abgr, Orientation.TOPLEFT))
                throw new InvalidDataException($"TIFF page {index} cannot be read.");
            var bgra = new byte[abgr.Length * 4];
            for (int i = 0; i < abgr.Length; i++)
            {
                bgra[i * 4] = (byte)Tiff.GetB(abgr[i]);
                bgra[i * 4 + 1] = (byte)Tiff.GetG(abgr[i]);
                bgra[i * 4 + 2] = (byte)Tiff.GetR(abgr[i]);
                bgra[i * 4 + 3] = (byte)Tiff.GetA(abgr[i]);
            }
            return Raster.FromBgra(bgra, width, height, dpi, bits, TiffFormat(compression));
        }

        internal static IMF_FORMAT TiffFormat(Compression compression)
        {
            switch (compression)
            {
                case Compression.CCITTFAX4: return IMF_FORMAT.IMF_TIF_G4;
                case Compression.PACKBITS: return IMF_FORMAT.IMF_TIF_PACKBITS;
                case Compression.NONE: return IMF_FORMAT.IMF_TIF_NOCOMPR;
                case Compression.JPEG: return IMF_FORMAT.IMF_TIF_JPEG;
                case Compression.LZW: return IMF_FORMAT.IMF_TIF_LZW_TIFF;
                default: return IMF_FORMAT.IMF_AUTO;
            }
        }

        private bool StartsWith(string signature)
        {
            if (_bytes.Length < signature.Length)
                return false;
            for (int i = 0; i < signature.Length; i++)
                if (_bytes[i] != signature[i])
                    return false;
            return true;
        }

        private static byte[] ReadBytes(string path)
        {
            if (!path.StartsWith("*"))
                return File.ReadAllBytes(path);
            var parts = path.Substring(1).Split(',');
            var bytes = new byte[int.Parse(parts[1])];
            Marshal.Copy(new IntPtr(long.Parse(parts[0])), bytes, 0, bytes.Length);
            return bytes;
        }

        public void Dispose()
        {
            _pdf?.Dispose();
            _tiff?.Dispose();
        }
    }
}
