using System;
using System.Drawing;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public class BarcodeResult
    {
        private int _sequence;
        private Rectangle _location;
        private BarcodeSymbology _type;
        private bool _validCheckSum;
        private string _value;
        private int _pageWidth;
        private int _pageHeight;

        public int Sequence
        {
            get
            {
                return _sequence;
            }

            set
            {
                _sequence = value;
            }
        }

        public Rectangle Location
        {
            get
            {
                return _location;
            }

            set
            {
                _location = value;
            }
        }

        public BarcodeSymbology Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        public bool ValidCheckSum
        {
            get
            {
                return _validCheckSum;
            }

            set
            {
                _validCheckSum = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        public int PageHeight
        {
            get
            {
                return _pageHeight;
            }

            set
            {
                _pageHeight = value;
            }
        }

        public int PageWidth
        {
            get
            {
                return _pageWidth;
            }

            set
            {
                _pageWidth = value;
            }
        }
    }

    public enum BarcodeSymbology : Int32
    {
        EAN = 0x00000001,
        EAN13 = 0x00000002,
        Code3of9 = 0x00000004,
        Code128 = 0x00000008,
        ITF = 0x00000010,
        UPCA = 0x00000020,
        Codabar = 0x00000040,
        QRcode = 0x00010000,
        PDF417 = 0x00020000,
        DataMatrix = 0x00040000,
        AztecCode = 0x00080000,
        BarcodeAll = (Int32)(EAN | EAN13 | Code3of9 | Code128 | ITF | UPCA | Codabar | QRcode | PDF417 | DataMatrix | AztecCode),
        PatchCode = 0x000F0080,
        PatchCode2 = 0x000F0081,
        PatchCode3 = 0x000F0082,
        PatchCode4 = 0x000F0083,
        PatchCode5 = 0x000F0084,
        PatchCode6 = 0x000F0085,
    }
}
