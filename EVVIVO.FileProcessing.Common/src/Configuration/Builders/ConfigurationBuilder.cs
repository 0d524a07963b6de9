using System.Collections.Generic;
using System.Linq;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    /// <summary>
    ///     Builds a configuration definition.
    /// </summary>
    public class ConfigurationBuilder : IConfigurationBuilder
    {
        /// <summary>
        /// One definition instance is kept and returned by every BuildConfigDefinition call, so all
        /// callers share it.
        /// </summary>
        private readonly IConfigDefinition _configDefinition = new ConfigDefinition();
        private readonly List<IStringConfigurationBuilder> _strings = new List<IStringConfigurationBuilder>();
        private readonly List<IEnumConfigurationBuilder> _enums = new List<IEnumConfigurationBuilder>();
        private readonly List<IBoolConfigurationBuilder> _bools = new List<IBoolConfigurationBuilder>();
        private readonly List<IIntegerConfigurationBuilder> _ints = new List<IIntegerConfigurationBuilder>();

        /// <summary>
        ///     Returns the initialized ConfigDefinition for use by the simple pattern.
        /// </summary>
        public IConfigDefinition BuildConfigDefinition()
        {
            // The list is rebuilt on each call, so repeated calls never duplicate entries. Output
            // order is always strings, bools, integers, then enums, whatever order the Add calls
            // came in.
            _configDefinition.Parameters = new List<ParameterBase>();
            // BuildParameter returns the builder's live parameter object. With calls made after
            // building still change this definition.
            _configDefinition.Parameters.AddRange(_strings.Select(s => (ParameterBase)s.BuildParameter()));
            _configDefinition.Parameters.AddRange(_bools.Select(b => (ParameterBase)b.BuildParameter()));
            _configDefinition.Parameters.AddRange(_ints.Select(i => (ParameterBase)i.BuildParameter()));
            // Enum settings are held as StringParameter, so they appear as string parameters to
            // anything reading this list.
            _configDefinition.Parameters.AddRange(_enums.Select(e => (ParameterBase)e.BuildParameter()));
                        
            return _configDefinition;
        }
        
        /// <summary>
        ///     Adds a new string configuration setting.
        /// </summary>
        /// <param name="key">Key for the string setting.</param>
        /// <returns>StringConfigurationBuilder that can be used to chain attribute settings.</returns>
        public IStringConfigurationBuilder AddStringConfigSetting(string key)
        {
            // The builder is registered before it is returned, so chained settings need no further
            // call to be included.
            var builder = new StringConfigurationBuilder(key);
            _strings.Add(builder);
            return builder;
            
        }

        /// <summary>
        ///     Adds a new bool configuration setting.
        /// </summary>
        /// <param name="key">Key for the setting.</param>
        /// <returns>BoolConfigurationBuilder that can be used to chain attribute settings.</returns>
        public IBoolConfigurationBuilder AddBoolConfigSetting(string key)
        {
            var builder = new BoolConfigurationBuilder(key);
            _bools.Add(builder);
            return builder;
        }

        /// <summary>
        ///     Adds a new enum configuration parameter.
        /// </summary>
        /// <typeparam name="TEnum">The type of enumeration to configure.</typeparam>
        /// <param name="key">Key for the setting.</param>
        /// <returns>EnumConfigurationBuilder that can be used to chain attribute settings.</returns>
        public IEnumConfigurationBuilder AddEnumConfigSetting<TEnum>(string key) where TEnum : struct
        {
            var builder = new EnumConfigurationBuilder<TEnum>(key);
            _enums.Add(builder);
            return builder;
        }

        /// <summary>
        ///     Adds a new integer configuration parameter.
        /// </summary>
        /// <param name="key">Key for the setting.</param>
        public IIntegerConfigurationBuilder AddIntegerConfigSetting(string key)
        {
            var builder = new IntegerConfigurationBuilder(key);
            _ints.Add(builder);
            return builder;
        }

    }
}
