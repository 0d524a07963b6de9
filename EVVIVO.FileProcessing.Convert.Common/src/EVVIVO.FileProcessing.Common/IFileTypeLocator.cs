namespace EVVIVO.FileProcessing.Common
{
    using System.Collections.Generic;
    using System.IO;
    using EVVIVO.FileProcessing.Common.FileTypes;
    /// <summary>
    /// Mime type links names, classes and instances. A file name maps to a mime type, and a mime
    /// type maps to the base and concrete file-type classes.
    /// </summary>
    public interface IFileTypeLocator
    {
        /// <summary>
        /// Return a <see cref="IFileType"/> object instance subclass of type <para>mimeType</para> <br />.
        /// The <see cref="IFileType"/> object subclass instance is initialised <br />
        /// with the file provided in the <para>Stream</para> instance. <br />
        /// </summary>
        IFileType GetFileType(string mimeType, Stream stream);

        /// <summary>
        ///  Return the mime type string corresponding to the file extension in the <para>fileName</para>
        /// </summary>
        string GetMimeTypeFromName(string fileName);

        /// <summary>
        /// Return the base (abstract) type of a file given in <para>fileName</para>
        /// </summary>
        System.Type GetFileTypeFromMimeType(string fileName);

        /// <summary>
        /// Return the concrete type of the file given by form <para>fileName</para>
        /// </summary>
        System.Type GetConcreteFileTypeFromMimeType(string fileName);

        /// <summary>
        ///  Get the types of file that have the specified <para>mimeType</para>
        /// </summary>
        IEnumerable<IFileType> GetFileTypeList(string mimeType);
    }
}
