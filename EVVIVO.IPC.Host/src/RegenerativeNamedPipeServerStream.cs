/*
 * Keeps a fixed number of inbound server instances of one pipe name waiting for workers. When a
 * worker connects, the instance reads everything it sends as one JSON WorkResult and hands it to
 * the result callback. The instance is then disposed and replaced, so the listening count returns
 * to _concurrentConnections after each connection, and a failed wait or read is logged and
 * replaced the same way. Dispose sets a flag so that later connection callbacks neither read nor
 * replace.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using EVVIVO.IPC.Contracts;
using EVVIVO.Logging.Contracts;
using Newtonsoft.Json;

namespace EVVIVO.IPC.Host
{
    public class RegenerativeNamedPipeServerStream : IDisposable
    {
        /// <summary>
        /// Used as a set of live instances; the int value, Count + 1 at insertion, is not read.
        /// </summary>
        private ConcurrentDictionary<NamedPipeServerStream,int> _namedPipeServerStreams = new ConcurrentDictionary<NamedPipeServerStream, int>();
        private string _pipeName;
        private Action<WorkResult<object>> _resultCallback;
        private int _concurrentConnections;
        private ILogger _logger;
        private bool _disposing = false;

        public RegenerativeNamedPipeServerStream(string pipeName, Action<WorkResult<object>> resultCallback, int concurrentConnections, ILogger logger)
        {
            _pipeName = pipeName;
            _resultCallback = resultCallback;
            _concurrentConnections = concurrentConnections;
            _logger = logger;
            for (var _processes = 0; _processes < _concurrentConnections; _processes++)
            {
                spawnNamedPipeServerStream();
            }
        }

        private void spawnNamedPipeServerStream()
        {
            // The instance limit equals _concurrentConnections, and each replacement is made only
            // after the previous instance has been disposed and removed, keeping the count within
            // that limit.
            var stream = new NamedPipeServerStream(_pipeName, PipeDirection.In, _concurrentConnections, PipeTransmissionMode.Byte, PipeOptions.WriteThrough | PipeOptions.Asynchronous, 0, 0);
            _namedPipeServerStreams.TryAdd(stream, _namedPipeServerStreams.Count + 1);
            handlePipeLifecycle(stream);
        }

        private void handlePipeLifecycle(NamedPipeServerStream stream)
        {
            try
            {
                stream.BeginWaitForConnection(t =>
                {
                    if (!_disposing)
                    {
                        try
                        {
                            stream.EndWaitForConnection(t);
                            ReadAndFinalizeStream(stream);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e.ToString());
                            cleanupPipe(stream);
                        }
                        spawnNamedPipeServerStream();
                    }
                },
                null);
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
                cleanupPipe(stream);
                spawnNamedPipeServerStream();
            }
        }

        private void ReadAndFinalizeStream(NamedPipeServerStream s)
        {
            using (var sr = new StreamReader(s))
            {
                // ReadToEnd returns only when the worker closes its end, so each connection
                // carries exactly one result.
                var result = JsonConvert.DeserializeObject<WorkResult<object>>(sr.ReadToEnd(), new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                _resultCallback(result);
            }
            cleanupPipe(s);
        }

        private void cleanupPipe(NamedPipeServerStream stream)
        {
            stream.Dispose();
            _namedPipeServerStreams.TryRemove(stream, out _);
        }

        public void Dispose()
        {
            // The flag is set before the streams are disposed, so any connection callback that
            // runs afterwards skips EndWaitForConnection and spawns no replacement.
            _disposing = true;
            foreach (var stream in _namedPipeServerStreams.Keys)
            {
                stream.Dispose();
            }
        }
    }
}
