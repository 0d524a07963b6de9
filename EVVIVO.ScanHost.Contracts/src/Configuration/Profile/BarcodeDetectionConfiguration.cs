/*
 * Holds a versioned list of barcode detection rules. Each rule pairs a barcode name and an
 * optional content type with its symbology, page region, reading direction, page number, order
 * number and value.
 */
using System;
using System.Collections.Generic;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile;

public class BarcodeDetectionConfigurations
{
    public Version Version { get; set; } = new Version("1.6.0.0");
    public List<BarcodeDetectionConfiguration> Configurations { get; set; }
}

public class BarcodeDetectionConfiguration
{
    public string BarcodeName { get; set; }
    /// <summary>
    /// Null when the rule is tied to no content type.
    /// </summary>
    public Guid? ContentTypeId { get; set; }

    public BarcodeType Type { get; set; }
    public LocationType Location { get; set; }
    public Direction Direction { get; set; }
    public int PageNumber { get; set; }
    public int OrderNumber { get; set; }
    public string Value { get; set; }
}
