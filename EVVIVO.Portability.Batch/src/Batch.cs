using Ionic.Zip;
using EVVIVO.Portability.Contracts;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVVIVO.Portability.Batch
{
    /// <summary>
    /// Only the DataMember properties are serialized. The zip reference is not, so a deserialized
    /// batch has none until ZipRef is assigned.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Batch))]
    public class Batch : IBatch
    {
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

        [IgnoreDataMember]
        private ZipFile _zipRef;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IDictionary<string, IDictionary<string, string>> Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        [IgnoreDataMember]
        private IDictionary<string, IDictionary<string, string>> _metadata = new Dictionary<string, IDictionary<string, string>>();

        [DataMember]
        public IDocuments Documents
        {
            get { return _documents; }
            set { _documents = value; }
        }

        /// <summary>
        /// The ZipFile constructor hands the zip to this instance. A collection assigned later
        /// through Documents does not receive it.
        /// </summary>
        [IgnoreDataMember]
        private IDocuments _documents = new Documents();

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        internal Batch() { }

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        internal Batch(ZipFile zipRef)
        {
            ((Documents)_documents).ZipRef = zipRef;
        }
    }
}
