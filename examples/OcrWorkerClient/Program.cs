/*
 * Acts as the server side of a pipe pair with a child worker process: both pipes are created
 * before the worker starts, the work is serialized to one pipe and a JSON reply is read from the
 * other, and the reply's Result is printed word by word.
 */
using EVVIVO.Ocr.Pas.Host;
using EVVIVO.Ocr.Pas.Worker;
using EVVIVO.Pas.Ocr.Contracts;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;

namespace OcrWorkerClient
{
    // Example: the client's part of the PAS OCR worker. It serves the worker's two pipes, starts
    // EVVIVO.Ocr.Pas.Worker.exe, sends one OcrWork, prints the words and their boxes, and closes the
    // pipes, upon which the worker stops. Usage: OcrWorkerClient.exe [image]; without one it draws one.
    class Program
    {
        const string Name = "Example";

        static void Main(string[] args)
        {
            var work = new OcrWork(args.Length > 0 ? Image.FromFile(args[0]) : Draw("Hello from the OCR worker", "Second line of words"));
            Process worker;
            JObject response;
            // Pipe names are the shared prefixes plus Name, which is also passed to the worker as
            // its argument, so both sides build the same names.
            using (var workPipe = new NamedPipeServerStream(OcrWork.OCR_WORK_PIPE_NAME + Name, PipeDirection.Out))
            using (var responsePipe = new NamedPipeServerStream(OcrResponse.OCR_RESPONSE_NAME + Name, PipeDirection.In))
            {
                // Started only after both pipe servers exist, so the worker's connections have
                // something to reach.
                worker = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVVIVO.Ocr.Pas.Worker.exe"), Name) { UseShellExecute = false });
                workPipe.WaitForConnection();
                OcrWorker.Serialize(work, workPipe);
                responsePipe.WaitForConnection();
                // Read as a JObject so that Result and Status can be looked up by name.
                response = OcrWorker.Deserialize<JObject>(responsePipe);
            }

            OcrContainer page = response["Result"].ToObject<OcrContainer>();
            // A null Result means failure, with the reason in Status.Message.
            if (page == null)
            {
                Console.WriteLine("Failed: " + response["Status"]["Message"]);
            }
            else foreach (OcrContainer region in page.Children)
            {
                foreach (OcrContainer word in region.Children)
                {
                    Console.WriteLine("{0,-12} x {1,4} y {2,4} w {3,4} h {4,4}  confidence {5:0}", word.Text, word.Bounds.X, word.Bounds.Y, word.Bounds.Width, word.Bounds.Height, word.Confidence);
                }
            }
            worker.WaitForExit();
        }

        static Image Draw(params string[] lines)
        {
            // A 1000 px wide image with a 100 px band per line plus 40 px of margin: two lines
            // give 1000 by 240, with the text drawn at y 30 and 130.
            var image = new Bitmap(1000, 100 * lines.Length + 40);
            using (var graphics = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 40, GraphicsUnit.Pixel))
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++)
                {
                    graphics.DrawString(lines[i], font, Brushes.Black, 30, 30 + 100 * i);
                }
            }
            return image;
        }
    }
}
