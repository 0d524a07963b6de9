/*
 * Recognises text in images through the tesseract command-line program. Every input form ends up
 * as a file on disk: Image and Stream inputs are written to temporary files that are deleted
 * afterwards, and byte arrays go through the Stream path. Recognize runs tesseract once on the
 * file and parses its TSV output into one container tree per page, keyed by page number. The
 * single-image overloads take page 1 of that dictionary, and OcrPages keeps only the pages asked
 * for.
 */
using EVVIVO.Pas.Ocr.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace EVVIVO.Ocr.Tesseract
{
    /// <summary>
    /// Recognises text with the tesseract program (on the PATH, with its language data): runs
    /// "tesseract image stdout tsv" and turns each page's word boxes into a Page -> Region -> Word tree.
    /// A region is a block of tesseract's; confidences are tesseract's, 0 to 100.
    /// </summary>
    public class TesseractOcr : IOcrProvider
    {
        public string Name => "Tesseract";

        public List<string> SupportedMimeTypes => new List<string> { "image/tiff", "image/png", "image/jpeg", "image/bmp", "image/gif" };

        public List<OcrContainer.IteratorLevel> ProvidedIterators => new List<OcrContainer.IteratorLevel>
        {
            OcrContainer.IteratorLevel.Page, OcrContainer.IteratorLevel.Region, OcrContainer.IteratorLevel.Word
        };

        public OcrContainer Ocr(string imageUrl)
        {
            // Takes page 1 of the result; if tesseract reports no page for the file, the indexer
            // throws KeyNotFoundException.
            return Recognize(imageUrl)[1];
        }

        public OcrContainer Ocr(Image image)
        {
            string file = Path.GetTempFileName();
            try
            {
                // Saved as PNG, one of the supported types, whatever format the Image was loaded
                // from.
                image.Save(file, ImageFormat.Png);
                return Ocr(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        public OcrContainer Ocr(byte[] imageBytes)
        {
            return Ocr(new MemoryStream(imageBytes));
        }

        public OcrContainer Ocr(Stream imageFileStream)
        {
            return OcrPages(imageFileStream, new List<int> { 1 })[1];
        }

        /// <param name="pageNumbers">1-based, as tesseract counts the pages of a multi-page TIFF</param>
        public Dictionary<int, OcrContainer> OcrPages(Stream documentStream, List<int> pageNumbers)
        {
            string file = Path.GetTempFileName();
            try
            {
                using (FileStream fileStream = File.Create(file))
                {
                    // Copies from the stream's current position, because tesseract needs a path
                    // rather than a stream.
                    documentStream.CopyTo(fileStream);
                }
                // Tesseract recognises every page of the file, and pages not in pageNumbers are
                // dropped afterwards; a requested number the file lacks is simply absent from the
                // result.
                return Recognize(file).Where(p => pageNumbers.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        public void Dispose()
        {
        }

        Dictionary<int, OcrContainer> Recognize(string file)
        {
            var startInfo = new ProcessStartInfo("tesseract", "\"" + file + "\" stdout tsv")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // one thread a page: tesseract's OpenMP threads spin, and are many times slower, on a busy machine
            startInfo.EnvironmentVariables["OMP_THREAD_LIMIT"] = "1";
            string tsv;
            using (Process process = Process.Start(startInfo))
            {
                // Standard error is drained asynchronously while standard output is read to its
                // end; reading the two one after the other could block if tesseract filled the
                // error pipe while this side waited on output.
                var error = process.StandardError.ReadToEndAsync();
                tsv = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    // error.Result waits, if needed, for the rest of standard error before the
                    // message is built.
                    throw new InvalidOperationException("tesseract could not read " + file + ": " + error.Result.Trim());
                }
            }

            // columns: level page_num block_num par_num line_num word_num left top width height conf text
            var rows = tsv.Split('\n').Skip(1).Select(l => l.TrimEnd('\r').Split('\t')).Where(c => c.Length == 12).ToList();
            // Keyed by tesseract's page_num; in the level column, 1 marks a page row, 2 a block
            // and 5 a word.
            var pages = new Dictionary<int, OcrContainer>();
            foreach (var pageRow in rows.Where(c => c[0] == "1"))
            {
                // Word rows with blank text are left out, so they add neither an empty word nor a
                // confidence to any average.
                var words = rows.Where(c => c[0] == "5" && c[1] == pageRow[1] && c[11].Trim().Length > 0).ToList();
                // The page's confidence is the mean over its words, not the value on the page row,
                // while its bounds come from the page row.
                var page = new OcrContainer(null, Confidence(words), Bounds(pageRow), null, Name);
                page.InitChildren(OcrContainer.IteratorLevel.Region);
                foreach (var blockRow in rows.Where(c => c[0] == "2" && c[1] == pageRow[1]))
                {
                    var blockWords = words.Where(c => c[2] == blockRow[2]).ToList();
                    // A block with no word that has text adds no region.
                    if (blockWords.Count == 0)
                    {
                        continue;
                    }
                    var lines = blockWords.GroupBy(c => c[3] + " " + c[4]).Select(l => string.Join(" ", l.Select(c => c[11])));
                    var region = new OcrContainer(string.Join("\n", lines), Confidence(blockWords), Bounds(blockRow));
                    region.InitChildren(OcrContainer.IteratorLevel.Word);
                    foreach (var wordRow in blockWords)
                    {
                        // A word's confidence is its own conf value, the average of a one-row
                        // list.
                        region.AddChild(new OcrContainer(wordRow[11], Confidence(new List<string[]> { wordRow }), Bounds(wordRow)));
                    }
                    page.AddChild(region);
                }
                // The page text is the region texts joined by newlines, in block order.
                page.Text = string.Join("\n", page.Children.Select(r => r.Text));
                pages[int.Parse(pageRow[1])] = page;
            }
            return pages;
        }

        /// <summary>
        /// Columns 6 to 9 are left, top, width and height; int.Parse throws on anything but an
        /// integer.
        /// </summary>
        static Rect Bounds(string[] row)
        {
            return new Rect { X = int.Parse(row[6]), Y = int.Parse(row[7]), Width = int.Parse(row[8]), Height = int.Parse(row[9]) };
        }

        static float Confidence(List<string[]> words)
        {
            // Mean of the conf column, or 0 for no rows; parsed with the invariant culture because
            // tesseract writes a decimal point, which a comma-decimal culture would misread.
            return words.Count == 0 ? 0 : words.Average(c => float.Parse(c[10], CultureInfo.InvariantCulture));
        }
    }
}
