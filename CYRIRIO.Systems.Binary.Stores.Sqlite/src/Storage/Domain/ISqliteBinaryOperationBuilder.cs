/*
 * Declares factory methods that each return an ISqliteFileWriteOperation. There is one to delete a
 * binary by hash, one to store a stream locally with a hashing strategy and parameter codec, and
 * one each to store and to modify a BinaryInfo record.
 */
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using System;
using System.IO;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary.Domain;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain
{
    public interface ISqliteBinaryOperationBuilder
    {
        ISqliteFileWriteOperation BuildDeleteBinaryOperation(string hash, bool binaryOnly = false);
        ISqliteFileWriteOperation BuildStoreBinaryLocalOperation(Guid identifier, Guid groupingEventId, string groupingEventType, Stream binaryStream, IDataCodec<string> parametersCodec, IHashBinaryStrategy hashingStrategy, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null);
        ISqliteFileWriteOperation BuildStoreBinaryInfoOperation(BinaryInfo binaryInfo);
        ISqliteFileWriteOperation BuildModifyBinaryInfoOperation(BinaryInfo binaryInfo);
    }
}
