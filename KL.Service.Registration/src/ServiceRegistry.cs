/*
 * Keeps an in-process list of service registrations and answers lookups by name through a
 * pluggable selector. Register replaces any entry with the same name, address and port. Select
 * copies the matching entries under the lock and lets the selector choose among them; the
 * round-robin selector drops expired entries and cycles through the rest, with one counter per
 * service name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KL.Service.Registration.Contracts;
using KL.Service.Registration.Contracts.Domain;

namespace KL.Service.Registration
{
    /// <summary>
    /// The services known to this process. A registration of the same address and port replaces the older one.
    /// </summary>
    public class ServiceRegistry : IServiceRegistry
    {
        private readonly IServiceSelector _selector;
        private readonly List<ServiceRegistration> _registrations = new List<ServiceRegistration>();

        public ServiceRegistry(IServiceSelector selector)
        {
            _selector = selector;
        }

        public void Register(ServiceRegistration registration)
        {
            lock (_registrations)
            {
                _registrations.RemoveAll(r => r.ServiceName == registration.ServiceName && r.Address == registration.Address && r.Port == registration.Port);
                _registrations.Add(registration);
            }
        }

        public ServiceRegistration Select(string serviceName)
        {
            List<ServiceRegistration> registrations;
            lock (_registrations)
            {
                // The selector receives a copy, so it runs outside the lock and a concurrent
                // Register cannot change its list.
                registrations = _registrations.Where(r => r.ServiceName == serviceName).ToList();
            }

            return _selector.Select(serviceName, registrations);
        }
    }
}

namespace KL.Service.Registration.Selectors
{
    /// <summary>Hands out the registrations whose time to live has not run out, in turn.</summary>
    public class TTLRoundRobinServiceSelector : IServiceSelector
    {
        private readonly Dictionary<string, int> _next = new Dictionary<string, int>();

        public ServiceRegistration Select(string serviceName, IList<ServiceRegistration> registrations)
        {
            // Expiry is checked against the current time on each call; with no live entry the
            // result is null.
            var live = registrations.Where(r => r.ExpiresUtc > DateTime.UtcNow).ToList();
            if (live.Count == 0) return null;

            lock (_next)
            {
                // A missing counter starts at 0. With three live entries, successive calls return
                // entries 0, 1, 2 and 0 again; if the live count later drops to two with the
                // counter at 5, the call returns live[1].
                _next.TryGetValue(serviceName, out var index);
                _next[serviceName] = index + 1;
                return live[index % live.Count];
            }
        }
    }
}

namespace KL.Service.Registration.Extensions
{
    public static class ServiceRegistryExtensions
    {
        public const string BatchService = "BatchService";

        public static ServiceRegistration GetBatchServiceEndpoint(this IServiceRegistry registry)
        {
            return registry.Select(BatchService);
        }
    }
}
