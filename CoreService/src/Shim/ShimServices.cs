/*
 * Answers the batch service calls that a 4x client makes. Every listed operation reports success.
 * The constructor resolves this machine's temporary directory from a static cluster cache, which
 * is rebuilt from the core database once it is missing or expired. That lookup is the same as in
 * the MTOM upload service.
 */
using System.IO;
using System.Linq;
using System.ServiceModel;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using System;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;

namespace CoreService.Shim
{
    [ServiceContract(Namespace = "http://batchvendor.example/BatchService/2006/12")]
    public class Capture4xShimBatchService
    {
        private static Cluster _cluster;
        private static object _clusterLock = new object();
        private string _uploadPath;

        public Capture4xShimBatchService()
        {
            // First throws when no endpoint's machine name matches this host, ignoring case, so
            // the service cannot be constructed on an unregistered machine.
            var activeServiceEndpoint = Cluster.ServiceEndpoints.First(w => w.MachineName.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase));
            _uploadPath = activeServiceEndpoint.TempDirectory;
        }

        private Cluster Cluster
        {
            get
            {
                // The shared cluster is reloaded when it is absent or expired.
                if (_cluster == null || _cluster.IsExpired == true)
                {
                    lock (_clusterLock)
                    {
                        _cluster = new Cluster(new CoreDB(Sql.GetCoreConnectionString()),null,null, false);
                    }

                }

                return _cluster;
            }
        }

        [OperationContract(Action = "http://batchvendor.example/BatchService/2006/12/InsertRemoteBatch")]
        public bool InsertRemoteBatch(string batchName, string[] docList)
        {
            // The batch name and document list are not read; the result is always true.
            return true;
        }

        [OperationContract(Action = "http://batchvendor.example/BatchService/2006/12/UpdateMovedBatch")]
        public bool UpdateMovedBatch(string branchName, string batchName)
        {
            var retValue = false;

            // Path.Combine throws on a null branch or batch name, and in that case the catch turns
            // the result into false.
            try
            {
                //This will always return back true so it makes the 4x system think the batch has been placed
                var bpath = Path.Combine(Path.Combine(_uploadPath, branchName), batchName);

                retValue = true;
            }
            catch (Exception)
            {
                retValue = false;
            }
            

            return retValue;
        }

        [OperationContract(Action = "http://batchvendor.example/BatchService/2006/12/InsertLocalBatch")]
        public bool InsertLocalBatch(string cachePath, string batchName, string[] docList)
        {
            return true;
        }

        /// <summary>
        /// Without an OperationContract attribute, this method is not exposed as a service
        /// operation.
        /// </summary>
        public bool IsAvailable()
        {
            return true;
        }
    }
}
