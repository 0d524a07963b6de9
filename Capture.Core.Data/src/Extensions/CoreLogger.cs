/*
 * Routes structured log entries through one static logger set once by SetLogger. Each Log* method
 * builds a scope list, the fixed work-item scopes or error scopes plus the method or caller names,
 * and a string property map. It then hands both to WriteLog. WriteLog tags the map with the level,
 * renders scopes and properties as a text block and calls the matching logger method. If that call
 * throws, including when SetLogger was never called and the logger is still null, the text and
 * exception go to the Windows Event Log instead. So SetLogger has to run before logging for
 * entries to reach the logger.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.WorkItems;
using EVVIVO.Logging.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Capture.Core.Data.Extensions
{
    public static class CoreLogger
    {
        /// <summary>
        /// Shared by every call in the process. It stays null until SetLogger supplies a non-null
        /// logger.
        /// </summary>
        private static ILogger _logger;

        public static void SetLogger(ILogger logger)
        {
            // Only the first assignment while the field is still null takes effect, so the logger
            // can't be swapped later. Passing null leaves the field unset, and a later call can
            // still fill it.
            if (_logger == null)
            {
                _logger = logger;
            }
        }

        public static void LogBatchLockChange(Guid batchId, string userId, bool workerLock)
        {
            // The shared scopes are copied into a larger array with the method name appended,
            // giving "core - workitem - logging - LogBatchLockChange" in the rendered entry.
            var scopes = GetWorkItemScopes();
            string[] newScopes = new string[scopes.Length + 1];
            scopes.CopyTo(newScopes, 0);
            newScopes[newScopes.Length - 1] = "LogBatchLockChange";

            var properties = new Dictionary<string, string>()
            {
                { "batchId", batchId.ToString() },
                { "userId", userId },
                { "workerLock", workerLock.ToString()}
            };

            WriteLog(LoggingLevel.Verbose, properties, newScopes);
        }

        /// <summary>
        /// Extension on the batch Guid. Each absent nullable value becomes an empty string rather
        /// than being left out, so every entry has the same key set. Plain string arguments may be
        /// null and render as empty after "key: ".
        /// </summary>
        public static void LogWorkItemStatusChange(this Guid batchID, ItemStatus? batchStatus, string clusterID, Guid? documentID,
            int documentCount, ItemStatus? documentStatus, string indexUserID, int pageCount, Guid? activityId,
            string activityDefName, Guid? activityProcessId, string activityProcessName, string workerName)
        {
            var scopes = GetWorkItemScopes();
            string[] newScopes = new string[scopes.Length + 1];
            scopes.CopyTo(newScopes, 0);
            newScopes[newScopes.Length - 1] = "LogWorkItemStatusChange";

            var properties = new Dictionary<string, string>()
            {
                { "batchId", batchID.ToString()},
                { "batchStatus", (batchStatus.HasValue) ? batchStatus.ToString() : String.Empty},
                { "documentID", (documentID.HasValue) ? documentID.ToString() : String.Empty},
                { "documentStatus", (documentStatus.HasValue) ? documentStatus.ToString() : String.Empty},
                { "activityId", (activityId.HasValue) ? activityId.ToString() : String.Empty},
                { "activityProcessId", (activityProcessId.HasValue) ? activityProcessId.ToString() : String.Empty},
                { "clusterID", clusterID},
                { "documentCount", documentCount.ToString()},
                { "indexUserID", indexUserID},
                { "pageCount", pageCount.ToString()},
                { "activityDefName", activityDefName},
                { "activityProcessName", activityProcessName},
                { "workerName", workerName}
            };

            WriteLog(LoggingLevel.Verbose, properties, newScopes);
        }

        /// <summary>
        /// Extension on the cluster id string. A null jobScriptID gives an empty "jobScriptID"
        /// value, and the enums are written by name.
        /// </summary>
        public static void LogJobStatusChange(this string clusterID, Guid? jobScriptID, string jobScriptName, JobType jobType, 
            ItemStatus jobStatus, string scheduledJobName, string workerName)
        {
            var scopes = GetWorkItemScopes();
            string[] newScopes = new string[scopes.Length + 1];
            scopes.CopyTo(newScopes, 0);
            newScopes[newScopes.Length - 1] = "LogJobStatusChange";

            var properties = new Dictionary<string, string>()
            {
                { "jobScriptID", (jobScriptID.HasValue) ? jobScriptID.ToString() : String.Empty},
                { "clusterID", clusterID },
                { "jobType", jobType.ToString()},
                { "jobStatus", jobStatus.ToString()},
                { "jobScriptName", jobScriptName},
                { "scheduledJobName", scheduledJobName},
                { "workerName", workerName}
            };

            WriteLog(LoggingLevel.Verbose, properties, newScopes);
        }

        public static void LogBatchSet(string message, Guid workItemId, string workItemName, string workItemType, 
                Guid activityProcessId, string activityProcessName, Guid activityId, string activityDefinitionName, 
                string activityType, string workItemStatus, bool FromSetBatch, Guid itemId)
        {
            var scopes = GetWorkItemScopes();
            string[] newScopes = new string[scopes.Length + 1];
            scopes.CopyTo(newScopes, 0);
            // The appended method name identifies which logging call produced the entry, as in the
            // other Log* methods.
            newScopes[newScopes.Length - 1] = "LogBatchSet";

            var properties = new Dictionary<string, string>()
            {
                { "message", message },
                { "workItemId", workItemId.ToString() },
                { "workItemName", workItemName },
                { "workItemType", workItemType },
                { "workItemStatus", workItemStatus },
                { "activityId", activityId.ToString() },
                { "activityType", activityType },
                { "activityDefinitionName", activityDefinitionName },
                { "activityProcessId", activityProcessId.ToString() },
                { "activityProcessName", activityProcessName },
                { "fromSetBatch", FromSetBatch.ToString() },
                { "itemId", itemId.ToString() }
            };

            WriteLog(LoggingLevel.Verbose, properties, newScopes);
        }

        /// <summary>
        /// Error scopes come first, then the caller's. For example, a call with the single scope
        /// "import" logs as "processing - logging - error - import" at Error level. A null scopes
        /// array throws at scopes.Length, which is outside WriteLog's try block.
        /// </summary>
        public static void LogActivityProcessError(string exceptionString, params string[] scopes)
        {
            string[] newScopes = new string[scopes.Length + 3];
            newScopes[0] = "processing";
            newScopes[1] = "logging";
            newScopes[2] = "error";
            scopes.CopyTo(newScopes, 3);

            var properties = new Dictionary<string, string>()
            {
                { "exception", exceptionString }
            };

            WriteLog(LoggingLevel.Error, properties, newScopes);
        }

        /// <summary>
        /// The caller's dictionary is changed: its "logging" key is set to the level name. A null
        /// properties map is allowed, and then only the scope line and the header lines are
        /// written.
        /// </summary>
        public static void WriteLog(LoggingLevel logLevel, Dictionary<string, string> properties, params string[] scopes)
        {
            if (properties != null)
            {
                // If the key already exists it is overwritten, because Add would throw on a
                // duplicate key.
                if (properties.Keys.Contains("logging"))
                {
                    properties["logging"] = logLevel.ToString();
                }
                else
                {
                    properties.Add("logging", logLevel.ToString());
                }
            }

            StringBuilder sb = new StringBuilder();
            // Scopes are joined with " - " on the first line. Properties follow one per line as
            // "key: value", in the dictionary's enumeration order.
            sb.AppendLine("Scopes: " + string.Join(" - ", scopes));
            sb.AppendLine("Properties");
            sb.AppendLine("---------------------");
            if (properties != null)
            {
                foreach (var key in properties.Keys)
                {
                    sb.AppendLine(key + ": " + properties[key]);
                }
            }

            string logMessage = sb.ToString();

            try
            {
                // A level that matches no case writes nothing and raises no error.
                switch (logLevel)
                {
                    case LoggingLevel.Always:
                        _logger.Always(logMessage);
                        break;
                    case LoggingLevel.Critical:
                        _logger.Critical(logMessage);
                        break;
                    case LoggingLevel.Error:
                        _logger.Error(logMessage);
                        break;
                    case LoggingLevel.Warning:
                        _logger.Warning(logMessage);
                        break;
                    case LoggingLevel.Info:
                        _logger.Info(logMessage);
                        break;
                    case LoggingLevel.Verbose:
                        _logger.Verbose(logMessage);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The fallback entry keeps the full message and the exception text. Any exception
                // thrown by EventLog.WriteEntry is not caught here and reaches the caller.
                StringBuilder ilogError = new StringBuilder();
                ilogError.AppendLine("An exception occurred while trying to write a log to ILogger. Original message: ");
                ilogError.AppendLine(logMessage);
                ilogError.AppendLine("Exception that caused this log to be written to EventLog: ");
                ilogError.AppendLine(ex.ToString());

                System.Diagnostics.EventLog.WriteEntry("Capture.Core.Data", ilogError.ToString(),
                    System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// A new array is returned on every call, so the copies the callers extend never share
        /// state.
        /// </summary>
        private static string[] GetWorkItemScopes()
        {
            return new string[] { "core", "workitem", "logging" };
        }
    }
}
