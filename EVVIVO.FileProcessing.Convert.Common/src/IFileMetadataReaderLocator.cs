namespace EVVIVO.FileProcessing.Convert.Common
{
using System;
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.FileTypes;
    /// <summary>
    /// Readers are looked up only by file-type class. Unlike converters, there is no lookup by mime
    /// type.
    /// </summary>
    public interface IFileMetadataReaderLocator
    {
        /// <summary>
        /// Create a typed <see name="IFileMetadataReader"/>
        /// </summary>
        IFileMetadataReader<TInput> GetReader<TInput>()
            where TInput : IFileType;

    }

    public interface IFileMetadataReader<TInput> where TInput : IFileType
    {
        /// <summary>
        /// Read metadata from a file or frame
        /// </summary>
        /// <returns>
        /// Dictionary of file metadata
        /// </returns>
        Dictionary<string, string> GetFileMetadata(
            TInput inputFile);

        /// <summary>
        /// Read metadata from a file or frame
        /// </summary>
        /// <returns>
        /// Dictionary of file metadata
        /// </returns>
        Dictionary<string, string> GetDisplayFrameMetadata(
            TInput inputFile, int FrameIndex);
    }
}
