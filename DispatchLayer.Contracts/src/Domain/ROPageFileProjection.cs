/*
 * Read-only view over a PageFileProjection. Every property, including size and type, forwards to
 * the wrapped object on each access, so it shows current values; the constructor copies nothing.
 */
using Batch.CYRIRIO.Domain.Projections;
using System;
using System.Collections.ObjectModel;

namespace DispatchLayer.Contracts.Domain
{
	public class ROPageFileProjection
	{
		private readonly PageFileProjection _proj;
		public ROPageFileProjection(PageFileProjection proj)
		{
			_proj = proj; 
		}
		public Guid Id => _proj.Id;
		public string LocationHash => _proj.LocationHash;
		public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata => _proj.Metadata;
		public string Extension => _proj.Extension;
		public string FileName => _proj.FileName;
		public long FileSize => _proj.FileSize;
		public PageFileType Type => _proj.Type;
	}
}
