/*
 * Exercises the Autofac-registered IScreenShot against real WinForms windows on a private Xvfb
 * display. The static constructor starts the display server before any test runs; each test shows
 * a borderless form at fixed bounds, resolves a fresh IScreenShot, finds the form by its title and
 * checks the listed icon or the captured pixels. Placeholder supplies the embedded default icon as
 * base64 for comparison with the Icon strings that GetWindows returns.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using ScreenShot.Contracts;
using ScreenShot.IOC;
using Xunit;

namespace ScreenShot.Tests
{
    public class ScreenShotTests
    {
        static ScreenShotTests()
        {
            // The windows live on Xvfb :91; a server started here ends 5 s after its last client (this process) does.
            // If one is already running on :91 this one exits at once.
            Process.Start(new ProcessStartInfo("Xvfb", ":91 -screen 0 1024x768x24 -terminate 5") { UseShellExecute = false, RedirectStandardError = true });
            // Waits at most 50×100 ms = 5 s for the display's socket file, the sign that the
            // server accepts clients.
            for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X91"); i++)
            {
                Thread.Sleep(100);
            }
            // Set before any form is created, so every window in these tests opens on :91.
            Environment.SetEnvironmentVariable("DISPLAY", ":91");
        }

        private static IScreenShot Resolve()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<ScreenShotModule>();
            // A new container per call, so no state is shared between tests.
            return builder.Build().Resolve<IScreenShot>();
        }

        private static Form Show(string title, Color colour, bool showIcon = true)
        {
            // Without a border or title bar the window's pixels are only the back colour, which
            // the capture test relies on.
            var form = new Form { Text = title, BackColor = colour, ShowIcon = showIcon, FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(40, 30, 200, 120) };
            form.Show();
            // About one second (50×20 ms) of event pumping so the window is mapped and painted
            // before it is listed or captured.
            for (var i = 0; i < 50; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return form;
        }

        private static string Placeholder()
        {
            // The resource name must match exactly, or the stream is null and CopyTo throws.
            using var s = typeof(ScreenShotModule).Assembly.GetManifestResourceStream("ScreenShot.defaulticon.png");
            using var ms = new MemoryStream();
            s.CopyTo(ms);
            return Convert.ToBase64String(ms.ToArray());
        }

        [Fact]
        public void GetWindowsListsTheFormWithItsTitleAndIcon()
        {
            using var form = Show("Listed form", Color.Blue);
            var window = Resolve().GetWindows().Single(w => w.Name == "Listed form");

            // A form showing its icon must not get the placeholder, and its icon must still decode
            // as an image.
            Assert.NotEqual(Placeholder(), window.Icon);
            using var icon = Image.FromStream(new MemoryStream(Convert.FromBase64String(window.Icon)));
            Assert.True(icon.Width > 0);
        }

        [Fact]
        public void AWindowWithoutIconGetsThePlaceholder()
        {
            using var form = Show("Form without icon", Color.Green, showIcon: false);
            var window = Resolve().GetWindows().Single(w => w.Name == "Form without icon");

            // With ShowIcon off, the listed icon is the embedded placeholder, byte for byte as
            // base64.
            Assert.Equal(Placeholder(), window.Icon);
        }

        [Fact]
        public void CaptureCopiesTheWindowsPixels()
        {
            using var form = Show("Captured form", Color.FromArgb(200, 40, 90));
            var screenShot = Resolve();
            var window = screenShot.GetWindows().Single(w => w.Name == "Captured form");

            using var bitmap = screenShot.Capture(window.Handle);

            // The capture must match the form's size exactly, and every pixel must equal its back
            // colour.
            Assert.Equal(form.Size, bitmap.Size);
            for (var y = 0; y < bitmap.Height; y++)
            {
                for (var x = 0; x < bitmap.Width; x++)
                {
                    Assert.Equal(Color.FromArgb(200, 40, 90).ToArgb(), bitmap.GetPixel(x, y).ToArgb());
                }
            }
        }
    }
}
