namespace EVVIVO.FileProcessing.Convert.Common
{
    using EVVIVO.FileProcessing.Common.FileTypes;
    /// <summary>
    /// There are two lookups for converters. One is keyed by file-type classes at compile time, the
    /// other by mime type strings at run time.
    /// </summary>
    public interface IConverterLocator
    {
        /// <summary>
        /// Create a typed <see name="IFileConverter"/> object that converts <br />
        /// from file type <para>InType</para> to file type <para>OutType</para>
        /// of the parameterised type.
        /// </summary>
        IFileConverter<TInput, TOutput> GetConverter<TInput, TOutput>()
            where TInput : IFileType
            where TOutput : IFileType;

        /// <summary>
        /// Create an <see name="IFileConverter"/> object that converts <br />
        /// from mime type <para>InputMimeType</para> to mime type <para>OutputMimeType</para>
        /// </summary>
        IFileConverter GetConverter(string inputMimeType, string outputMimeType);
    }

}
