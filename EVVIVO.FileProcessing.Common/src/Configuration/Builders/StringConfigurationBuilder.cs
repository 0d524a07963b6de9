/*
 * Builds a string setting: the constructor creates a StringParameter named by the key, whose
 * default stays null until WithDefaultValue sets it.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public class StringConfigurationBuilder : ConfigurationBuilderAbstract<IStringConfigurationBuilder, string>, IStringConfigurationBuilder
    {
        public StringConfigurationBuilder(string key)
        {
            Parameter = new StringParameter
            {
                Name = key
            };
        }
        
    }
}
