/*
 * Declares part of the WCF service class that implements ICoreService, with a service behavior
 * that keeps one instance for every call, lets calls run on it concurrently, and accepts messages
 * whatever their destination address. It also defines two fixed string keys.
 */
using Autofac;
using Capture.Core.Data;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Utility;
using CoreService.Dispatch;
using CoreServiceTypes;
using DispatchLayer;
using DispatchLayer.Contracts;
using DispatchLayer.DRAROLIO;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using EVVIVO.Portability.Batch;
using EVVIVO.Portability.Contracts;
using KL.PubSub.Contracts;
using KL.PubSub.NATS;
using KL.Service.Registration;
using KL.Service.Registration.Contracts;
using KL.Service.Registration.Extensions;
using KL.Service.Registration.Selectors;
using DRAROLIO.Communication;
using CYRIRIO;
using CYRIRIO.SystemsLayer;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Caching;
using System.ServiceModel;

namespace CoreService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        AddressFilterMode = AddressFilterMode.Any)]
    public partial class CoreService : ICoreService
    {
        /// <summary>
        /// Being compile-time constants, these keys need no locking, even though the single shared
        /// instance handles concurrent calls.
        /// </summary>
        private const string GeneralKey = "General";
        private const string SystemKey = "System";

        /// <summary>
        /// PubSub implementation object
        /// </summary>
    }
}
