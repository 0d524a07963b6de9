/*
 * Checks a container file's binary system with two fetch strategies. Bytes stored locally go into
 * the container under SQLITE and are read back by their content hash. A file system entry records
 * a path and is read from disk when opened. The test then deletes the stored binary and expects
 * the file system entry to be the only one left.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CYRIRIO.Systems.Binary.Strategies;
using CYRIRIO.Systems.Nodes.Services;
using Xunit;

namespace CYRIRIO.SystemsLayer.Tests
{
    public class BinarySystemTests
    {
        [Fact]
        public async Task BinariesInTheContainerFile()
        {
            using (var host = new SystemsHost())
            {
                var container = host.Location("Cache").GetContainer(Guid.NewGuid(), "batch", false);
                var binaries = container.BinarySystem;

                var pageId = Guid.NewGuid();
                // The .png file name hint sets MimeTypeHint to image/png, and the stored bytes are
                // abc.
                var stored = await binaries.StoreBinaryLocalAsync(pageId, Guid.NewGuid(), "AddPage", new MemoryStream(Encoding.ASCII.GetBytes("abc")), FileNameHint: "page.png");
                Assert.Equal("990977adf52cbc44", stored.Hash); // XXH64 of "abc", bytes of the value little-endian
                Assert.Equal("SQLITE", stored.FetchBinaryStrategyId);
                Assert.Equal("image/png", stored.MimeTypeHint);
                using (var wrapper = await binaries.GetStreamWrapper(stored.Hash))
                    Assert.Equal("abc", new StreamReader(await wrapper.GetStreamAsync()).ReadToEnd());

                var path = Path.Combine(host.Folder, "scan.txt");
                File.WriteAllText(path, "on disk");
                var fileId = Guid.NewGuid();
                Assert.True(await binaries.CommitChangesAsync(b => b.CreateNewOperation(Guid.NewGuid(), "AddFile").AddFileSystemFetchBinary(fileId, path)));
                var onDisk = (await binaries.GetBinaryInfoAsync(identifier: fileId)).Single();
                Assert.Equal("FILESYSTEM", onDisk.FetchBinaryStrategyId);
                // LengthHint 7 matches the seven characters of "on disk".
                Assert.Equal(7, onDisk.LengthHint);
                using (var wrapper = await binaries.GetStreamWrapper(onDisk))
                    Assert.Equal("on disk", new StreamReader(wrapper.GetStreamSync()).ReadToEnd());
                // Two entries now exist: the locally stored bytes and the file system entry.
                Assert.Equal(2, (await binaries.GetBinaryInfoAsync()).Count());

                // the schema check leaves no reader open, so the VACUUM after a delete runs
                Assert.True(await ((NodeSystem)container.NodeSystem).UpdateNodeStateTable());
                // Deleting by hash removes the locally stored entry and leaves only fileId.
                Assert.True(await binaries.DeleteBinaryAsync(stored.Hash));
                Assert.Equal(new[] { fileId }, (await binaries.GetBinaryInfoAsync()).Select(i => i.Identifier));
            }
        }
    }
}
