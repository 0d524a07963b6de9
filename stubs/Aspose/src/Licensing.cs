// Stand-in for the licensing of the Aspose products (Words, Cells, Slides, Email). No licence is
// accepted: SetLicense fails until a test calls Aspose.Licensing.SetLicensedForTesting(), and a
// later SetLicense does not undo that.
using System;
using System.IO;

namespace Aspose
{
    public static class Licensing
    {
        internal static bool Licensed;

        /// <summary>Test-only switch of this stand-in: lets the renderers run without a licence. Only tests call it.</summary>
        public static void SetLicensedForTesting()
        {
            Licensed = true;
        }

        internal static void Check(string product)
        {
            if (!Licensed)
                throw new InvalidOperationException($"Aspose.{product} is not licensed: the licence given is not valid.");
        }
    }
}

namespace Aspose.Words
{
    public class License
    {
        public bool IsLicensed => Licensing.Licensed;

        public void SetLicense(Stream licence) => Licensing.Check("Words");
    }
}

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(Stream licence) => Licensing.Check("Cells");
    }
}

namespace Aspose.Slides
{
    public class License
    {
        public void SetLicense(Stream licence) => Licensing.Check("Slides");
    }
}

namespace Aspose.Email
{
    public class License
    {
        public bool IsLicensed => Licensing.Licensed;

        public void SetLicense(Stream licence) => Licensing.Check("Email");
    }
}
