using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace ScreenShot
{
    public static class ImportedMethods
    {
        private const uint WM_GETICON = 0x7F;
        private const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;

        public delegate bool EnumWindowsProc(nint hWnd, nint lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(nint hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam, SendMessageTimeoutFlags fuFlags, uint uTimeout, out IntPtr lpdwResult);

        [DllImport("user32.dll", EntryPoint = "GetClassLongPtrW")]
        private static extern IntPtr GetClassLongPtr(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(nint hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool SetProcessDPIAware();

        [DllImport("user32.dll")]
        public static extern bool IsIconic(nint hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(nint hWnd, ShowWindowCommands nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(nint hWnd);

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRectangle(nint hWnd, out RECT lpRect);

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(nint hWnd, int dwAttribute, out RECT pvAttribute, int cbAttribute);

        [DllImport("user32.dll")]
        public static extern nint GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern nint GetWindowDC(nint hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(nint hWnd, nint hDC);

        [DllImport("gdi32.dll")]
        public static extern nint CreateCompatibleDC(nint hDC);

        [DllImport("gdi32.dll")]
        public static extern nint CreateCompatibleBitmap(nint hDC, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern nint SelectObject(nint hDC, nint hObject);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(nint hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, nint hdcSrc, int nXSrc, int nYSrc, CopyPixelOperation dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(nint hDC);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public static Icon GetApplicationIcon(nint hWnd)
        {
            SendMessageTimeout(hWnd, WM_GETICON, (IntPtr)Constants.ICON_BIG, IntPtr.Zero, SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 1000, out var hIcon);

            if (hIcon == IntPtr.Zero)
            {
                hIcon = GetClassLongPtr(hWnd, Constants.GCL_HICON);
            }

            return hIcon == IntPtr.Zero ? null : Icon.FromHandle(hIcon);
        }

        public static void AltKeyBoardEvent()
        {
            keybd_event((byte)Constants.ALT, 0, Constants.EXTENDEDKEY, UIntPtr.Zero);
            keybd_event((byte)Constants.ALT, 0, Constants.EXTENDEDKEY | Constants.KEYUP, UIntPtr.Zero);
        }

        public static bool GetExtendedFrameBounds(nint hWnd, out Rectangle rect)
        {
            var result = DwmGetWindowAttribute(hWnd, DWMWA_EXTENDED_FRAME_BOUNDS, out RECT bounds, Marshal.SizeOf(typeof(RECT)));
            rect = bounds.ToRectangle();
            return result == 0;
        }

        public static Rectangle GetWindowRect(nint hWnd)
        {
            return GetWindowRectangle(hWnd, out var rect) ? rect.ToRectangle() : Rectangle.Empty;
        }
    }
}
