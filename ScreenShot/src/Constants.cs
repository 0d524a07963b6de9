/*
 * Holds named Win32 integer constants and a bit-flag enum of send-message timeout options.
 */
using System;

namespace ScreenShot
{
    public static class Constants
    {
        public const Int32 GCL_HICON = -14; // from winuser.h
        public const Int32 ICON_BIG = 1;
        public const Int32 ALT = 0xA4;
        public const Int32 EXTENDEDKEY = 0x1;
        public const Int32 KEYUP = 0x2;
    }

    /// <summary>
    /// Flags lets these values combine with bitwise OR; SMTO_NORMAL, being zero, means no option is
    /// set.
    /// </summary>
    [Flags]
    public enum SendMessageTimeoutFlags : uint
    {
        SMTO_NORMAL = 0x0,
        SMTO_BLOCK = 0x1,
        SMTO_ABORTIFHUNG = 0x2,
        SMTO_NOTIMEOUTIFNOTHUNG = 0x8
    }
}
