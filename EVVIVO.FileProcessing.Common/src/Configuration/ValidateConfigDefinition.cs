/*
 * Result of a configuration check: errors and warnings tied to parameter keys, global errors and
 * warnings, and an overall pass flag. Every list property starts null until
 * ValidateConfigurationBuilder assigns its own lists when building.
 */
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration
{
    public interface IValidateConfigDefinition
    {
        List<ValidationParameter> ParameterErrors { get; set; }
        List<ValidationParameter> ParameterWarnings { get; set; }
        List<string> GlobalWarnings { get; set; }
        List<string> GlobalErrors { get; set; }
        bool TestResult { get; set; }
    }

    public class ValidateConfigDefinition : IValidateConfigDefinition
    {
        public List<ValidationParameter> ParameterErrors { get; set; }
        public List<ValidationParameter> ParameterWarnings { get; set; }
        public List<string> GlobalWarnings { get; set; }
        public List<string> GlobalErrors { get; set; }
        public bool TestResult { get; set; }
    }
}
