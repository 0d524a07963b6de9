/*
 * Holds the licensing values that AccusoftHelper hands to the BarcodeXpress and ImagXpress SDKs:
 * one solution name, a four-part solution key, and a separate OEM license key for each SDK.
 */
using Microsoft.Licensing;

namespace EVVIVO.Accusoft
{
    [SLP("8CE3C822D0DE41B8B59BD670588458D9", "", SLPOptions.RequireSignedExecutions)]
    internal class AccusoftConstants
    {
        /// <summary>
        /// These four longs are always passed together, in this order, as the single solution key
        /// argument to SetSolutionKey.
        /// </summary>
        internal static readonly long SolutionKeyOne = 0;
        internal static readonly long SolutionKeyTwo = 0;
        internal static readonly long SolutionKeyThree = 0;
        internal static readonly long SolutionKeyFour = 0;
        internal static readonly string SolutionName = "YOUR_SOLUTION_NAME";
        internal static readonly string BarcodeXpressKey = "YOUR_BARCODEXPRESS_OEM_LICENSE_KEY";
        internal static readonly string ImageXpressKey = "YOUR_IMAGXPRESS_OEM_LICENSE_KEY";
    }
}
