/*
 * Exposes a service contract that receives a file in chunks and appends each chunk to a file under
 * the temporary directory of the cluster endpoint whose machine name matches this host. The
 * cluster is held in a static field shared by every instance and is rebuilt from the core database
 * once it is missing or expired. Before any disk write, each chunk is checked so that it stays
 * inside that directory and continues exactly where the file currently ends.
 */
using System.IO;
using System.Linq;
using System.ServiceModel;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using System;
using Capture.Core.Data.Access;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;

namespace CoreService.Shim
{
    [ServiceContract(Namespace = "http://batchvendor.example/MTOM/2006/12")]
    public class Capture4xShimMTOM
    {
        private string _uploadPath;

        public Capture4xShimMTOM()
        {
            // First throws if no service endpoint matches this machine name, ignoring case, so
            // construction fails on a host that is not registered.
            var activeServiceEndpoint = Cluster.ServiceEndpoints.First(w => w.MachineName.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase));
            _uploadPath = activeServiceEndpoint.TempDirectory;
        }

        private Cluster Cluster
        {
            get {
                // The cached cluster is rebuilt when none exists yet or when it reports itself
                // expired.
                if (_cluster == null || _cluster.IsExpired == true)
                {
                    lock (_clusterLock)
                    {
                        _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()),null, null, false);
                    }

                }

                return _cluster; }
        }


        private static Cluster _cluster;
        private static object _clusterLock = new object();


        /// <summary>
        /// The body is empty, so a call succeeds as soon as the service answers.
        /// </summary>
        [OperationContract(Action = "http://batchvendor.example/MTOM/2006/12/Ping")]
        public void Ping()
        {
            
        }

        [OperationContract(Action = "http://batchvendor.example/MTOM/2006/12/AppendChunk")]
        public void AppendChunk(string FileName, byte[] buffer, long Offset, int BytesRead)
        {
            // If FileName is an absolute path, Path.Combine returns it unchanged, and the check
            // below is what rejects it when it lies outside the upload directory.
            var sfile = Path.Combine(_uploadPath, FileName);
            if (IsWithinUploadPath(sfile) == false)
            {
                throw new ArgumentException(string.Format("The file name {0} is not inside the upload directory", FileName), "FileName");
            }
            var sdir = Path.GetDirectoryName(sfile);

            if (Directory.Exists(sdir) == false) Directory.CreateDirectory(sdir);

            // Offset 0 truncates an existing file so the transfer starts over, and a missing file
            // is created empty.
            if (File.Exists(sfile) == false || (File.Exists(sfile) == true && Offset == 0)) File.Create(sfile).Close();

            var currentFileLength = new FileInfo(sfile).Length;
            // Chunks must arrive in order: after 4096 bytes are on disk, the next call must pass
            // Offset 4096, or it fails here.
            if (currentFileLength != Offset)
            {
                // if we get here the file is corrupt abort the transfer
                throw new Exception(string.Format("Transfer Corrupted The file size is {0}, expected {1} bytes", currentFileLength, Offset));
            }

            using (var stream = new FileStream(sfile, FileMode.Append))
            {
                // Only the first BytesRead bytes of the buffer are written, so a partly filled
                // buffer can be sent.
                stream.Write(buffer, 0, BytesRead);
            }
        }

        private bool IsWithinUploadPath(string file)
        {
            // An empty upload path is treated as the current directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(_uploadPath) ? "." : _uploadPath);
            if (basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) == false && basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()) == false)
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(_uploadPath) ? Path.Combine(".", file) : file);
            // The length test rejects the base directory itself, so only paths below it pass.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }
    }
}
