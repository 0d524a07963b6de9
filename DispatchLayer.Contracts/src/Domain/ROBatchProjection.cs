/*
 * Read-only view over a BatchProjection. Id, Name and Metadata read the wrapped projection on each
 * access. Documents is wrapped once in the constructor, so documents added to the source
 * afterwards are not listed.
 */
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DispatchLayer.Contracts.Domain
{
	public class ROBatchProjection
	{
		private readonly BatchProjection _proj;
		public ROBatchProjection(BatchProjection proj)
		{
			_proj = proj;
			Documents = new ReadOnlyCollection<RODocumentProjection>(_proj.Documents.Select(d => new RODocumentProjection(d)).ToList());
		}
		public Guid Id => _proj.Id;
		public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata => _proj.Metadata;
		public string Name => _proj.Name;
		public ReadOnlyCollection<RODocumentProjection> Documents { get; }
	}
}
