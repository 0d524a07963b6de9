/*
 * Contract for queueing images for OCR with a per-image callback and for starting, stopping or
 * killing workers.
 */
using System;
using System.Drawing;
using EVVIVO.Ocr.Pas.Worker;

namespace EVVIVO.Pas.Ocr.Contracts
{
    public interface IOcrManager
    {
        void AddToOcrQueue(Image image, Action<OcrResponse> callback);
        void StartWorkers();
        void Stop();
        void ForceKillWorkers();
        
    }
}
