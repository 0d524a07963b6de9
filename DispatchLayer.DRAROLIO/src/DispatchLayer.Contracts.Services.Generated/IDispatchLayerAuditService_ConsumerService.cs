/*
 * Forwards three audit operations over a request channel. Each async method copies its arguments
 * into a typed request object, sends it with SendRequestAsync on the IRequestService given to the
 * constructor, and returns the response's Result cast to AuditProjection. Every operation comes in
 * three forms. One async overload sends the settings stored at construction. A second async
 * overload sends its own settings parameter instead. A blocking wrapper calls the first form and
 * waits for it. Neither field is reassigned after the constructor, so every call of the first form
 * sends the same stored settings.
 */
using DispatchLayer.Contracts.Domain;
using Audit.CYRIRIO.Domain.Projections;
using System;

namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Consumer-side proxy implementing IConsumerService. It holds no state beyond the two
    /// constructor arguments and keeps no results between calls.
    /// </summary>
    public class IDispatchLayerAuditService_ConsumerService : global::DRAROLIO.Communication.Contracts.Exchange.IConsumerService
    {
        /// <summary>
        /// Transport for every request. A null client is accepted by the constructor and only
        /// fails, with a NullReferenceException, when a method first tries to send.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IRequestService _clientComm;

        /// <summary>
        /// Settings sent by the overloads that have no settings parameter. When the constructor's
        /// default is used this is null, and null is then passed to SendRequestAsync as it is.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings;

        public IDispatchLayerAuditService_ConsumerService(global::DRAROLIO.Communication.Contracts.Exchange.IRequestService client, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            _clientComm = client;
            _requestSettings = requestSettings;
        }

        
        /// <summary>
        /// A one-argument call binds to this overload, because C# prefers the candidate that needs
        /// no default value filled in. So EnableAudit(token) ends up here and sends the stored
        /// settings.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> EnableAuditAsync(DispatchLayer.Contracts.Domain.BatchToken token)
        {
            IDispatchLayerAuditService_EnableAuditRequest command = new IDispatchLayerAuditService_EnableAuditRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            // The string names the operation for the request service. It is separate from the C#
            // method name, so renaming the method leaves what is sent unchanged.
            IDispatchLayerAuditService_EnableAuditResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_EnableAuditRequest, IDispatchLayerAuditService_EnableAuditResponse>(command, _requestSettings, "EnableAuditAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }
        
        /// <summary>
        /// The parameter named _requestSettings hides the field of the same name inside this body.
        /// The value passed here is what gets sent, and when the argument is omitted that is null,
        /// not the settings given to the constructor.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> EnableAuditAsync(DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null)
        {
            IDispatchLayerAuditService_EnableAuditRequest command = new IDispatchLayerAuditService_EnableAuditRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            IDispatchLayerAuditService_EnableAuditResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_EnableAuditRequest, IDispatchLayerAuditService_EnableAuditResponse>(command, _requestSettings, "EnableAuditAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }

        /// <summary>
        /// Blocks the calling thread until the async call completes. GetAwaiter().GetResult()
        /// rethrows the original exception rather than wrapping it in an AggregateException.
        /// </summary>
        public Audit.CYRIRIO.Domain.Projections.AuditProjection EnableAudit(DispatchLayer.Contracts.Domain.BatchToken token)
        {
            var resultTask = EnableAuditAsync(token);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// All six arguments are copied into the request unchanged and none is checked here, so
        /// null strings or null metadata travel as they are.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> AddAuditEntryAsync(DispatchLayer.Contracts.Domain.BatchToken token, System.Guid entryId, string category, string name, string description, CYRIRIO.Systems.Nodes.Domain.Properties.PropertyList metadata)
        {
            IDispatchLayerAuditService_AddAuditEntryRequest command = new IDispatchLayerAuditService_AddAuditEntryRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            command.entryId = (System.Guid)entryId;
            command.category = (string)category;
            command.name = (string)name;
            command.description = (string)description;
            command.metadata = (CYRIRIO.Systems.Nodes.Domain.Properties.PropertyList)metadata;
            // Uses the stored settings, which makes this the overload the blocking AddAuditEntry
            // reaches.
            IDispatchLayerAuditService_AddAuditEntryResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_AddAuditEntryRequest, IDispatchLayerAuditService_AddAuditEntryResponse>(command, _requestSettings, "AddAuditEntryAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }
        
        /// <summary>
        /// As with EnableAuditAsync, the _requestSettings parameter shadows the field. Omitting it
        /// sends null rather than the constructor's settings.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> AddAuditEntryAsync(DispatchLayer.Contracts.Domain.BatchToken token, System.Guid entryId, string category, string name, string description, CYRIRIO.Systems.Nodes.Domain.Properties.PropertyList metadata, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null)
        {
            IDispatchLayerAuditService_AddAuditEntryRequest command = new IDispatchLayerAuditService_AddAuditEntryRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            command.entryId = (System.Guid)entryId;
            command.category = (string)category;
            command.name = (string)name;
            command.description = (string)description;
            command.metadata = (CYRIRIO.Systems.Nodes.Domain.Properties.PropertyList)metadata;
            IDispatchLayerAuditService_AddAuditEntryResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_AddAuditEntryRequest, IDispatchLayerAuditService_AddAuditEntryResponse>(command, _requestSettings, "AddAuditEntryAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }

        /// <summary>
        /// Forwards all six arguments to the overload without a settings parameter and waits for
        /// it, so the stored settings are used.
        /// </summary>
        public Audit.CYRIRIO.Domain.Projections.AuditProjection AddAuditEntry(DispatchLayer.Contracts.Domain.BatchToken token, System.Guid entryId, string category, string name, string description, CYRIRIO.Systems.Nodes.Domain.Properties.PropertyList metadata)
        {
            var resultTask = AddAuditEntryAsync(token, entryId, category, name, description, metadata);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends only the token and returns the projection from the response; no other arguments
        /// are sent.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> GetAuditAsync(DispatchLayer.Contracts.Domain.BatchToken token)
        {
            IDispatchLayerAuditService_GetAuditRequest command = new IDispatchLayerAuditService_GetAuditRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            IDispatchLayerAuditService_GetAuditResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_GetAuditRequest, IDispatchLayerAuditService_GetAuditResponse>(command, _requestSettings, "GetAuditAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }
        
        /// <summary>
        /// The parameter shadows the field, so the default null is sent when no settings are given.
        /// </summary>
        public async System.Threading.Tasks.Task<Audit.CYRIRIO.Domain.Projections.AuditProjection> GetAuditAsync(DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null)
        {
            IDispatchLayerAuditService_GetAuditRequest command = new IDispatchLayerAuditService_GetAuditRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            IDispatchLayerAuditService_GetAuditResponse res = await _clientComm.SendRequestAsync<IDispatchLayerAuditService_GetAuditRequest, IDispatchLayerAuditService_GetAuditResponse>(command, _requestSettings, "GetAuditAsync").ConfigureAwait(false);
            return (Audit.CYRIRIO.Domain.Projections.AuditProjection)res.Result;
        }

        /// <summary>
        /// Resolves to the one-argument GetAuditAsync, so the stored settings apply.
        /// </summary>
        public Audit.CYRIRIO.Domain.Projections.AuditProjection GetAudit(DispatchLayer.Contracts.Domain.BatchToken token)
        {
            var resultTask = GetAuditAsync(token);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
