// Namespaces that the generated handlers, the modules and the handler base import but that hold nothing they use;
// declared here, once, so that those usings resolve.
namespace Batch.CYRIRIO.Persistance.Projections { }
namespace Audit.CYRIRIO.Persistance.Projections { }
namespace Audit.CYRIRIO.Logging.Events { }
namespace DispatchLayer.Contracts.Domain.AuditEventParams { }
namespace CYRIRIO.Systems.Nodes.Extensions.Contracts { }
namespace DRAROLIO.Domain { }
