using System.Net.NetworkInformation;

namespace Capture.Core.Utility
{
    public static class Machine
    {
        /// <summary>The machine's fully qualified name: host name and, where it has one, its domain.</summary>
        public static string GetFQMachine()
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            // Linux reports a machine without a domain as "(none)"
            return string.IsNullOrEmpty(properties.DomainName) || properties.DomainName == "(none)" || properties.HostName.EndsWith(properties.DomainName)
                ? properties.HostName
                : properties.HostName + "." + properties.DomainName;
        }
    }
}
