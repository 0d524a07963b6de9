/*
 * Holds a batch's ordered documents and gives each new Document this collection's zip reference,
 * so files added to that document land in the same archive. Removing a document first removes each
 * of its Files through their own collection, which deletes their zip entries, and then drops it
 * from the list. Each add, remove and move ends with UpdateIndexes, so Index matches position.
 */
using System.Collections.Generic;
using EVVIVO.Portability.Contracts;
using System.Runtime.Serialization;
using Ionic.Zip;
using System.Linq;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(Documents))]
    public class Documents : IDocuments
    {
        [IgnoreDataMember]
        private ZipFile _zipRef;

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

        /// <summary>
        /// Public and serialized under the data member name DocumentList.
        /// </summary>
        [DataMember(Name = "DocumentList")]
        public List<Document> _documents = new List<Document>();

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        internal Documents() { }

        /// <summary>
        /// The index must lie between 0 and Count, or Insert throws ArgumentOutOfRangeException.
        /// </summary>
        public IDocument Add(int index)
        {
            Document doc = new Document(ZipRef);
            _documents.Insert(index, doc);
            UpdateIndexes();
            return doc;
        }

        public IDocument Add()
        {
            Document doc = new Document(ZipRef);
            _documents.Add(doc);
            UpdateIndexes();
            return doc;
        }

        /// <summary>
        /// The argument must be a Document for the casts; its files are removed before its list
        /// entry.
        /// </summary>
        public void Remove(IDocument document)
        {
            RemoveHelper((Document)document);
            _documents.Remove((Document)document);
            UpdateIndexes();
        }



        public void Remove(int index)
        {
            var doc = _documents[index];
            RemoveHelper(doc);
            _documents.Remove(doc);
            UpdateIndexes();
        }

        /// <summary>
        /// Removes the item, then inserts it into the shortened list, so newIndex counts positions
        /// after removal. Example: [A,B,C] with Move(0,2) gives [B,C,A].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            Document doc = _documents[oldIndex];
            _documents.Remove(doc);
            if (newIndex < oldIndex)
            {
                _documents.Insert(newIndex, doc);
                UpdateIndexes();
                return;
            }

            _documents.Insert(newIndex, doc);
            UpdateIndexes();
        }

        public void Move(int newIndex, IDocument document)
        {
            Document doc = (Document)document;
            int oldIndex = _documents.IndexOf(doc);
            _documents.Remove(doc);
            if (newIndex < oldIndex)
            {
                _documents.Insert(newIndex, doc);
                UpdateIndexes();
                return;
            }

            _documents.Insert(newIndex, doc);
            UpdateIndexes();
        }



        /// <summary>
        /// Removes the first file repeatedly until none remain, and each call deletes that file's
        /// zip entry. If an entry is missing, FileNotFoundException stops the loop, leaving the
        /// document partly emptied and still in the list.
        /// </summary>
        private void RemoveHelper(Document document)
        {
            while (document.Files.Count() > 0)
            {
                document.Files.Remove(document.Files.First());
            }
        }

        private void UpdateIndexes()
        {
            for (int i = 0; i < this._documents.Count; i++)
            {
                _documents[i].Index = i;
            }
        }

        public IEnumerator<IDocument> GetEnumerator()
        {
            return (IEnumerator<IDocument>)_documents.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)_documents.GetEnumerator();
        }

        public IDocument this[int index] { get { return this._documents[index]; } }
    }
}
