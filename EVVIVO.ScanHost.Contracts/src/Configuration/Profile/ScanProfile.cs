/*
 * Aggregates what a scan profile carries: id and name, profile type, process and release target,
 * creator and authorized users, and one settings object for each stage, namely barcode detection,
 * scanning, separation, population, page removal, upload and compression. No reference-typed
 * member is initialized here, so each stays null until it is assigned or deserialized. Type
 * defaults to 0, which matches no ScanProfileType member, and ReleaseTarget defaults to Process.
 */
using System;
using System.Collections.Generic;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.PageRemoval;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Population;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile;

public class ScanProfile
{
    public Guid             Id              { get; set; }
    public string           Name            { get; set; }
    public ScanProfileType  Type            { get; set; }
    public string           Process         { get; set; }
    public ReleaseTarget    ReleaseTarget   { get; set; }
    public SecurityIdentity Creator         { get; set; }
    public List<SecurityIdentity> AuthorizedUsers { get; set; }

    public BarcodeDetectionConfigurations BarcodeDetectionConfigurations { get; set; }
    public ScanSettings ScanSettings { get; set; }
    public SeparationSettings SeparationSettings { get; set; }
    public PopulationSettings PopulationSettings { get; set; }
    public PageRemovalSettings PageRemovalSettings { get; set; }
    public UploadSettings UploadSettings { get; set; }
    public CompressionSettings CompressionSettings { get; set; }
    public DateTime LastModified { get; set; }
}
