// Stand-in for a page of the Kofax OmniPage CSDK: a page holds one image, which its index names;
// transforms change it in place. Saves PNG (System.Drawing), TIFF with the asked compression
// (LibTiff.NET, as libgdiplus ignores TIFF compression) and PDF (PDFsharp).
using BitMiracle.LibTiff.Classic;
using Kofax.OmniPageCSDK.ArgTypes;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Drawing.Imaging;
using System.IO;

namespace Kofax.OmniPageCSDK.Objects
{
    public class Page : IDisposable
    {
        private readonly SettingCollection _settings;
        private Raster _raster;

        public Page(ImageFile file, int index, object reserved, bool readOnly)
        {
            _settings = file.Settings;
            _raster = file.LoadPage(index);
        }

        public Page this[IMAGEINDEX index] => this;

        public IMG_INFO ImageInfo => new IMG_INFO { Size = new SIZE(_raster.Width, _raster.Height), BitsPerPixel = _raster.Bpp };

        public Page Transform(SIZE size, ushort bitsPerPixel)
        {
            _raster = _raster.Resize(size.cx, size.cy);
            _raster.SetDepth(bitsPerPixel);
            return this;
        }

        public Page Transform(ushort bitsPerPixel)
        {
            _raster.SetDepth(bitsPerPixel);
            return this;
        }

        public void SetResolution(SIZE dpi)
        {
            _raster.DpiX = dpi.cx;
            _raster.DpiY = dpi.cy;
        }

        /// <summary>Saves the image; with <paramref name="appendPage"/> it is added as a page after those already in the file.</summary>
        public void Save(string path, IMF_FORMAT format, bool appendPage, bool reserved)
        {
            switch (format)
            {
                case IMF_FORMAT.IMF_PNG:
                    using (var bitmap = _raster.ToBitmap())
                        bitmap.Save(path, ImageFormat.Png);
                    break;
                case IMF_FORMAT.IMF_PDF:
                    SavePdf(path, appendPage && File.Exists(path));
                    break;
                case IMF_FORMAT.IMF_TIF_G4:
                case IMF_FORMAT.IMF_TIF_JBIG: // no JBIG encoder is served: JBIG pages are written as G4
                    SaveTiff(path, Compression.CCITTFAX4, appendPage);
                    break;
                case IMF_FORMAT.IMF_TIF_PACKBITS:
                    SaveTiff(path, Compression.PACKBITS, appendPage);
                    break;
                case IMF_FORMAT.IMF_TIF_NOCOMPR:
                    SaveTiff(path, Compression.NONE, appendPage);
                    break;
                case IMF_FORMAT.IMF_TIF_JPEG:
                    SaveTiff(path, Compression.JPEG, appendPage);
                    break;
                case IMF_FORMAT.IMF_TIF_LZW_TIFF:
                    SaveTiff(path, Compression.LZW, appendPage);
                    break;
                default:
                    throw new ArgumentException($"Cannot save images as {format}.", nameof(format));
            }
        }

        private void SavePdf(string path, bool append)
        {
            using (var document = append ? PdfReader.Open(path, PdfDocumentOpenMode.Modify) : new PdfDocument())
            using (var png = new MemoryStream())
            {
                using (var bitmap = _raster.ToBitmap())
                    bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(_raster.Width * 72.0 / _raster.DpiX);
                page.Height = XUnit.FromPoint(_raster.Height * 72.0 / _raster.DpiY);
                using (var image = XImage.FromStream(png))
                using (var graphics = XGraphics.FromPdfPage(page))
                    graphics.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                document.Save(path);
            }
        }

        private void SaveTiff(string path, Compression compression, bool append)
        {
            // G4 needs a black-and-white image; JPEG needs 8 bits a sample
            if (compression == Compression.CCITTFAX4)
                _raster.SetDepth(1);
            var bits = _raster.Bpp == 1 && compression != Compression.JPEG ? 1 : 8;
            var samples = _raster.Bpp == 24 ? 3 : 1;
            using (var tiff = Tiff.Open(path, append && File.Exists(path) ? "a" : "w"))
            {
                tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                tiff.SetField(TiffTag.IMAGEWIDTH, _raster.Width);
                tiff.SetField(TiffTag.IMAGELENGTH, _raster.Height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, bits);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, samples);
                tiff.SetField(TiffTag.PHOTOMETRIC, samples == 3 ? Photometric.RGB : bits == 1 ? Photometric.MINISWHITE : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.COMPRESSION, compression);
                if (compression == Compression.JPEG)
                    tiff.SetField(TiffTag.JPEGQUALITY, _settings.GetInt("Kernel.Imf.JPG.Quality", 75));
                tiff.SetField(TiffTag.ROWSPERSTRIP, _raster.Height);
                tiff.SetField(TiffTag.XRESOLUTION, _raster.DpiX);
                tiff.SetField(TiffTag.YRESOLUTION, _raster.DpiY);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);

                var row = new byte[bits == 1 ? (_raster.Width + 7) / 8 : _raster.Width * samples];
                for (int y = 0; y < _raster.Height; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < _raster.Width; x++)
                    {
                        var i = (y * _raster.Width + x) * 3;
                        if (bits == 1)
                        {
                            if (_raster.Bgr[i] < 128)
                                row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                        else if (samples == 1)
                            row[x] = _raster.Bgr[i];
                        else
                        {
                            row[x * 3] = _raster.Bgr[i + 2];
                            row[x * 3 + 1] = _raster.Bgr[i + 1];
                            row[x * 3 + 2] = _raster.Bgr[i];
                        }
                    }
                    tiff.WriteScanline(row, y);
                }
                tiff.WriteDirectory();
            }
        }

        public void Dispose()
        {
            _raster = null;
        }
    }
}
