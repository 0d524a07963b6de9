using System;
using System.Collections.Generic;
using KL.Service.Registration.Contracts.Domain;

namespace KL.Service.Registration.Contracts.Domain
{
    /// <summary>One running instance of a service: where it listens, and until when its registration holds.</summary>
    public class ServiceRegistration
    {
        public string ServiceName { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        public DateTime ExpiresUtc { get; set; } = DateTime.MaxValue;
    }
}

namespace KL.Service.Registration.Contracts
{
    public interface IServiceRegistry
    {
        void Register(ServiceRegistration registration);
        ServiceRegistration Select(string serviceName);
    }

    /// <summary>Picks one of the live registrations of a service.</summary>
    public interface IServiceSelector
    {
        ServiceRegistration Select(string serviceName, IList<ServiceRegistration> registrations);
    }
}
