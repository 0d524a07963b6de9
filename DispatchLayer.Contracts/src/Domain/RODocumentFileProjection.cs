/*
 * Read-only view over a DocumentFileProjection; each property reads the wrapped object's current
 * value on every access, and the constructor copies nothing.
 */
using Batch.CYRIRIO.Domain.Projections;
using System;

namespace DispatchLayer.Contracts.Domain
{
	public class RODocumentFileProjection
	{
		private readonly DocumentFileProjection _proj;
		public RODocumentFileProjection(DocumentFileProjection proj)
		{
			_proj = proj;
		}
		public string Extension => _proj.Extension;
		public string FileName => _proj.FileName;
		public Guid Id => _proj.Id;
		public string LocationHash => _proj.LocationHash;
		public DocumentFileType Type => _proj.Type;
	}
}
