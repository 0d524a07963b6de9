/*
 * Contract for an OCR engine: its name, the MIME types and result levels it offers, and OCR from
 * several image sources into OcrContainer trees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace EVVIVO.Pas.Ocr.Contracts
{
    public interface IOcrProvider : IDisposable
    {
        string Name { get; }
        List<string> SupportedMimeTypes { get; }
        List<OcrContainer.IteratorLevel> ProvidedIterators { get; }
        
        OcrContainer Ocr(string imageUrl);
        OcrContainer Ocr(Image image);
        OcrContainer Ocr(byte[] imageBytes);
        OcrContainer Ocr(Stream imageFileStream);

        /// <summary>
        /// Takes only the listed pages of a multi-page document and returns one result tree per int
        /// key.
        /// </summary>
        Dictionary<int, OcrContainer> OcrPages(Stream documentStream, List<int> pageNumbers);
    }
}
