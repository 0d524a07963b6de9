/*
 * Configuration builder interface whose configured value type is bool.
 */
namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public interface IBoolConfigurationBuilder : IConfigurationBuilder<IBoolConfigurationBuilder, bool>
    {
    }
}
