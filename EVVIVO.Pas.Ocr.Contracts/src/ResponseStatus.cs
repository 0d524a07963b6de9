/*
 * Outcome of an OCR request: a status code and an optional message, both private and written to
 * JSON.
 */
namespace EVVIVO.Pas.Ocr.Contracts
{
    public class ResponseStatus
    {
        public enum Status
        {
            OK,
            ERROR,
            /// <summary>
            /// Failed is an alias that shares ERROR's value, so the two compare equal.
            /// </summary>
            Failed = ERROR
        };

        /// <summary>
        /// No getter is shown, so both values are reachable only through serialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        private Status Stat;
        [Newtonsoft.Json.JsonProperty]
        private string Message;

        public ResponseStatus(Status status, string message = null)
        {
            Stat = status;
            Message = message;
        }

        public static ResponseStatus Default()
        {
            return new ResponseStatus(Status.OK);
        }
    }
}
