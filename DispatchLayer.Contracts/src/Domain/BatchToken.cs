/*
 * Identifies a batch together with the kind of access requested and optional location and lock
 * ids; BatchTokenWithLocker adds the locking user's name.
 */
using System;

namespace DispatchLayer.Contracts.Domain
{
	public class BatchToken
	{
		public BatchTokenType TokenType { get; set; } = default;
		public Guid BatchId { get; set; } = default;
		public Guid LocationId { get; set; } = default;
		public Guid? LockId { get; set; } = default;

		/// <summary>
		/// Sets only BatchId and TokenType: bringLocal true gives Local and false gives Remote,
		/// while LocationId stays Guid.Empty and LockId stays null.
		/// </summary>
		public static BatchToken MakeForceUnlockToken(Guid batchId, bool bringLocal = false)
		{
			return new BatchToken()
			{
				BatchId = batchId,
				TokenType = bringLocal ? BatchTokenType.Local : BatchTokenType.Remote
			};
		}
	}
	public class BatchTokenWithLocker : BatchToken
	{
		public string LockUser { get; set; }
	}
}
