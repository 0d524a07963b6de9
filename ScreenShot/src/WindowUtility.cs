/*
 * Reads a window's visibility, title and icon for the enumeration in ScreenShot.GetWindows. A
 * title comes back null when the handle is not positive or the window has no text, and the caller
 * then skips that window. An icon comes back as a Base64 PNG string, taken from the application
 * icon or, when none is found, from an embedded default image.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace ScreenShot
{
    public static class WindowUtility
    {
        public static bool IsVisible(nint hWnd)
        {
            if (!ImportedMethods.IsWindowVisible(hWnd))
            {
                return false;
            }

            return true;
        }

        public static string GetWindowText(IntPtr hWnd)
        {
            if (hWnd.ToInt32() > 0)
            {
                // Allocate correct string length first
                int length = ImportedMethods.GetWindowTextLength(hWnd);
                if (length > 0)
                {
                    // The extra slot holds the terminating null: a 5-character title gives
                    // capacity 6, and GetWindowText copies at most capacity minus one characters.
                    var sb = new StringBuilder(length + 1);
                    if (ImportedMethods.GetWindowText(hWnd, sb, sb.Capacity) > 0)
                    {
                        return sb.ToString();
                    }
                }
            }

            return null;
        }

        public static string GetIcon(nint hWnd)
        {
            var icon = ImportedMethods.GetApplicationIcon(hWnd);

            if (icon != null)
            {
                var bm = icon.ToBitmap();
                using var ms = new MemoryStream();
                bm.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
            else
            {
                using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("ScreenShot.defaulticon.png"))
                using (var memoryStream = new MemoryStream())
                {
                    s.CopyTo(memoryStream);
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }
    }
}
