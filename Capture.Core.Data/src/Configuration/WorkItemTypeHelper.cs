/*
 * Maps an exact, case-sensitive work item type name to a WorkItemType and throws for an empty or
 * unknown name.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration
{
    public class WorkItemTypeHelper
    {
        public static WorkItemType Parse(string name)
        {
            // With no lowercasing, "batch" falls to the default and throws; a null name matches no
            // case and throws there too.
            switch (name)
            {
                case "Batch":
                    return WorkItemType.Batch;
                case "Document":
                    return WorkItemType.Document;
                case "Page":
                    return WorkItemType.Page;
                case "Job":
                    return WorkItemType.Job;
                case "":
                    throw new Exception("Work item type was not specified");

                default://Invalid work item type
                    throw new Exception(String.Format("Work item type '{0}' is not supported",name));
            }
        }
    }
}
