/*
 * Represents one page of a document: a two-level metadata map, an ordered set of page files and
 * the page's position. The internal constructor passes the shared zip reference to the page-file
 * collection, so files added to the page are stored as entries in the batch archive.
 */
using Ionic.Zip;
using EVVIVO.Portability.Contracts;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(Page))]
    public class Page : IPage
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
        public IPageFiles Files
        {
            get { return _files; }
            set { _files = value; }
        }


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

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException when either the class key or the value key is missing.
        /// </summary>
        public string GetMetadata(string classKey, string valueKey)
        {
            return _metadata[classKey][valueKey];
        }

        /// <summary>
        /// Replaces an existing value, adds a new key to an existing class, or creates the class
        /// holding just this pair. Example: SetMetadata("a", "x", "1") on empty metadata gives {a:
        /// {x: 1}}.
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

        private IDictionary<string, IDictionary<string, string>> _metadata = new Dictionary<string, IDictionary<string, string>>();
        private IPageFiles _files = new PageFiles();

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        private Page() { }

        /// <summary>
        /// Initializers have already run, so Files is a PageFiles and the cast succeeds. The zip
        /// reference is not serialized and must be supplied here.
        /// </summary>
        internal Page(ZipFile zipRef)
        {
            this._zipRef = zipRef;
            ((PageFiles)Files).ZipRef = zipRef;
        }
    }
}
