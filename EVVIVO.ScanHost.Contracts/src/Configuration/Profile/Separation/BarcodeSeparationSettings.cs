/*
 * Lists barcode separation entries, each mapping a barcode name to an optional content type id
 * that is null when none is set.
 */
using System;
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;

public class BarcodeSeparationSettings
{
    public List<BarcodeSeparationSetting> Settings { get; set; }
}

public class BarcodeSeparationSetting
{
    public string BarcodeName { get; set; }
    public Guid? ContentTypeId { get; set; }
}
