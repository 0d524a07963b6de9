using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVVIVO.IPC.Contracts;
using Newtonsoft.Json.Linq;

namespace EVVIVO.IPC.Host
{
    /// <summary>The host's work, by work type: waiting, then checked out to a worker process until its result comes back.</summary>
    public class WorkQueue
    {
        /// <summary>
        /// One list per work type. A checked-out item stays in its list until its result or error
        /// arrives, or its process ends. All access goes through a lock on this dictionary.
        /// </summary>
        private readonly Dictionary<string, List<WorkItem<object, object>>> _work = new Dictionary<string, List<WorkItem<object, object>>>();

        public Guid AddWork(string workType, object work, Action<WorkResult<object>> callback, double priority)
        {
            // work must not be null, because its runtime type is recorded as the request type.
            return add(workType, new WorkItem<object, object> { Work = work, Type = work.GetType(), Callback = callback, Priority = priority });
        }

        public Guid AddSerializedWork(string workType, string work, Action<WorkResult<object>> callback, Type requestType, double priority)
        {
            // The parsed token does not carry a .NET type, so the request type is passed in.
            // Invalid JSON throws before anything is queued.
            return add(workType, new WorkItem<object, object> { Work = JToken.Parse(work), Type = requestType, Callback = callback, Priority = priority });
        }

        /// <summary>Checks the waiting work of the highest priority out to <paramref name="process"/>; null when none waits.</summary>
        public WorkItem<object, object> RequestWork(string workType, Process process)
        {
            lock (_work)
            {
                // OrderByDescending is stable, so among equal priorities the earliest added item
                // goes out first.
                var item = waiting(workType).OrderByDescending(w => w.Priority).FirstOrDefault();
                if (item != null)
                {
                    item.CheckedOutTo = process;
                }
                return item;
            }
        }

        /// <summary>Hands a worker's message to its work's callback; a result or error ends the work, progress keeps it.</summary>
        public void CompletedWork(WorkResult<object> result)
        {
            WorkItem<object, object> item;
            lock (_work)
            {
                // Searches every work type. An unknown or already removed id is ignored.
                item = _work.Values.SelectMany(w => w).FirstOrDefault(w => w.WorkId == result.WorkId);
                if (item == null)
                {
                    return;
                }
                if (result.Status != WorkResultStatus.PROGRESS)
                {
                    remove(item);
                }
            }
            // Runs outside the lock, so a slow callback does not hold other threads out of the
            // queue.
            item.Callback(result);
        }

        /// <summary>Takes back the work checked out to a process that has ended; null when it had none.</summary>
        public WorkItem<object, object> GetWorkCheckedOutToProcess(Process process)
        {
            lock (_work)
            {
                // Compared by Id, since two Process objects for one process need not be the same
                // instance.
                var item = _work.Values.SelectMany(w => w).FirstOrDefault(w => w.CheckedOutTo != null && w.CheckedOutTo.Id == process.Id);
                if (item != null)
                {
                    remove(item);
                }
                return item;
            }
        }

        public bool HasWork(string workType)
        {
            lock (_work)
            {
                return waiting(workType).Any();
            }
        }

        private Guid add(string workType, WorkItem<object, object> item)
        {
            item.WorkId = Guid.NewGuid();
            lock (_work)
            {
                if (!_work.ContainsKey(workType))
                {
                    _work[workType] = new List<WorkItem<object, object>>();
                }
                _work[workType].Add(item);
            }
            return item.WorkId;
        }

        private IEnumerable<WorkItem<object, object>> waiting(string workType)
        {
            // A lazy query: the caller must hold the lock while enumerating it. An unknown work
            // type gives an empty sequence.
            return _work.ContainsKey(workType) ? _work[workType].Where(w => w.CheckedOutTo == null) : Enumerable.Empty<WorkItem<object, object>>();
        }

        private void remove(WorkItem<object, object> item)
        {
            // The work type is not known here, so every list is searched.
            foreach (var items in _work.Values)
            {
                items.Remove(item);
            }
        }
    }
}
