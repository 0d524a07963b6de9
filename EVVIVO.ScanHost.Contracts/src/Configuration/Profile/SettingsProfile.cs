/*
 * Holds scan device choices, namely color mode, a resolution that defaults to 300, simplex or
 * duplex, paper size, orientation and a show-configuration flag, plus a separate upload byte
 * count.
 */
using System;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile;

public class ScanSettings
{
    public ColorMode Mode { get; set; }

    public int Resolution { get; set; } = 300;
    public ScanType Type { get; set; }
    public PaperSize Size { get; set; }
    public PageOrientation Orientation { get; set; }
    public bool ShowConfiguration { get; set; }
}

public class UploadSettings
{
    public long Bytes { get; set; }
}
