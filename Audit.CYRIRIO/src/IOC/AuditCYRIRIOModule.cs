/*
 * Autofac module that registers AuditService under each interface it implements, so IAuditService
 * resolves to it.
 */
using Audit.CYRIRIO.Services;
using Autofac;

namespace Audit.CYRIRIO.IOC
{
    public class AuditCYRIRIOModule: Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AuditService>().AsImplementedInterfaces();

            base.Load(builder);
        }
    }
}
