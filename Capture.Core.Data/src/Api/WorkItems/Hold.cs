namespace Capture.Core.Data.Api.WorkItems
{
    using System;
    using Capture.Core.Data.Contracts.WorkItems;

    /// <summary>
    /// Hold
    /// </summary>
    [Serializable]
    public class Hold
    {
        /// <summary>
        /// Used only when the internal constructor receives no verify interval. TimeSpan(0, 30, 0)
        /// is 30 minutes.
        /// </summary>
        private static TimeSpan _defaultSpan = new TimeSpan(0, 30, 0);

        /// <summary>
        /// Gets or sets the unique hold identifier.
        /// </summary>
        /// <value>
        /// The hold identifier.
        /// </value>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public String Name { get; internal set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public String DisplayName { get; internal set; }

        /// <summary>
        /// Gets or sets the verify hold script block.
        /// </summary>
        /// <value>
        /// The verify hold script block.
        /// </value>
        public String VerifyHoldScriptBlock { get; internal set; }

        /// <summary>
        /// Gets or sets the post hold script block.
        /// </summary>
        /// <value>
        /// The post hold script block.
        /// </value>
        public String PostHoldScriptBlock { get; internal set; }

        /// <summary>
        /// Gets or sets the hold verify interval.
        /// </summary>
        /// <value>
        /// The hold verify interval.
        /// </value>
        public TimeSpan HoldVerifyInterval { get; internal set; }

        /// <summary>
        /// Private, so outside this class an instance comes only from the internal constructors or
        /// the implicit conversion.
        /// </summary>
        private Hold()
        {
        }

        internal Hold(IHold hold)
        {
            this.Id = hold.Id;
            this.Name = hold.Name;
            this.DisplayName = hold.DisplayName;
            this.VerifyHoldScriptBlock = hold.VerifyHoldScriptBlock;
            this.PostHoldScriptBlock = hold.PostHoldScriptBlock;
            this.HoldVerifyInterval = hold.HoldVerifyInterval;
        }

        /// <summary>
        /// When id is null, Id keeps its default value. No new identifier is generated here.
        /// </summary>
        internal Hold(Guid? id, string name, string displayName, string verifyHoldScriptBlock, string postHoldScriptBlock, TimeSpan? holdVerifyInterval)
        {
            if (id.HasValue)
            {
                // Formatting and re-parsing yields the same Guid value held in id.
                this.Id = new Guid(id.ToString());
            }

            this.Name = name;
            this.DisplayName = displayName;
            this.VerifyHoldScriptBlock = verifyHoldScriptBlock;
            this.PostHoldScriptBlock = postHoldScriptBlock;
            // A null interval falls back to the 30-minute default. An explicit zero span is kept
            // as given.
            this.HoldVerifyInterval = holdVerifyInterval ?? _defaultSpan;
        }

        /// <summary>
        /// Builds a new Core.Data hold from the API values. The API object is not modified, and the
        /// result holds no reference to it.
        /// </summary>
        internal static IHold ConvertToIHold(Hold apiHold)
        {
            return new Capture.Core.Data.WorkItems.Hold()
            {
                Id = apiHold.Id,
                Name = apiHold.Name,
                DisplayName = apiHold.DisplayName,
                VerifyHoldScriptBlock = apiHold.VerifyHoldScriptBlock,
                PostHoldScriptBlock = apiHold.PostHoldScriptBlock,
                HoldVerifyInterval = apiHold.HoldVerifyInterval,
            };
        }

        /// <summary>
        /// Overwrites the existing API hold in place, so callers holding oldHold see the new
        /// values. The interval is taken as stored in the source, without the 30-minute fallback.
        /// </summary>
        internal static void Replace(IHold hold, Hold oldHold)
        {
            oldHold.Id = hold.Id;
            oldHold.Name = hold.Name;
            oldHold.DisplayName = hold.DisplayName;
            oldHold.VerifyHoldScriptBlock = hold.VerifyHoldScriptBlock;
            oldHold.PostHoldScriptBlock = hold.PostHoldScriptBlock;
            oldHold.HoldVerifyInterval = hold.HoldVerifyInterval;
        }

        /// <summary>
        /// Performs an implicit conversion from Core.Data.Hold to Hold.
        /// </summary>
        /// <param name="hold">The hold.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator Hold(Capture.Core.Data.WorkItems.Hold hold)
        {
            return new Hold(hold);
        }
    }
}
