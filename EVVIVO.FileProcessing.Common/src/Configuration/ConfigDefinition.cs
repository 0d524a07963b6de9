/*
 * Holds the parameters produced by the configuration builder and turns their defaults into a
 * ParameterList of name and value entries, for example to prefill a UI.
 */
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;
using EVVIVO.FileProcessing.Common.Configuration.Values;

namespace EVVIVO.FileProcessing.Common.Configuration
{
    public class ConfigDefinition : IConfigDefinition
    {
        public List<ParameterBase> Parameters { get; set; }

        /// <summary>
        ///     Builds the default values for all configuration parameters.  Useful for setting default values in
        ///     the UI.
        /// </summary>
        /// <returns>List of parameters.</returns>
        public ParameterList BuildDefaultValues()
        {
            var list = new ParameterList();
            // Parameters must be assigned first, which BuildConfigDefinition does; if it is null,
            // the foreach throws.
            foreach (var param in Parameters)
            {
                // Each parameter is sorted by its runtime type. For example, a StringParameter
                // named Host with default "x" becomes one StringParameterValue with Name Host and
                // Value "x". Enum settings are StringParameters, so they land here too.
                var stringParam = param as StringParameter;
                if (stringParam != null)
                {
                    list.StringParameters.Add(new StringParameterValue
                        {Name = stringParam.Name, Value = stringParam.DefaultValue});
                    continue;
                }

                var boolParam = param as BoolParameter;
                if (boolParam != null)
                {
                    list.BooleanParameters.Add(new BooleanParameterValue
                        {Name = boolParam.Name, Value = boolParam.DefaultValue});
                    continue;
                }

                // Parameters of other types, such as DateTimeParameter, match no branch and get no
                // default entry; duplicate names are added twice.
                var intParam = param as IntegerParameter;
                if (intParam != null)
                    list.IntegerParameters.Add(new IntegerParameterValue
                        {Name = intParam.Name, Value = intParam.DefaultValue});
            }

            return list;
        }
    }
}
