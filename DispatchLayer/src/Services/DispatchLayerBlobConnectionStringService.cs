/*
 * Runs blob connection string get, list, add and remove either against the local
 * IBlobConnectionStringManager or by forwarding to the consumer service. Each call chooses by
 * combining the requested DispatchLayerRoute with whether this process is the batch service host.
 * A route is served locally when it names the side this process is on: Client on a non-host, or
 * Host on the host. Host requests made on a non-host are forwarded. The Bot route is refused for
 * single lookups; for list, add and remove it runs locally and, on a non-host, is also sent to the
 * consumer service.
 */
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Domain.Blobs;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using CYRIRIO.Systems.Binary.Domain;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    public class DispatchLayerBlobConnectionStringService : IDispatchLayerBlobConnectionStringService
    {
        /// <summary>
        /// Fetched once in the constructor; every method reads IsBatchServiceHost from it to decide
        /// between local work and forwarding.
        /// </summary>
        IDispatchLayerSettings _settings;
        readonly DispatchLayerSession _session;
        public DispatchLayerBlobConnectionStringService(DispatchLayerSession session)
        {
            _settings = session.GetService<IDispatchLayerSettings>();
            _session = session;
        }

        /// <summary>
        /// Builds a DTO whose IsOnHost records which side read it. Client on a non-host or Host on
        /// the host read locally, Host on a non-host forwards, and Client on the host matches
        /// neither branch, so null is returned.
        /// </summary>
        public async Task<BlobConnectionStringDTO> GetConnectionString(string connectionStringName, DispatchLayerRoute route)
        {
            IBlobConnectionStringManager mgr = _session.GetService<IBlobConnectionStringManager>();

            BlobConnectionStringDTO res = null;

            // Bot is rejected before any manager call or forwarding happens.
            if (route == DispatchLayerRoute.Bot)
                throw new InvalidDataException("Cannot use route bot for get connection String");

            if (route == DispatchLayerRoute.Client && _settings.IsBatchServiceHost == false
                || route == DispatchLayerRoute.Host && _settings.IsBatchServiceHost == true)
            {
                var cs = mgr.GetConnectionString(connectionStringName);

                // Only the storage system id, name and read-only flag are copied; the connection
                // string value itself is not put into this DTO.
                res = new BlobConnectionStringDTO()
                {
                    BlobStorageSystemId = cs.BlobStorageSystemId,
                    ConnectionStringName = cs.ConnectionStringName,
                    IsOnHost = _settings.IsBatchServiceHost,
                    IsReadOnly = cs.IsReadOnly
                };
            }

            if (route == DispatchLayerRoute.Host && _settings.IsBatchServiceHost == false)
            {
                // consumer oriented operation so do consumer service
                IDispatchLayerBlobConnectionStringService_ConsumerService svc = _session.GetService<IDispatchLayerBlobConnectionStringService_ConsumerService>();

                return await svc.GetConnectionStringAsync(connectionStringName, route);
            }

            return res;
        }

        /// <summary>
        /// One list can collect local entries, remote entries or both. For example, Bot on a
        /// non-host adds every local entry with IsOnHost false and then appends the consumer
        /// service's list; Host on a non-host returns only the remote list; Client on the host
        /// returns an empty list.
        /// </summary>
        public async Task<List<BlobConnectionStringDTO>> ListConnectionStrings(DispatchLayerRoute route)
        {
            List<BlobConnectionStringDTO> res = new List<BlobConnectionStringDTO>();

            IBlobConnectionStringManager mgr = _session.GetService<IBlobConnectionStringManager>();

            if (route == DispatchLayerRoute.Client && _settings.IsBatchServiceHost == false
                || route == DispatchLayerRoute.Host && _settings.IsBatchServiceHost == true
                || route == DispatchLayerRoute.Bot)
            {
                var cs = mgr.ListConnectionStrings();

                foreach(var c in cs)
                {
                    res.Add(new BlobConnectionStringDTO()
                    {
                        BlobStorageSystemId = c.BlobStorageSystemId,
                        ConnectionStringName = c.ConnectionStringName,
                        IsOnHost = _settings.IsBatchServiceHost,
                        IsReadOnly = c.IsReadOnly
                    });
                }
            }

            if ((route == DispatchLayerRoute.Bot || route == DispatchLayerRoute.Host) && _settings.IsBatchServiceHost == false)
            {
                // consumer oriented operation so do consumer service
                IDispatchLayerBlobConnectionStringService_ConsumerService svc = _session.GetService<IDispatchLayerBlobConnectionStringService_ConsumerService>();

                List<BlobConnectionStringDTO> cs = await svc.ListConnectionStringsAsync(route);

                // Remote entries go after local ones, with no check for duplicate names.
                res.AddRange(cs);
            }

            return res;
        }

        /// <summary>
        /// Uses the same route rules as listing. For Bot on a non-host the local add runs first and
        /// then the remote add, and only the remote result is returned. Client on the host does
        /// neither and returns false.
        /// </summary>
        public async Task<bool> AddConnectionString(string blobStorageSystemId, string connectionStringName, string connectionString, string containerName, bool isReadOnly, DispatchLayerRoute route)
        {
            IBlobConnectionStringManager mgr = _session.GetService<IBlobConnectionStringManager>();

            bool res = false;

            if (route == DispatchLayerRoute.Client && _settings.IsBatchServiceHost == false
                || route == DispatchLayerRoute.Host && _settings.IsBatchServiceHost == true
                || route == DispatchLayerRoute.Bot)
            {
                res = mgr.AddConnectionString(blobStorageSystemId, connectionStringName, connectionString, containerName, isReadOnly);
            }

            if ((route == DispatchLayerRoute.Host || route == DispatchLayerRoute.Bot) 
                && _settings.IsBatchServiceHost == false)
            {
                // consumer oriented operation so do consumer service
                IDispatchLayerBlobConnectionStringService_ConsumerService svc =
                    _session.GetService<IDispatchLayerBlobConnectionStringService_ConsumerService>();

                return await svc.AddConnectionStringAsync(blobStorageSystemId, connectionStringName, connectionString, containerName, isReadOnly, route);
            }

            return res;
        }

        /// <summary>
        /// Follows AddConnectionString: Bot on a non-host removes locally and then remotely,
        /// returning the remote result; Client on the host returns false.
        /// </summary>
        public async Task<bool> RemoveConnectionString(string connectionStringName, DispatchLayerRoute route)
        {
            IBlobConnectionStringManager mgr =
                _session.GetService<IBlobConnectionStringManager>();

            bool res = false;

            if (route == DispatchLayerRoute.Client && _settings.IsBatchServiceHost == false
                || route == DispatchLayerRoute.Host && _settings.IsBatchServiceHost == true
                || route == DispatchLayerRoute.Bot)
            {
                res = mgr.RemoveConnectionString(connectionStringName);
            }

            if ((route == DispatchLayerRoute.Host || route == DispatchLayerRoute.Bot) 
                && _settings.IsBatchServiceHost == false)
            {
                // consumer oriented operation so do consumer service
                IDispatchLayerBlobConnectionStringService_ConsumerService svc =
                    _session.GetService<IDispatchLayerBlobConnectionStringService_ConsumerService>();

                return await svc.RemoveConnectionStringAsync(connectionStringName, route);
            }

            return res;
        }
    }
}
