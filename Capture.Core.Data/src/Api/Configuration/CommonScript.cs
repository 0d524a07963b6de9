/*
 * Holds a named common script block together with its worker id and active flag. The internal
 * constructor copies an ICommonScript into a new instance, and Replace overwrites an existing
 * instance field by field. The implicit operator passes a
 * Capture.Core.Data.Configuration.CommonScript to that constructor.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    public class CommonScript
    {
        public Guid Id { get; set; }
        public Guid BaseId { get; set; }
        public string Name { get; set; }
        public string ScriptBlock { get; set; }
        public int WorkerId { get; set; }
        public bool Active { get; set; }

        public CommonScript()
        {
        }

        /// <summary>
        /// The source must not be null: every member is read without a check, so a null source
        /// throws NullReferenceException.
        /// </summary>
        internal CommonScript(ICommonScript commonScript)
        {
            Id = commonScript.ID;
            BaseId = commonScript.BaseId;
            Name = commonScript.Name;
            ScriptBlock = commonScript.ScriptBlock;
            WorkerId = commonScript.WorkerId;
            Active = commonScript.Active;
        }

        internal static void Replace (ICommonScript commonScript, CommonScript oldCommonScript)
        {
            oldCommonScript.Id = commonScript.ID;
            oldCommonScript.BaseId = commonScript.BaseId;
            oldCommonScript.Name = commonScript.Name;
            oldCommonScript.ScriptBlock = commonScript.ScriptBlock;
            oldCommonScript.WorkerId = commonScript.WorkerId;
            oldCommonScript.Active = commonScript.Active;
        }

        public static implicit operator CommonScript(Capture.Core.Data.Configuration.CommonScript cachePath)
        {
            return new CommonScript(cachePath);
        }
    }
}
