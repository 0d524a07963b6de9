using System.Linq;
using Autofac;
using Autofac.Core;
using EVVIVO.Logging.Contracts;

namespace EVVIVO.IPC.Host.IOC
{
    public partial class IPCHostAutofacModule
    {
        /// <summary>Hands each component that takes an <see cref="ILogger"/> one made for the component's own type.</summary>
        private static void registration_Preparing(object sender, PreparingEventArgs e)
        {
            // LimitType is the concrete type being built, so each logger is created for that type,
            // not for the interface.
            var type = e.Component.Activator.LimitType;
            // Union keeps the existing parameters first and adds the ILogger resolver after them.
            e.Parameters = e.Parameters.Union(new Parameter[]
            {
                new ResolvedParameter((p, c) => p.ParameterType == typeof(ILogger), (p, c) => c.Resolve<ILoggerFactory>().Create(type))
            });
        }
    }
}
