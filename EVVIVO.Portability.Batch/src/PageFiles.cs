/*
 * Keeps a page's ordered files and the zip archive in step. Every Add overload goes through
 * AddFileHelper, which creates the PageFile, places it in the list, adds an entry under a
 * GUID-prefixed name and renumbers. Remove deletes the matching entry before the list item, and
 * Move reorders only the list. ZipRef must be set before any add or remove, and each change ends
 * with Index equal to list position.
 */
using EVVIVO.Portability.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using System.Runtime.Serialization;
using System.IO;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(PageFiles))]
    public class PageFiles : IPageFiles
    {

        /// <summary>
        /// Serialized under the name FilesList; ZipRef is not serialized.
        /// </summary>
        [DataMember(Name = "FilesList")]
        private List<PageFile> _files = new List<PageFile>();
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
        /// DO NOT USE this constructor. It is used for serializing/deserializing batch classes.
        /// Please use BatchFactory
        /// </summary>
        internal PageFiles() { }


        /// <summary>
        /// The name passed on is null, so the helper takes Name from the file on disk.
        /// </summary>
        public IPageFile Add(string filePath, PageFileType type)
        {
            return AddFileHelper(type, filePath, -1, null, null);
        }

        public IPageFile Add(int index, string filePath, PageFileType type)
        {
            return AddFileHelper(type, filePath, index, null, null);
        }

        public IPageFile Add(string fileName, Stream fileStream, PageFileType type)
        {
            return AddFileHelper(type, null, -1, fileName, fileStream);
        }

        public IPageFile Add(int index, string fileName, Stream fileStream, PageFileType type)
        {
            return AddFileHelper(type, null, index, fileName, fileStream);
        }


        /// <summary>
        /// An index of -1 appends; any other value must lie between 0 and Count. Unlike the
        /// document-file helper, this keeps the display name unchanged in the entry name, so "scan
        /// 1.tif" becomes "&lt;guid&gt;_scan 1.tif".
        /// </summary>
        private IPageFile AddFileHelper(PageFileType type, string filePath = null, int index = -1, string fileName = null, Stream fileStream = null)
        {

            var f = new PageFile(this.ZipRef);


            FileInfo fi = null;
            if (filePath == null)
            {
                // A null filePath selects stream input, which needs a non-null stream that reports
                // its Length.
                f.Size = fileStream.Length;
                f.Name = fileName;
                f.InternalName = string.Format("{0}_{1}", Guid.NewGuid(), f.Name);
            }
            else
            {
                fi = new FileInfo(filePath);
                f.Size = fi.Length;
                f.Name = fi.Name;
                f.InternalName = string.Format("{0}_{1}", Guid.NewGuid(), f.Name);
            }
            f.Type = type;


            if (index > -1)
            {
                _files.Insert(index, f);
            }
            else
            {
                _files.Add(f);
            }
            // The source is the caller's stream or a new read stream on the file. DotNetZip reads
            // it when the archive is saved, so it must stay open and readable until then.
            _zipRef.AddEntry(f.InternalName, (filePath == null) ? fileStream : fi.OpenRead());
            UpdateIndexes();
            return f;
        }

        public void Remove(int index)
        {
            // If no entry matches, FileNotFoundException is thrown with the list unchanged.
            // SingleOrDefault throws if entry names collide when case is ignored.
            var entry = _zipRef.Entries.SingleOrDefault(e => e.FileName.Equals(_files[index].InternalName, StringComparison.CurrentCultureIgnoreCase));
            if (entry == null)
            {
                throw new FileNotFoundException();
            }

            _zipRef.RemoveEntry(entry.FileName);
            _files.Remove(_files[index]);
            UpdateIndexes();
        }

        public void Remove(IFile file)
        {
            var entry = _zipRef.Entries.SingleOrDefault(e => e.FileName.Equals(file.InternalName, StringComparison.CurrentCultureIgnoreCase));
            if (entry == null)
            {
                throw new FileNotFoundException();
            }

            _zipRef.RemoveEntry(entry.FileName);
            _files.Remove((PageFile)file);
            UpdateIndexes();
        }

        /// <summary>
        /// Removal happens before insertion, so newIndex refers to the shortened list. Example:
        /// [A,B,C] with Move(2,0) gives [C,A,B], and Move(0,2) gives [B,C,A].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            PageFile f = _files[oldIndex];

            _files.Remove(_files[oldIndex]);
            if (newIndex < oldIndex)
            {
                _files.Insert(newIndex, f);
            }
            else
            {
                _files.Insert(newIndex, f);
            }
            UpdateIndexes();
        }

        public void Move(int newIndex, string fileName)
        {
            // Looks up the file by display Name, ignoring case. FileNotFoundException is thrown
            // when none match, and SingleOrDefault throws InvalidOperationException when several
            // do.
            PageFile f = _files.SingleOrDefault(s => s.Name.Equals(fileName, StringComparison.CurrentCultureIgnoreCase));

            if (f == null) throw new FileNotFoundException();

            int oldIndex = this._files.IndexOf(f);
            this._files.Remove(f);
            if (newIndex < oldIndex)
            {
                _files.Insert(newIndex, f);
            }
            else
            {
                _files.Insert(newIndex, f);
            }
            UpdateIndexes();


        }

        public void Move(int newIndex, IPageFile file)
        {
            PageFile f = (PageFile)file;
            // The file must be a PageFile in this list; otherwise IndexOf returns -1 and the
            // indexer throws ArgumentOutOfRangeException.
            int oldIndex = this._files.IndexOf(f);

            this._files.Remove(_files[oldIndex]);
            if (newIndex < oldIndex)
            {
                _files.Insert(newIndex, f);
            }
            else
            {
                _files.Insert(newIndex, f);
            }

            UpdateIndexes();
        }

        /// <summary>
        /// Renumbers each file from its list position; it runs after every add, remove and move.
        /// </summary>
        private void UpdateIndexes()
        {
            for (int i = 0; i < this._files.Count; i++)
            {
                this._files[i].Index = i;
            }
        }






        public IEnumerator<IPageFile> GetEnumerator()
        {
            return (IEnumerator<IPageFile>)this._files.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)this._files.GetEnumerator();
        }

        [IgnoreDataMember]
        public IPageFile this[int index] { get { return this._files[index]; } }
    }
}
