/*
 * Reply to one OcrWork, pairing an OCR result with a status and the Guid of the work it answers.
 */
using System;
using EVVIVO.Ocr.Pas.Host;
using EVVIVO.Pas.Ocr.Contracts;

namespace EVVIVO.Ocr.Pas.Worker
{
    public class OcrResponse
    {
        public const String OCR_RESPONSE_NAME = "OcrResponsePipe";

        public OcrContainer Result;
        public ResponseStatus Status;
        public Guid Guid;

        public OcrResponse(OcrContainer result, OcrWork ocrWork, ResponseStatus status = null)
        {
            Result = result;
            // With no work given, Guid stays Guid.Empty.
            if (ocrWork != null)
            {
                Guid = ocrWork.Guid;
            }

            // A null status becomes an OK status with no message.
            if (status == null)
            {
                Status = ResponseStatus.Default();
            }
            else
            {
                Status = status;
            }
        }
    }
}
