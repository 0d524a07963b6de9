/*
 * Describes a registered stream by its id, optional batch id and length at registration, plus
 * free-form string metadata.
 */
using System;
using System.Collections.Generic;

namespace Batch.CYRIRIO.Services
{
	public class StreamToken
	{
		public Guid? BatchId { get; set; }

		public Guid StreamId { get; set; }

		public long Length { get; set; }

		public Dictionary<string,string> Metadata { get; set; } = new Dictionary<string,string>();


	}


}
