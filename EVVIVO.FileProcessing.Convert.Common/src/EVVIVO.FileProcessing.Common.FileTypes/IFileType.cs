namespace EVVIVO.FileProcessing.Common.FileTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Disposing an instance can dispose the stream that GetStream returns, as XPSFileType does, so
    /// that stream must not be used after Dispose.
    /// </summary>
    public interface IFileType : IDisposable
    {
        /// <summary>
        /// Return a <see cref="Stream"/> correspondingng to the file <br />
        /// represented by this instance of the file type.
        /// </summary>
        Stream GetStream();

        /// <summary>
        /// Return the mime type representing the file type <br />
        /// of this <see cref="IFileType"/> instance..
        /// </summary>
        string GetMimeType();

        /// <summary>
        /// Return a <see cref="Dictionary"/> of metadata currently stored on <br />
        /// this <see cref="IFileType"/> instance.
        /// </summary>
        Dictionary<string, string> GetMetadata();
    }
}
