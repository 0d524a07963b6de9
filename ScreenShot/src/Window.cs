/*
 * Holds one listed window's handle, title and Base64 PNG icon.
 */
using ScreenShot.Contracts;

namespace ScreenShot
{
    public class Window : IWindow
    {
        public nint Handle { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
    }
}
