/*
 * Declares a WCF service contract with a ping and two asynchronous batch upload operations that
 * both return a BatchUploadResponse.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace CoreService
{
    [ServiceContract]
    public interface ICoreServiceMTOM
    {
        [OperationContract]
        void Ping();

        [OperationContract]
        Task<BatchUploadResponse> UploadIdentifiableBatch(IdentifiableBatchUploadRequest uploadRequest);

        /// <summary>
        /// Still exposed as an operation, but callers compiling against it get an obsolete warning
        /// steering them to UploadIdentifiableBatch.
        /// </summary>
        [OperationContract, Obsolete("The BatchUploadRequest version of this method is obsolete; please use UploadIdentifiableBatch with IdentifiableBatchUploadRequest and provide a batch source name and user identifier.")]
        Task<BatchUploadResponse> UploadBatch(BatchUploadRequest uploadRequest);
    }
}
