/*
 * Two Autofac modules wire up the two ends of the WebSocket exchange. The client module registers
 * a request service over a client pipeline, and the host module registers a response service, a
 * request router and a host pipeline. Each module scans its own assembly for types implementing a
 * marker interface and registers them. Both ends register the LZ4 MessagePack codec and RSA
 * cryptography, and both authentication classes use AuthToken from DispatchLayerSettings. Because
 * of this, DispatchLayerSettings must be resolvable from the container when these classes are
 * built.
 */
using Autofac;
using DispatchLayer.Contracts.Services.Generated;
using DispatchLayer.DRAROLIO;
using CYRIRIO.Systems.Nodes.Extensions.Contracts;
using DRAROLIO.Communication.Contracts.Authentication;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Encryption;
using DRAROLIO.Communication.Exchange;
using DRAROLIO.Communication.Exchange.MessagePack;
using DRAROLIO.Communication.Pipeline.NetCoreWebSocket;
using System;
using System.Linq;

namespace DispatchLayer.DRAROLIO.IOC
{
    public class DispatchLayerDRAROLIOClientModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            var clientServiceType = typeof(IConsumerService);
            // Picks every type in this module's assembly that is assignable to IConsumerService,
            // so a consumer service added to the assembly is registered without editing this
            // module.
            var clientServices = typeof(DispatchLayerDRAROLIOClientModule).Assembly.GetTypes().Where(t => clientServiceType.IsAssignableFrom(t));

            // Each found type can be resolved both by its concrete type and by any interface it
            // implements, with a new instance per resolve.
            builder.RegisterTypes(clientServices.ToArray()).AsSelf().AsImplementedInterfaces();
           
            // AutoActivate creates the single request service when the container is built instead
            // of on first resolve.
            builder.RegisterType<RequestService<byte[]>>().AsImplementedInterfaces().AutoActivate().SingleInstance();
            builder.RegisterType<RSAAsymetricCryptography>().AsImplementedInterfaces();
            builder.RegisterType<TestClientAuthenticationValueGetter>().AsImplementedInterfaces();
            builder.RegisterType<LZ4MessagePackDataCodec>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<WebSocketClient_BiDirectionalPipeline>().AsImplementedInterfaces().SingleInstance();
        }
    }

    public class TestClientAuthenticationValueGetter : IClientAuthenticationValueGetter
    {
        private readonly DispatchLayerSettings _settings;

        public TestClientAuthenticationValueGetter(DispatchLayerSettings settings)
        {
            _settings = settings;
        }

        public string GetAuthorizationCode()
        {
            // The host's ValidateValue compares tokens against this same setting, so client and
            // host must be configured with equal AuthToken values.
            return _settings.AuthToken;
        }
    }

    public class TestHostAuthenticator : IHostAuthenticator
    {
        private readonly DispatchLayerSettings _settings;

        public TestHostAuthenticator(DispatchLayerSettings settings)
        {
            _settings = settings;
        }

        public void AddHostTicket(global::DRAROLIO.Communication.Authentication.AuthenticationValues fullTicket)
        {
            throw new NotImplementedException();
        }

        public global::DRAROLIO.Communication.Authentication.HostGeneratedTicket GenerateHostTicket()
        {
            throw new NotImplementedException();
        }

        public bool ValidateValue(string token)
        {
            // Uses exact, case-sensitive string equality; a null token matches only when AuthToken
            // is also null.
            return _settings.AuthToken == token;
        }
    }

    public class DispatchLayerDRAROLIOHostModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            var handlerType = typeof(IRequestHandler);
            // Same assembly scan as the client module, but for request handlers.
            var handlers = typeof(DispatchLayerDRAROLIOHostModule).Assembly.GetTypes().Where(t => handlerType.IsAssignableFrom(t));

            // As on the client side, the single response service is built eagerly when the
            // container is created.
            builder.RegisterType<ResponseService<byte[]>>().SingleInstance().AsImplementedInterfaces().AutoActivate();
            // The router is closed over DispatchLayerRequest, so it routes requests of that type.
            builder.RegisterType<RequestRouterService<DispatchLayerRequest>>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<LZ4MessagePackDataCodec>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<RSAAsymetricCryptography>().AsImplementedInterfaces();

            builder.RegisterType<TestHostAuthenticator>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterTypes(handlers.ToArray()).AsSelf().AsImplementedInterfaces();
            builder.RegisterType<WebSocketHost_BiDirectionalPipeline>().AsImplementedInterfaces().SingleInstance();


        }
    }
}
