/*
 * Builds a boolean setting: the constructor creates a BoolParameter named by the key, and the
 * inherited fluent methods fill in its other fields.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public class BoolConfigurationBuilder : ConfigurationBuilderAbstract<IBoolConfigurationBuilder, bool>, IBoolConfigurationBuilder
    {
        public BoolConfigurationBuilder(string key)
        {
            Parameter = new BoolParameter
            {
                Name = key
            };
        }
    }
}
