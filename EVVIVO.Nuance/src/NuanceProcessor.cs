using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.Nuance
{
    /// <summary>
    /// Provides functionality for processing PDFs and Images through the Nuance
    /// </summary>
    public abstract class NuanceProcessor
    {
        #region Constants
        /// <summary>
        /// The engine license file
        /// </summary>
        private readonly string LicenseFileName = @"CSDKv22.lcxz";
        /// <summary>
        /// The oem code
        /// </summary>
        private readonly string OEM_Code = "OEM-CODE-PLACEHOLDER";
        #endregion

        #region Static Fields
        /// <summary>
        /// Shared by all instances, so the key is set once per process.
        /// </summary>
        private static bool EngineLicensed = false;
        #endregion

        #region Instance Fields
        #endregion

        #region Ctors
        static NuanceProcessor()
        {
        }
        protected NuanceProcessor()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Preps the engine's license for use.
        /// </summary>
        /// <exception cref="Kofax.OmniPageCSDK.Objects.LicensingException"></exception>
        public void LicenseEngine()
        {
            // Later calls only write a trace message instead of licensing again.
            if (!EngineLicensed)
            {
                Engine.SetLicenseKey(LicenseFileName, OEM_Code);
                // Set only after SetLicenseKey returns; if it throws, the flag stays false and a
                // later call retries.
                EngineLicensed = true;
            }
            else
                System.Diagnostics.Trace.WriteLine("Engine already licensed; skipping...");
        }
        #endregion
    }
}
