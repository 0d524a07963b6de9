/*
 * Carries a request to add a page file with optional metadata to a page. The content is named by
 * StreamId, and DispatchLayerExtensions resolves it to an owned, rewound stream. ShouldCloseStream
 * defaults to true.
 */
using Batch.CYRIRIO.Domain.Projections;
using System;
using System.Collections.Generic;
using Batch.CYRIRIO.Domain.Services;

namespace DispatchLayer.Contracts.Domain
{
	public class AddPageFileWithMetadataBatch
	{
		public Guid PageId { get; set; }
		public Guid StreamId { get; set; }

		public IEnumerable<BatchMetadataParameterValue>? MetadataToSet { get; set; } = default;

		public Guid PageFileId { get; set; }
		public int Index { get; set; } = default!;
		public int Version { get; set; }
		public PageFileType PageFileType { get; set; }
		public bool ShouldCloseStream { get; set; } = true;
		public string? FileNameHint { get; set; } = null;
		public string? MimeTypeHint { get; set; } = null;
	}
}
