/*
 * Named allowlist; each inner list is one scope path fed to ScopeFilterTrie.
 */
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts.Domain
{
    public class ScopeFilterConfiguration
    {
        public string Identifier { get; set; }
        public List<List<string>> Allowlist { get; set; }
    }
}
