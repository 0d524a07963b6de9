/*
 * Keeps a document's ordered file list in step with entries in the shared zip archive. Every Add
 * overload goes through AddFileHelper, which builds the DocumentFile, places it in the list and
 * adds a zip entry under a GUID-prefixed name. Remove deletes the zip entry before the list item,
 * while Move only reorders the list. Each change ends with UpdateIndexes, and ZipRef must be set
 * before adding or removing because both touch the archive.
 */
using System.Collections.Generic;
using EVVIVO.Portability.Contracts;
using System;
using System.Runtime.Serialization;
using System.Linq;
using System.Text;
using Ionic.Zip;
using System.IO;

namespace EVVIVO.Portability.Batch
{
    [DataContract]
    [KnownType(typeof(DocumentFiles))]
    public class DocumentFiles : IDocumentFiles
    {

        /// <summary>
        /// Serialized under the name FilesList; the zip reference below is not serialized.
        /// </summary>
        [DataMember(Name = "FilesList")]
        private List<DocumentFile> _files = new List<DocumentFile>();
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
        internal DocumentFiles() { }


        public IDocumentFile Add(string filePath, DocumentFileType type)
        {
            string fileName = Path.GetFileName(filePath);
            return AddFileHelper(type, filePath, -1, fileName);
        }

        public IDocumentFile Add(int index, string filePath, DocumentFileType type)
        {
            string fileName = Path.GetFileName(filePath);
            return AddFileHelper(type, filePath, index, fileName);
        }

        public IDocumentFile Add(string fileName, Stream fileStream, DocumentFileType type)
        {
            return AddFileHelper(type, null, -1, fileName, fileStream);
        }

        public IDocumentFile Add(int index, string fileName, Stream fileStream, DocumentFileType type)
        {
            return AddFileHelper(type, null, index, fileName, fileStream);
        }


        /// <summary>
        /// An index of -1 appends; any other value must lie between 0 and Count for List.Insert. A
        /// null filePath selects stream input, and that stream must be non-null and report its
        /// Length.
        /// </summary>
        private DocumentFile AddFileHelper(DocumentFileType type, string filePath = null, int index = -1, string fileName = null, Stream fileStream = null)
        {
            var tempFileName = fileName;

            // Non-ASCII characters become '?' only in the entry name, so "résumé.pdf" is stored as
            // "<guid>_r?sum?.pdf" while Name keeps the original. A null or empty name is left
            // unchanged, which gives "<guid>_".
            if (!string.IsNullOrEmpty(fileName))
            {
                var bytes = Encoding.Unicode.GetBytes(fileName);
                tempFileName = Encoding.ASCII.GetString(Encoding.Convert(Encoding.Unicode, Encoding.ASCII, bytes));
            }


            var f = new DocumentFile(this.ZipRef);


            FileInfo fi = null;
            if (filePath == null)
            {
                f.Size = fileStream.Length;
                f.Name = fileName;
                f.InternalName = string.Format("{0}_{1}", Guid.NewGuid(), tempFileName);
            }
            else
            {
                fi = new FileInfo(filePath);
                f.Size = fi.Length;
                f.Name = fi.Name;
                // The GUID prefix keeps entry names distinct even when two files share a display
                // name.
                f.InternalName = string.Format("{0}_{1}", Guid.NewGuid(), tempFileName);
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
            // The entry source is either the caller's stream or a newly opened read stream on the
            // file. DotNetZip reads it when the archive is saved, so it must stay readable until
            // then.
            _zipRef.AddEntry(f.InternalName, (filePath == null) ? fileStream : fi.OpenRead());
            UpdateIndexes();
            return f;
        }

        public void Remove(int index)
        {
            // Entry names are matched ignoring case. If no entry matches, FileNotFoundException is
            // thrown before the list changes.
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
            _files.Remove((DocumentFile)file);
            UpdateIndexes();
        }

        /// <summary>
        /// Removes the item, then inserts it at newIndex in the shortened list, so newIndex ranges
        /// from 0 to Count-1. Example: [A,B,C,D] with Move(1,3) gives [A,C,D,B], and Move(3,0)
        /// gives [D,A,B,C].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            DocumentFile f = _files[oldIndex];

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
            // Matches on the display Name, not InternalName, ignoring case; SingleOrDefault throws
            // if two files share that name.
            DocumentFile f = _files.SingleOrDefault(s => s.Name.Equals(fileName, StringComparison.CurrentCultureIgnoreCase));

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

        public void Move(int newIndex, IDocumentFile file)
        {
            DocumentFile f = (DocumentFile) file;
            // The file must be in this list; otherwise IndexOf returns -1 and the indexer below
            // throws ArgumentOutOfRangeException.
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
        /// Sets each file's Index to its list position. Deserialized files keep their stored Index
        /// until the next change.
        /// </summary>
        private void UpdateIndexes()
        {
            for (int i = 0; i < this._files.Count; i++)
            {
                _files[i].Index = i;
            }
        }

        /// <summary>
        /// The boxed list enumerator yields DocumentFile items and is exposed as
        /// IEnumerator&lt;IDocumentFile&gt; through interface covariance.
        /// </summary>
        public IEnumerator<IDocumentFile> GetEnumerator()
        {
            return (IEnumerator<IDocumentFile>)_files.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)_files.GetEnumerator();
        }

        [IgnoreDataMember]
        public IDocumentFile this[int index] { get { return this._files[index]; } }
    }
}
