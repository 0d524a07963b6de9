/*
 * Runs the OCR worker program through WorkerClient on bitmaps drawn with known text in known
 * places. The tests check words, positions and confidence, repeated work answered by Guid, and a
 * clean exit once the client is disposed. They also check the failed status when TESSDATA_PREFIX
 * points to an empty folder. Words flattens the response's regions into their word containers
 * after checking the OK status.
 */
using EVVIVO.Pas.Ocr.Contracts;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace EVVIVO.Ocr.Pas.Worker.Tests
{
    public class OcrWorkerTests
    {
        static Bitmap Page(params string[] lines)
        {
            // Each line gets 110 px of height plus a 40 px margin: two lines give a 260 px high
            // page, with text at y 30 and y 140.
            var page = new Bitmap(900, 110 * lines.Length + 40);
            using (var graphics = Graphics.FromImage(page))
            using (var font = new Font(FontFamily.GenericSansSerif, 40, GraphicsUnit.Pixel))
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++)
                {
                    graphics.DrawString(lines[i], font, Brushes.Black, 30, 30 + 110 * i);
                }
            }
            return page;
        }

        static OcrContainer[] Words(JObject response)
        {
            Assert.Equal(ResponseStatus.Status.OK, response["Status"]["Stat"].ToObject<ResponseStatus.Status>());
            // The result's children are regions, and each region's children are words. SelectMany
            // keeps them in region order, then word order.
            return response.ToObject<OcrResponse>().Result.Children.SelectMany(region => region.Children).ToArray();
        }

        [Fact]
        public void TwoDrawnLinesComeBackAsWordsInTheirPlaces()
        {
            using (var client = new WorkerClient())
            using (var image = Page("QUICK BROWN FOX", "JUMPS OVER"))
            {
                var words = Words(client.Send(image, out Guid guid));

                Assert.Equal(new[] { "QUICK", "BROWN", "FOX", "JUMPS", "OVER" }, words.Select(w => w.Text));
                foreach (var word in words)
                {
                    int line = word.Text == "JUMPS" || word.Text == "OVER" ? 1 : 0;
                    Assert.InRange(word.Bounds.Y, 30 + 110 * line, 80 + 110 * line);
                    Assert.InRange(word.Bounds.Height, 20, 50);
                    Assert.InRange(word.Confidence, 50, 100);
                }
                Assert.InRange(words[0].Bounds.X, 25, 45);
                Assert.InRange(words[3].Bounds.X, 25, 45);
                // Each word ends before the next one starts, so the words of a line come back left
                // to right without overlapping.
                Assert.True(words[0].Bounds.X + words[0].Bounds.Width < words[1].Bounds.X);
                Assert.True(words[1].Bounds.X + words[1].Bounds.Width < words[2].Bounds.X);
            }
        }

        [Fact]
        public void SeveralPiecesOfWorkInARowAnswerEachAndTheWorkerStopsWithItsManager()
        {
            var client = new WorkerClient();
            using (client)
            {
                foreach (var text in new[] { "FIRST PAGE", "SECOND PAGE", "THIRD PAGE" })
                {
                    using (var image = Page(text))
                    {
                        var response = client.Send(image, out Guid guid);
                        // The response carries the Guid of the work it answers.
                        Assert.Equal(guid, (Guid)response["Guid"]);
                        Assert.Equal(text, string.Join(" ", Words(response).Select(w => w.Text)));
                    }
                }
            }
            // Dispose has closed the work pipe by now. The worker must have ended on its own with
            // exit code 0.
            Assert.True(client.Worker.HasExited && client.Worker.ExitCode == 0);
        }

        [Fact]
        public void MissingLanguageDataComesBackAsFailedWithItsMessage()
        {
            // The folder is new and empty, so the worker cannot find language data for 'eng'.
            string emptyTessdata = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            using (var client = new WorkerClient(emptyTessdata))
            using (var image = Page("NOTHING"))
            {
                var response = client.Send(image, out Guid guid);

                Assert.Equal(guid, (Guid)response["Guid"]);
                Assert.Equal(ResponseStatus.Status.Failed, response["Status"]["Stat"].ToObject<ResponseStatus.Status>());
                Assert.Contains("Failed loading language 'eng'", (string)response["Status"]["Message"]);
                // On failure the result is null.
                Assert.Null(response["Result"].ToObject<OcrContainer>());
            }
            Directory.Delete(emptyTessdata);
        }
    }
}
