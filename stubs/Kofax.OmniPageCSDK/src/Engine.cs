// Stand-in for the engine of the Kofax OmniPage CSDK. Licensing stays in force: no licence file or
// key is accepted, and SetLicenseKey fails until a test calls SetLicensedForTesting.
using System;

namespace Kofax.OmniPageCSDK.Objects
{
    /// <summary>The error the engine gives when it is not licensed.</summary>
    public class LicensingException : Exception
    {
        public LicensingException(string message) : base(message)
        {
        }
    }

    public static class Engine
    {
        private static bool _licensed;
        private static bool _initialized;

        /// <summary>Test-only switch of this stand-in: lets the engine run without a licence. Only tests call it.</summary>
        public static void SetLicensedForTesting()
        {
            _licensed = true;
        }

        public static void SetLicenseKey(string licenseFile, string oemCode)
        {
            if (!_licensed)
                throw new LicensingException($"The OmniPage engine is not licensed (licence file '{licenseFile}' refused).");
        }

        public static void Init(string company, string product, bool autoLoad, string codeBase)
        {
            if (!_licensed)
                throw new LicensingException("The OmniPage engine cannot start: it is not licensed.");
            _initialized = true;
        }

        internal static void CheckStarted()
        {
            if (!_initialized)
                throw new LicensingException("The OmniPage engine has not been started.");
        }
    }

    /// <summary>Engine settings by name; stays usable after Dispose, as its callers expect.</summary>
    public class SettingCollection : IDisposable
    {
        private readonly System.Collections.Generic.Dictionary<string, Setting> _settings = new System.Collections.Generic.Dictionary<string, Setting>();

        public Setting this[string name]
        {
            get
            {
                if (!_settings.TryGetValue(name, out var setting))
                    _settings[name] = setting = new Setting();
                return setting;
            }
        }

        public uint ImfLoadFlags { get; set; }

        internal int GetInt(string name, int defaultValue) => _settings.TryGetValue(name, out var setting) ? setting.IntValue : defaultValue;

        public void Dispose()
        {
        }
    }

    public class Setting
    {
        public int IntValue { get; set; }
        public bool BoolValue { get; set; }
    }
}
