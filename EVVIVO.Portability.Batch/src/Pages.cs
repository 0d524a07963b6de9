/*
 * Holds a document's ordered pages and gives each new Page this collection's zip reference, so its
 * files are written to the batch archive. Removing a page first removes each of its files, which
 * deletes their zip entries, and then drops the page. Adds, removes and moves all finish by
 * renumbering Index from list position.
 */
using System.Collections.Generic;
using EVVIVO.Portability.Contracts;
using System.Runtime.Serialization;
using Ionic.Zip;
using System.Linq;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(Pages))]
    public class Pages : IPages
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
        public List<Page> _pages = new List<Page>();

        /// <summary>
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        internal Pages() { }
        /// <summary>
        /// Sets the zip reference directly, whereas Document assigns it through the ZipRef
        /// property.
        /// </summary>
        internal Pages(ZipFile zipFile)
        {
            this._zipRef = zipFile;
        }

        /// <summary>
        /// The index must lie between 0 and Count, or Insert throws ArgumentOutOfRangeException.
        /// </summary>
        public IPage Add(int index)
        {
            Page doc = new Page(ZipRef);
            _pages.Insert(index, doc);
            UpdateIndexes();
            return doc;
        }

        public IPage Add()
        {
            Page doc = new Page(ZipRef);
            _pages.Add(doc);
            UpdateIndexes();
            return doc;
        }

        public void Remove(IPage page)
        {
            RemoveHelper((Page)page);
            _pages.Remove((Page)page);
            UpdateIndexes();
        }



        public void Remove(int index)
        {
            var doc = _pages[index];
            RemoveHelper(doc);
            _pages.Remove(doc);
            UpdateIndexes();
        }

        /// <summary>
        /// newIndex is applied to the list after removal. Example: [P0,P1,P2] with Move(0,2) gives
        /// [P1,P2,P0].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            Page doc = _pages[oldIndex];
            _pages.Remove(doc);
            if (newIndex < oldIndex)
            {
                _pages.Insert(newIndex, doc);
                UpdateIndexes();
                return;
            }

            _pages.Insert(newIndex, doc);
            UpdateIndexes();
            return;
        }

        /// <summary>
        /// Works like Move(oldIndex, newIndex), but finds the old position with IndexOf.
        /// </summary>
        public void Move(int newIndex, IPage page)
        {
            Page doc = (Page)page;
            int oldIndex = _pages.IndexOf(doc);
            _pages.Remove(doc);
            if (newIndex < oldIndex)
            {
                _pages.Insert(newIndex, doc);
                UpdateIndexes();
                return;
            }

            _pages.Insert(newIndex, doc);
            UpdateIndexes();
            return;
        }


        /// <summary>
        /// Deletes the first remaining file until the page has none. A file whose zip entry is
        /// missing throws FileNotFoundException and stops the loop, leaving the page in the list.
        /// </summary>
        private void RemoveHelper(Page page)
        {
            while (page.Files.Count() > 0)
            {
                page.Files.Remove(page.Files.First());
            }
        }

        /// <summary>
        /// Keeps Index equal to each page's position after every change.
        /// </summary>
        private void UpdateIndexes()
        {
            for (int i = 0; i < this._pages.Count; i++)
            {
                _pages[i].Index = i;
            }
        }

        public IEnumerator<IPage> GetEnumerator()
        {
            return (IEnumerator<IPage>)_pages.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)_pages.GetEnumerator();
        }

        public IPage this[int index] { get { return this._pages[index]; } }
    }
}
