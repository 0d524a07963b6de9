using EVVIVO.ImageProcessing.Barcode.Contracts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace EVVIVO.ImageProcessing.Barcode
{
    #region Serializer

    /// <summary>
    /// Thin wrappers over Newtonsoft.Json. Malformed JSON throws, and the JSON literal null
    /// deserializes to null.
    /// </summary>
    public static class Serializer
    {
        public static Dictionary<string, string> ParseBarcodeValue(string barcodeValue)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(barcodeValue);
        }

        public static BarcodeRule[] ParseBarcodeRules(string barcodeOptionsString)
        {
            return JsonConvert.DeserializeObject<BarcodeRule[]>(barcodeOptionsString);
        }

        public static List<BarcodeResult> DeserializeBarcodes(string barcodeResults)
        {
            return JsonConvert.DeserializeObject<List<BarcodeResult>>(barcodeResults);
        }

        public static string SerializeBarcodes(List<BarcodeResult> barcodes)
        {
            return JsonConvert.SerializeObject(barcodes);
        }
    }

    #endregion Serializer
    #region Containers

    /// <summary>
    /// Newtonsoft writes enums as numbers by default, so reordering or inserting members in these
    /// enums changes the meaning of rules already stored as JSON.
    /// </summary>
    [Serializable]
    public enum BarcodeLocationType
    {
        FullPage,
        TopHalf,
        BottomHalf,
        LeftSide,
        RightSide,
        Custom
    }

    [Serializable]
    public class BarcodeLocation
    {
        public ReadDirection Direction { get; set; }
        /// <summary>
        /// The field rectangle holds doubles as Top, Left, Height and Width. This differs from the
        /// System.Drawing.Rectangle that BarcodeProcessor filters with.
        /// </summary>
        public FieldRectangle FieldRectangle { get; set; }
        public int SequenceNumber { get; set; }
        public int Page { get; set; }
        public BarcodeLocationType LocationType { get; set; }
    }

    [Serializable]
    public enum SeparationType
    {
        None,
        Document,
        Batch
    }

    [Serializable]
    public enum SeparationBehavior
    {
        Default,
        Incremental,
        Assembly
    }

    [Serializable]
    public class BarcodeAction
    {
        public SeparationType Separation { get; set; }
        public SeparationBehavior SeparationBehavior { get; set; }
        public string ContentTypeIdUpdate { get; set; }
        public List<PropertyPopulation> Populations { get; set; }
        public bool DeletePage { get; set; }
    }

    [Serializable]
    public class BarcodeRule
    {
        public List<BarcodeSymbology> Symbology { get; set; }
        public string Value { get; set; }
        public string RuleName { get; set; }
        public string ContentTypeId { get; set; }
        public BarcodeLocation Location { get; set; }
        public bool ParseBarcodes { get;set;}
        public BarcodeAction Action { get; set; }
    }

    [Serializable]
    public class FieldRectangle
    {
        public FieldRectangle()
        {
            Height = 0;
            Width = 0;
            Top = 0;
            Left = 0;
        }
        
        /// <summary>
        /// Arguments run height, width, top, left, not the x, y, width, height order of
        /// System.Drawing.
        /// </summary>
        public FieldRectangle(double height, double width, double top, double left)
        {
            Height = height;
            Width = width;
            Top = top;
            Left = left;
        }

        public double Height { get; set; }
        public double Width { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
    }

    [Serializable]
    public enum PropertyLevel
    {
        None,
        Document,
        Batch
    }

    [Serializable]
    public class PropertyPopulation
    {
        #region Private Properties

        public string PopulateProperty
        {
            get { return populateProperty; }
            set { populateProperty = value; }
        }

        public string PopulateValue
        {
            get { return populateValue; }
            set { populateValue = value; }
        }

        public bool AddDefault
        {
            get { return addDefault; }
            set { addDefault = value; }
        }

        public PropertyLevel PopulateLevel
        {
            get { return populateLevel; }
            set { populateLevel = value; }
        }

        /// <summary>
        /// Deserialization sets only the properties present in the JSON, so omitted ones keep these
        /// initial values. PopulateValue keeps the "[BarcodeValue]" token.
        /// </summary>
        private string populateProperty = string.Empty;
        private string populateValue = "[BarcodeValue]";
        private PropertyLevel populateLevel;
        private bool addDefault;

        #endregion
    }
    #endregion
    #region Utility

    public static class Utility
    {
        #region Public Methods

        /// <summary>
        /// Generates a <see cref="FieldRectangle"/> that represents the area of a specified <see cref="BarcodeLocationType"/>
        /// </summary>
        /// <param name="locationType">The <see cref="BarcodeLocationType"/> to specify the size and location of the <paramref name="filePath"/></param>
        /// <param name="filePath">The file path of the image</param>
        /// <returns>A <see cref="FieldRectangle"/></returns>
        public static FieldRectangle GetRectangleFromImage(BarcodeLocationType locationType, string filePath)
        {
            // The extension is checked before the file is opened, so unsupported paths are never
            // read.
            var extension = Path.GetExtension(filePath);

            VerifyFileExtension(extension);

            // The file is opened read-only, and the handle is released as soon as the size is
            // read.
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                var size = GetImageSizeFromStream(stream);

                return GetFieldRectangle(locationType, size.Height, size.Width);
            }
        }

        /// <summary>
        /// Generates a <see cref="FieldRectangle"/> that represents the area of a specified <see cref="BarcodeLocationType"/>
        /// </summary>
        /// <param name="locationType">The <see cref="BarcodeLocationType"/> to specify the size and location of the <paramref name="fileStream"/></param>
        /// <param name="fileStream">The stream of the image</param>
        /// <param name="fileExtension">File extension (ie .tif or .tiff)</param>
        /// <returns>A <see cref="FieldRectangle"/></returns>
        public static FieldRectangle GetRectangleFromImageByStream(BarcodeLocationType locationType, Stream fileStream, string fileExtension)
        {
            // The extension is supplied by the caller, not derived from the stream. The stream is
            // not disposed here, so the caller keeps ownership of it.
            VerifyFileExtension(fileExtension);

            var size = GetImageSizeFromStream(fileStream);
            return GetFieldRectangle(locationType, size.Height, size.Width);
        }

        /// <summary>
        /// A helper method to validate the file extension argument
        /// </summary>
        /// <param name="fileExtension">The file extension to be validated</param>
        private static void VerifyFileExtension(string fileExtension)
        {
            // The comparison is exact and case-sensitive. ".TIF", ".TIFF" and "tif" without a dot
            // all throw NotSupportedException.
            if (fileExtension != ".tiff" && fileExtension != ".tif")
            {
                throw new NotSupportedException("Must be image/tiff");
            }
        }

        /// <summary>
        /// A helper method to retrieve the size data from a stream
        /// </summary>
        /// <param name="fileStream">The stream from which to extract the size</param>
        /// <returns>An object containing the size of the stream</returns>
        private static Size GetImageSizeFromStream(Stream fileStream)
        {
            // With validateImageData false, GDI+ skips full validation of the image data. Size is
            // that of the active frame, which for a multipage TIFF is the first page.
            using (var image = Image.FromStream(fileStream, true, false))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// A helper method to generate a <see cref="FieldRectangle"/> based on the provided height, width, and <see cref="BarcodeLocationType"/>
        /// </summary>
        /// <param name="locationType">The location type to use when generating the rectangle</param>
        /// <param name="pageHeight">The height to use when generating the rectangle</param>
        /// <param name="pageWidth">The width to use when generating the rectangle</param>
        /// <returns>A generated <see cref="FieldRectangle"/> object based on the passed parameters</returns>
        public static FieldRectangle GetFieldRectangle(BarcodeLocationType locationType, double pageHeight, double pageWidth)
        {
            var fieldRectangle = new FieldRectangle();
            // Halves use floating division. For a page with height 1001 and width 800, BottomHalf
            // gives Top 500.5 and Height 500.5, and RightSide gives Left 400 and Width 400.
            switch (locationType)
            {
                case BarcodeLocationType.FullPage:
                    fieldRectangle.Width = pageWidth;
                    fieldRectangle.Height = pageHeight;
                    fieldRectangle.Top = 0;
                    fieldRectangle.Left = 0;
                    break;

                case BarcodeLocationType.TopHalf:
                    fieldRectangle.Width = pageWidth;
                    fieldRectangle.Height = pageHeight / 2;
                    fieldRectangle.Top = 0;
                    fieldRectangle.Left = 0;
                    break;

                case BarcodeLocationType.BottomHalf:
                    fieldRectangle.Width = pageWidth;
                    fieldRectangle.Height = pageHeight / 2;
                    fieldRectangle.Top = pageHeight / 2;
                    fieldRectangle.Left = 0;
                    break;

                case BarcodeLocationType.LeftSide:
                    fieldRectangle.Width = pageWidth / 2;
                    fieldRectangle.Height = pageHeight;
                    fieldRectangle.Top = 0;
                    fieldRectangle.Left = 0;
                    break;

                case BarcodeLocationType.RightSide:
                    fieldRectangle.Width = pageWidth / 2;
                    fieldRectangle.Height = pageHeight;
                    fieldRectangle.Top = 0;
                    fieldRectangle.Left = pageWidth / 2;
                    break;

                // Custom falls back to the full page, the same as unknown values.
                case BarcodeLocationType.Custom:
                default:
                    fieldRectangle.Width = pageWidth;
                    fieldRectangle.Height = pageHeight;
                    fieldRectangle.Top = 0;
                    fieldRectangle.Left = 0;
                    break;
            }
            return fieldRectangle;
        }

        #endregion
    }

    #endregion
}
