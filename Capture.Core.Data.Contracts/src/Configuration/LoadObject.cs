/*
 * Declares a generic factory delegate that builds a T from an ICluster.
 */
namespace Capture.Core.Data.Contracts.Configuration
{
    public delegate T loadObject<T>(ICluster cluster);
}
