// Stand-in for Aspose.Cells: a workbook (XLS or XLSX, read with NPOI) is the displayed values of its
// cells; each sheet is drawn as a grid of cells on US Letter pages.
using Aspose.Cells.Drawing;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Aspose.Cells
{
    public class Workbook : IDisposable
    {
        public Workbook(Stream stream)
        {
            var formatter = new DataFormatter();
            using (var workbook = WorkbookFactory.Create(new MemoryStream(TextPages.ReadAll(stream))))
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    var sheet = workbook.GetSheetAt(i);
                    var rows = new List<string[]>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                    {
                        var row = sheet.GetRow(r);
                        rows.Add(row == null ? new string[0] : Enumerable.Range(0, Math.Max((int)row.LastCellNum, 0))
                            .Select(c => row.GetCell(c) == null ? "" : formatter.FormatCellValue(row.GetCell(c))).ToArray());
                    }
                    Worksheets.Add(new Worksheet { Name = sheet.SheetName, Rows = rows });
                }
        }

        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        public void Dispose()
        {
        }
    }

    public class Worksheet
    {
        public string Name { get; internal set; }

        internal List<string[]> Rows;
    }
}

namespace Aspose.Cells.Drawing
{
    public enum ImageType
    {
        Png,
        Jpeg
    }
}

namespace Aspose.Cells.Rendering
{
    public class ImageOrPrintOptions
    {
        public ImageType ImageType { get; set; }
        public int Quality { get; set; }
        public int HorizontalResolution { get; set; } = 96;
        public int VerticalResolution { get; set; } = 96;
    }

    public enum TiffCompression
    {
        CompressionCCITT3,
        CompressionCCITT4,
        CompressionLZW,
        CompressionRle,
        CompressionNone
    }

    public class SheetRender
    {
        private const float PageWidth = 612, PageHeight = 792, Margin = 36, RowHeight = 15, MaxColumnWidth = 135;
        private readonly Worksheet _sheet;
        private readonly ImageOrPrintOptions _options;
        /// <summary>
        /// Pages here are cut every 48 rows, (792 − 2·36) / 15, and never by width, whereas
        /// Aspose.Cells also adds pages for columns that do not fit.
        /// </summary>
        private readonly int _rowsPerPage = (int)((PageHeight - 2 * Margin) / RowHeight);

        public SheetRender(Worksheet sheet, ImageOrPrintOptions options)
        {
            _sheet = sheet;
            _options = options;
        }

        /// <summary>Pages of the sheet; an empty sheet has none.</summary>
        public int PageCount => (_sheet.Rows.Count + _rowsPerPage - 1) / _rowsPerPage;

        public Bitmap ToImage(int pageIndex)
        {
            var scale = _options.HorizontalResolution / 72f;
            var bitmap = new Bitmap((int)(PageWidth * scale), (int)(PageHeight * _options.VerticalResolution / 72f));
            bitmap.SetResolution(_options.HorizontalResolution, _options.VerticalResolution);
            var columns = Math.Max(1, _sheet.Rows.Max(r => r.Length));
            // Every column gets the same width, at most 135 points, so that all columns fit across
            // the 540-point text area; Aspose.Cells uses the sheet's own column widths instead.
            var columnWidth = Math.Min(MaxColumnWidth, (PageWidth - 2 * Margin) / columns);
            var rows = _sheet.Rows.Skip(pageIndex * _rowsPerPage).Take(_rowsPerPage).ToList();
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(System.Drawing.FontFamily.GenericSansSerif, TextPages.FontPoints * scale * 0.8f, GraphicsUnit.Pixel))
            {
                graphics.Clear(Color.White);
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < columns; c++)
                    {
                        var cell = new RectangleF((Margin + c * columnWidth) * scale, (Margin + r * RowHeight) * scale, columnWidth * scale, RowHeight * scale);
                        graphics.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                        if (c < rows[r].Length)
                            graphics.DrawString(rows[r][c], font, Brushes.Black, cell);
                    }
            }
            return bitmap;
        }
    }
}
