/*
 * Represents a job script with its script text, scope, type, parameter definition and parameter
 * list. Version, check-out state, deletion flag, base id and original id are held in private
 * properties: the class copies them, but callers cannot read them. The internal constructor and
 * Replace copy all of this from an IJobScript, and the implicit operator converts a
 * Capture.Core.Data.Jobs.JobScript through the constructor. Equals treats two scripts as equal
 * when their Ids match.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;

namespace Capture.Core.Data.Api.Jobs
{
    [Serializable()]
    public class JobScript
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Script { get; set; }
        public JobScope JobScope { get; set; }
        public JobType JobType { get; set; }
        public string ParameterDefinition { get; set; }
        /// <summary>
        /// Public field that starts empty so the constructor can append parameters directly; it
        /// stays empty when the source has no list.
        /// </summary>
        public List<Capture.Core.Data.Contracts.Configuration.ParameterBase> ParameterList = new List<Capture.Core.Data.Contracts.Configuration.ParameterBase>();
        public bool IsChildScript { get; set; }
        public bool UseLegacy { get; set; }

        /// <summary>
        /// Private: only code in this class can set or read it, which here means the constructor
        /// and Replace.
        /// </summary>
        private int Version { get; set; }
        private int CheckedOutUserId { get; set; }
        private string CheckedOutUserToken { get; set; }
        private bool Deleted { get; set; }
        private Guid BaseId { get; set; }
        private Guid OriginalId { get; set; }

        public JobScript()
        { }

        internal JobScript(IJobScript jobScript)
        {
            Id = jobScript.ID;
            Name = jobScript.Name;
            Script = jobScript.Script;
            JobScope = jobScript.JobScope;
            JobType = jobScript.JobType;
            Version = jobScript.Version;
            this.ParameterDefinition = jobScript.ParameterDefinition;
            if (jobScript.ParameterList != null)
            {
                foreach (Capture.Core.Data.Contracts.Configuration.ParameterBase parameterBase in jobScript.ParameterList)
                {
                    this.ParameterList.Add(parameterBase);
                }
            }
            CheckedOutUserId = jobScript.CheckedOutUserId;
            CheckedOutUserToken = jobScript.CheckedOutUserToken;
            Deleted = jobScript.Deleted;
            BaseId = jobScript.BaseId;
            OriginalId = jobScript.OriginalId;
            DisplayName = jobScript.DisplayName;
            IsChildScript = jobScript.IsChildScript;
            UseLegacy = jobScript.UseLegacy;
        }

        public static void Replace (IJobScript jobScript, JobScript oldScript)
        {
            oldScript.Id = jobScript.ID;
            oldScript.Name = jobScript.Name;
            oldScript.Script = jobScript.Script;
            oldScript.JobScope = jobScript.JobScope;
            oldScript.JobType = jobScript.JobType;
            oldScript.Version = jobScript.Version;
            oldScript.ParameterDefinition = jobScript.ParameterDefinition;

            // Reset first so that a source whose ParameterList is null leaves an empty list rather
            // than the previous parameters. For example, a script holding three parameters,
            // replaced from a source with a null list, ends with zero.
            oldScript.ParameterList = new List<ParameterBase>();

            if (jobScript.ParameterList != null)
            {
                oldScript.ParameterList = new List<ParameterBase>();
                foreach (ParameterBase parameterBase in jobScript.ParameterList)
                {
                    oldScript.ParameterList.Add(parameterBase);
                }
            }

            oldScript.CheckedOutUserId = jobScript.CheckedOutUserId;
            oldScript.CheckedOutUserToken = jobScript.CheckedOutUserToken;
            oldScript.Deleted = jobScript.Deleted;
            oldScript.BaseId = jobScript.BaseId;
            oldScript.OriginalId = jobScript.OriginalId;
            oldScript.DisplayName = jobScript.DisplayName;
            oldScript.IsChildScript = jobScript.IsChildScript;
            oldScript.UseLegacy = jobScript.UseLegacy;
        }

        public static implicit operator JobScript(Capture.Core.Data.Jobs.JobScript jobScript)
        {
            return new JobScript(jobScript);
        }

        /// <summary>
        /// Compares only Id, so two instances with different names or scripts but the same Id are
        /// equal. A null argument, or any object that is not a JobScript, gives false even when it
        /// carries a matching Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is JobScript)
            {
                return ((JobScript)obj).Id.Equals(this.Id);
            }

            return false;
        }
    }
}
