namespace EVVIVO.Pas.Ocr.Contracts
{
    public class ResponseStatus
    {
        public enum Status
        {
            OK,
            ERROR
        };

        private Status Stat;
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
