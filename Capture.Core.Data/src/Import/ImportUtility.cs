/*
 * Builds a batch name from the current precise time, down to milliseconds.
 */
using Capture.Core.Utility;

namespace Capture.Core.Data.Import
{
    internal class ImportUtility
    {
        internal static string GenerateBatchName()
        {
            return PreciseDateTime.GetInstance().Now.ToString("yyyyMMdd-HHmmssfff");
        }
    }
}
