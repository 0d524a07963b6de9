/*
 * Holds the byte threshold that is serialized for blank page separation.
 */
namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;

public class BlankPageSeparationSettings
{
    public int BlankPageBytesThreshold { get; set; }
}
