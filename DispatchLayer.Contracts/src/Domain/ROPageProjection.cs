/*
 * Read-only view over a PageProjection. Id, Index, OriginFileName and Metadata forward to the
 * wrapped page on each access. PageFiles is built once at construction as ROPageFileProjection
 * wrappers, so later changes to the page's file list are not seen.
 */
using Batch.CYRIRIO.Domain.Projections;
using DispatchLayer.Contracts.Domain;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DispatchLayer.Contracts.Domain
{
	public class ROPageProjection
	{
		private readonly PageProjection _proj;
		public ROPageProjection(PageProjection proj)
		{
			_proj = proj;
			PageFiles = new ReadOnlyCollection<ROPageFileProjection>(_proj.PageFiles.Select(d => new ROPageFileProjection(d)).ToList());
		}
		public Guid Id => _proj.Id;
		public int Index => _proj.Index;
		public string OriginFileName => _proj.OriginFileName;
		public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata => _proj.Metadata;
		public ReadOnlyCollection<ROPageFileProjection> PageFiles { get; }
	}
}
