/*
 * Settings for a dispatch layer instance: its identifier, host flag, cache and authority
 * locations, and cache purge inactivity minutes.
 */
using System;

namespace DispatchLayer.Contracts
{
	public interface IDispatchLayerSettings
	{
		Guid DispatchLayerIdentifier { get; set; }

		bool IsBatchServiceHost { get; set; }
		string CacheLocation { get; set; }
		string AuthorityLocation { get; set; }
		int PurgeCacheFileAfterInactiveMinutes { get; set; }
	}
}
