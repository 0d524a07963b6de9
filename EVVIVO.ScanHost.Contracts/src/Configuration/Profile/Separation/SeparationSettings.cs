/*
 * Stores a separation type with a JSON settings string whose shape follows the type. The second
 * constructor derives both from a Versioned.v151.ScanOptions instance.
 */
using System;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;
using Newtonsoft.Json;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;

public class SeparationSettings
{
    public SeparationType Type { get; set; }
    public string   Settings { get; set; }
    public Version  Version  { get; set; } = new Version("1.6.0.0");

    public SeparationSettings()
    {
    }

    public SeparationSettings(Versioned.v151.ScanOptions scanOptions)
    {
        // With null input, Type stays None and Settings stays null; only Version keeps its
        // default.
        if (scanOptions != null)
        {
            // Only -1 selects page count. For example, 5000 gives BlankPage with
            // {"BlankPageBytesThreshold":5000}, while -1 gives PageCount with the options list
            // serialized as a PageCountSeparationOptions.
            var isBlank = scanOptions.BlankPageBytesThreshold != -1;
            Type = isBlank ? SeparationType.BlankPage : SeparationType.PageCount;
            Settings = isBlank ? JsonConvert.SerializeObject(new BlankPageSeparationSettings()
                                                             {
                                                                 BlankPageBytesThreshold = scanOptions.BlankPageBytesThreshold
                                                             })
                               : JsonConvert.SerializeObject(new PageCountSeparationOptions()
                                                             {
                                                                 PagesPerDocumentOptions = scanOptions.PagesPerDocumentOptions
                                                             });
        }
    }
}
