/*
 * Runs a client session, built by the Sessions helper, over loopback to a host started by the
 * RunningHost class fixture, and checks batch locking, editing and file transfer through the
 * session's services. Lock-service tokens carry a type that shows where the batch is worked: CACHE
 * for the client's local copy, HOST for the host's. Changes made under a token reach the host only
 * through CommitBatch, whose returned token is then passed to UnlockBatch. The last two tests open
 * raw web sockets to check that the host refuses a wrong x-auth-token header and accepts the token
 * held in its settings.
 */
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Domain.Exceptions;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Utilities;
using Xunit;

namespace DispatchLayer.Tests
{
    /// <summary>
    /// A client session, as CoreService builds one, over loopback to a running DispatchLayerHost.
    /// </summary>
    public class ClientSessionTests : IClassFixture<RunningHost>
    {
        /// <summary>
        /// One host serves every test in the class through IClassFixture.
        /// </summary>
        private readonly RunningHost _host;

        public ClientSessionTests(RunningHost host)
        {
            _host = host;
        }

        [Fact]
        public async Task ClientBatchIsCommittedToTheHostAndReadBack()
        {
            using (var client = Sessions.Client(_host.Port))
            {
                var locks = client.GetService<IDispatchLayerLockService>();
                var batches = client.GetService<IDispatchLayerBatchService>();

                // made in the client's cache, as CoreService takes in an upload; the commit pushes it in chunks
                var batchId = Guid.NewGuid();
                // Passing true creates the batch in the client's cache, as the CACHE token type
                // confirms.
                var token = await locks.CreateBatch(batchId, "upload", true);
                Assert.Equal(BatchTokenType.CACHE, token.TokenType);
                Guid documentId = Guid.NewGuid(), pageId = Guid.NewGuid();
                await batches.AddDocument(token, documentId);
                await batches.AddPage(token, documentId, pageId);
                // Content of two and a half chunks, so the commit has to send two full chunks and
                // a partial one.
                var content = Sessions.Content(RemoteStreamUtilities.ChunkSize * 5 / 2);
                var pageFileId = await batches.AddPageFile(token, documentId, pageId, content);
                // The commit pushes the cached batch to the host, and its token is released by
                // UnlockBatch; the existence check and projection read that follow go to the
                // host's copy.
                await locks.UnlockBatch(await locks.CommitBatch(token));
                Assert.True(await locks.ValidateBatchExists(batchId));
                Assert.Equal(pageFileId, (await locks.ReadAuthorityBatchProjection(batchId)).Documents[0].Pages[0].PageFiles.Single().Id);

                // locked where it is, edited and read on the host
                var remote = await locks.LockBatch(batchId, false);
                Assert.Equal(BatchTokenType.HOST, remote.TokenType);
                await batches.AddPage(remote, documentId, Guid.NewGuid());
                // Reading back the page file written in the cache shows that the chunked commit
                // arrived whole.
                Assert.Equal(content, await client.ReadPageFile(remote, documentId, pageId, pageFileId));
                await locks.UnlockBatch(await locks.CommitBatch(remote));

                // brought into the client's cache
                var local = await locks.LockBatch(batchId, true);
                Assert.Equal(BatchTokenType.CACHE, local.TokenType);
                Assert.Equal(2, (await batches.GetBatch(local)).Documents[0].Pages.Count);
                // Only unlocked, not committed, since nothing was changed under this token.
                await locks.UnlockBatch(local);
            }
        }

        [Fact]
        public async Task WrongLockTokenComesBackAsItsException()
        {
            using (var client = Sessions.Client(_host.Port))
            {
                var locks = client.GetService<IDispatchLayerLockService>();
                var token = await locks.CreateBatch(Guid.NewGuid(), "locked", false);
                // The upload gets the batch id with a fresh Guid and is refused with
                // InvalidBatchLockTokenException; the check after it shows the original token is
                // still valid afterwards.
                await Assert.ThrowsAsync<InvalidBatchLockTokenException>(() =>
                    client.GetService<IDispatchLayerContainerService>().UploadBatchFromBytes(token.BatchId, Guid.NewGuid(), new byte[] { 1 }, "hash"));
                Assert.True(await locks.ValidateLockToken(token));
            }
        }

        [Fact]
        public async Task HostRefusesClientsWithoutItsToken()
        {
            using (var socket = new ClientWebSocket())
            {
                // A header that does not match the host's token makes the web socket handshake
                // fail.
                socket.Options.SetRequestHeader("x-auth-token", "not the token");
                await Assert.ThrowsAnyAsync<WebSocketException>(() => socket.ConnectAsync(new Uri($"ws://127.0.0.1:{_host.Port}/batch_service_ws"), CancellationToken.None));
            }
        }

        [Fact]
        public async Task HostTakesTheTokenOfItsSettings()
        {
            // A separate host, so changing its token leaves the shared fixture untouched.
            using (var host = Sessions.Host())
            {
                var settings = (DispatchLayerSettings)host.Settings;
                // The token is changed on the settings object after the host is built; the two
                // connections below show the host then checks clients against this value.
                settings.AuthToken = "deployment token";
                var server = new Uri($"ws://127.0.0.1:{settings.Port}/batch_service_ws");
                using (var socket = new ClientWebSocket())
                {
                    // A token other than the one just set is refused.
                    socket.Options.SetRequestHeader("x-auth-token", "AUTH_TOKEN_PLACEHOLDER");
                    await Assert.ThrowsAnyAsync<WebSocketException>(() => socket.ConnectAsync(server, CancellationToken.None));
                }
                using (var socket = new ClientWebSocket())
                {
                    socket.Options.SetRequestHeader("x-auth-token", "deployment token");
                    await socket.ConnectAsync(server, CancellationToken.None);
                }
            }
        }
    }
}
