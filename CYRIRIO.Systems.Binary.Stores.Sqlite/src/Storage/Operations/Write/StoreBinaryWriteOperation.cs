/*
 * Stores a binary from a stream wrapper into the Binary table and then records its BinaryInfo row,
 * all inside the caller's transaction. Streams under 128 MB are copied into memory, hashed, and
 * inserted as one chunk. Larger streams are hashed from the stream, reset, and written as 900 MB
 * chunks, each through a zeroblob placeholder plus incremental blob writes. The resulting
 * BinaryInfo completes StoredBinaryInfo, and the stream wrapper is disposed whatever the outcome.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;
using System.IO;
using CYRIRIO.Common.Contracts;
using static CYRIRIO.Systems.Binary.Storage.Tables;
using CYRIRIO.Stores.Sqlite.Utilities;
using Newtonsoft.Json;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Read;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Write
{
    using Binary = CYRIRIO.Systems.Binary.Storage.Tables.Binary;
    using Domain = CYRIRIO.Systems.Binary.Domain;

    public class StoreBinaryWriteOperation : BaseWriteOperation
    {
        /// <summary>
        /// zeroblob(?) reserves a blob of the requested size filled with zeros. The positional ?
        /// takes the third parameter added, after the named hash and chunk values.
        /// </summary>
        private static string sqlBinaryZerors = @"INSERT OR REPLACE INTO [Binary]
                        ([Hash], [Chunk], [Binary]) 
                        VALUES ("+ Binary.Parameters.Hash + ", "+ Binary.Parameters.Chunk + @", zeroblob(?) );";
        private static string sqlBinary = @"INSERT OR REPLACE INTO [Binary]
                        (" + Binary.LIST_COLUMNS + ") VALUES (" + Binary.LIST_PARAMETERS + ");";


        TaskCompletionSource<Domain.BinaryInfo> _tcs;
        /// <summary>
        /// The buffer size used by _store_chunk when copying from the stream into the blob.
        /// </summary>
        private readonly int BUFFER_SIZE = 2048; // 2K buffer
        private readonly int SQLITE_MAX_LENGTH = 1000000000; // 1GB blob size

        /// <summary>
        /// The chunk size used when a stream exceeds this value. Each chunk becomes its own row.
        /// </summary>
        private readonly int MAX_BLOB_TAKE = 900000000; // 900MB blob size

        /// <summary>
        /// Streams shorter than this are buffered in memory and stored with _store_whole.
        /// </summary>
        private readonly int MAX_MEMSIZE = 134217728; // if the stream length is greater than 128MB we will use a temp stream to download it
        public StoreBinaryWriteOperation() : base("StoreBinary")
        {
            _tcs = new TaskCompletionSource<Domain.BinaryInfo>();
            StoredBinaryInfo = _tcs.Task;
        }

        public Domain.IBinaryStreamWrapper StreamWrapper { get; set; }
        public IHashBinaryStrategy HashStrategy { get; set; }

        public IDataCodec<string> EncodeParametersCodec { get; set; }

        public string MimeTypeHint { get; set; }
        public string FileNameHint { get; set; }

        public Guid GroupingEventId { get; set; }
        public string GroupEventType { get; set; }
        public Task<Domain.BinaryInfo> StoredBinaryInfo { get; }
        public Guid Identifier { get;  set; }

        /// <summary>
        /// Writes the whole byte array as chunk 0, replacing any conflicting row.
        /// </summary>
        private void _store_whole(SQLiteConnection connection, SQLiteTransaction transaction, byte[] data, string hash)
        {
            using (var command = connection.CreateCommand())
            {

                command.CommandText = sqlBinary;
                command.Transaction = transaction;
                command.Parameters.AddWithValue(Binary.Parameters.Hash, hash);
                command.Parameters.AddWithValue(Binary.Parameters.Binary, data);
                command.Parameters.AddWithValue(Binary.Parameters.Chunk, 0);
                command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Inserts a zero-filled placeholder of maxBytes, then reopens that row's blob for writing
        /// and fills it from the stream at increasing offsets. For example, a maxBytes of 5000 is
        /// filled in reads of 2048, 2048 and 904 bytes. If the stream ends early, the rest of the
        /// blob stays zero.
        /// </summary>
        private void _store_chunk(SQLiteConnection connection, SQLiteTransaction transaction, string hash, Stream stream, int maxBytes, int chunk)
        {
            long rowId;
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sqlBinaryZerors;
                command.Transaction = transaction;
                command.Parameters.AddWithValue(Binary.Parameters.Hash, hash);
                command.Parameters.AddWithValue(Binary.Parameters.Chunk, chunk);
                command.Parameters.Add(new SQLiteParameter(System.Data.DbType.Int32) { Value = maxBytes });
                command.ExecuteNonQuery();
                // The rowid of the placeholder row just inserted, which is used to locate its
                // blob.
                rowId = connection.LastInsertRowId;
            }


            using (var command = new SQLiteCommand(connection))
            {
                command.Transaction = transaction;
                command.CommandText = " select [Binary] from [Binary] where [Id] = ?";
                command.Parameters.Add(new SQLiteParameter(System.Data.DbType.Int32) { Value = rowId });
                // KeyInfo includes the row's key information in the reader, which GetBlob needs to
                // open the blob. Passing false to GetBlob opens it writable.
                using (var reader = command.ExecuteReader(System.Data.CommandBehavior.KeyInfo))
                {
                    var hasRows = reader.Read();
                    using (var blob = reader.GetBlob(0, false))
                    {
                        var buf = new byte[BUFFER_SIZE];
                        int written = 0;
                        long remain = maxBytes;
                        while (remain > 0)
                        {
                            int read, want = (int)Math.Min(buf.Length, remain);
                            if ((read = stream.Read(buf, 0, want)) <= 0)
                                break; /* EOF */
                            blob.Write(buf, read, written);
                            written += read;
                            remain -= read;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The hash is computed before any write, so every chunk row and the BinaryInfo row share
        /// the same key.
        /// </summary>
        public override void AddCommandsToTx(SQLiteConnection connection, SQLiteTransaction transaction)
        {
            string hash;
            var localStreamWrapper = StreamWrapper;

            try
            {
                var wrappedStream = StreamWrapper.GetStreamSync();

                // Below 128 MB, the data is hashed and stored from one byte array as a single row.
                if (wrappedStream.Length < MAX_MEMSIZE) // if less than 128MB fetch it
                {
                    //download the data first into an array
                    using (var ms = new MemoryStream())
                    {
                        wrappedStream.CopyTo(ms);

                        var file = ms.ToArray();
                        hash = HashStrategy.ComputeHash(file);
                        _store_whole(connection, transaction, file, hash);
                    }
                }
                else
                {

                    // Hashing consumes the stream. Reset is called before copying, and because
                    // wrappedStream is read again afterwards, Reset must leave that same stream
                    // readable from the start.
                    hash = HashStrategy.ComputeHash(wrappedStream);
                    // Chunk the data into 900MB blocks
                    StreamWrapper.Reset();
                    if (wrappedStream.Length > MAX_BLOB_TAKE)
                    {

                        // This sets the number of chunks. For example, a length of 2,000,000,000
                        // gives max = 2, so chunks 0, 1 and 2 hold 900,000,000, 900,000,000 and
                        // 200,000,000 bytes.
                        var max = (wrappedStream.Length / MAX_BLOB_TAKE);
                        var remainingStreamLength = wrappedStream.Length;
                        for (int chunk = 0; chunk <= max; chunk++)
                        {
                            // The int cast cannot overflow, because the value is capped at
                            // MAX_BLOB_TAKE.
                            int currentStreamLength = remainingStreamLength > MAX_BLOB_TAKE ? MAX_BLOB_TAKE : (int)remainingStreamLength;
                            _store_chunk(connection, transaction, hash, wrappedStream, currentStreamLength, chunk);
                            remainingStreamLength -= MAX_BLOB_TAKE;
                        }
                    }
                    else
                    {
                        // Between 128 MB and 900 MB, the stream is written as a single chunk 0.
                        _store_chunk(connection, transaction, hash, wrappedStream, (int)wrappedStream.Length, 0);
                    }

                }

                // The fetch parameters carry only the hash, encoded by EncodeParametersCodec and
                // saved alongside FetchBinaryStrategyId "SQLITE".
                var localBinaryStrategyParameters = new Strategies.Fetch.SqliteFetchBinaryStrategy.LocalBinaryStrategyParameters()
                {
                    Hash = hash
                };


                var binaryInfo = new Domain.BinaryInfo()
                {
                    Hash = hash,
                    Identifier = Identifier,
                    HashStrategyId = HashStrategy.HashBinaryStrategyId,
                    MimeTypeHint = MimeTypeHint,
                    FileNameHint = FileNameHint,
                    LengthHint = wrappedStream.Length,
                    FetchBinaryStrategyId = "SQLITE",
                    FetchBinaryStrategyParameters = EncodeParametersCodec.Encode(localBinaryStrategyParameters),
                    GroupEventType = GroupEventType,
                    GroupingEventId = GroupingEventId,
                    Created = DateTime.UtcNow

                };
                // The metadata row is written on the same connection and transaction, so it
                // commits or rolls back together with the chunk rows.
                var op = new StoreBinaryInfoWriteOperation()
                {
                    BinaryInfo = binaryInfo
                };
                op.AddCommandsToTx(connection, transaction);
                // StoredBinaryInfo completes once the commands have executed. Committing the
                // transaction is still up to the caller.
                _tcs.SetResult(binaryInfo);
            }
            catch (Exception ex)
            {
                // The exception is passed to awaiters of StoredBinaryInfo and then rethrown, so
                // the caller's transaction handling also sees the failure.
                _tcs.TrySetException(ex);
                throw;
            }
            finally
            {
                // The wrapper captured at entry is disposed on success and on failure alike.
                localStreamWrapper?.Dispose();
            }
        }

    }



}
