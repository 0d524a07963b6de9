/*
 * Declares a scanner identity as type, id and name, an interface for providers that return the
 * available scanners, and the settable class that both use.
 */
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts;

public interface IScannerInformation
{
    string ScannerType { get; set; }
    string ScannerId   { get; set; }
    string ScannerName { get; set; }
}

public interface IScannerInformationProvider
{
    List<ScannerInformation> GetAvailableScanners();
}

public class ScannerInformation : IScannerInformation
{
    public string ScannerType { get; set; }
    public string ScannerId   { get; set; }
    public string ScannerName { get; set; }
}
