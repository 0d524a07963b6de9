/*
 * Wraps one opened SQLite container file together with its binary and node systems. It records the
 * container identifier, its location and whether it was opened read-only. Disposing the container
 * disposes the file. WaitForDisposeAsync returns the file's DisposeAwaiter task, and IsDisposing
 * reads the file's flag, so callers can tell when the file is being released.
 */
using System;
using System.Threading.Tasks;
using CYRIRIO.Stores.Sqlite.Storage.Services;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain.Services;
using CYRIRIO.SystemsLayer.Domain;

namespace CYRIRIO.SystemsLayer
{
    public class SqliteCYRIRIOContainer : IMAHContainer
    {
        private CYRIRIOContainerSqliteFile _sqliteFile;

        public SqliteCYRIRIOContainer(Guid identifier, Guid locationId, CYRIRIOContainerSqliteFile file, IBinarySystem bs, INodeSystem ns, bool readOnly)
        {
            Identifier = identifier;
            LocationId = locationId;
            _sqliteFile = file;
            BinarySystem = bs;
            NodeSystem = ns;
            ReadOnly = readOnly;
        }

        public Guid Identifier { get; }
        public Guid LocationId { get; }

        public INodeSystem NodeSystem { get; }
        public bool ReadOnly { get; }

        public IBinarySystem BinarySystem { get; }

        public Task WaitForDisposeAsync()
        {
            return _sqliteFile.DisposeAwaiter;
        }

        /// <summary>
        /// False when the file is null, because ?. yields null and null == true is false.
        /// </summary>
        public bool IsDisposing => _sqliteFile?.IsDisposing == true;

        public void Dispose()
        {
            _sqliteFile.Dispose();
        }
    }
}
