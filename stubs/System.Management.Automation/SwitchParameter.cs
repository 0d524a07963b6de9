// Stand-in for PowerShell's System.Management.Automation: only the SwitchParameter that the Capture
// Logic APIs take. No PowerShell is run here.
namespace System.Management.Automation
{
    public struct SwitchParameter
    {
        public SwitchParameter(bool isPresent)
        {
            IsPresent = isPresent;
        }

        public bool IsPresent { get; }

        public static implicit operator bool(SwitchParameter switchParameter)
        {
            return switchParameter.IsPresent;
        }

        public static implicit operator SwitchParameter(bool value)
        {
            return new SwitchParameter(value);
        }
    }
}
