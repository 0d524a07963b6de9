/*
 * Models one request message: either a scanner list query, or a scan with one scanner into a
 * directory. The private constructors are reached only through GetScannerList and BeginScan, which
 * keep the two kinds apart.
 */
using EVVIVO.ScanHost.Contracts.Configuration.Profile;

namespace EVVIVO.ScanHost.Contracts; 

public class ScanCommand
{
    public const string PIPE_NAME = "KLScanCommandPipe";
    public bool GetScanners { get; set; }
    public ScannerInformation Scanner { get; set; }
    public ScanSettings ScanSettings { get; set; }
    public string ScanDirectory { get; set; }
    public string FileExtension { get; set; }
    public bool TryUseScannerCompression { get; set; }

    // empty constructor required for deserialization
    public ScanCommand()
    {
    }

    /// <summary>
    /// Chains to the list constructor with false, so a scan request never has GetScanners set.
    /// </summary>
    private ScanCommand(ScannerInformation scanner, ScanSettings scanSettings, string scanDirectory, string fileExtension, bool tryUseScannerCompression):this(false)
    {
        Scanner = scanner;
        ScanSettings = scanSettings;
        ScanDirectory = scanDirectory;
        FileExtension = fileExtension;
        TryUseScannerCompression = tryUseScannerCompression;
    }

    private ScanCommand(bool getScanners)
    {
        GetScanners = getScanners;
    }

    /// <summary>
    /// Sets only GetScanners to true; scanner, settings, directory and extension stay null, and
    /// TryUseScannerCompression stays false.
    /// </summary>
    public static ScanCommand GetScannerList()
    {
        return new(true);
    }

    /// <summary>
    /// Defaults to a .tiff extension with scanner compression attempted.
    /// </summary>
    public static ScanCommand BeginScan(ScannerInformation scanner, ScanSettings scanSettings, string scanDirectory, string fileExtension = ".tiff", bool tryUseScannerCompression = true)
    {
        return new(scanner, scanSettings, scanDirectory, fileExtension, tryUseScannerCompression);
    }
}
