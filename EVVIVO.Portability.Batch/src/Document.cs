/*
 * Represents one document in a batch: a two-level metadata map, an ordered set of files and an
 * ordered set of pages, all bound to one zip archive. The internal constructor passes its zip
 * reference to the file and page collections, so files added through either become entries in that
 * archive. The owning collection keeps Index equal to the document's position.
 */
using System.Collections.Generic;
using EVVIVO.Portability.Contracts;
using System.Runtime.Serialization;
using Ionic.Zip;
using System;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(Document))]
    public class Document : IDocument
    {
        [IgnoreDataMember]
        private ZipFile _zipRef;

        [DataMember]
        public IDictionary<string, IDictionary<string, string>> Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        [DataMember]
        public IDocumentFiles Files
        {
            get { return _files; }
            set { _files = value; }
        }

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException when either the class key or the value key is absent;
        /// reading never creates entries.
        /// </summary>
        public string GetMetadata(string classKey, string valueKey)
        {
            return _metadata[classKey][valueKey];
        }

        /// <summary>
        /// Upsert: it replaces an existing value, adds the key to an existing class, or creates the
        /// class with this single pair. Example: on empty metadata, SetMetadata("ocr", "lang",
        /// "en") gives {ocr: {lang: en}}, and a second call with "de" replaces "en".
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

        [DataMember]
        public IPages Pages
        {
            get { return _pages; }
            set { _pages = value; }
        }

        private IDictionary<string, IDictionary<string, string>> _metadata = new Dictionary<string, IDictionary<string, string>>();
        private IDocumentFiles _files = new DocumentFiles();
        private IPages _pages = new Pages();

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        private Document() { }

        /// <summary>
        /// Field initializers run before this body, so Files and Pages already hold DocumentFiles
        /// and Pages instances and both casts succeed.
        /// </summary>
        internal Document(ZipFile zipRef)
        {
            this._zipRef = zipRef;
            ((DocumentFiles)Files).ZipRef = zipRef;
            ((Pages)this.Pages).ZipRef = zipRef;
        }
    }
}
