/*
 * Read-only view over a DocumentProjection. Pages and Files are snapshot into wrapper lists at
 * construction, and each page wraps its own page files in turn. Id, Index and Metadata read the
 * wrapped projection on every access.
 */
using Batch.CYRIRIO.Domain.Projections;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DispatchLayer.Contracts.Domain
{
	public class RODocumentProjection
	{
		private readonly DocumentProjection _proj;
		public RODocumentProjection(DocumentProjection proj)
		{
			_proj = proj; 
			Pages = new ReadOnlyCollection<ROPageProjection>(_proj.Pages.Select(d => new ROPageProjection(d)).ToList());
			Files = new ReadOnlyCollection<RODocumentFileProjection>(_proj.Files.Select(d => new RODocumentFileProjection(d)).ToList());
		}
		public ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> Metadata => _proj.Metadata;
		public ReadOnlyCollection<ROPageProjection> Pages { get; }
		public ReadOnlyCollection<RODocumentFileProjection> Files { get; }
		public Guid Id => _proj.Id;
		public int Index => _proj.Index;
	}
}
