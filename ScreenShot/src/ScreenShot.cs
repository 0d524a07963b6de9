using ScreenShot.Contracts;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ScreenShot
{
    public class ScreenShot : IScreenShot
    {
        /// <summary>
        /// Both fields carry state from GetWindows to Capture. topWindowState stays null until
        /// GetWindows finds a window.
        /// </summary>
        private List<IWindow> windows;
        private System.Tuple<nint, ShowWindowCommands> topWindowState;

        /// <summary>
        /// Lists visible top-level windows that have a title. It also saves the first listed
        /// window's handle and show state for Capture to put back.
        /// </summary>
        public List<IWindow> GetWindows()
        {
            // A new list is made on every call, so lists returned earlier are not changed by later
            // calls.
            windows = new List<IWindow>();

            // Enumerate windows to find the handles of all windows.
            ImportedMethods.EnumWindows(new ImportedMethods.EnumWindowsProc((hWnd, lParam) =>
                                                                  {
                                                                      // Returning true keeps EnumWindows going; false
                                                                      // would stop the enumeration early.
                                                                      if (!WindowUtility.IsVisible(hWnd))
                                                                      {
                                                                          return true;
                                                                      }

                                                                      var title = WindowUtility.GetWindowText(hWnd);

                                                                      // Windows with an empty title are skipped, because
                                                                      // GetWindowText returns null for them.
                                                                      if (title == null)
                                                                      {
                                                                          return true;
                                                                      }

                                                                      var icon = WindowUtility.GetIcon(hWnd);

                                                                      var ws = new Window() { Handle = hWnd, Name = title, Icon = icon };

                                                                      windows.Add(ws);

                                                                      return true;
                                                                  }), System.IntPtr.Zero);

            // Need to save the state of the top window in the list and restore it later.
            var topWindow = windows.FirstOrDefault();
            // When no window is found, topWindowState keeps whatever an earlier call stored.
            if (topWindow != null)
            {
                ImportedMethods.GetWindowPlacement(topWindow.Handle, out var placement);
                topWindowState = new System.Tuple<nint, ShowWindowCommands>(topWindow.Handle, placement.ShowCmd);
            }

            return windows;
        }

        /// <summary>
        /// Brings hWnd to the front and copies its screen area from the desktop DC, so anything
        /// drawn over that area is captured too. Focus then goes back to the window saved by
        /// GetWindows.
        /// </summary>
        public Bitmap Capture(nint hWnd)
        {
            // Set DPI aware 
            ImportedMethods.SetProcessDPIAware();

            // Restore window if minimised. Very important!! If not done correct screen shot will not occur for minimised window.
            if (ImportedMethods.IsIconic(hWnd))
            {
                ImportedMethods.ShowWindow(hWnd, ShowWindowCommands.Restore);
            }

            // Key press simulation of ALT. NEEDED TO WORK WITH 'Windows + Left', 'Windows + Right' snapped windows
            ImportedMethods.AltKeyBoardEvent();

            // Set window as foreground
            ImportedMethods.SetForegroundWindow(hWnd);

            // Needed to work with 'Windows + Left', 'Windows + Right' snapped windows
            Thread.Sleep(350);

            // Starting empty makes a failed extended-bounds call fall through to GetWindowRect.
            Rectangle bounds = Rectangle.Empty;

            // Get the window rectangle of the target window (try the extended frame bounds).
            if (ImportedMethods.GetExtendedFrameBounds(hWnd, out Rectangle rect))
            {
                bounds = rect;
            }

            // FallBack to GetWindowRect if the above code does not work.
            if (bounds.IsEmpty)
            {
                bounds = ImportedMethods.GetWindowRect(hWnd);
            }

            // Intersect with the virtual screen to avoid exceptions.
            bounds = Rectangle.Intersect(SystemInformation.VirtualScreen, bounds);

            // Get a device context for the desktop.
            var desktopHwnd = ImportedMethods.GetDesktopWindow();
            var desktopDC = ImportedMethods.GetWindowDC(desktopHwnd);

            // Create a memory device context.
            var memoryDC = ImportedMethods.CreateCompatibleDC(desktopDC);

            // Create a compatible bitmap.
            var bitmapHandle = ImportedMethods.CreateCompatibleBitmap(desktopDC, bounds.Width, bounds.Height);

            // Select the bitmap into the memory device context.
            var oldBitmap = ImportedMethods.SelectObject(memoryDC, bitmapHandle);

            // BitBlt with SourceCopy | CaptureBlt raster operation.
            ImportedMethods.BitBlt(memoryDC, 0, 0, bounds.Width, bounds.Height, desktopDC, bounds.X, bounds.Y, System.Drawing.CopyPixelOperation.SourceCopy | System.Drawing.CopyPixelOperation.CaptureBlt);

            // Restore and dispose resources.
            ImportedMethods.SelectObject(memoryDC, oldBitmap);
            // The bitmap was deselected above, so deleting the DC leaves bitmapHandle valid for
            // FromHbitmap.
            ImportedMethods.DeleteDC(memoryDC);
            // ReleaseDC must use the same hwnd that GetWindowDC was called with.
            ImportedMethods.ReleaseDC(desktopHwnd, desktopDC);

            // Create an Image from the HBITMAP
            var image = Image.FromHbitmap(bitmapHandle);

            // Delete the GDI bitmap object.
            ImportedMethods.DeleteObject(bitmapHandle);

            // Restore Window
            if (topWindowState != null)
            {
                // A top window saved as Maximize is shown maximised again. Any other saved state,
                // including minimised, becomes Restore.
                ImportedMethods.ShowWindow(topWindowState.Item1, topWindowState.Item2 == ShowWindowCommands.Maximize ? ShowWindowCommands.ShowMaximised : ShowWindowCommands.Restore);
                // Gives focus back so the captured window does not stay in front.
                ImportedMethods.SetForegroundWindow(topWindowState.Item1);
            }

            return image;
        }
    }
}
