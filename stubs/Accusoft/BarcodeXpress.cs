// Stand-in for Accusoft BarcodeXpress (Accusoft.BarcodeXpressSdk): only the members the product calls.
// The served ZXing.Net reads the barcodes. Symbologies that ZXing does not read (Postnet, Royal Mail
// Mailmark, Industrial 2 of 5) are searched for and never found.
using Accusoft.ImagXpressSdk;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZXing;

namespace Accusoft.BarcodeXpressSdk
{
    /// <summary>The symbologies the product asks for or reads back, by number.</summary>
    public enum BarcodeType
    {
        AllLinear = 0,
        EAN8 = 2,
        Code128 = 9,
        GS1128 = 10,
        Mailmark = 11,
        Code39 = 14,
        Industrial2of5 = 15,
        Interleaved2of5 = 16,
        QRCode = 17,
        ITF14 = 22,
        Code93 = 24,
        PDF417 = 25,
        PDF417Fast = 26,
        Postnet = 30,
        Other = 255
    }

    public class BarcodeXpress : IDisposable
    {
        public BarcodeXpress()
        {
            Licensing = new Licensing("BarcodeXpress");
            reader = new Reader(Licensing);
        }

        public Licensing Licensing { get; }

        public Reader reader { get; }

        public void Dispose()
        {
        }
    }

    public class Reader
    {
        private readonly Licensing _licensing;

        internal Reader(Licensing licensing)
        {
            _licensing = licensing;
        }

        /// <summary>When set, the search is faster and less thorough.</summary>
        public bool CPUOptimizationEnabled { get; set; } = true;

        public BarcodeType[] BarcodeTypes { get; set; } = { BarcodeType.AllLinear };

        public Result[] Analyze(ImageX image)
        {
            _licensing.CheckLicensed();
            var formats = BarcodeTypes.SelectMany(FormatsOf).Distinct().ToList();
            if (formats.Count == 0)
            {
                return new Result[0];
            }
            var zxingReader = new BarcodeReader();
            zxingReader.Options.PossibleFormats = formats;
            zxingReader.Options.TryHarder = !CPUOptimizationEnabled;
            var found = zxingReader.DecodeMultiple(image.Bitmap) ?? new ZXing.Result[0];
            var results = new List<Result>();
            foreach (var decoded in found)
            {
                var type = TypeOf(decoded);
                if (type != null)
                {
                    // Every result is reported with ValidCheckSum true here, whatever was read;
                    // BarcodeXpress itself sets it from checking the barcode's checksum.
                    results.Add(new Result(AreaOf(decoded.ResultPoints), type.Value, true, decoded.Text));
                }
            }
            return results.ToArray();
        }

        private static IEnumerable<BarcodeFormat> FormatsOf(BarcodeType type)
        {
            switch (type)
            {
                case BarcodeType.AllLinear: return new[] { BarcodeFormat.All_1D };
                case BarcodeType.EAN8: return new[] { BarcodeFormat.EAN_8 };
                case BarcodeType.Code128:
                case BarcodeType.GS1128: return new[] { BarcodeFormat.CODE_128 };
                case BarcodeType.Code39: return new[] { BarcodeFormat.CODE_39 };
                case BarcodeType.Interleaved2of5:
                case BarcodeType.ITF14: return new[] { BarcodeFormat.ITF };
                case BarcodeType.QRCode: return new[] { BarcodeFormat.QR_CODE };
                case BarcodeType.Code93: return new[] { BarcodeFormat.CODE_93 };
                case BarcodeType.PDF417:
                case BarcodeType.PDF417Fast: return new[] { BarcodeFormat.PDF_417 };
                default: return new BarcodeFormat[0];
            }
        }

        /// <summary>The requested type that the decoded barcode answers; null when it answers none (an ITF that is not 14 digits long on an ITF-14 search).</summary>
        private BarcodeType? TypeOf(ZXing.Result decoded)
        {
            foreach (var requested in BarcodeTypes)
            {
                if (requested == BarcodeType.AllLinear)
                {
                    return LinearTypeOf(decoded);
                }
                if (FormatsOf(requested).Contains(decoded.BarcodeFormat) && (requested != BarcodeType.ITF14 || decoded.Text.Length == 14))
                {
                    return requested;
                }
            }
            return null;
        }

        private static BarcodeType LinearTypeOf(ZXing.Result decoded)
        {
            switch (decoded.BarcodeFormat)
            {
                case BarcodeFormat.EAN_8: return BarcodeType.EAN8;
                case BarcodeFormat.CODE_128: return BarcodeType.Code128;
                case BarcodeFormat.CODE_39: return BarcodeType.Code39;
                case BarcodeFormat.CODE_93: return BarcodeType.Code93;
                case BarcodeFormat.ITF: return decoded.Text.Length == 14 ? BarcodeType.ITF14 : BarcodeType.Interleaved2of5;
                default: return BarcodeType.Other;
            }
        }

        private static Rectangle AreaOf(ResultPoint[] points)
        {
            if (points == null || points.Length == 0)
            {
                return Rectangle.Empty;
            }
            var left = (int)points.Min(p => p.X);
            var top = (int)points.Min(p => p.Y);
            return Rectangle.FromLTRB(left, top, (int)Math.Ceiling(points.Max(p => p.X)), (int)Math.Ceiling(points.Max(p => p.Y)));
        }
    }

    public class Result
    {
        internal Result(Rectangle area, BarcodeType barcodeType, bool validCheckSum, string barcodeValue)
        {
            Area = area;
            BarcodeType = barcodeType;
            ValidCheckSum = validCheckSum;
            BarcodeValue = barcodeValue;
        }

        public Rectangle Area { get; }

        public BarcodeType BarcodeType { get; }

        public bool ValidCheckSum { get; }

        public string BarcodeValue { get; }
    }
}
