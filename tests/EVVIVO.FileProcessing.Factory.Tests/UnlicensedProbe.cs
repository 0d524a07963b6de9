using System;
using Kofax.OmniPageCSDK.Objects;

namespace EVVIVO.FileProcessing.Factory.Tests
{
    /// <summary>
    /// Looks a converter up by MIME types, which builds every converter of every plug-in, in a fresh application domain: licence states last for the process, and a new domain starts unlicensed.
    /// </summary>
    public class UnlicensedProbe : MarshalByRefObject
    {
        /// <summary>
        /// Returns "found", or the full text of whatever the lookup threw. The domain is unloaded
        /// either way.
        /// </summary>
        public static string ErrorOfLookup(string inputMimeType, string outputMimeType, bool licenseOmniPage, bool licenseAspose)
        {
            // The new domain reuses this domain's setup, so it loads assemblies from the same base
            // directory.
            var domain = AppDomain.CreateDomain("unlicensed", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The instance is created inside the new domain; as a MarshalByRefObject it is
                // called through a proxy, and only the strings cross back.
                var probe = (UnlicensedProbe)domain.CreateInstanceAndUnwrap(typeof(UnlicensedProbe).Assembly.FullName, typeof(UnlicensedProbe).FullName);
                return probe.Lookup(AppDomain.CurrentDomain.BaseDirectory, inputMimeType, outputMimeType, licenseOmniPage, licenseAspose);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public string Lookup(string pluginPath, string inputMimeType, string outputMimeType, bool licenseOmniPage, bool licenseAspose)
        {
            try
            {
                if (licenseOmniPage)
                    Engine.SetLicensedForTesting();
                if (licenseAspose)
                    Aspose.Licensing.SetLicensedForTesting();
                using (var factory = new FileProcessingFactory(pluginPath))
                    factory.GetConverterByName(inputMimeType, outputMimeType);
                return "found";
            }
            catch (Exception e)
            {
                // ToString includes inner exceptions, so a message nested deep in the lookup's
                // failure can still be matched.
                return e.ToString();
            }
        }
    }
}
