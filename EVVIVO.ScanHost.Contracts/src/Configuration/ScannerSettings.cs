/*
 * Carries the page ids that a rescan overwrites, and the scanner settings that combine device
 * identity with scan options under a version defaulting to 1.6.0.0. The second ScannerSettings
 * constructor maps a Versioned.v151.ScannerSettings into this shape.
 */
using System;
using System.Collections.Generic;
using EVVIVO.ScanHost.Contracts.Configuration.Profile;

namespace EVVIVO.ScanHost.Contracts.Configuration;

public class RescanSettings
{
    public List<Guid> PageIdsToOverwrite { get; set; }

    public RescanSettings()
    {
    }

    public RescanSettings(List<Guid> pageIdsToOverwrite)
    {
        // Stores the given list reference itself, so later changes to that list show through here.
        this.PageIdsToOverwrite = pageIdsToOverwrite;
    }
}

public class ScannerSettings
{
    public Version              Version    { get; set; } = new Version("1.6.0.0");
    public ScannerInformation   ScannerInformation { get; set; }
    public ScanSettings         ScanSettings  { get; set; }

    public ScannerSettings()
    {
    }
    
    public ScannerSettings(Versioned.v151.ScannerSettings scannerSettings)
    {
        // Copies type, id and name one to one into a new identity object.
        this.ScannerInformation = new ScannerInformation()
                                  {
                                      ScannerType = scannerSettings.Type,
                                      ScannerId   = scannerSettings.ScannerId,
                                      ScannerName = scannerSettings.ScannerName
                                  };
        
        // Only ShowConfiguration comes from the input. The rest are fixed to black and white, 300
        // DPI, simplex, auto size and portrait, whatever the input held.
        ScanSettings = new ScanSettings() {Mode          = Profile.Enums.ColorMode.BlackWhite, 
                                           Resolution    = 300, 
                                           Type          = Profile.Enums.ScanType.Simplex, 
                                           Size          = Profile.Enums.PaperSize.Auto, 
                                           Orientation   = Profile.Enums.PageOrientation.Portrait,
                                           ShowConfiguration = scannerSettings.ShowConfiguration};
    }
}
