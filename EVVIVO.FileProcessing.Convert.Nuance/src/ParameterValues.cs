namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Names of the settings that every converter reads
    /// </summary>
    internal static class BaseConvertParameterValuesConstants
    {
        /// <summary>
        /// Each value equals its own member name, so renaming a member changes the setting key.
        /// </summary>
        public const string Condense = nameof(Condense);
        public const string TempDirectory = nameof(TempDirectory);
        public const string CloseStream = nameof(CloseStream);
        public const string PagesToConvertJson = nameof(PagesToConvertJson);
        public const string MaxPagesToConvert = nameof(MaxPagesToConvert);
    }

    /// <summary>
    /// Names of the settings of an image converted to PNG
    /// </summary>
    internal static class ImageConvertToPNGParameterValues
    {
        public const string DPI = nameof(DPI);
        /// <summary>
        /// nameof on this member and on PNGConvertParameterValues.Width both give "Width", so they
        /// name the same setting.
        /// </summary>
        public const string Width = nameof(Width);
        public const string KLEngineTimeout = nameof(KLEngineTimeout);
    }

    /// <summary>
    /// Names of the settings of the PNG converters
    /// </summary>
    internal static class PNGConvertParameterValues
    {
        /// <summary>
        /// Read by the PNG converters with nameof, which gives the member name rather than the
        /// constant's value.
        /// </summary>
        public const string Width = nameof(Width);
        public const string ColorDepth = nameof(ColorDepth);
        public const string KLEngineTimeout = nameof(KLEngineTimeout);
    }
}
