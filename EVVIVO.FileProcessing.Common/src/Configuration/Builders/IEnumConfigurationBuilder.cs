/*
 * Configuration builder interface whose configured value is a string.
 */
namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public interface IEnumConfigurationBuilder : IConfigurationBuilder<IEnumConfigurationBuilder, string>
    {
    }
}
