using System;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Population;

public class PopulationSettings
{
    /// <summary>
    /// An unset Type is None (0); Version starts at 1.6.0.0.
    /// </summary>
    public PopulationType Type { get; set; }
    public string         Settings { get; set; }
    public Version        Version  { get; set; } = new Version("1.6.0.0");
}
