/*
 * Defines a constant string that names an application setting key.
 */
namespace EVVIVO.Nuance
{
    public class Constants
    {
        #region Appsetting Keys

        public const string EngineTimeoutName = "KLEngineTimeout";
        #endregion
    }
}
