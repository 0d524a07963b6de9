/*
 * Opens or creates a zip container, reads its batch.xml entry with DataContractSerializer into a
 * Batch whose Name, Metadata and Documents are exposed directly, and gives the open ZipFile to the
 * documents, pages and their files. Save rewrites batch.xml and writes the archive either to a
 * caller's stream or back into the backing stream. After an in-place save the archive is reread
 * and the references are attached again. The backing stream stays open for the object's lifetime
 * and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Ionic.Zip;
using EVVIVO.Portability.Contracts;

namespace EVVIVO.Portability.Batch
{
    public class PortableBatch : IPortableBatch, IDisposable
    {
        #region Properties

        #region Private Fields

        /// <summary>
        /// Backing stream the archive is read from and saved back into; Dispose closes it,
        /// including a stream passed in by the caller.
        /// </summary>
        private Stream _stream = null;
        /// <summary>
        /// Live archive shared with every batch child object through SetRefs; an in-place save
        /// replaces it, so children must be given the new instance.
        /// </summary>
        private ZipFile _zipRef;
        #endregion
        #region Public Properties
        private string _path = "";
        private readonly string BATCHXML = "batch.xml";
        /// <summary>
        /// Stays an empty Batch when the archive has no batch.xml entry.
        /// </summary>
        private Batch _batch = new Batch();
        private IDocuments _documents;

        public String Name
        {
            get => _batch.Name;
            set => _batch.Name = value;
        }

        public IDictionary<string, IDictionary<string, string>> Metadata
        {
            get => _batch.Metadata;
            set => _batch.Metadata = value;
        }

        public IDocuments Documents
        {
            get => _batch.Documents;
            set => _batch.Documents = value;
        }
        
        #endregion

        #endregion

        #region Constructor

        private PortableBatch()
        {
            
        }
        /// <summary>
        /// A missing file is created and filled with the embedded empty container bytes so
        /// ZipFile.Read finds a valid archive; an existing file is opened read/write.
        /// </summary>
        public PortableBatch(string filePath)
        {
            _path = filePath;
            //until we need to write a custom zip stream provider (or we find one), we'll take our chances with the default file stream
            var fi = new FileInfo(filePath);
           
            if (!fi.Exists)
            {
                //create a new file
                _stream = fi.Create();
                //write a new clean empty zip to the new file
                using (var emptyContainerStream = new MemoryStream(EmbeddedResources.emptyContainer))
                {
                    emptyContainerStream.CopyTo(_stream);
                }
            }
            else
            {
                //open an existing file
                _stream = fi.Open(FileMode.Open, FileAccess.ReadWrite);
            }
            // Copying the empty container leaves the position at its end, so it is rewound before
            // reading.
            _stream.Position = 0;
            _zipRef = ZipFile.Read(_stream);
            //open the batch xml
            if (_zipRef.EntryFileNames.Contains(BATCHXML))
            {
                var serializer = new DataContractSerializer(typeof(Batch), GetKnownTypes());
                using (var ms = new MemoryStream())
                {
                        // The Contains check above matches the name exactly, but this lookup
                        // ignores case; SingleOrDefault throws if two entries match ignoring case.
                        _zipRef.Entries
                        .SingleOrDefault(entry => entry.FileName.Equals("batch.xml", System.StringComparison.CurrentCultureIgnoreCase))
                        .Extract(ms);
                    // Extract leaves the position at the end; rewinding lets ReadObject start at
                    // the first byte.
                    ms.Position = 0;
                    _batch = (Batch) serializer.ReadObject(ms);
                }

            }
            //attach references
            SetRefs();
        }

        /// <summary>
        /// With no stream, an in-memory copy of the embedded empty container is used, giving a new
        /// batch that exists only in memory until Save is given another stream.
        /// </summary>
        public PortableBatch(Stream klpbStream = null)
        {
            if (klpbStream == null)
            {
                klpbStream = new MemoryStream();
                klpbStream.Write(EmbeddedResources.emptyContainer, 0, EmbeddedResources.emptyContainer.Length);
            }
            _stream = klpbStream;
            // Only seekable streams are rewound; a non-seekable stream is read from wherever it
            // stands.
            if (_stream.CanSeek && _stream.Position != 0)
            {
                _stream.Position = 0;
            }

            _zipRef = ZipFile.Read(_stream);
            if (_zipRef.EntryFileNames.Contains(BATCHXML))
            {
                var serializer = new DataContractSerializer(typeof(Batch), GetKnownTypes());
                using (var ms = new MemoryStream())
                {
                    _zipRef.Entries
                        .SingleOrDefault(entry => entry.FileName.Equals("batch.xml", System.StringComparison.CurrentCultureIgnoreCase))
                        .Extract(ms);
                    ms.Position = 0;
                    _batch = (Batch)serializer.ReadObject(ms);
                }

            }
            //attach references
            SetRefs();
        }


        /// <summary>
        /// References are detached first, then the archive is disposed, then the backing stream is
        /// closed.
        /// </summary>
        public void Dispose()
        {
            NullRefs();
            _zipRef.Dispose();
            _stream.Close();
            _stream.Dispose();
        }
        #endregion

        /// <summary>
        /// Collects every type in this assembly that carries KnownTypeAttribute and passes them to
        /// each serializer as its known types.
        /// </summary>
        private IEnumerable<Type> GetKnownTypes()
        {

            return Assembly.GetExecutingAssembly().GetTypes().Where(type =>
                Attribute.IsDefined(type, typeof(KnownTypeAttribute)));
        }

        /// <summary>
        /// Walks batch, documents, each document's files and pages, and each page's files, storing
        /// the current archive in each; it runs after every ZipFile.Read.
        /// </summary>
        internal void SetRefs()
        {
            _batch.ZipRef= _zipRef;
            //doc level
            ((Documents) _batch.Documents).ZipRef = _zipRef;
            //doc files
            foreach (var doc in _batch.Documents)
            {
                ((DocumentFiles) doc.Files).ZipRef = _zipRef;
                foreach( var df in doc.Files) ((DocumentFile) df).ZipRef = _zipRef;
                ((Pages) doc.Pages).ZipRef = _zipRef;
                foreach (var page in doc.Pages)
                {
                    ((Page) page).ZipRef = _zipRef;
                    ((PageFiles) ((Page) page).Files).ZipRef = _zipRef;
                    foreach(var file in ((Page) page).Files)
                        ((PageFile) file).ZipRef = _zipRef;
                }

            }
        }

        /// <summary>
        /// Detaches the archive from the child objects before Dispose disposes it.
        /// </summary>
        internal void NullRefs()
        {
            _batch.ZipRef = _zipRef;
            //doc level
            ((Documents)_batch.Documents).ZipRef = null;
            //doc files
            foreach (var doc in _batch.Documents)
            {
                ((DocumentFiles)doc.Files).ZipRef = null;
                foreach (var df in doc.Files) ((DocumentFile)df).ZipRef = null;
                ((Pages)doc.Pages).ZipRef = null;
                foreach (var page in doc.Pages)
                {
                    ((Page)page).ZipRef = null;
                    foreach (var file in ((Page)page).Files)
                        ((PageFile)file).ZipRef = null;
                }

            }
        }




        #region Methods
        public void Save(Stream saveStream = null)
        {
            // The old batch.xml is removed first, because adding an entry whose name already
            // exists fails.
            if (_zipRef.ContainsEntry(BATCHXML))
            {
                _zipRef.RemoveEntry(BATCHXML);
            }
            var serializer = new DataContractSerializer(typeof(Batch), GetKnownTypes());
            using (var ms = new MemoryStream())
            using (var writer = new XmlTextWriter(ms,Encoding.UTF8))
            {
                // The Batch is written as UTF-8 XML into memory and added as the new batch.xml
                // entry.
                serializer.WriteObject(writer,_batch);
                writer.Flush();
                ms.Position = 0;
                _zipRef.AddEntry(BATCHXML,ms);
                // Every save is forced to Zip64 format, whatever the archive size.
                _zipRef.UseZip64WhenSaving = Zip64Option.Always;
                //save to a specified stream or to our existing stream
                saveStream = saveStream ?? _stream;
                if (saveStream.CanSeek)
                {
                    saveStream.Position = 0;
                }
                // This in-place path needs a seekable, writable backing stream, since it sets
                // Position and SetLength.
                if (saveStream == _stream)
                {
                    //DotNetZip still reads the entries from our stream: save aside, then write back and reread
                    var saved = new MemoryStream();
                    _zipRef.Save(saved);
                    _stream.Position = 0;
                    saved.WriteTo(_stream);
                    // Trims leftover bytes when the new archive is shorter: an old 10,000-byte
                    // archive rewritten as 9,000 bytes drops its last 1,000.
                    _stream.SetLength(saved.Length);
                    _stream.Position = 0;
                    // The archive is reread from the rewritten stream and SetRefs runs again, so
                    // every child object holds the new instance.
                    _zipRef = ZipFile.Read(_stream);
                    SetRefs();
                    return;
                }
                // A separate target gets the archive written from position 0 if seekable; _zipRef
                // and the child references are left unchanged.
                _zipRef.Save(saveStream);
            }
        }

        public string GetMetadata(string classKey, string valueKey)
        {
            return Metadata[classKey][valueKey];
        }

        /// <summary>
        /// Adds or replaces one value: with an empty Metadata, SetMetadata("a","b","c") creates
        /// class "a" holding b=c, and a second call with "d" overwrites b.
        /// </summary>
        public void SetMetadata(string classKey, string valueKey, string value)
        {
            if (Metadata.ContainsKey(classKey))
            {
                if (Metadata[classKey].ContainsKey(valueKey))
                {
                    Metadata[classKey][valueKey] = value;
                }
                else
                {
                    Metadata[classKey].Add(valueKey, value);
                }
            }
            else
            {
                Metadata.Add(classKey, new Dictionary<string, string> { { valueKey, value} });
            }

        }

        #endregion

    }
    
}
