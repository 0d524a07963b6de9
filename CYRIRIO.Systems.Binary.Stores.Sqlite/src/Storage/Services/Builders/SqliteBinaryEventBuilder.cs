/*
 * Records, for one grouping event, an ordered list of write operations. Each one is wrapped in a
 * `SqliteBinaryEvent` stamped with the builder's event id and type. Every recording method builds
 * its operation through `ISqliteBinaryOperationBuilder`, appends it, and returns the builder so
 * calls can be chained. Nothing runs until the collected list is handed to a write queue
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Services.Builders
{
    public class SqliteBinaryEventBuilder : IBinaryStorageBuilder
    {
        public SqliteBinaryEventBuilder(Guid groupingEventId, string groupingEventType, ISqliteBinaryOperationBuilder operationsService, IDataCodec<string> parameterCodec, IHashBinaryStrategy defaultHashingStrategy)
        {
            GroupingEventId = groupingEventId;
            GroupingEventType = groupingEventType;
            _operationsService = operationsService;
            ParameterCodec = parameterCodec;
            DefaultHashingStrategy = defaultHashingStrategy;
        }

        public IDataCodec<string> ParameterCodec { get; }

        public Guid GroupingEventId { get; }
        public string GroupingEventType { get; }

        /// <summary>
        /// Copies the builder's event id and type onto an event, so all events from one builder
        /// share them.
        /// </summary>
        private void setCommon(IBinaryStorageOperation evt)
        {
            evt.GroupingEventId = this.GroupingEventId;
            evt.GroupEventType = this.GroupingEventType;
        }

        private readonly ISqliteBinaryOperationBuilder _operationsService;
        /// <summary>
        /// Returns the internal list itself rather than a copy. Events recorded later still appear
        /// in a list that was obtained earlier.
        /// </summary>
        public IList<IBinaryStorageOperation> BuildStorageOperations() => _sqliteStorageOperation;

        private List<IBinaryStorageOperation> _sqliteStorageOperation = new List<IBinaryStorageOperation>();

        public IHashBinaryStrategy DefaultHashingStrategy { get; }

        public IBinaryStorageBuilder DeleteBinary(string hash)
        {
            var evt = new SqliteBinaryEvent();
            setCommon(evt);
            
            // Uses the builder's default `binaryOnly` value of `false`, since this method exposes
            // no such option.
            var op = _operationsService.BuildDeleteBinaryOperation(hash);
            evt.Operation = op;
            
            _sqliteStorageOperation.Add(evt);

            return this;
        }

        public IBinaryStorageBuilder StoreLocalBinary(Guid identifier, Stream binaryStream, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null)
        {
            var evt = new SqliteBinaryEvent();
            setCommon(evt);
            
            // Besides stamping the event, the grouping id and type are also passed into the store
            // operation itself, along with the shared codec and default hash strategy.
            var op = _operationsService.BuildStoreBinaryLocalOperation(identifier, GroupingEventId, GroupingEventType, binaryStream, ParameterCodec, DefaultHashingStrategy, shouldCloseStream, FileNameHint, MimeTypeHint);
            evt.Operation = op;
            
            _sqliteStorageOperation.Add(evt);

            return this;
        }

        public IBinaryStorageBuilder StoreRemoteBinaryInfo(BinaryInfo binaryInfo)
        {
            var evt = new SqliteBinaryEvent();
            setCommon(evt);
            
            // Remote metadata is recorded with the same store-info operation used for
            // modifications.
            var op = _operationsService.BuildStoreBinaryInfoOperation(binaryInfo);
            evt.Operation = op;
            
            _sqliteStorageOperation.Add(evt);

            return this;
        }

        public IBinaryStorageBuilder ModifyBinaryInfo(BinaryInfo binaryInfo)
        {
            var evt = new SqliteBinaryEvent();
            setCommon(evt);
            
            var op = _operationsService.BuildModifyBinaryInfoOperation(binaryInfo);
            evt.Operation = op;
            
            _sqliteStorageOperation.Add(evt);

            return this;
        }
    }
}
