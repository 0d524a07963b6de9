/*
 * Carries a request to add an externally stored page file: the page, the id of a stream to take
 * ownership of, an optional base page file, a version and hints.
 */
using System;
using Batch.CYRIRIO.Domain.Projections;

namespace DispatchLayer.Contracts.Domain
{
	public class AddExternalPageFileWithMetadataBatch
	{
		public string FileRecordKey { get; set; }
		public Guid PageId { get; set; }
		public Guid StreamId { get; set; }

		public Guid? BasedOnPageFileId { get; set; } = null!;
		public int Version { get; set; }
		public bool ShouldCloseStream { get; set; } = true;
		public string? FileNameHint { get; set; } = null;
		public string? MimeTypeHint { get; set; } = null;
	}
}
