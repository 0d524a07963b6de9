/*
 * Wraps a list of page removal entries, each holding only a barcode name.
 */
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.PageRemoval;

public class BarcodePageRemovalSetting
{
    public string BarcodeName { get; set; }
}

public class BarcodePageRemovalSettings
{
    public List<BarcodePageRemovalSetting> Settings { get; set; }
}
