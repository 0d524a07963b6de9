/*
 * Lists population entries, each mapping a barcode name to a batch or document field by name and
 * value, with flags for locking and for parsing as JSON.
 */
using System.Collections.Generic;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Population;

public class BarcodePopulationSettings
{
    public List<BarcodePopulationSetting> Settings { get; set; }
}

public class BarcodePopulationSetting
{
    public string BarcodeName { get; set; }
    public PropertyType FieldType { get; set; }
    public string FieldName { get; set; }
    public string FieldValue { get; set; }
    public bool Lock { get; set; }
    public bool ParseJSON { get; set; }
}
