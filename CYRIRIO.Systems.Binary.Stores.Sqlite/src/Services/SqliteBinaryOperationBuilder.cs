/*
 * Turns store, modify and delete requests into concrete SQLite write-operation objects, without
 * enqueueing or executing them. Callers pass the returned operation to a write queue themselves,
 * or wrap it in a batch. Modify and store requests for binary metadata produce the same operation
 * type carrying the given `BinaryInfo`.
 */
using System;
using System.IO;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write;
using MimeTypes;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Services
{
    public class SqliteBinaryOperationBuilder : ISqliteBinaryOperationBuilder
    {
        /// <summary>
        /// `binaryOnly` is copied straight onto the operation. Callers that omit it get `false`.
        /// </summary>
        public ISqliteFileWriteOperation BuildDeleteBinaryOperation(string hash, bool binaryOnly = false)
        {
            var op = new DeleteBinaryWriteOperation()
            {
                HashToDelete = hash,
                BinaryOnly = binaryOnly
            };
            return op;
        }

        /// <summary>
        /// Builds the same `StoreBinaryInfoWriteOperation` as `BuildStoreBinaryInfoOperation`, so a
        /// modify and a store differ only in the method name used.
        /// </summary>
        public ISqliteFileWriteOperation BuildModifyBinaryInfoOperation(BinaryInfo binaryInfo)
        {
            return new StoreBinaryInfoWriteOperation()
            {
                BinaryInfo = binaryInfo
            };
        }

        public ISqliteFileWriteOperation BuildStoreBinaryInfoOperation(BinaryInfo binaryInfo)
        {
            return new StoreBinaryInfoWriteOperation()
            {
                BinaryInfo = binaryInfo
            };
        }

        public ISqliteFileWriteOperation BuildStoreBinaryLocalOperation(Guid identifier, Guid groupingEventId, string groupingEventType, Stream binaryStream, IDataCodec<string> parametersCodec, IHashBinaryStrategy hashingStrategy, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null)
        {
            // A MIME type is derived only when a file name is given and no usable MIME hint was
            // passed. An explicit hint always wins.
            if (!string.IsNullOrWhiteSpace(FileNameHint) && string.IsNullOrWhiteSpace(MimeTypeHint))
            {
                // The MIME type comes from the file extension, for example "photo.jpg" gives
                // ".jpg", which maps to "image/jpeg".
                MimeTypeHint = MimeTypeMap.GetMimeType(Path.GetExtension(FileNameHint));
            }
            // The caller's stream is not read here. It is wrapped together with the close flag so
            // the operation can consume it when it runs.
            var streamWrapper = new StreamStreamWrapper(binaryStream, shouldCloseStream);
            
            // The operation receives the codec and hash strategy chosen by the caller, so this
            // builder keeps no defaults of its own.
            var op = new StoreBinaryWriteOperation()
            {
                Identifier = identifier,
                GroupEventType = groupingEventType,
                GroupingEventId = groupingEventId,
                FileNameHint = FileNameHint,
                MimeTypeHint = MimeTypeHint,
                EncodeParametersCodec = parametersCodec,
                HashStrategy = hashingStrategy,
                StreamWrapper = streamWrapper
            };
            
            return op;
        }
    }
}
