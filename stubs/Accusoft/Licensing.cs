// Stand-in for the licensing object of Accusoft ImagXpress and BarcodeXpress.
// No key is checked here, so none is ever accepted: the product's Set* calls are kept but license
// nothing, and loading or reading fails as the unlicensed SDK does. Only a test's own call of
// SetLicensedForTests unlocks the stand-in, for the process that makes it.
using System;

namespace Accusoft.ImagXpressSdk
{
    public class Licensing
    {
        private static bool _licensedForTests;

        private readonly string _product;

        internal Licensing(string product)
        {
            _product = product;
        }

        public void SetSolutionName(string solutionName)
        {
        }

        public void SetSolutionKey(long key1, long key2, long key3, long key4)
        {
        }

        public void SetOEMLicenseKey(string oemLicenseKey)
        {
        }

        /// <summary>Unlocks (or locks again) the stand-in in this process. Only tests call it.</summary>
        public static void SetLicensedForTests(bool licensed)
        {
            _licensedForTests = licensed;
        }

        internal void CheckLicensed()
        {
            if (!_licensedForTests)
            {
                throw new LicensingException($"{_product} is not licensed: the solution name, solution key or OEM licence key is not valid.");
            }
        }
    }

    [Serializable]
    public class LicensingException : Exception
    {
        public LicensingException(string message) : base(message)
        {
        }
    }
}
