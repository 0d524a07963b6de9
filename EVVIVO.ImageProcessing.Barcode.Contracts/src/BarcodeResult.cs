/*
 * Holds one decoded barcode as mutable properties: its sequence, location rectangle, symbology,
 * checksum flag, text value and page size. The file also defines the BarcodeSymbology enum that
 * names the symbologies. Nothing here fills in or checks the properties.
 */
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

    /// <summary>
    /// Most single symbologies sit on separate bits, so they can be ORed into masks. The type has
    /// no Flags attribute, so ToString of a combination such as EAN | Code128 gives "9".
    /// </summary>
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
        /// <summary>
        /// Evaluates to 0x000F007F, the eleven bits listed; later single-bit members such as Code93
        /// or EAN8 are not included.
        /// </summary>
        BarcodeAll = (Int32)(EAN | EAN13 | Code3of9 | Code128 | ITF | UPCA | Codabar | QRcode | PDF417 | DataMatrix | AztecCode),
        /// <summary>
        /// Each PatchCode value contains the bits 0x000F0000 used by QRcode through AztecCode, so a
        /// mask test such as (value &amp; QRcode) != 0 is true for every PatchCode.
        /// </summary>
        PatchCode = 0x000F0080,
        PatchCode2 = 0x000F0081,
        PatchCode3 = 0x000F0082,
        PatchCode4 = 0x000F0083,
        PatchCode5 = 0x000F0084,
        PatchCode6 = 0x000F0085,
        /// <summary>
        /// An alias shares its target's value, so a switch cannot have cases for both names, and a
        /// value cannot tell which name was used.
        /// </summary>
        QRCode = QRcode,
        QR = QRcode,
        Code39 = Code3of9,
        Auto = BarcodeAll,
        Code93 = 0x00000100,
        Postnet = 0x00000200,
        Mailmark = 0x00000400,
        Div2of5 = 0x00000800,
        Datalogic2Of5 = 0x00001000,
        /// <summary>
        /// The Datalogic values count up from 0x00001000 instead of taking separate bits. For
        /// example, 0x00001001 also contains the EAN bit, so these values don't combine as masks.
        /// </summary>
        DatalogicCodabar = 0x00001001,
        DatalogicCode128 = 0x00001002,
        DatalogicCode39 = 0x00001003,
        DatalogicIATA = 0x00001004,
        DatalogicInterleaved2of5 = 0x00001005,
        EAN8 = 0x00002000,
        ITF14 = 0x00004000,
        MicroQRCode = 0x00100000,
        PDF417Fast = 0x00200000,
        Mixed = 0x7FFFFFFF,
    }
}
