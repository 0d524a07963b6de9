/*
 * Plain data holder for one scanner's type, id, name and show-configuration flag, with no logic of
 * its own.
 */
namespace EVVIVO.ScanHost.Contracts.Versioned.v151
{
    public class ScannerSettings
    {
        public string Type { get; set; }
        public string ScannerId { get; set; }
        public string ScannerName { get; set; }
        public bool ShowConfiguration { get; set; }
    }
}
