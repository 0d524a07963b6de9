/*
 * Contract for a configuration definition: a settable list of parameters and a method that turns
 * their defaults into a ParameterList.
 */
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration
{
    public interface IConfigDefinition
    {
        List<ParameterBase> Parameters { get; set; }

        ParameterList BuildDefaultValues();
    }
}
