// Stand-in for a TWAIN scanner (a device these machines lack): a virtual sheet-fed scanner that keeps
// the capabilities it is set to, refuses the ones and values it does not have, and draws real pages
// at the set paper size, orientation, resolution and pixel type. File transfers are TIFF files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace Saraff.Twain
{
    internal sealed class VirtualScanner
    {
        /// <summary>The sources the manager lists. The second carries the name of an iBML ImageTrac, which the worker drives in native mode.</summary>
        internal static readonly string[] ProductNames = { "Virtual Scanner", "Virtual ImageTrac DS" };

        /// <summary>Sheets in the feeder at each acquire.</summary>
        internal const int FeederSheets = 2;

        private static readonly TwCompression[] Compressions = { TwCompression.None, TwCompression.Group4, TwCompression.LZW };

        /// <summary>Paper sizes in millimetres, portrait.</summary>
        private static readonly Dictionary<TwSS, SizeF> PaperSizes = new Dictionary<TwSS, SizeF>
        {
            { TwSS.USLETTER, new SizeF(215.9f, 279.4f) }, { TwSS.USLEGAL, new SizeF(215.9f, 355.6f) },
            { TwSS.USLEDGER, new SizeF(279.4f, 431.8f) }, { TwSS.USEXECUTIVE, new SizeF(184.2f, 266.7f) },
            { TwSS.MAXSIZE, new SizeF(297, 432) }, { TwSS.A3, new SizeF(297, 420) }, { TwSS.A4, new SizeF(210, 297) },
            { TwSS.A5, new SizeF(148, 210) }, { TwSS.A6, new SizeF(105, 148) }, { TwSS.ISOB4, new SizeF(250, 353) },
            { TwSS.JISB4, new SizeF(257, 364) }, { TwSS.ISOB5, new SizeF(176, 250) }, { TwSS.JISB5, new SizeF(182, 257) },
            { TwSS.ISOB6, new SizeF(125, 176) }, { TwSS.JISB6, new SizeF(128, 182) }, { TwSS.C4, new SizeF(229, 324) },
            { TwSS.C5, new SizeF(162, 229) }, { TwSS.C6, new SizeF(114, 162) }, { TwSS.BUSINESSCARD, new SizeF(88.9f, 50.8f) }
        };

        /// <summary>The capabilities this scanner has, each with the values it takes.</summary>
        private static readonly Dictionary<TwCapabilityConstant, Func<object, bool>> Accepts = new Dictionary<TwCapabilityConstant, Func<object, bool>>
        {
            { TwCapabilityConstant.ICAP_XFERMECH, v => v is TwSetupTransfer },
            { TwCapabilityConstant.ICAP_IMAGEFILEFORMAT, v => v is TwFF },
            { TwCapabilityConstant.ICAP_COMPRESSION, v => v is TwCompression c && Array.IndexOf(Compressions, c) >= 0 },
            { TwCapabilityConstant.ICAP_PIXELTYPE, v => v is TwPixelType },
            { TwCapabilityConstant.ICAP_XRESOLUTION, v => v is float f && f >= 50 && f <= 600 },
            { TwCapabilityConstant.ICAP_YRESOLUTION, v => v is float f && f >= 50 && f <= 600 },
            { TwCapabilityConstant.CAP_DUPLEXENABLED, v => v is bool },
            { TwCapabilityConstant.CAP_AUTOMATICCOLORENABLED, v => false.Equals(v) },
            { TwCapabilityConstant.ICAP_SUPPORTEDSIZES, v => v is TwSS s && PaperSizes.ContainsKey(s) },
            { TwCapabilityConstant.ICAP_ORIENTATION, v => v is TwOR }
        };

        private readonly string _productName;
        private readonly Dictionary<TwCapabilityConstant, object> _current = new Dictionary<TwCapabilityConstant, object>
        {
            { TwCapabilityConstant.ICAP_XFERMECH, TwSetupTransfer.Native },
            { TwCapabilityConstant.ICAP_IMAGEFILEFORMAT, TwFF.TIFF },
            { TwCapabilityConstant.ICAP_COMPRESSION, TwCompression.None },
            { TwCapabilityConstant.ICAP_PIXELTYPE, TwPixelType.BW },
            { TwCapabilityConstant.ICAP_XRESOLUTION, 200f },
            { TwCapabilityConstant.ICAP_YRESOLUTION, 200f },
            { TwCapabilityConstant.CAP_DUPLEXENABLED, false },
            { TwCapabilityConstant.CAP_AUTOMATICCOLORENABLED, false },
            { TwCapabilityConstant.ICAP_SUPPORTEDSIZES, TwSS.USLETTER },
            { TwCapabilityConstant.ICAP_ORIENTATION, TwOR.ROT0 }
        };

        internal VirtualScanner(string productName)
        {
            _productName = productName;
        }

        private TwPixelType PixelType => (TwPixelType)_current[TwCapabilityConstant.ICAP_PIXELTYPE];

        internal bool IsSupported(TwCapabilityConstant capability) => Accepts.ContainsKey(capability);

        internal object Get(TwCapabilityConstant capability)
        {
            if (capability == TwCapabilityConstant.ICAP_BITDEPTH)
            {
                return PixelType == TwPixelType.BW ? 1 : PixelType == TwPixelType.Gray ? 8 : 24;
            }
            if (!_current.TryGetValue(capability, out var value))
            {
                throw new TwainException("Capability not supported: " + capability, TwCC.CapUnsupported);
            }
            return value;
        }

        internal IEnumerable<object> Values(TwCapabilityConstant capability)
        {
            // For every capability but compression, this lists only the current value, where a
            // TWAIN source asked with MSG_GET reports all the values it offers.
            if (capability == TwCapabilityConstant.ICAP_COMPRESSION)
            {
                foreach (var compression in Compressions)
                {
                    yield return compression;
                }
            }
            else
            {
                yield return Get(capability);
            }
        }

        internal void Set(TwCapabilityConstant capability, object value)
        {
            if (!Accepts.TryGetValue(capability, out var accepts))
            {
                throw new TwainException("Capability not supported: " + capability, TwCC.CapUnsupported);
            }
            if (!accepts(value))
            {
                throw new TwainException(capability + " does not take " + value, TwCC.BadValue);
            }
            _current[capability] = value;
        }

        /// <summary>Draws one side of a sheet, as a 24-bit page at the set size and resolution.</summary>
        internal Bitmap ScanPage(int sheet, bool back)
        {
            var size = PaperSizes[(TwSS)_current[TwCapabilityConstant.ICAP_SUPPORTEDSIZES]];
            if ((TwOR)_current[TwCapabilityConstant.ICAP_ORIENTATION] == TwOR.ROT270)
            {
                size = new SizeF(size.Height, size.Width);
            }
            float xdpi = (float)_current[TwCapabilityConstant.ICAP_XRESOLUTION], ydpi = (float)_current[TwCapabilityConstant.ICAP_YRESOLUTION];
            int width = (int)Math.Round(size.Width / 25.4 * xdpi), height = (int)Math.Round(size.Height / 25.4 * ydpi);

            var page = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            page.SetResolution(xdpi, ydpi);
            using (var g = Graphics.FromImage(page))
            using (var large = new Font(FontFamily.GenericSansSerif, width / 12f, GraphicsUnit.Pixel))
            using (var small = new Font(FontFamily.GenericSansSerif, width / 40f, GraphicsUnit.Pixel))
            using (var pen = new Pen(Color.Black, Math.Max(1, xdpi / 50)))
            {
                g.Clear(Color.White);
                float margin = xdpi / 4, unit = width / 40f;
                g.DrawRectangle(pen, margin, margin, width - 2 * margin, height - 2 * margin);
                g.DrawString(_productName + " - sheet " + sheet + (back ? " back" : " front"), small, Brushes.Black, 2 * margin, 2 * margin);
                g.DrawString("Page " + (2 * sheet - (back ? 0 : 1)), large, Brushes.Black, 2 * margin, height / 4f);
                Color[] patches = { Color.Red, Color.Green, Color.Blue, Color.Black, Color.Gray, Color.Silver };
                for (int i = 0; i < patches.Length; i++)
                {
                    using (var brush = new SolidBrush(patches[i]))
                    {
                        g.FillRectangle(brush, 2 * margin + i * 5 * unit, height / 2f, 4 * unit, 4 * unit);
                    }
                }
                for (float y = height * 0.65f; y < height - 3 * margin; y += 2 * unit)
                {
                    g.FillRectangle(Brushes.DimGray, 2 * margin, y, (width - 4 * margin) * (0.6f + 0.4f * (float)Math.Abs(Math.Sin(y))), unit);
                }
            }
            return page;
        }

        /// <summary>The page's rows in the set pixel type: 1 bit (1 is white), 8-bit gray, or 8-bit RGB.</summary>
        private byte[] Pack(Bitmap page, out int rowBytes)
        {
            int width = page.Width, height = page.Height;
            var data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            var bgr = new byte[data.Stride * height];
            Marshal.Copy(data.Scan0, bgr, 0, bgr.Length);
            page.UnlockBits(data);

            var type = PixelType;
            rowBytes = type == TwPixelType.BW ? (width + 7) / 8 : type == TwPixelType.Gray ? width : width * 3;
            var packed = new byte[rowBytes * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = y * data.Stride + x * 3, o = y * rowBytes;
                    int gray = (bgr[i] * 114 + bgr[i + 1] * 587 + bgr[i + 2] * 299) / 1000;
                    if (type == TwPixelType.BW)
                    {
                        if (gray >= 128) packed[o + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                    else if (type == TwPixelType.Gray)
                    {
                        packed[o + x] = (byte)gray;
                    }
                    else
                    {
                        packed[o + x * 3] = bgr[i + 2];
                        packed[o + x * 3 + 1] = bgr[i + 1];
                        packed[o + x * 3 + 2] = bgr[i];
                    }
                }
            }
            return packed;
        }

        /// <summary>Writes the page as the file transfer's TIFF, compressed as set where the pixel type allows it.</summary>
        internal void WriteTiff(Bitmap page, string fileName)
        {
            var packed = Pack(page, out int rowBytes);
            var type = PixelType;
            var compression = (TwCompression)_current[TwCapabilityConstant.ICAP_COMPRESSION];
            using (var tiff = Tiff.Open(fileName, "w"))
            {
                if (tiff == null)
                {
                    throw new TwainException("Cannot write " + fileName, TwCC.OperationError);
                }
                tiff.SetField(TiffTag.IMAGEWIDTH, page.Width);
                tiff.SetField(TiffTag.IMAGELENGTH, page.Height);
                tiff.SetField(TiffTag.BITSPERSAMPLE, type == TwPixelType.BW ? 1 : 8);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, type == TwPixelType.RGB ? 3 : 1);
                tiff.SetField(TiffTag.PHOTOMETRIC, type == TwPixelType.RGB ? Photometric.RGB : Photometric.MINISBLACK);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.COMPRESSION,
                    compression == TwCompression.LZW ? Compression.LZW
                    : compression == TwCompression.Group4 && type == TwPixelType.BW ? Compression.CCITTFAX4
                    : Compression.NONE);
                tiff.SetField(TiffTag.ROWSPERSTRIP, page.Height);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                tiff.SetField(TiffTag.XRESOLUTION, page.HorizontalResolution);
                tiff.SetField(TiffTag.YRESOLUTION, page.VerticalResolution);
                for (int y = 0; y < page.Height; y++)
                {
                    tiff.WriteScanline(packed, y * rowBytes, y, 0);
                }
            }
        }

        /// <summary>The page as the native transfer's image, in the set pixel type (1 bpp, 8 bpp gray, 24 bpp).</summary>
        internal Image ToNative(Bitmap page)
        {
            if (PixelType == TwPixelType.RGB)
            {
                return page;
            }
            var packed = Pack(page, out int rowBytes);
            var format = PixelType == TwPixelType.BW ? PixelFormat.Format1bppIndexed : PixelFormat.Format8bppIndexed;
            var image = new Bitmap(page.Width, page.Height, format);
            image.SetResolution(page.HorizontalResolution, page.VerticalResolution);
            if (format == PixelFormat.Format8bppIndexed)
            {
                var palette = image.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                image.Palette = palette;
            }
            var data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(packed, y * rowBytes, data.Scan0 + y * data.Stride, rowBytes);
            }
            image.UnlockBits(data);
            page.Dispose();
            return image;
        }
    }
}
