/*
 * Collects the result of checking a configuration. The add methods append to private lists and
 * SetResult records pass or fail. BuildValidateConfigDefinition copies all of these into one
 * ValidateConfigDefinition and returns it.
 */
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public class ValidateConfigurationBuilder : IValidateConfigurationBuilder
    {
        private readonly IValidateConfigDefinition _validateConfigDefinition = new ValidateConfigDefinition();
        private readonly List<ValidationParameter> _parameterErrors = new List<ValidationParameter>();
        private readonly List<ValidationParameter> _parameterWarnings = new List<ValidationParameter>();
        private readonly List<string> _globalErrors = new List<string>();
        private readonly List<string> _globalWarnings = new List<string>();
        /// <summary>
        /// This starts false, so a build that never called SetResult reports a failed test.
        /// </summary>
        private bool _result = false;

        public IValidateConfigDefinition BuildValidateConfigDefinition()
        {
            // The list objects themselves are handed over, so entries added after a build still
            // appear in the returned definition, and every build returns the same definition
            // instance.
            _validateConfigDefinition.ParameterErrors = _parameterErrors;
            _validateConfigDefinition.ParameterWarnings = _parameterWarnings;
            _validateConfigDefinition.GlobalErrors = _globalErrors;
            _validateConfigDefinition.GlobalWarnings = _globalWarnings;
            _validateConfigDefinition.TestResult = _result;

            return _validateConfigDefinition;
        }

        public ValidationParameter AddParameterError(string key, string message)
        {
            // The entry is returned so the caller can still edit it; it is the same object held in
            // the list.
            var param = new ValidationParameter(key, message);
            _parameterErrors.Add(param);

            return param;
        }

        public ValidationParameter AddParameterWarning(string key, string message)
        {
            var param = new ValidationParameter(key, message);
            _parameterWarnings.Add(param);

            return param;
        }

        /// <summary>
        /// There is no duplicate check, so the same message added twice appears twice.
        /// </summary>
        public void AddGlobalError(string error)
        {
            _globalErrors.Add(error);
        }

        public void AddGlobalWarning(string warning)
        {
            _globalWarnings.Add(warning);
        }

        public void SetResult(bool result)
        {
            _result = result;
        }
    }
}
