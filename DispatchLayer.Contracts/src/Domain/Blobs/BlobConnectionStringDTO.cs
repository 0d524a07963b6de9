/*
 * Describes a named blob storage connection: its storage system id, read-only flag and whether it
 * is on the host.
 */
namespace DispatchLayer.Contracts.Domain.Blobs
{
	public class BlobConnectionStringDTO
	{
		public string ConnectionStringName { get; set; }
		public bool IsReadOnly { get; set; }
		public string BlobStorageSystemId { get; set; }
		public bool IsOnHost { get; set; }
	}
}
