/*
 * Builds a BarcodeIdentification from flat arguments, using the same normalization as the
 * BarcodeOptions constructor but without any file path or stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public class BarcodeSearchOptions
    {
        private BarcodeIdentification _barcodeID;

        public BarcodeSearchOptions(List<BarcodeSymbology> barcodeSymbology, ReadDirection direction = ReadDirection.TopBottom, Int32 top = 0, Int32 left = 0, Int32 width = -1, Int32 height = -1, int sequenceNumber = 0, string valueRegex = null, bool requireChecksum = false) 
        {
            _barcodeID = new BarcodeIdentification();
            // The caller's list is stored by reference, not copied, so later changes to it are
            // seen here.
            _barcodeID.Symbology = barcodeSymbology;
            _barcodeID.ReadDirection = (ReadDirection)System.Enum.Parse(typeof(ReadDirection), direction.ToString());
            _barcodeID.FieldRectangle = (width <= 0) || (height <= 0) ? new Rectangle() : new Rectangle(left, top, width, height);
            _barcodeID.SequenceNumber = sequenceNumber < 0 ? 0 : sequenceNumber;
            // A null pattern becomes string.Empty, so ValueRegex is not null right after
            // construction.
            _barcodeID.ValueRegex = valueRegex ?? System.String.Empty;
            _barcodeID.RequireChecksum = requireChecksum;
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
