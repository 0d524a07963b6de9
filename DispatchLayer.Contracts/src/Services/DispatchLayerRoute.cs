/*
 * Route choices Client, Host or Both; Bot is an alias with the same value as Both.
 */
namespace DispatchLayer.Contracts.Services
{
	public enum DispatchLayerRoute
	{
		Client,
		Host,
		Both,
		Bot = Both
	}
}
