/*
 * Creates or licenses BarcodeXpress and ImagXpress objects using the values in AccusoftConstants.
 * Each Get method builds a new instance, licenses it and returns it, while each Construct method
 * licenses an instance the caller already has. Every method makes the same three licensing calls
 * in the same order: solution name, then solution key, then that SDK's OEM key.
 */
using Accusoft.BarcodeXpressSdk;
using Accusoft.ImagXpressSdk;

namespace EVVIVO.Accusoft
{
    public static class AccusoftHelper
    {
        #region barcode
        public static BarcodeXpress GetBarcodeXpress()
        {
            BarcodeXpress barcodeXpress = new BarcodeXpress();
            barcodeXpress.Licensing.SetSolutionName(AccusoftConstants.SolutionName);
            barcodeXpress.Licensing.SetSolutionKey(AccusoftConstants.SolutionKeyOne, AccusoftConstants.SolutionKeyTwo, AccusoftConstants.SolutionKeyThree, AccusoftConstants.SolutionKeyFour);
            barcodeXpress.Licensing.SetOEMLicenseKey(AccusoftConstants.BarcodeXpressKey);

            return barcodeXpress;
        }

        /// <summary>
        /// The ref parameter is never reassigned here, so the caller's variable still refers to the
        /// same object, now licensed; passing null throws at the first Licensing access.
        /// </summary>
        public static void ConstructBarcodeXpressLicense(ref BarcodeXpress barcodeXpress)
        {
            barcodeXpress.Licensing.SetSolutionName(AccusoftConstants.SolutionName);
            barcodeXpress.Licensing.SetSolutionKey(AccusoftConstants.SolutionKeyOne, AccusoftConstants.SolutionKeyTwo, AccusoftConstants.SolutionKeyThree, AccusoftConstants.SolutionKeyFour);
            barcodeXpress.Licensing.SetOEMLicenseKey(AccusoftConstants.BarcodeXpressKey);
        }
        #endregion barcode

        #region image
        public static ImagXpress GetImageXpress()
        {
            ImagXpress imagXpress = new ImagXpress();
            imagXpress.Licensing.SetSolutionName(AccusoftConstants.SolutionName);
            imagXpress.Licensing.SetSolutionKey(AccusoftConstants.SolutionKeyOne, AccusoftConstants.SolutionKeyTwo, AccusoftConstants.SolutionKeyThree, AccusoftConstants.SolutionKeyFour);
            // The solution name and key are the same ones BarcodeXpress uses; only the OEM key
            // differs between the two SDKs.
            imagXpress.Licensing.SetOEMLicenseKey(AccusoftConstants.ImageXpressKey);

            return imagXpress;
        }

        public static void ConstructImageXpressLicense(ref ImagXpress imagXpress)
        {
            imagXpress.Licensing.SetSolutionName(AccusoftConstants.SolutionName);
            imagXpress.Licensing.SetSolutionKey(AccusoftConstants.SolutionKeyOne, AccusoftConstants.SolutionKeyTwo, AccusoftConstants.SolutionKeyThree, AccusoftConstants.SolutionKeyFour);
            imagXpress.Licensing.SetOEMLicenseKey(AccusoftConstants.ImageXpressKey);
        }
        #endregion image
    }
}
