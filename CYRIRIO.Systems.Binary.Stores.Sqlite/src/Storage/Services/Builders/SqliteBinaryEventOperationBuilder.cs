/*
 * Collects one event builder per grouping operation and flattens their recorded events into a
 * single list for a batch commit. The codec, default hash strategy and operation builder are
 * shared by every child builder it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Services.Builders
{
    public class SqliteBinaryEventOperationBuilder : IBinaryEventOperationBuilder
    {
        public SqliteBinaryEventOperationBuilder(ISqliteBinaryOperationBuilder operationsService, IDataCodec<string> parameterCodec, IHashBinaryStrategy defaultHashingStrategy)
        {
            _operationsService = operationsService;
            ParameterCodec = parameterCodec;
            DefaultHashingStrategy = defaultHashingStrategy;
        }
        
        private ISqliteBinaryOperationBuilder _operationsService;
        private List<SqliteBinaryEventBuilder> _builder = new List<SqliteBinaryEventBuilder>();
        public IDataCodec<string> ParameterCodec { get; }
        public IHashBinaryStrategy DefaultHashingStrategy { get; }

        /// <summary>
        /// Every call adds a new child builder, even when an id repeats, so the same id can appear
        /// in several groups.
        /// </summary>
        public IBinaryStorageBuilder CreateNewOperation(Guid operationId, string operationName)
        {
            var b = new SqliteBinaryEventBuilder(operationId, operationName, _operationsService, ParameterCodec, DefaultHashingStrategy);
            _builder.Add(b);
            return b;
        }

        public IList<IBinaryStorageOperation> BuildStorageOperations()
        {
            // Builds a new list on each call, in the order the children were created and then in
            // each child's call order.
            return _builder.SelectMany((b) => b.BuildStorageOperations()).ToList();
        }
    }
}
