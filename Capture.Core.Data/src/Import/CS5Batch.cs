/*
 * Finds the activity process named "Entry Process" on a cluster and wraps it in a configuration
 * ActivityProcess. Every failure is rethrown with "Failed to get workflow: " and the full text of
 * the original exception.
 */
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Import.Collate;
using Capture.Core.Data.WorkItems;
using Capture.Core.Utility;
using EVVIVO.Portability.Batch;
using System;
using System.Linq;
using System.Text;

namespace Capture.Core.Data.Import
{
    /// <summary>
    /// Autoindex import definition used to import the portable batch created by eCaptureAPI CS5 Export.
    /// </summary>
    public class CS5Batch
    {
        private static Api.Configuration.ActivityProcess GetWorkflow(Cluster cluster, PortableBatch klpb)
        {
            try
            {
                Api.Configuration.ActivityProcess workflow = null;
                var workflows = ActivityProcessLogic.Get(cluster, name: "Entry Process");
                // A null result or an empty payload leaves workflow null, which the check below
                // turns into an ArgumentException.
                if (workflows != null && workflows.Payload.Count() > 0)
                {
                    // SingleOrDefault throws when more than one process has this name. The catch
                    // below rethrows that as a plain Exception.
                    workflow = new Configuration.ActivityProcess(cluster, workflows.Payload.SingleOrDefault());
                }

                if (workflow == null)
                {
                    throw new ArgumentException("No matching Workflow exists.");
                }

                return workflow;
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Failed to get workflow: ");
                sb.Append(ex.ToString());
                // The check compares exact types. Only a plain ArgumentException, such as the
                // no-match case, stays an ArgumentException, while subclasses and all other errors
                // become Exception. Either way the original error is the inner exception.
                if (ex.GetType() != typeof(ArgumentException))
                {
                    throw new Exception(sb.ToString(), ex);
                }
                else
                {
                    throw new ArgumentException(sb.ToString(), ex);
                }
            }
        }
    }
}
