/*
 * Describes a user or group by catalog id, token and name; IsGroup tells which.
 */
using System;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile;

public class SecurityIdentity
{
    public Guid CatalogId { get; set; }
    public string Token { get; set; }
    public bool IsGroup { get; set; }
    public string Name { get; set; }
}
