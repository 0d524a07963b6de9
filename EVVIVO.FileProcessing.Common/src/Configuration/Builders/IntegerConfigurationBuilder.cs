/*
 * Builds an integer setting: the constructor creates an IntegerParameter named by the key, whose
 * default stays 0 until WithDefaultValue is called.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public class IntegerConfigurationBuilder : ConfigurationBuilderAbstract<IIntegerConfigurationBuilder, int>,
        IIntegerConfigurationBuilder
    {
        public IntegerConfigurationBuilder(string key)
        {
            Parameter = new IntegerParameter
            {
                Name = key
            };
        }
    }
}
