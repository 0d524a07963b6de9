using Kofax.OmniPageCSDK.ArgTypes;
using Kofax.OmniPageCSDK.Objects;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    /// <summary>
    /// Class for wrapping an image file as readable by the Nuance SDK
    /// </summary>
    public class NuanceImageObject : IDisposable
    {
        /// <summary>
        /// Unmanaged copy of the whole input. It must stay allocated while NuanceImage is open,
        /// because the image is opened by its address.
        /// </summary>
        internal IntPtr FilePtr;
        /// <summary>
        /// Has the form "*&lt;address&gt;,&lt;length&gt;". It is passed to ImageFile in place of a
        /// file path.
        /// </summary>
        internal string FileAddress;
        internal int Length;

        IMG_INFO _imageInfo;
        ImageFile _nuanceImage;
        public ImageFile NuanceImage
        {
            get
            {
                // Every access throws for PDFs encrypted beyond ENCRYPT_OPEN. That includes
                // GetImageFormat and GetImageInfo.
                if (_nuanceImage != null && _nuanceImage.PDFEncryptionLevel != ENCRYPT_LEVEL.ENCRYPT_NONE && _nuanceImage.PDFEncryptionLevel != ENCRYPT_LEVEL.ENCRYPT_OPEN)
                    throw new Exception("Unable to create Working Format images from password-protected PDF.");
                return _nuanceImage;
            }
            set
            {
                _nuanceImage = value;
            }
        }
        /// <summary>
        /// Method for disposing the image file
        /// </summary>
        public void Dispose()
        {
            // FreeHGlobal on IntPtr.Zero does nothing, which covers a buffer already freed by a
            // failed constructor.
            Marshal.FreeHGlobal(FilePtr);
            if (_nuanceImage != null)
            {
                _nuanceImage.Dispose();
            }
        }

        IMF_FORMAT _imageFormat = IMF_FORMAT.IMF_AUTO;

        /// <summary>
        /// Constructs an image file from the provided stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="settings"></param>
        public NuanceImageObject(Stream stream, SettingCollection settings)
        {
            // Requires a seekable stream, because Length throws otherwise. The cast to int limits
            // input to int.MaxValue bytes.
            Length = (int)stream.Length;
            FilePtr = Marshal.AllocHGlobal(Length);
            FileAddress = string.Format("*{0},{1}", FilePtr, Length);

            Byte[] bytes = new Byte[stream.Length];
            if (stream is MemoryStream)
            {
                // ToArray copies the whole buffer whatever the current position is.
                bytes = ((MemoryStream)stream).ToArray();
            }
            else
            {
                using (var streamMemory = new MemoryStream((int)stream.Length))
                {
                    // CopyTo starts from the current position, so a non-memory stream should be at
                    // its start.
                    stream.CopyTo((streamMemory));
                    bytes = streamMemory.ToArray();
                }
            }

            Marshal.Copy(bytes, 0, FilePtr, Length);
            try
            {
                // On a failed open the buffer is freed and the pointer cleared before rethrowing,
                // so the caller never gets an object.
                NuanceImage = new ImageFile(FileAddress, FILEOPENMODE.FOP_READ, IMF_FORMAT.IMF_AUTO, settings);
            }
            catch
            {
                Marshal.FreeHGlobal(FilePtr);
                FilePtr = IntPtr.Zero;
                throw;
            }
        }

        /// <summary>
        /// Retrieves the image format from the first page in the image collection
        /// </summary>
        /// <returns></returns>
        public IMF_FORMAT GetImageFormat()
        {
            // Image Format is based on the first page in the image collection
            NuanceImage.GetPageInfo(0, ref _imageInfo, ref _imageFormat);
            // _imageInfo and _imageFormat are shared with GetImageInfo, so each call overwrites
            // what the other read.
            return _imageFormat;
        }

        /// <summary>
        /// Retrieves the img object from the page index
        /// </summary>
        /// <returns></returns>
        public IMG_INFO GetImageInfo(int index = 0)
        {
            // The index is the zero-based page number.
            NuanceImage.GetPageInfo(index, ref _imageInfo, ref _imageFormat);
            return _imageInfo;
        }
    }
}
