/*
 * Six log severity levels, declared from Always down to Verbose.
 */
namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum LogLevel
    {
        Always,
        Critical,
        Error,
        Warning,
        Informational,
        Verbose
    }
}
