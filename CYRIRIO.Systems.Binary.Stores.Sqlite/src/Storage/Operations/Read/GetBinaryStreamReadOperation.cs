/*
 * Reassembles the binary stored under one hash from its chunk rows in the Binary table and returns
 * it as a readable stream positioned at 0. DownloadByBlob first lists each row's id and blob
 * length in chunk order and sums the lengths. It then chooses an in-memory or delete-on-close
 * temp-file stream and copies each blob in order through incremental blob reads. DoOperation
 * passes the stream, or the failure, to the Result task.
 */
using CYRIRIO.Stores.Sqlite.Storage.Operations.Read;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.IO;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Operations.Read
{
    /// <summary>
    /// Holds the id and byte length of one chunk row, collected before any blob is opened.
    /// </summary>
    public class BlobSizeAndRowID
    {
        public int RowID { get; set; }
        public long Size { get; set; }
    }

    public class GetBinaryStreamReadOperation : BaseReadOperation
    {
        /// <summary>
        /// Used as the FileStream buffer size for temp streams.
        /// </summary>
        public const int FilestreamChunkSizeDefault = 131072; // 128KB
        private static int MAX_MEMSIZE = 134217728; // if the stream length is greater than 128MB we will use a temp stream to download it

        /// <summary>
        /// The single positional ? is bound to the hash. length([Binary]) returns the blob's byte
        /// count, and ORDER BY [Chunk] keeps the pieces in the order they were written.
        /// </summary>
        private static string sql = @"
				SELECT
                    [Id] as rowid,
					length([Binary] ) as bin_length
				FROM
					[Binary] where [Hash] = ?
                ORDER BY
                    [Chunk]
			";

        TaskCompletionSource<Stream> _tcs;
        public GetBinaryStreamReadOperation() 
		{
            _tcs = new TaskCompletionSource<Stream>();
            Result = _tcs.Task;
        }

        /// <summary>
        /// Builds a random file name inside a StreamTemp folder under the system temp path,
        /// creating the folder if needed.
        /// </summary>
        public static string GetTempPathFile()
        {
            var tempPath = Path.Combine(Path.GetTempPath(), "StreamTemp");
            
            Directory.CreateDirectory(tempPath);
            var random = Path.GetRandomFileName();
            var tempFile = Path.Combine(tempPath, random);
            // Must be unique given that they could potentially be
            // streaming at the same time

            return tempFile;
        }
        /// <summary>
        /// CreateNew fails rather than overwriting an existing file. DeleteOnClose removes the file
        /// once the stream is disposed, so the caller owns the cleanup by disposing the returned
        /// stream.
        /// </summary>
        public static Stream CreateTempStream()
        {
            var tempFile = GetTempPathFile();
            // Create a stream that points to the file and deletes it
            var stream = new FileStream(
              tempFile,
              FileMode.CreateNew,
              FileAccess.ReadWrite,
              FileShare.ReadWrite,
              FilestreamChunkSizeDefault,
              FileOptions.DeleteOnClose); // Super important to remove it on close

            return stream;
        }

        public string Hash { get; set; }
        public Task<Stream> Result { get; set; }

		/// <summary>
		/// On success the caller receives a stream it must dispose. Large results are backed by a
		/// temp file that is deleted only when the stream is disposed.
		/// </summary>
		public override bool DoOperation(SQLiteConnection connection)
        {
            try
            {
                var stream = DownloadByBlob(Hash, connection);
                _tcs.SetResult(stream);
                return true;
            }
            catch(Exception ex)
            {
                _tcs.TrySetException(ex);
                return false;
            }
        }

        /// <summary>
        /// If no rows match the hash, maxSize stays 0 and an empty MemoryStream is returned.
        /// </summary>
        public static Stream DownloadByBlob(string hash, SQLiteConnection con)
        {
            Stream ms = null;
            try
            {
                long maxSize = 0;
                var blobSizesReadEach = new List<BlobSizeAndRowID>();
                using (var command = new SQLiteCommand(sql, con))
                {
                    command.Parameters.Add(new SQLiteParameter(System.Data.DbType.String) { Value = hash });

                    using (SQLiteDataReader r = command.ExecuteReader(System.Data.CommandBehavior.KeyInfo))
                    {
                        while (r.Read())
                        {
                            var rowId = r.GetInt32(0);
                            var size = r.GetInt64(1);
                            blobSizesReadEach.Add(new BlobSizeAndRowID() { Size = size, RowID = rowId });
                            maxSize += size;
                        }
                    }
                }
                // A total under 128 MB is buffered in memory, and anything larger goes to a temp
                // file.
                if(maxSize < MAX_MEMSIZE)
                {
                    ms = new MemoryStream();
                }
                else
                {
                    ms = CreateTempStream();
                }
                for(var i=0;i<blobSizesReadEach.Count;i++)
                {
                    var next = blobSizesReadEach[i];
                    long bufferSize = 104857600L; // 100MB
                    // If the whole binary is under 100 MB, the buffer is sized to the current row.
                    // For example, a single 5 MB chunk gets a 5 MB buffer. Otherwise each row is
                    // read through a 100 MB buffer.
                    if(maxSize < bufferSize)
                        bufferSize = next.Size;

                    // Opens the row's Binary column read-only by rowid in the main database, so
                    // the data is read in pieces instead of being loaded as one value.
                    using (SQLiteBlob blob = SQLiteBlob.Create(con, null, "Binary", "Binary", next.RowID, true))
                    {
                        long readOffset = 0;
                        // Chunk into 100MB segements and read

                        byte[] buffer = new byte[bufferSize];
                        while(readOffset < next.Size)
                        {
                            // The last read of a row shrinks to what remains. For example, a 250
                            // MB row is read as 100, 100 and then 50 MB.
                            if (next.Size - readOffset < bufferSize)
                                bufferSize = next.Size - readOffset;
                            // load into the buffer in 100MB Chunks
                            blob.Read(buffer, (int)bufferSize, (int)readOffset);
                            // write the chunk back to the stream
                            ms.Write(buffer, 0, (int)bufferSize);
                            readOffset += bufferSize;
                        }
                        
                    }

                }

                // The stream is rewound so the caller reads from the first byte.
                ms.Position = 0;
  

                return ms;

            }
            catch
            {
                // Disposing on failure also deletes a temp file, because it was opened with
                // DeleteOnClose.
                if(ms != null)
                    ms.Dispose();
                throw;
            }

        }


    }
}
