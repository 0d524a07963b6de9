// Part of the Aspose stand-in: the plain layout every renderer shares. Text is wrapped into lines of
// a fixed width, lines are cut into pages, and a page's lines are drawn in black on white.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Aspose
{
    internal static class TextPages
    {
        public const float FontPoints = 11;
        public const float LinePoints = 15;

        /// <summary>Reads a loader's stream from its start, as the callers hand streams on right after writing them.</summary>
        public static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        public static List<string> Wrap(IEnumerable<string> paragraphs, int charsPerLine)
        {
            var lines = new List<string>();
            foreach (var paragraph in paragraphs)
            {
                var line = "";
                foreach (var word in Regex.Split(paragraph.Trim(), @"\s+"))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > charsPerLine)
                    {
                        lines.Add(line);
                        line = "";
                    }
                    line = line.Length == 0 ? word : line + " " + word;
                }
                lines.Add(line);
            }
            return lines;
        }

        public static List<List<string>> Paginate(List<string> lines, int linesPerPage)
        {
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count; i += linesPerPage)
                pages.Add(lines.Skip(i).Take(linesPerPage).ToList());
            if (pages.Count == 0)
                pages.Add(new List<string>());
            return pages;
        }

        /// <summary>Draws lines from (left, top) given in points; <paramref name="scale"/> is pixels a point.</summary>
        public static void Draw(Graphics graphics, IEnumerable<string> lines, float x, float y, float left, float top, float scale, float fontPoints = FontPoints)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(1, fontPoints * scale), GraphicsUnit.Pixel))
            {
                var lineY = top;
                foreach (var line in lines)
                {
                    graphics.DrawString(line, font, Brushes.Black, x + left * scale, y + lineY * scale);
                    lineY += fontPoints * LinePoints / FontPoints;
                }
            }
        }
    }
}
