/*
 * Defines the enumerations that scan profile settings use: profile kind, release target, barcode
 * region, reading direction and symbology, the separation, population and page removal strategies,
 * and compression, duplex, color and paper choices.
 */
namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

public enum ScanProfileType
{
    /// <summary>
    /// Numbering starts at 1, so an unset field holds 0, which matches no member.
    /// </summary>
    Scan=1,
    ScanIndex
}

public enum ReleaseTarget
{
    Process=0,
    Workflow
}

public enum PageOrientation
{
    Portrait,
    Landscape
}


public enum LocationType
{
    FullPage = 0,
    TopHalf,
    BottomHalf,
    LeftSide,
    RightSide,
    Custom
}

public enum Direction
{
    TopBottom = 0,
    LeftRight,
    BottomTop,
    RightLeft
}

public enum BarcodeType
{
    /// <summary>
    /// All is 0, so an unset barcode type reads as All.
    /// </summary>
    All = 0,
    EAN8,
    EAN13,
    Code3of9,
    Code128,
    ITF,
    UPCA,
    Codabar,
    QRcode,
    PDF417,
    DataMatrix,
    AztecCode,
    PatchCode1,
    PatchCode2,
    PatchCode3,
    PatchCode4,
    PatchCode5,
    PatchCode6,
    EAN,
    PatchCode
}

public enum SeparationType
{
    None=0,
    Barcode,
    BlankPage,
    PageCount
}

public enum PopulationType
{
    None = 0,
    Barcode
}

public enum PageRemovalType
{
    None = 0,
    Barcode
}

public enum PropertyType
{
    Batch,
    Document
}

public enum PopulationBehavior
{
    CurrentDocument=0,
    Lock
}

public enum FileCompression
{
    /// <summary>
    /// None is last rather than zero, so an unset value reads as CCITT3.
    /// </summary>
    CCITT3,
    CCITT4,
    LZW,
    JPEG,
    None
}

public enum ScanType
{
    Simplex,
    Duplex
}

public enum ColorMode
{
    BlackWhite,
    GrayScale,
    Color
}

public enum PaperSize
{
    Auto,
    Letter,
    DoubleLetter,
    Legal,
    Executive,
    A3,
    A4,
    A5,
    A6,
    ISOB4,
    JISB4,
    ISOB5,
    JISB5,
    ISOB6,
    JISB6,
    C4,
    C5,
    C6,
    BusinessCard
}
