// Stand-in for Aspose.Words: a document is the text of a DOCX (Open XML SDK), RTF (RtfPipe), HTML
// (HtmlAgilityPack), MHTML (MimeKit), XML or plain text file, laid out on US Letter pages.
using Aspose.Words.Rendering;
using DocumentFormat.OpenXml.Packaging;
using HtmlAgilityPack;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Aspose.Words
{
    public class Document
    {
        internal const float PageWidth = 612, PageHeight = 792, Margin = 72;
        private readonly List<List<string>> _pages;

        /// <summary>
        /// Only the text is kept, wrapped at 80 characters, with no fonts, images or tables,
        /// whereas Aspose.Words lays all of these out.
        /// </summary>
        public Document(Stream stream)
        {
            var bytes = TextPages.ReadAll(stream);
            var lines = TextPages.Wrap(ReadParagraphs(bytes), 80);
            _pages = TextPages.Paginate(lines, (int)((PageHeight - 2 * Margin) / TextPages.LinePoints));
        }

        public int PageCount => _pages.Count;

        /// <summary>
        /// Every page reports the US Letter size here and pageIndex is not read, whereas
        /// Aspose.Words gives each page its own size.
        /// </summary>
        public PageInfo GetPageInfo(int pageIndex) => new PageInfo(PageWidth, PageHeight);

        /// <summary>Draws the page into the given box (in pixels); returns the scale used.</summary>
        public float RenderToSize(int pageIndex, Graphics graphics, float x, float y, float width, float height)
        {
            var scale = Math.Min(width / PageWidth, height / PageHeight);
            TextPages.Draw(graphics, _pages[pageIndex], x, y, Margin, Margin, scale);
            return scale;
        }

        private static IEnumerable<string> ReadParagraphs(byte[] bytes)
        {
            if (bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K')
            {
                using (var docx = WordprocessingDocument.Open(new MemoryStream(bytes), false))
                    return docx.MainDocumentPart.Document.Body
                        .Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).ToList();
            }
            if (bytes.Length > 3 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
                throw new NotSupportedException("This stand-in does not read binary Word (.doc) documents.");

            string text;
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                text = reader.ReadToEnd();
            var start = text.TrimStart();
            if (start.StartsWith(@"{\rtf"))
                return HtmlParagraphs(RtfPipe.Rtf.ToHtml(text));
            if (start.StartsWith("<?xml") && start.IndexOf("<html", StringComparison.OrdinalIgnoreCase) < 0)
                return XDocument.Parse(start).Descendants().Where(e => !e.HasElements).Select(e => e.Value);
            if (text.IndexOf("MIME-Version:", StringComparison.OrdinalIgnoreCase) >= 0 && !start.StartsWith("<"))
            {
                var message = MimeMessage.Load(new MemoryStream(bytes));
                return message.HtmlBody != null ? HtmlParagraphs(message.HtmlBody) : message.TextBody.Split('\n');
            }
            if (start.StartsWith("<"))
                return HtmlParagraphs(text);
            return text.Split('\n');
        }

        /// <summary>The text of an HTML page, a paragraph for each block.</summary>
        internal static IEnumerable<string> HtmlParagraphs(string html)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            var text = new StringBuilder();
            foreach (var node in document.DocumentNode.DescendantsAndSelf())
            {
                if (node.NodeType == HtmlNodeType.Text && !node.Ancestors().Any(a => a.Name == "script" || a.Name == "style" || a.Name == "head"))
                    text.Append(HtmlEntity.DeEntitize(node.InnerText).Replace('\n', ' '));
                else if (node.NodeType == HtmlNodeType.Element && "p div br tr li h1 h2 h3 h4 h5 h6 table".Split(' ').Contains(node.Name))
                    text.Append('\n');
            }
            return text.ToString().Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0);
        }
    }
}

namespace Aspose.Words.Rendering
{
    public class PageInfo
    {
        private readonly float _widthPoints, _heightPoints;

        internal PageInfo(float widthPoints, float heightPoints)
        {
            _widthPoints = widthPoints;
            _heightPoints = heightPoints;
        }

        public Size GetSizeInPixels(float scale, float dpi)
            => new Size((int)(_widthPoints / 72 * dpi * scale), (int)(_heightPoints / 72 * dpi * scale));
    }
}
