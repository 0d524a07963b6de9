// Stand-in for the TWAIN constants and the exception of Saraff.Twain (a private fork; not served).
// Only the names that EVVIVO.ScanWorker uses, plus the two capabilities that the stand-in reads itself.
using System;

namespace Saraff.Twain
{
    public enum TwCapabilityConstant
    {
        ICAP_XFERMECH,
        ICAP_IMAGEFILEFORMAT,
        ICAP_COMPRESSION,
        ICAP_PIXELTYPE,
        ICAP_BITDEPTH,
        ICAP_XRESOLUTION,
        ICAP_YRESOLUTION,
        CAP_DUPLEXENABLED,
        CAP_AUTOMATICCOLORENABLED,
        ICAP_AUTOMATICBORDERDETECTION,
        ICAP_SUPPORTEDSIZES,
        ICAP_ORIENTATION
    }

    /// <summary>What a source lets a caller do with a capability.</summary>
    [Flags]
    public enum TwQC
    {
        Get = 0x1,
        Set = 0x2,
        GetCurrent = 0x8
    }

    public enum TwSetupTransfer { Native, File }

    public enum TwFF { TIFF }

    public enum TwCompression { None, Group4, LZW, JPEG }

    public enum TwPixelType { BW, Gray, RGB }

    public enum TwOR { ROT0, ROT270 }

    public enum TwSS { NONE, MAXSIZE, USLETTER, USLEDGER, USLEGAL, USEXECUTIVE, A3, A4, A5, A6, ISOB4, JISB4, ISOB5, JISB5, ISOB6, JISB6, C4, C5, C6, BUSINESSCARD }

    /// <summary>Condition codes.</summary>
    public enum TwCC { Success, NoDS, OperationError, BadValue, SeqError, CapUnsupported }

    public class TwainException : Exception
    {
        public TwainException(string message, TwCC conditionCode, Exception innerException = null) : base(message, innerException)
        {
            ConditionCode = conditionCode;
        }

        public TwCC ConditionCode { get; }
    }
}
