namespace DispatchLayer.Contracts.Domain
{
	public enum BatchTokenType
	{
		/// <summary>
		/// This indicates that the client wants a copy of the batch property
		/// </summary>
		Local,
		/// <summary>
		/// This indicates that the client only wishes to make updates to the batch properties
		/// </summary>
		Remote,
		/// <summary>
		/// Values follow position. Cache and CACHE are distinct members with different values.
		/// </summary>
		KWork,
		Process,
		Authority,
		Cache,
		CACHE,
		HOST,
	}
}
