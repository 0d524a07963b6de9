using System.ServiceModel;
using CoreService;

namespace CoreServiceHost
{
    /// <summary>
    /// <see cref="ICoreServiceMTOM"/> with synchronous operations, under the same contract name and actions: Mono's WCF
    /// returns a malformed reply for a Task operation with message contracts, and its MTOM encoder fails, so the host
    /// serves this contract with text encoding.
    /// </summary>
    [ServiceContract(Name = nameof(ICoreServiceMTOM))]
    public interface ICoreServiceMTOMSync
    {
        [OperationContract]
        void Ping();

        [OperationContract]
        BatchUploadResponse UploadIdentifiableBatch(IdentifiableBatchUploadRequest uploadRequest);

        [OperationContract]
        BatchUploadResponse UploadBatch(BatchUploadRequest uploadRequest);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class CoreServiceMTOMHost : ICoreServiceMTOMSync
    {
        private readonly ICoreServiceMTOM _service;

        public CoreServiceMTOMHost(ICoreServiceMTOM service)
        {
            _service = service;
        }

        public void Ping()
        {
            _service.Ping();
        }

        public BatchUploadResponse UploadIdentifiableBatch(IdentifiableBatchUploadRequest uploadRequest)
        {
            return _service.UploadIdentifiableBatch(uploadRequest).GetAwaiter().GetResult();
        }

#pragma warning disable CS0618 // the obsolete upload is still served to old clients
        public BatchUploadResponse UploadBatch(BatchUploadRequest uploadRequest)
        {
            return _service.UploadBatch(uploadRequest).GetAwaiter().GetResult();
        }
#pragma warning restore CS0618
    }
}
