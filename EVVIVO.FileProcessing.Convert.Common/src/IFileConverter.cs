namespace EVVIVO.FileProcessing.Convert.Common
{
    using EVVIVO.FileProcessing.Common.Configuration;
    using EVVIVO.FileProcessing.Common.Configuration.Values;
    using EVVIVO.FileProcessing.Common.FileTypes;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This is the untyped view of a converter, chosen by mime type. One Convert overload returns
    /// file-type instances. The other writes to paths that getPageFile gives for each int, and
    /// returns those paths.
    /// </summary>
    public interface IFileConverter
    {
        /// <summary>
        /// Return the input mime type for this converter
        /// </summary>
        string InputMimeType { get; }

        /// <summary>
        /// Return the output mime type for this converter
        /// </summary>
        string OutputMimeType { get; }

        /// <summary>
        /// Convert a list of files of type <see name="InType"/> to files of type <see name="OutType"/>
        /// based on <paramref name="convertParameters"/>
        /// </summary>
        IEnumerable<IFileType> Convert(
            IEnumerable<IFileType> inputFiles,
            ParameterList convertParameters = null);

        /// <summary>
        /// Convert a list of files of type <see name="InType"/> to files determined by
        /// based on <paramref name="convertParameters"/>
        /// </summary>
        /// <returns>
        /// List of output file paths
        /// </returns>
        IEnumerable<string> Convert(
            IEnumerable<IFileType> inputFiles,
            Func<int, string> getPageFile,
            ParameterList convertParameters = null);

        /// <summary>
        /// Return the configuration definition used by this converter
        /// </summary>
        IConfigDefinition GetConvertConfigDefinition();
    }

    /// <summary>
    /// Every typed converter also implements the untyped interface, so it has to provide both the
    /// typed and untyped Convert overloads.
    /// </summary>
    public interface IFileConverter<InType, OutType> : IFileConverter
        where InType : IFileType
        where OutType : IFileType
    {
        /// <summary>
        /// Convert a list of files of type <see name="InType"/> to files of type <see name="OutType"/>
        /// based on <paramref name="convertParameters"/>
        /// </summary>
        IEnumerable<OutType> Convert(
            IEnumerable<InType> inputFiles,
            ParameterList convertParameters = null);

        /// <summary>
        /// Convert a list of files of type <see name="InType"/> to files determined by
        /// based on <paramref name="convertParameters"/>
        /// </summary>
        /// <returns>
        /// List of output file paths
        /// </returns>
        IEnumerable<string> Convert(
            IEnumerable<InType> inputFiles,
            Func<int, string> getPageFile,
            ParameterList convertParameters = null);
    }
}
