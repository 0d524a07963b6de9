/*
 * Configuration builder interface whose configured value type is int.
 */
namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public interface IIntegerConfigurationBuilder : IConfigurationBuilder<IIntegerConfigurationBuilder, int>
    {
    }
}
