/*
 * Shared GDI+ helpers that turn a rendered page bitmap into an encoded image stream.
 * TransformAndSaveImage reads DPI, ColorDepth and Compression from a ParameterList into
 * NativeConversionOptions. It then either saves the bitmap as it is, or first redraws it at the
 * requested size and resolution through CloneAndAdjustImage and ResizeImage. Saving picks an
 * encoder with GetImageCodecInfo, builds its settings with GetEncoderParameters and leaves the
 * output stream rewound for the caller. GetScaledDimensions computes a size that keeps the aspect
 * ratio for a given width.
 */
using Aspose.Cells;
using Aspose.Words;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
    internal static class Utility
    {
        #region Public Methods

        public static Size GetScaledDimensions(Int32 imageWidth, Int32 imageHeight, Int32 width)
        {
            // The cast to Double keeps integer division from truncating the ratio; for example,
            // 800x600 scaled to width 400 gives a scale of 0.5 and Size(400, 300). The height is
            // truncated, not rounded, so 1000x333 scaled to 500 gives 166, and imageWidth must be
            // non-zero.
            var scale = (Double)width / imageWidth;

            return new Size(width, (Int32)(imageHeight * scale));
        }

        public static Size GetScaledDimensions(Size imageSize, Int32 width)
        {
            return GetScaledDimensions(imageSize.Width, imageSize.Height, width);
        }

        internal static Bitmap CloneAndAdjustImage(Bitmap image, Int32 desiredWidth, Int32 desiredHeight, NativeConversionOptions convertOptions)
        {
            //Cloning the image results in a loss of DPI and ColorDepth value
            Bitmap bitmap = null;
            // GDI+ cannot create a Graphics on an indexed pixel format, so indexed sources are
            // redrawn onto a bitmap in the default 32-bit ARGB format instead of keeping their own
            // format.
            if (IsIndexedPixelFormat(image))
            {
                bitmap = new Bitmap(desiredWidth, desiredHeight);
            }
            else
            {
                bitmap = new Bitmap(desiredWidth, desiredHeight, image.PixelFormat);
            }

            // The source resolution is copied first so the result keeps the original DPI, unless
            // the options ask for a different non-zero DPI below, which then overrides it.
            bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            ResizeImage(image, bitmap);
            if (convertOptions != null && RequiresResolutionAdjustment(bitmap, convertOptions))
            {
                bitmap.SetResolution((float)convertOptions.DPI, (float)convertOptions.DPI);
            }

            return bitmap;
        }

        public static void ResizeImage(Bitmap source, Bitmap destination)
        {
            using (var g = Graphics.FromImage(destination))
            {
                // SourceCopy overwrites destination pixels instead of blending with them, and the
                // high-quality settings trade speed for smoother scaling.
                g.CompositingMode = CompositingMode.SourceCopy;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // Mirroring the edges stops bicubic sampling near the border from pulling in
                    // transparent pixels, which would otherwise leave a faint halo around the
                    // scaled image.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(source, new Rectangle(0, 0, destination.Width, destination.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
        }
        #endregion

        #region Private Methods

        private static Boolean RequiresResolutionAdjustment(Bitmap bitmap, NativeConversionOptions convertOptions)
        {
            // A DPI of zero means no change was requested; otherwise a mismatch on either axis
            // counts, so a DPI of 300 against a 96x96 bitmap returns true.
            return (convertOptions.DPI != 0) && (convertOptions.DPI != bitmap.HorizontalResolution || convertOptions.DPI != bitmap.VerticalResolution);
        }

        private static Boolean RequiresTransformation(Bitmap bitmap, NativeConversionOptions convertOptions)
        {
            if (convertOptions != null)
            {
                // Any ColorDepth that differs from the bitmap's bits per pixel forces a redraw,
                // for example a ColorDepth of 1 against a 24bpp render.
                if (convertOptions.ColorDepth != Image.GetPixelFormatSize(bitmap.PixelFormat) || RequiresResolutionAdjustment(bitmap, convertOptions))
                {
                    return true;
                }
            }

            return false;
        }

        private static Boolean RequiresResize(Bitmap bitmap, Int32 desiredWidth, Int32 desiredHeight)
        {
            return (bitmap.Width != desiredWidth) || (bitmap.Height != desiredHeight);
        }

        private static Boolean IsIndexedPixelFormat(Bitmap bitmap)
        {
            return bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed;
        }

        public static ImageCodecInfo GetImageCodecInfo(ImageFormat outputFileType)
        {
            // The switch relies on ImageFormat.ToString returning the format's name, such as Jpeg,
            // for the built-in formats; any other format falls through to the TIFF encoder.
            // SingleOrDefault returns null when no installed encoder has that MIME type.
            switch (outputFileType.ToString())
            {
                case nameof(ImageFormat.Jpeg):
                    return ImageCodecInfo.GetImageEncoders().SingleOrDefault(c => c.MimeType == "image/jpeg");
                case nameof(ImageFormat.Bmp):
                    return ImageCodecInfo.GetImageEncoders().SingleOrDefault(c => c.MimeType == "image/bmp");
                case nameof(ImageFormat.Png):
                    return ImageCodecInfo.GetImageEncoders().SingleOrDefault(c => c.MimeType == "image/png");
                case nameof(ImageFormat.Gif):
                    return ImageCodecInfo.GetImageEncoders().SingleOrDefault(c => c.MimeType == "image/gif");
                case nameof(ImageFormat.Tiff):
                default:
                    return ImageCodecInfo.GetImageEncoders().SingleOrDefault(c => c.MimeType == "image/tiff");
            }
        }

        private static Int64 GetGDICompressionValue(FileCompression compression)
        {
            // Compression values that no case handles fall back to no compression instead of
            // failing.
            var saveCompression = -1;
            switch (compression)
            {
                case FileCompression.None:
                    saveCompression = (Int32)EncoderValue.CompressionNone;
                    break;
                case FileCompression.CCITT3:
                    saveCompression = (Int32)EncoderValue.CompressionCCITT3;
                    break;
                case FileCompression.CCITT4:
                    saveCompression = (Int32)EncoderValue.CompressionCCITT4;
                    break;
                case FileCompression.LZW:
                    saveCompression = (Int32)EncoderValue.CompressionLZW;
                    break;
                default:
                    saveCompression = (Int32)EncoderValue.CompressionNone;
                    break;
            }
            return saveCompression;
        }

        internal static EncoderParameters GetEncoderParameters(NativeConversionOptions convertOptions, EncoderValue? encoderValue = EncoderValue.MultiFrame)
        {
            // The array is sized to match the entries filled below: 1 with no options, 2 once
            // compression is added, and 3 when ColorDepth is positive. For example, a ColorDepth
            // of 0 gives only SaveFlag and Compression.
            var encoderParameters = new EncoderParameters(convertOptions != null ? (convertOptions.ColorDepth > 0 ? 3 : 2) : 1);

            // encoderValue must not be null, because reading Value on an empty nullable throws
            // InvalidOperationException. The default MultiFrame marks the save as the first frame
            // of a multi-page image.
            encoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (Int64)(Int32)encoderValue.Value);

            if (convertOptions != null)
            {
                encoderParameters.Param[1] = new EncoderParameter(Encoder.Compression, GetGDICompressionValue(convertOptions.Compression));
                if (convertOptions.ColorDepth > 0)
                {
                    encoderParameters.Param[2] = new EncoderParameter(Encoder.ColorDepth, (Int64)convertOptions.ColorDepth);
                }
            }

            return encoderParameters;
        }

        private static void SaveImage(Bitmap image, Stream output, ImageFormat outputFileType, NativeConversionOptions convertOptions)
        {
            if (convertOptions != null)
            {
                // With options, the encoder and its parameters come from the helpers above;
                // without them, GDI+ picks the default settings for the format.
                image.Save(output, GetImageCodecInfo(outputFileType), GetEncoderParameters(convertOptions));
            }
            else
            {
                image.Save(output, outputFileType);
            }
            // Rewinding lets the caller read the encoded image from the start, so output must be
            // seekable.
            output.Seek(0, SeekOrigin.Begin);
        }
        #endregion

        public static IEnumerable<Stream> GetStreamCollection(IEnumerable<IFileType> files)
        {
            // The projection is lazy, so GetStream runs on each file every time the result is
            // enumerated, not once here.
            return files.Select(x => x.GetStream());
        }

        public static void TransformAndSaveImage(Bitmap image, Stream output, Int32 desiredWidth, Int32 desiredHeight, ImageFormat outputFileType, ParameterList convertParameters)
        {
            var convertOptions = new NativeConversionOptions();
            // Parameters are matched by exact name, and the first match wins when a name repeats;
            // a missing name leaves that option's own value in place.
            if (convertParameters.IntegerParameters.Any(p => p.Name == "DPI"))
            {
                convertOptions.DPI = convertParameters.IntegerParameters.First(p => p.Name == "DPI").Value;
            }

            if (convertParameters.IntegerParameters.Any(p => p.Name == "ColorDepth"))
            {
                convertOptions.ColorDepth = convertParameters.IntegerParameters.First(p => p.Name == "ColorDepth").Value;
            }

            if (convertParameters.StringParameters.Any(p => p.Name == "Compression"))
            {
                // Enum.Parse is case-sensitive here and throws if the text names no
                // FileCompression member.
                convertOptions.Compression = (FileCompression)Enum.Parse(typeof(FileCompression), convertParameters.StringParameters.First(p => p.Name == "Compression").Value);
            }

            // convertOptions is never null at this point, so both branches save through the
            // explicit encoder path. The original bitmap is saved directly only when its size
            // already matches and no colour depth or DPI change is needed. Otherwise a redrawn
            // copy is saved and then disposed, while the caller keeps ownership of image.
            if (!RequiresResize(image, desiredWidth, desiredHeight) && !RequiresTransformation(image, convertOptions))
            {
                SaveImage(image, output, outputFileType, convertOptions);
            }
            else
            {
                using (Bitmap bitmap = CloneAndAdjustImage(image, desiredWidth, desiredHeight, convertOptions))
                {
                    SaveImage(bitmap, output, outputFileType, convertOptions);
                }
            }
        }
    }
}
