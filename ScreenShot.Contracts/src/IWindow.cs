/*
 * A window: its handle, name and icon.
 */
namespace ScreenShot.Contracts
{
    public interface IWindow
    {
        nint Handle { get; set; }
        string Name { get; set; }
        string Icon { get; set; }
    }
}
