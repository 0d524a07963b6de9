/*
 * Names the logging levels, in order from Always to Verbose.
 */
namespace EVVIVO.Logging.Contracts
{
    public enum LoggingLevel
    {
        Always,
        Critical,
        Fatal,
        Error,
        Warning,
        Info,
        Debug,
        Verbose
    }
}
