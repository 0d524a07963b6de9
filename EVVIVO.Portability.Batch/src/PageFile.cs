/*
 * Describes one file attached to a page and stored in the batch zip: display name, GUID-prefixed
 * entry name, size, type, position and metadata. GetFileStream extracts the entry matching
 * InternalName once into an in-memory cache, then hands out a separate copy on each call.
 */
using System.Collections.Generic;
using EVVIVO.Portability.Contracts;
using System.Runtime.Serialization;
using Ionic.Zip;
using System.Linq;
using System;
using System.IO;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(PageFile))]
    public class PageFile : IPageFile
    {

        [DataMember]
        public PageFileType Type { get; set; }


        private ZipFile _zipRef;
        /// <summary>
        /// Filled on the first read and never refreshed, so later changes to the zip entry are not
        /// reflected.
        /// </summary>
        private MemoryStream _pageFileStream;

        [DataMember]
        public IDictionary<string, IDictionary<string, string>> Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string InternalName { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Not a data member, so a deserialized PageFile has no archive until this is assigned, and
        /// GetFileStream returns null until then.
        /// </summary>
        internal ZipFile ZipRef
        {
            get
            {
                return _zipRef;
            }
            set
            {
                _zipRef = value;
            }
        }

        private IDictionary<string, IDictionary<string, string>> _metadata = new Dictionary<string, IDictionary<string, string>>();


        public string GetMetadata(string classKey, string valueKey)
        {
            return _metadata[classKey][valueKey];
        }

        /// <summary>
        /// Same upsert as on Page: replace the value, add the key within an existing class, or
        /// create the class.
        /// </summary>
        public void SetMetadata(string classKey, string valueKey, string value)
        {
            if (Metadata.ContainsKey(classKey))
            {
                if (Metadata[classKey].ContainsKey(valueKey))
                {
                    Metadata[classKey][valueKey] = value;
                    return;
                }
                Metadata[classKey].Add(valueKey, value);
                return;
            }

            Metadata.Add(classKey, new Dictionary<string, string> { { valueKey, value } });
        }




        public Stream GetFileStream()
        {

            if (this._zipRef != null)
            {
                if (this._pageFileStream == null)
                {
                    this._pageFileStream = new MemoryStream();
                    // Entry names are compared ignoring case, and more than one match makes
                    // SingleOrDefault throw.
                    _zipRef.Entries.SingleOrDefault(entry => entry.FileName.Equals(this.InternalName, StringComparison.CurrentCultureIgnoreCase)).Extract(this._pageFileStream);
                    if (this._pageFileStream.CanSeek) this._pageFileStream.Position = 0;
                }
                // WriteTo copies the full buffer whatever its Position. Returning a copy at
                // position 0 lets callers read or dispose it without touching the cache.
                var copy = new MemoryStream();
                this._pageFileStream.WriteTo(copy);
                copy.Position = 0;
                return copy;
            }
            return null;
        }

        private PageFile() { }
        internal PageFile(ZipFile zipRef)
        {
            ZipRef = zipRef;
        }
    }
}
