/*
 * Bundles a source file path or stream with a BarcodeIdentification built from flat constructor
 * arguments. The constructor normalizes those arguments once; afterwards the properties pass
 * values through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public class BarcodeOptions
    {

        private string _openFile;
        private Stream _openStream;
        private BarcodeIdentification _barcodeID;

        public BarcodeOptions(string filePath, List<BarcodeSymbology> barcodeSymbology, Stream fileStream = null, ReadDirection direction = ReadDirection.TopBottom, Int32 top = 0, Int32 left = 0, Int32 width = -1, Int32 height = -1, int sequenceNumber = 0, string valueRegex = null, bool requireChecksum = false)
        {
            _openFile = filePath;
            _openStream = fileStream;
            _barcodeID = new BarcodeIdentification();
            _barcodeID.Symbology = barcodeSymbology;
            // Formatting the value and parsing it back gives the same ReadDirection value,
            // undefined numbers included, since Enum.Parse accepts the numeric text that ToString
            // produces for them.
            _barcodeID.ReadDirection = (ReadDirection)System.Enum.Parse(typeof(ReadDirection), direction.ToString());
            // A non-positive width or height gives an all-zero Rectangle and ignores top and left.
            // Otherwise left becomes X and top becomes Y, so top 20, left 10, width 100, height 50
            // gives Rectangle(10, 20, 100, 50).
            _barcodeID.FieldRectangle = (width <= 0) || (height <= 0) ? new Rectangle() : new Rectangle(left, top, width, height);
            // Negative numbers are clamped, so -3 becomes 0.
            _barcodeID.SequenceNumber = sequenceNumber < 0 ? 0 : sequenceNumber;
            _barcodeID.ValueRegex = valueRegex ?? System.String.Empty;
            _barcodeID.RequireChecksum = requireChecksum;
        }

        public string OpenFile
        {
            get
            {
                return _openFile;
            }

            set
            {
                _openFile = value;
            }
        }

        public Stream OpenStream
        {
            get
            {
                return _openStream;
            }

            set
            {
                _openStream = value;
            }
        }

        public BarcodeIdentification BarcodeID
        {
            get
            {
                return _barcodeID;
            }

            set
            {
                _barcodeID = value;
            }
        }
    }
}
