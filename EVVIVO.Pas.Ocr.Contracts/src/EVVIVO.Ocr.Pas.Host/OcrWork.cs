/*
 * Carries one image for OCR plus a Guid naming the job, turning the image into bytes around
 * Json.NET serialization and back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace EVVIVO.Ocr.Pas.Host
{
    public class OcrWork
    {
        public const String OCR_WORK_PIPE_NAME = "OcrWorkPipe";

        [JsonIgnore]
        public Image Image;
        [JsonProperty]
        private byte[] _image;

        public Guid Guid;

        public bool CheckedOut;

        public OcrWork(Image image)
        {
            Image = image;
            Guid = Guid.NewGuid();
        }

        [OnSerializing]
        internal void OnSerializingMethod(StreamingContext context)
        {
            using (MemoryStream s = new MemoryStream())
            {
                // Json ignores the Image field, so it is encoded as TIFF into the private byte
                // field just before writing. A null Image throws here.
                Image.Save(s, ImageFormat.Tiff);
                _image = s.ToArray();
            }
        }

        [OnSerialized]
        internal void OnSerializedMethod(StreamingContext context)
        {
            // Drops the byte copy after writing, so the live object holds only the Image.
            _image = null;
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            // The stream stays open for the lifetime of the image, as Image.FromStream requires.
            MemoryStream s = new MemoryStream();
            // The JSON must contain the byte field; if it is absent, reading Length throws.
            s.Write(_image, 0, _image.Length);
            s.Position = 0;
            Image = Image.FromStream(s);
            _image = null;
        }
    }
}
