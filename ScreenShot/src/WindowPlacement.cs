using System.Drawing;
using System.Runtime.InteropServices;

namespace ScreenShot
{
    public enum ShowWindowCommands
    {
        Normal = 1,
        ShowMinimized = 2,
        Maximize = 3,
        ShowMaximised = 3,
        Restore = 9
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int Length;
        public int Flags;
        public ShowWindowCommands ShowCmd;
        public Point MinPosition;
        public Point MaxPosition;
        public RECT NormalPosition;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rectangle ToRectangle()
        {
            return Rectangle.FromLTRB(Left, Top, Right, Bottom);
        }
    }
}
