/*
 * Pairs a capability name with an untyped value, which may be any object or null.
 */
namespace EVVIVO.ScanHost.Contracts;

public class ScanCapability
{
    public string Name { get; set; }
    public object Value { get; set; }
}
