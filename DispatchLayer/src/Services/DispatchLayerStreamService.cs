/*
 * Sends remote temp-stream operations to one of two places, chosen by the IsBatchServiceHost
 * setting: the local IStreamManagementService, or a consumer service proxy that forwards the call.
 * Both targets are resolved from the session on every call, while the settings are read once when
 * the object is built. Remote writes, reads and pulls get a default timeout that grows with
 * payload size. GetStream also checks the token's host metadata to decide whether the stream can
 * be taken locally or must be pulled over.
 */
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Services.Generated;
using DispatchLayer.Utilities;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Exchange;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DispatchLayer.Services
{
    public class DispatchLayerStreamService : IDispatchLayerStreamService
    {
        private DispatchLayerSession _session;
        private IDispatchLayerSettings _settings;

        public DispatchLayerStreamService(DispatchLayerSession session)
        {
            _session = session;

            // Cached once, so every method branches on the settings object resolved at
            // construction.
            _settings = session.GetService<IDispatchLayerSettings>();
        }


        #region "Helper"
        /// <summary>
        /// On the host, creation runs synchronously through RemoteStreamUtilities. Otherwise a null
        /// requestSettings is passed to the proxy unchanged, with no size-based default timeout.
        /// </summary>
        public async Task<StreamToken> CreateRemoteTempStream(Guid? batchId, long sizeHint, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var sts = _session.GetService<IStreamManagementService>();
                StreamToken streamInfo = RemoteStreamUtilities.CreateTempStream(sts, sizeHint, batchId);
                return streamInfo;
            }
            else
            {
                IDispatchLayerStreamService_ConsumerService svc = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                StreamToken res = await svc.CreateRemoteTempStreamAsync(batchId, sizeHint, requestSettings);
                return res;
            }
        }

        public async Task<bool> WriteRemoteStream(Guid streamId, long position, byte[] data, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var sts = _session.GetService<IStreamManagementService>();
                bool resp = sts.WriteStreamChunk(streamId, position, data);
                return resp;
            }
            else
            {
                // Default timeout is 2 minutes plus 40 per GiB written. For example, 512 MiB is
                // 0.5 GiB, giving 2 + 20 = 22 minutes, and an empty array gives 2 minutes.
                if (requestSettings == null)
                    requestSettings = new ConsumerServiceInstanceSettings
                    {
                        TimeoutRequestAfter = TimeSpan.FromMinutes(2 + 40 * (data.Length / 1024d / 1024d / 1024d))
                    };
                IDispatchLayerStreamService_ConsumerService svc = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                bool res = await svc.WriteRemoteStreamAsync(streamId, position, data, requestSettings);
                return res;
            }
        }

        /// <summary>
        /// No default timeout is built here, so requestSettings reaches the proxy as given, null
        /// included.
        /// </summary>
        public async Task<bool> CloseRemoteStream(Guid streamId, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var sts = _session.GetService<IStreamManagementService>();
                bool resp = sts.CloseStream(streamId);
                return resp;
            }
            else
            {
                IDispatchLayerStreamService_ConsumerService svc = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                bool res = await svc.CloseRemoteStreamAsync(streamId, requestSettings);
                return res;
            }
        }


        public async Task<byte[]> GetRemoteStreamBytes(Guid streamId, long start, long length, IConsumerServiceInstanceSettings requestSettings = null)
        {
            if (_settings.IsBatchServiceHost)
            {
                var sts = _session.GetService<IStreamManagementService>();
                byte[] streamID = sts.GetStreamChunk(streamId, start, length);
                return streamID;
            }
            else
            {
                // Same formula as for writes, but based on the requested length in bytes. For
                // example, a length of 1073741824 (1 GiB) gives 42 minutes. The host branch uses
                // no timeout.
                if (requestSettings == null)
                    requestSettings = new ConsumerServiceInstanceSettings
                    {
                        TimeoutRequestAfter = TimeSpan.FromMinutes(2 + 40 * (length / 1024d / 1024d / 1024d))
                    };
                IDispatchLayerStreamService_ConsumerService svc = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                byte[] res = await svc.GetRemoteStreamBytesAsync(streamId, start, length, requestSettings);
                return res;
            }
        }

        public async Task<Stream> GetStream(StreamToken streamInfo, IConsumerServiceInstanceSettings requestSettings = null)
        {
            // Evaluated left to right: 40L * Length is computed as a long, then divided. For
            // example, a 2 GiB token gives 80 + 2 = 82 minutes. This default is built even when a
            // local branch below ignores it.
            if (requestSettings == null)
                requestSettings = new ConsumerServiceInstanceSettings
                {
                    TimeoutRequestAfter = TimeSpan.FromMinutes(2 + 40L * streamInfo.Length / 1024d / 1024d / 1024d)
                };
            // The stream counts as host-located only if the "host" key exists and its value is
            // exactly "true". A missing key or any other value, such as "True", selects the final
            // branch.
            bool streamLocatedOnHost = streamInfo.Metadata.ContainsKey("host") && streamInfo.Metadata["host"] == "true";
            // Host-located and running on the host: ownership is taken directly from the local
            // stream management service, with no transfer.
            if (streamLocatedOnHost && _settings.IsBatchServiceHost)
            {
                var sts = _session.GetService<IStreamManagementService>();
                Stream resp = sts.TakeStreamOwnership(streamInfo.StreamId);
                return resp;
            }
            else if (streamLocatedOnHost)
            {
                // Host-located but running as a consumer: the stream is copied across through the
                // proxy using the size-based timeout.
                var svc = _session.GetService<IDispatchLayerStreamService_ConsumerService>();
                Stream res = await RemoteStreamUtilities.PullStreamFromRemote(streamInfo, svc, requestSettings);
                return res;
            }
            else
            {
                // A stream not marked as host-located is taken from this process's own
                // IStreamManagementService, whatever role the settings give the process.
                var svc = _session.GetService<IStreamManagementService>();
                return svc.TakeStreamOwnership(streamInfo.StreamId);
            }
        }
        #endregion

    }
}
