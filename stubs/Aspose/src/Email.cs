// Stand-in for Aspose.Email: reads MSG mail with MsgReader and EML mail with MimeKit into a MAPI-like
// message (subject, sender, recipients, dates, sensitivity, body, attachments), and saves it as MHTML
// (MimeKit): a header block and the body, which the Words stand-in can render.
using Aspose.Email.Mapi;
using MimeKit;
using MsgReader.Outlook;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Aspose.Email
{
    public abstract class LoadOptions
    {
    }

    public class EmlLoadOptions : LoadOptions
    {
    }

    public class MsgLoadOptions : LoadOptions
    {
    }

    public class SaveOptions
    {
        private SaveOptions()
        {
        }

        public static SaveOptions DefaultMhtml { get; } = new SaveOptions();
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiMessage : IDisposable
    {
        private string _htmlBody;
        private string _textBody;

        public string Subject { get; private set; }
        public string SenderEmailAddress { get; private set; }
        public MapiRecipientCollection Recipients { get; } = new MapiRecipientCollection();
        public DateTime ClientSubmitTime { get; private set; }
        public DateTime DeliveryTime { get; private set; }
        public MapiSensitivity Sensitivity { get; private set; }
        public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment>();

        public static MapiMessage Load(Stream stream, LoadOptions options)
        {
            var bytes = TextPages.ReadAll(stream);
            return options is MsgLoadOptions ? FromMsg(bytes) : FromEml(bytes);
        }

        private static MapiMessage FromEml(byte[] bytes)
        {
            var mail = MimeMessage.Load(new MemoryStream(bytes));
            var message = new MapiMessage
            {
                Subject = mail.Subject,
                SenderEmailAddress = mail.From.Mailboxes.FirstOrDefault()?.Address,
                ClientSubmitTime = mail.Date.DateTime,
                DeliveryTime = mail.Date.DateTime,
                _htmlBody = mail.HtmlBody,
                _textBody = mail.TextBody
            };
            Enum.TryParse(mail.Headers["Sensitivity"]?.Replace("-", ""), true, out MapiSensitivity sensitivity);
            message.Sensitivity = sensitivity;
            message.AddRecipients(mail.To.Mailboxes.Select(m => m.Address), MapiRecipientType.MAPI_TO);
            message.AddRecipients(mail.Cc.Mailboxes.Select(m => m.Address), MapiRecipientType.MAPI_CC);
            message.AddRecipients(mail.Bcc.Mailboxes.Select(m => m.Address), MapiRecipientType.MAPI_BCC);
            foreach (var part in mail.Attachments.OfType<MimePart>())
            {
                var content = new MemoryStream();
                part.Content.DecodeTo(content);
                message.Attachments.Add(new MapiAttachment(part.FileName, content.ToArray(), false));
            }
            return message;
        }

        private static MapiMessage FromMsg(byte[] bytes)
        {
            using (var mail = new Storage.Message(new MemoryStream(bytes)))
            {
                var message = new MapiMessage
                {
                    Subject = mail.Subject,
                    SenderEmailAddress = mail.Sender?.Email,
                    ClientSubmitTime = mail.SentOn?.DateTime ?? default(DateTime),
                    DeliveryTime = mail.ReceivedOn?.DateTime ?? default(DateTime),
                    _htmlBody = mail.BodyHtml,
                    _textBody = mail.BodyText
                };
                foreach (var recipient in mail.Recipients)
                    message.Recipients.Add(new MapiRecipient
                    {
                        EmailAddress = recipient.Email,
                        RecipientType = recipient.Type == RecipientType.Cc ? MapiRecipientType.MAPI_CC
                            : recipient.Type == RecipientType.Bcc ? MapiRecipientType.MAPI_BCC : MapiRecipientType.MAPI_TO
                    });
                foreach (var attachment in mail.Attachments.OfType<Storage.Attachment>())
                    message.Attachments.Add(new MapiAttachment(attachment.FileName, attachment.Data, attachment.Hidden));
                return message;
            }
        }

        private void AddRecipients(IEnumerable<string> addresses, MapiRecipientType type)
        {
            foreach (var address in addresses)
                Recipients.Add(new MapiRecipient { EmailAddress = address, RecipientType = type });
        }

        /// <summary>Writes the message as MHTML: its header block, then its body.</summary>
        public void Save(Stream stream, SaveOptions options)
        {
            string Addresses(MapiRecipientType type) => string.Join("; ", Recipients.Where(r => r.RecipientType == type).Select(r => r.EmailAddress));
            var header = $"<p>From: {WebUtility.HtmlEncode(SenderEmailAddress)}</p><p>Sent: {ClientSubmitTime}</p>"
                + $"<p>To: {WebUtility.HtmlEncode(Addresses(MapiRecipientType.MAPI_TO))}</p><p>Cc: {WebUtility.HtmlEncode(Addresses(MapiRecipientType.MAPI_CC))}</p>"
                + $"<p>Subject: {WebUtility.HtmlEncode(Subject)}</p><hr>";
            var body = _htmlBody ?? "<p>" + WebUtility.HtmlEncode(_textBody ?? "").Replace("\n", "</p><p>") + "</p>";
            var mhtml = new MimeMessage();
            mhtml.Subject = Subject;
            mhtml.Body = new TextPart("html") { Text = "<html><body>" + header + body + "</body></html>" };
            mhtml.WriteTo(stream);
        }

        public void Dispose()
        {
        }
    }

    public class MapiAttachment
    {
        private readonly byte[] _content;

        internal MapiAttachment(string fileName, byte[] content, bool hidden)
        {
            LongFileName = fileName;
            _content = content ?? new byte[0];
            if (hidden)
                Properties[MapiPropertyTag.PR_ATTACHMENT_HIDDEN] = new MapiProperty(true);
        }

        public string LongFileName { get; }

        /// <summary>
        /// Holds at most the hidden flag here, and only for MSG attachments, whereas Aspose.Email
        /// fills it with the attachment's MAPI properties.
        /// </summary>
        public MapiPropertyCollection Properties { get; } = new MapiPropertyCollection();

        public void Save(Stream stream) => stream.Write(_content, 0, _content.Length);
    }

    public class MapiPropertyCollection : Dictionary<long, MapiProperty>
    {
    }

    public class MapiProperty
    {
        private readonly object _value;

        internal MapiProperty(object value)
        {
            _value = value;
        }

        public bool GetBoolean() => Convert.ToBoolean(_value);

        public int GetInt32() => Convert.ToInt32(_value);
    }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACHMENT_HIDDEN = 0x7FFE000B;
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
    }

    public class MapiRecipient
    {
        public string EmailAddress { get; internal set; }
        public MapiRecipientType RecipientType { get; internal set; }
    }

    public enum MapiRecipientType
    {
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3
    }

    public enum MapiSensitivity
    {
        None,
        Personal,
        Private,
        CompanyConfidential
    }
}
