/*
 * Describes which barcode to look for: the accepted symbologies, a sequence number, a field
 * rectangle, a value pattern, a read direction and whether a checksum is required. The field
 * initializers supply defaults only for code that creates the object directly. The BarcodeOptions
 * and BarcodeSearchOptions constructors overwrite every property with their own normalized values.
 */
using System.Collections.Generic;
using System.Drawing;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public class BarcodeIdentification
    {
        /// <summary>
        /// Starts as an empty list, but the setter accepts any reference, including null or a list
        /// the caller keeps changing.
        /// </summary>
        private List<BarcodeSymbology> _symbology = new List<BarcodeSymbology>();
        /// <summary>
        /// Defaults to 1 here, whereas both option constructors set 0 when no number is given.
        /// </summary>
        private int _sequenceNumber = 1;
        private Rectangle _fieldRectangle = new Rectangle();
        private string _valueRegex = string.Empty;
        private ReadDirection _direction = ReadDirection.TopBottom;
        private bool _requireChecksum = false;

        public List<BarcodeSymbology> Symbology
        {
            get
            {
                return _symbology;
            }

            set
            {
                _symbology = value;
            }
        }

        public int SequenceNumber
        {
            get
            {
                return _sequenceNumber;
            }

            set
            {
                _sequenceNumber = value;
            }
        }

        public Rectangle FieldRectangle
        {
            get
            {
                return _fieldRectangle;
            }

            set
            {
                _fieldRectangle = value;
            }
        }

        public string ValueRegex
        {
            get
            {
                return _valueRegex;
            }

            set
            {
                _valueRegex = value;
            }
        }

        public ReadDirection ReadDirection
        {
            get
            {
                return _direction;
            }

            set
            {
                _direction = value;
            }
        }

        public bool RequireChecksum
        {
            get
            {
                return _requireChecksum;
            }

            set
            {
                _requireChecksum = value;
            }
        }
    }
}
