/*
 * Enumerates days as bytes, where Sunday through Saturday use 0–6, the same numbering as
 * System.DayOfWeek, so casts between the two hold for those values.
 */
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Contracts.Jobs
{
    [Serializable]
    public enum Day : byte
    {
        [EnumMember]
        Sunday = 0,
        [EnumMember]
        Monday = 1,
        [EnumMember]
        Tuesday = 2,
        [EnumMember]
        Wednesday = 3,
        [EnumMember]
        Thursday = 4,
        [EnumMember]
        Friday = 5,
        [EnumMember]
        Saturday = 6,
        /// <summary>
        /// Weekend (7) and Weekday (8) have no System.DayOfWeek counterpart, so casting either one
        /// there gives an unnamed value.
        /// </summary>
        [EnumMember]
        Weekend = 7,
        [EnumMember]
        Weekday = 8
    }
}
