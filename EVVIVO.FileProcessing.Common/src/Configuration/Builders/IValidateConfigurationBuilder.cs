/*
 * Contract for collecting a validation outcome: per-parameter and global errors and warnings, plus
 * a pass or fail result, which BuildValidateConfigDefinition packages together.
 */
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public interface IValidateConfigurationBuilder
    {
        IValidateConfigDefinition BuildValidateConfigDefinition();
        ValidationParameter AddParameterError(string key, string message);
        ValidationParameter AddParameterWarning(string key, string message);
        void AddGlobalError(string error);
        void AddGlobalWarning(string warning);
        void SetResult(bool result);
    }
}
