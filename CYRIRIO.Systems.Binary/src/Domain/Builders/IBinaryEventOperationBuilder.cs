using CYRIRIO.Common.Contracts;
using System;
using System.Collections.Generic;
using System.IO;

namespace CYRIRIO.Systems.Binary.Domain.Builders
{
    /// <summary>
    /// Builder CRTP interface for constructing event operations to add to an event.
    /// </summary>
    public interface IBinaryEventOperationBuilder
    {
        /// <summary>
        /// Build an event list from the information that was inserted
        /// </summary>
        /// <returns></returns>
        IList<IBinaryStorageOperation> BuildStorageOperations();
        /// <summary>
        /// Starts a new operation under the given id and name. The returned builder collects that
        /// operation's storage steps.
        /// </summary>
        IBinaryStorageBuilder CreateNewOperation(Guid operationId, string operationName);
    }

    /// <summary>
    /// Fluent builder in which each mutator returns the builder for chaining. The extension helpers
    /// read ParameterCodec, DefaultHashingStrategy and the grouping values from it.
    /// </summary>
    public interface IBinaryStorageBuilder
    {
        /// <summary>
        /// Deletes the binary information according to SHA256 hash. Also deletes all references to it
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        IBinaryStorageBuilder DeleteBinary(string hash);

        /// <summary>
        /// add a local binary information to be uplaoded as a binary to the binary store and stored later in the event store.
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="binaryStream"></param>
        /// <param name="shouldCloseStream"></param>
        /// <param name="FileNameHint"></param>
        /// <param name="MimeTypeHint"></param>
        /// <returns></returns>
        IBinaryStorageBuilder StoreLocalBinary(Guid identifier, Stream binaryStream, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null);
        /// <summary>
        /// Records an already described binary without uploading content. All extension helpers end
        /// by passing their BinaryInfo here.
        /// </summary>
        IBinaryStorageBuilder StoreRemoteBinaryInfo(BinaryInfo binaryInfo);

        IBinaryStorageBuilder ModifyBinaryInfo(BinaryInfo binaryInfo);

        /// <summary>
        /// The parameter codec that is being used to encode parameters for the binary storage systems.
        /// </summary>
        IDataCodec<string> ParameterCodec { get;  }
        /// <summary>
        /// The extension helpers copy these two values into every BinaryInfo they build.
        /// </summary>
        Guid GroupingEventId { get;  }
        string GroupingEventType { get;}
        /// <summary>
        /// Used by the extension helpers only when the caller gives no hash. Its
        /// HashBinaryStrategyId then becomes the record's HashStrategyId.
        /// </summary>
        IHashBinaryStrategy DefaultHashingStrategy { get; }


        IList<IBinaryStorageOperation> BuildStorageOperations();
    }

    /// <summary>
    /// An operation that contains meta-data about an operation.
    /// </summary>
    public interface IBinaryStorageOperation
    {
        string GroupEventType { get; set; }
        Guid GroupingEventId { get; set; }
    }
}
