/*
 * Builds an enum setting as a string-valued parameter. The constructor keeps a StringParameter in
 * a field, exposes it as Parameter and names it by the key, so the enum's default is held as a
 * string.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public class EnumConfigurationBuilder<TEnum> : ConfigurationBuilderAbstract<IEnumConfigurationBuilder, string>,
        IEnumConfigurationBuilder
    {

        private readonly StringParameter _parameter = new StringParameter();

        public EnumConfigurationBuilder(string key)
        {
            Parameter = _parameter;
            Parameter.Name = key;
        }
    }
}
