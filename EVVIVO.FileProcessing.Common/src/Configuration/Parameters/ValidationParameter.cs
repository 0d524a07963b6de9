/*
 * Pairs a parameter key with a validation message; ValidateConfigurationBuilder keeps these in its
 * error and warning lists.
 */
using System;

namespace EVVIVO.FileProcessing.Common.Configuration.Parameters
{
    [Serializable]
    public class ValidationParameter
    {
        public ValidationParameter(string key, string message)
        {
            ParameterKey = key;
            Message = message;
        }

        public string ParameterKey { get; set; }
        public string Message { get; set; }
    }
}
