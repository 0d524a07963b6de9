/*
 * Registers three components with Autofac: the SQLite binary operation builder, the binary schema
 * write operation and the JSON.NET string codec. Each is exposed under the interfaces it
 * implements, so consumers resolve them by interface rather than by concrete type.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using CYRIRIO.Stores.Sqlite.Storage;
using Autofac;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.IOC
{
	public class BinarySqliteSystemModule : Autofac.Module
	{
		protected override void Load(Autofac.ContainerBuilder builder)
		{
			builder.RegisterType<Services.SqliteBinaryOperationBuilder>().AsImplementedInterfaces();
            builder.RegisterType<Storage.Operations.Write.BuildBinarySchemaWriteOperation>().AsImplementedInterfaces();
            builder.RegisterType<Storage.Utilities.JSONNet_StringDataCodec>().AsImplementedInterfaces();
            

            base.Load(builder);
		}
	}


}
