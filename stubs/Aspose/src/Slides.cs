// Stand-in for Aspose.Slides: a presentation (PPTX, read with the Open XML SDK) is the text of each
// slide, drawn top-down on a white slide of the presentation's size.
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using P = DocumentFormat.OpenXml.Presentation;

namespace Aspose.Slides
{
    public class Presentation : IDisposable
    {
        private const float EmuPerPoint = 12700;

        public Presentation(Stream stream)
        {
            var bytes = TextPages.ReadAll(stream);
            if (bytes.Length < 2 || bytes[0] != 'P' || bytes[1] != 'K')
                throw new NotSupportedException("This stand-in reads PowerPoint Open XML (.pptx) presentations only.");
            using (var document = PresentationDocument.Open(new MemoryStream(bytes), false))
            {
                var part = document.PresentationPart;
                var size = part.Presentation.SlideSize;
                SlideSize = new SlideSize(new SizeF((size?.Cx ?? 9144000) / EmuPerPoint, (size?.Cy ?? 6858000) / EmuPerPoint));
                foreach (var id in part.Presentation.SlideIdList.Elements<P.SlideId>())
                {
                    var slide = (SlidePart)part.GetPartById(id.RelationshipId);
                    var paragraphs = slide.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>().Select(p => p.InnerText);
                    Slides.Add(new Slide(this, TextPages.Wrap(paragraphs, 60)));
                }
            }
        }

        public List<Slide> Slides { get; } = new List<Slide>();

        public SlideSize SlideSize { get; }

        public void Dispose()
        {
        }
    }

    public class SlideSize
    {
        internal SlideSize(SizeF size)
        {
            Size = size;
        }

        /// <summary>The slide's size in points.</summary>
        public SizeF Size { get; }
    }

    public class Slide
    {
        private const float FontPoints = 18, Margin = 36;
        private readonly Presentation _presentation;
        private readonly List<string> _lines;

        internal Slide(Presentation presentation, List<string> lines)
        {
            _presentation = presentation;
            _lines = lines;
        }

        public Bitmap GetThumbnail(Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            bitmap.SetResolution(96, 96);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                TextPages.Draw(graphics, _lines, 0, 0, Margin, Margin, size.Width / _presentation.SlideSize.Size.Width, FontPoints);
            }
            return bitmap;
        }
    }
}
