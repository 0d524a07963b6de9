/*
 * Groups an output compression format with bit depth, DPI and JPEG quality as plain settable
 * values, with no defaults or checks.
 */
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile;

public class CompressionSettings
{
    public FileCompression Compression  { get; set; }
    public int             BitDepth     { get; set; }
    public int             DPI          { get; set; }
    public int             JpegQuality  { get; set; }
}
