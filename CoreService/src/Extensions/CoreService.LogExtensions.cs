/*
 * Extension methods that put fixed leading scopes in front of the caller's scopes before an event
 * or log is written. Events sent through the event router get "management", "MTOM" and "workitem"
 * plus a batchId property. Log writes get "management", "coreService" and "logging" plus a
 * "logging" property holding the level. They are rendered into one multi-line text and sent to the
 * ILogger method that matches the level. If that logger throws, the text and the exception go to
 * the Windows Event Log instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;

namespace CoreService.Extensions
{
    public static class CoreMTOMEventExtensions
    {
        public static void WriteCoreMTOMEvent(this IEventRouter eventRouter, string batchId, params string[] scopes)
        {
            // An empty dictionary is passed, so the event carries only the batchId property.
            WriteCoreMTOMEvent(eventRouter, batchId, new Dictionary<string, string>(), scopes);
        }

        public static void WriteCoreMTOMEvent(this IEventRouter eventRouter, string batchId, IDictionary<string, string> properties, params string[] scopes)
        {
            // The caller's dictionary is copied and left unchanged; an existing "batchId" key is
            // overwritten by the argument.
            var eventProps = new Dictionary<string, string>(properties);
            eventProps["batchId"] = batchId;
            // With scopes {"a","b"} the array becomes {"management","MTOM","workitem","a","b"},
            // five entries; an empty params array yields just the three fixed scopes.
            var eventScopes = new string[scopes.Length + 3];
            eventScopes[0] = "management";
            eventScopes[1] = "MTOM";
            eventScopes[2] = "workitem";
            scopes.CopyTo(eventScopes, 3);
            eventRouter.WriteEvent(eventProps, eventScopes);
        }
    }

    public static class CoreLogExtensions
    {
        public static void WriteClusterCacheRefreshLog(this ILogger logger, string message)
        {
            var props = new Dictionary<string, string>() { { "message", message } };

            // The method name becomes a fourth scope, giving "management - coreService - logging -
            // WriteClusterCacheRefreshLog".
            WriteLog(logger, LoggingLevel.Verbose, props, "WriteClusterCacheRefreshLog");
        }

        /// <summary>
        /// Unlike WriteCoreMTOMEvent, this writes the "logging" key directly into the caller's
        /// dictionary, so the caller sees it afterwards.
        /// </summary>
        public static void WriteLog(this ILogger logger, LoggingLevel logLevel, Dictionary<string, string> properties, params string[] scopes)
        {
            var eventScopes = new string[scopes.Length + 3];
            eventScopes[0] = "management";
            eventScopes[1] = "coreService";
            eventScopes[2] = "logging";
            scopes.CopyTo(eventScopes, 3);
            // Null properties are accepted: no level entry is added, and the Properties section of
            // the text stays empty.
            if (properties != null)
            {
                if (properties.Keys.Contains("logging"))
                {
                    properties["logging"] = logLevel.ToString();
                }
                else
                {
                    properties.Add("logging", logLevel.ToString());
                }
            }

            StringBuilder sbEvent = new StringBuilder();
            // Each property becomes a "key: value" line under the header and dashes, for example
            // "message: ..." and "logging: Verbose".
            sbEvent.AppendLine("Scopes: " + string.Join(" - ", eventScopes));
            sbEvent.AppendLine("Properties");
            sbEvent.AppendLine("---------------------");
            if (properties != null)
                foreach (string key in properties.Keys)
                    sbEvent.AppendLine(key + ": " + properties[key]);
            var outMessage = sbEvent.ToString();

            try
            {
                switch (logLevel)
                {
                    case LoggingLevel.Always:
                        logger.Always(outMessage);
                        break;
                    case LoggingLevel.Critical:
                        logger.Critical(outMessage);
                        break;
                    case LoggingLevel.Error:
                        logger.Error(outMessage);
                        break;
                    case LoggingLevel.Warning:
                        logger.Warning(outMessage);
                        break;
                    case LoggingLevel.Info:
                        logger.Info(outMessage);
                        break;
                    case LoggingLevel.Verbose:
                        logger.Verbose(outMessage);
                        break;
                    case LoggingLevel.Debug:
                        logger.Debug(outMessage);
                        break;
                    case LoggingLevel.Fatal:
                        logger.Fatal(outMessage);
                        break;
                    // A level outside the listed cases writes nothing and raises no error.
                    default:
                        break;
                }
            }
            catch (System.Exception exc)
            {
                // The fallback keeps a failing logger from throwing back into the caller, and it
                // records both the message and the exception that stopped it.
                var excMessage = new StringBuilder();
                excMessage.AppendLine("An exception occurred while trying to write a log to ILogger. Original message: ");
                excMessage.AppendLine(outMessage);
                excMessage.AppendLine("Exception that caused this log to be written to EventLog: ");
                excMessage.AppendLine(exc.ToString());
                System.Diagnostics.EventLog.WriteEntry("KL Core Service", excMessage.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }
        }
    }
}
