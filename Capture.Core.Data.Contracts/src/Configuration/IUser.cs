/*
 * Describes a user as an Int32 ID paired with a name.
 */
using System;

namespace Capture.Core.Data.Contracts.Configuration
{
    public interface IUser
    {
        Int32 ID { get; set; }
        string Name { get; set; }
    }
}
