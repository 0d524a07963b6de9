/*
 * Converts between job type names and JobType values. The string overload accepts a one-letter
 * code or full name in any case, and the nullable overload yields the matching uppercase letter,
 * so that letter, passed back as a string, parses to the same type.
 */
using System;
using Capture.Core.Data.Contracts.Jobs;

namespace Capture.Core.Data.Configuration
{
    public class JobTypeHelper
    {
        public static JobType Parse(string name)
        {
            switch (name.ToLower())
            {
                case "i":
                case "import":
                    return JobType.Import;
                case "m":
                case "maintenance":
                    return JobType.Maintenance;
                case "c":
                case "custom":
                    return JobType.Custom;
                case "h":
                case "health":
                    return JobType.Health;
                case "":
                    throw new Exception("Job Type was not specified");

                default:
                    throw new Exception(String.Format("Job Type '{0}' is not supported", name));
            }
        }

        /// <summary>
        /// Null passes through as null rather than throwing; for example Health gives 'H', and "H"
        /// given to the string overload lowercases to "h" and gives Health again.
        /// </summary>
        public static char? Parse(JobType? type)
        {
            if (type == null)
                return null;

            switch (type)
            {
                case JobType.Import:
                    return 'I';
                case JobType.Maintenance:
                    return 'M';
                case JobType.Custom:
                    return 'C';
                case JobType.Health:
                    return 'H';
                default:
                    throw new Exception(String.Format("Job Type '{0}' is not supported", type));
            }
        }

    }
}
