/*
 * Contracts for defining settings. IConfigurationBuilder registers one typed builder per key and
 * gathers their parameters into an IConfigDefinition. The generic interface is the fluent surface
 * that each typed builder exposes, ending in BuildParameter.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{    
    public interface IConfigurationBuilder
    {
        IConfigDefinition BuildConfigDefinition();
        IStringConfigurationBuilder AddStringConfigSetting(string key);
        IBoolConfigurationBuilder AddBoolConfigSetting(string key);
        IEnumConfigurationBuilder AddEnumConfigSetting<T>(string integratedsecurity) where T : struct;
        IIntegerConfigurationBuilder AddIntegerConfigSetting(string key);
    }

    /// <summary>
    /// The self-referencing constraint makes TBuilder the builder's own interface, so each chained
    /// With call keeps the specific builder type.
    /// </summary>
    public interface IConfigurationBuilder<TBuilder,TValue> where TBuilder : IConfigurationBuilder<TBuilder,TValue>
    {
        TBuilder WithDefaultValue(TValue val);
        TBuilder WithDisplayName(string displayName);
        TBuilder WithDisplayKey(string displayNameKey);
        TBuilder WithDescription(string desc);
        TBuilder WithDescriptionKey(string descriptionKey);
        TBuilder WithOrder(int order);
        IParameter<TValue> BuildParameter();
    }

}
