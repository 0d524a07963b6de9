/*
 * Lists windows and captures one of them as a bitmap by its handle.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ScreenShot.Contracts
{
    public interface IScreenShot
    {
        List<IWindow> GetWindows();
        Bitmap Capture(nint hWnd);
    }
}
