/*
 * Shows a form of its own and pumps its messages briefly, then builds an Autofac container from
 * ScreenShotModule and resolves IScreenShot. It prints each window that GetWindows returns, picks
 * the first whose name contains the title argument, and saves that window's capture as a PNG. With
 * no arguments, the title matches the program's own form, so the form is what gets captured. The
 * exit code is 1 when no window matches and 0 after the file is saved.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using ScreenShot.Contracts;
using ScreenShot.IOC;

namespace ScreenShotExample
{
    // Lists the visible windows and saves a capture of one as PNG:
    //   ScreenShotExample.exe [output.png] [part of the window's title]
    // It opens a window of its own first, so that a bare X display has one to capture.
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var output = args.Length > 0 ? args[0] : "capture.png";
            var title = args.Length > 1 ? args[1] : "ScreenShot example";

            using var form = new Form { Text = "ScreenShot example", BackColor = Color.SteelBlue, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(50, 50, 320, 200) };
            form.Controls.Add(new Label { Text = "Captured by ScreenShot", ForeColor = Color.White, AutoSize = true, Location = new Point(20, 20) });
            form.Show();
            // About half a second (25 rounds of 20 ms) of DoEvents, so the form can show and paint
            // before windows are listed; Main runs no message loop of its own.
            for (var i = 0; i < 25; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }

            var builder = new ContainerBuilder();
            builder.RegisterModule<ScreenShotModule>();
            var screenShot = builder.Build().Resolve<IScreenShot>();

            var windows = screenShot.GetWindows();
            foreach (var window in windows)
            {
                Console.WriteLine($"{window.Handle,10}  {window.Name}");
            }

            // Contains is ordinal and case-sensitive, and the first match in the order GetWindows
            // returns wins.
            var target = windows.FirstOrDefault(w => w.Name.Contains(title));
            if (target == null)
            {
                Console.WriteLine($"No visible window's title contains \"{title}\".");
                return 1;
            }

            using var bitmap = screenShot.Capture(target.Handle);
            bitmap.Save(output, ImageFormat.Png);
            Console.WriteLine($"Saved the {bitmap.Width}x{bitmap.Height} capture of \"{target.Name}\" to {output}");
            return 0;
        }
    }
}
