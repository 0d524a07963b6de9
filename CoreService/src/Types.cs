/*
 * Defines the message contracts for uploading batch bytes. The bytes travel in the message body,
 * and the checksum, completion flag, append name and, in the identifiable form, user token and
 * source name travel as headers. Every header is marked MustUnderstand, so the receiver must
 * process it.
 */
using System.ServiceModel;

namespace CoreService
{
    [MessageContract]
    public class BatchUploadRequest
    {
        [MessageBodyMember(Order = 1)]
        public byte[] UploadBytes;
        [MessageHeader(MustUnderstand = true)]
        public string MD5;
        [MessageHeader(MustUnderstand = true)]
        public bool CompletesUpload;
        [MessageHeader(MustUnderstand = true)]
        public string AppendName;
        public BatchUploadRequest() { }
        /// <summary>
        /// This constructor leaves CompletesUpload false and AppendName null.
        /// </summary>
        public BatchUploadRequest(byte[] uploadBytes, string md5)
        {
            this.UploadBytes = uploadBytes;
            this.MD5 = md5;
        }
    }

    [MessageContract]
    public class IdentifiableBatchUploadRequest
    {
        [MessageBodyMember(Order = 1)]
        public byte[] UploadBytes;
        [MessageHeader(MustUnderstand = true)]
        public string MD5;
        [MessageHeader(MustUnderstand = true)]
        public bool CompletesUpload;
        [MessageHeader(MustUnderstand = true)]
        public string AppendName;
        [MessageHeader(MustUnderstand = true)]
        public string UserToken;
        [MessageHeader(MustUnderstand = true)]
        public string SourceName;
        
        public IdentifiableBatchUploadRequest() { }
        /// <summary>
        /// This adds the caller's token and source name to the fields of the plain upload request,
        /// and every header is set from its argument.
        /// </summary>
        public IdentifiableBatchUploadRequest(byte[] uploadBytes, string md5, bool completesUpload, string appendName, string userToken, string sourceName)
        {
            this.UploadBytes = uploadBytes;
            this.MD5 = md5;
            this.CompletesUpload = completesUpload;
            this.AppendName = appendName;
            this.UserToken = userToken;
            this.SourceName = sourceName;
        }
    }

    [MessageContract]
    public class BatchUploadResponse
    {
        [MessageHeader(MustUnderstand = true)]
        public bool Success = true;
        [MessageHeader(MustUnderstand = true)]
        public string Exception;

        [MessageHeader(MustUnderstand = true)]
        public string AppendName;

        public BatchUploadResponse() { }
        /// <summary>
        /// AppendName is not set here and stays null.
        /// </summary>
        public BatchUploadResponse(bool success, string exception )
        {
            Success = success;
            Exception = exception;
        }
    }
}
