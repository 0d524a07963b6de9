namespace DispatchLayer.Services
{
    using Audit.CYRIRIO.Domain.Projections;
    using Audit.CYRIRIO.Domain.Services;
    using Batch.CYRIRIO.Domain.Services;
    using DispatchLayer.Contracts;
    using DispatchLayer.Contracts.Domain;
    using DispatchLayer.Contracts.Services;
    using DispatchLayer.Contracts.Services.Generated;
    using CYRIRIO.Systems.Nodes.Domain.Properties;
    using CYRIRIO.SystemsLayer.Domain;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// The constructor of this object recieves the session, which allows this object to use the other registered services on the
    /// DispatchLayerSession.  The requests will run either locally or through a remote connection as specified by the token.
    /// </summary>
    public class DispatchLayerAuditService : IDispatchLayerAuditService
    {
        private readonly DispatchLayerSession _session;
        private readonly IAuditService _auditService;
        private readonly ILogger _logger;
        private IDispatchLayerSettings _settings;
        private IBatchContainerFileService _batchContainerFileService;

        public DispatchLayerAuditService(DispatchLayerSession session)
        {
            this._session = session;
            this._auditService = session.GetService<IAuditService>();

            _logger = session.GetService<Microsoft.Extensions.Logging.ILoggerProvider>().CreateLogger(typeof(DispatchLayerAuditService).Name);
            this._settings = session.GetService<IDispatchLayerSettings>();
            this._batchContainerFileService = session.GetService<IBatchContainerFileService>();
        }

        /// <summary>
        /// Called before any service method and determines if the token provided is to be run locally or remotely
        /// </summary>
        private Task<TResult> _runLocalOrRemote<TResult>(bool writeOp, BatchToken token, Func<IAuditService, IMAHContainer, Task<TResult>> localServiceHandler, Func<IDispatchLayerAuditService_ConsumerService, Task<TResult>> retmoteServiceHandler)
        {
            //a client attemting to write to a batch cannot write to the "Authority.batch" so validate that first
            if (writeOp && _settings.IsBatchServiceHost)
            {
                var _lockService = _session.GetService<IBatchLockService>();

                // On the batch service host every write must carry a lock; LockId.Value throws
                // InvalidOperationException when the token has no lock id, so callers must set it
                // before any write.
                bool valid = _lockService.ValidateLockToken(token.BatchId, token.LockId.Value, "");

                if (!valid)
                {
                    throw new Exception("Lock is not valid for this item");
                }

                var authorityLocationId = _batchContainerFileService.GetAuthorityLocationId();

                // This runs after the lock check, so a write aimed at the authority location is
                // refused even when its lock is valid.
                if (token.LocationId == authorityLocationId)
                    throw new Exception("Cannot Modify Authority batch directly");
            }

            //does the batch exist locally? if so use it.
            if (_batchLocationExistsLocally(token))
            {
                var batchService = _session.GetService<IBatchContainerFileService>();
                var batch = batchService.GetContainerByLocationId(token.LocationId, token.BatchId, true);
                var auditService = _session.GetService<IAuditService>();

                return localServiceHandler(auditService, batch);
            }
            else
            {
                //It does not exist locally - we make a service call.  
                var remoteAuditService = _session.GetService<IDispatchLayerAuditService_ConsumerService>();

                // The remote service receives the whole token and repeats the local-or-remote
                // decision on its side.
                return retmoteServiceHandler(remoteAuditService);
            }
        }

        private bool _batchLocationExistsLocally(BatchToken token)
        {
            var loc = _batchContainerFileService.IsLocationAvailable(token.LocationId);

            // Only the service host treats a missing location as an error. Any other node gets
            // false and the call goes to the remote service, so on the host the remote branch is
            // never reached.
            if (!loc && _settings.IsBatchServiceHost)
                throw new Exception(string.Format("Location Not Found for token {0}", token.LocationId));

            return loc;
        }

        public Task<AuditProjection> AddAuditEntry(BatchToken token, Guid entryId, string category, string name, string description, PropertyList metadata)
        {
            // The checks in _runLocalOrRemote run before any task is created, so a lock or
            // location failure throws straight out of this call instead of faulting the returned
            // task.
            return _runLocalOrRemote(true, token, (localService, cont) => localService.AddAuditEntryAsync(cont, token.BatchId, category, name, description, metadata),
                remoteService => remoteService.AddAuditEntryAsync(token, entryId, category, name, description, metadata));
        }

        public Task<AuditProjection> EnableAudit(BatchToken token)
        {
            return _runLocalOrRemote(true, token, (localService, cont) => localService.EnableAuditAsync(cont, token.BatchId),
                remoteService => remoteService.EnableAuditAsync(token));
        }

        public Task<AuditProjection> GetAudit(BatchToken token)
        {
            // Passing false means reads skip the lock and authority checks, so they may target the
            // authority location.
            return _runLocalOrRemote(false, token, (localService, cont) => localService.GetAuditAsync(cont, token.BatchId),
                remoteService => remoteService.GetAuditAsync(token));
        }
    }
}
