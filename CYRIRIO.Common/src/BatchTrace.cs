using System.Threading;

namespace CYRIRIO.Common
{
    /// <summary>
    /// The trail of batch operations that led to the current call, kept along the async flow, for log lines.
    /// </summary>
    public static class BatchTrace
    {
        private static readonly AsyncLocal<string> _trace = new AsyncLocal<string>();

        public static void AddTrace(string callingFunction)
        {
            _trace.Value = string.IsNullOrEmpty(_trace.Value) ? callingFunction : _trace.Value + ">" + callingFunction;
        }

        public static string GetTrace()
        {
            return _trace.Value ?? string.Empty;
        }
    }
}
