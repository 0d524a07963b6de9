namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    /// <summary>
    /// Builder for configuration values of type string. It declares no members of its own.
    /// </summary>
    public interface IStringConfigurationBuilder : IConfigurationBuilder<IStringConfigurationBuilder, string>
    {
    }
}
