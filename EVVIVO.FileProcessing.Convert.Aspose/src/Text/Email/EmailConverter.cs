/*
 * Renders email messages, and optionally their visible attachments, into images. Each input stream
 * is loaded as a MAPI message with the subclass's load options, saved as MHTML and passed to a
 * shared FileConverter in the subclass's image format. Visible attachments are gathered under
 * unique names across all inputs. After every message has been handled, each attachment goes to
 * whichever converter the locator returns for its MIME type and this class's output MIME type. The
 * Attachment parameter decides which of the two parts run. Both ConvertFiles overloads are lazy
 * iterators, so nothing is loaded until the caller enumerates.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using EVVIVO.FileProcessing.Convert.Common.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using EVVIVO.FileProcessing.Common.Configuration.Builders;
using PPTConvertItem = System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.Dictionary<string, string>>;

namespace EVVIVO.FileProcessing.Convert.Aspose.Text.Email
{
    public abstract class EmailConverter<InType, OutType> : IFileConverter<InType, OutType>, IFileConverter
        where InType : IFileType
        where OutType : IFileType
    {

        /// <summary>
        /// Name of the required string parameter that holds an EmailAttachment value; ConvertFiles
        /// reads it with Enum.Parse, so the value must match a member name exactly, including case.
        /// </summary>
        public const string Attachment = "Attachment";
        /// <summary>
        /// Metadata key under which the stream-based path records each attachment's unique name on
        /// that attachment's images.
        /// </summary>
        public const string AttachmentName = "AttachmentName";
        private static global::Aspose.Email.License _license;
        /// <summary>
        /// Created on first access. Because it is a static in a generic class, one instance exists
        /// per combination of type arguments, so EMLToPng and MSGToPng, for example, hold separate
        /// instances.
        /// </summary>
        internal static global::Aspose.Email.License License
        {
            get
            {
                if (_license == null)
                {
                    _license = new global::Aspose.Email.License();

                }
                return _license;
            }
        }
        #region Abstracts

        /// <summary>
        /// Used only for attachments: FileTypeLocator derives a MIME type from an attachment name
        /// and wraps its stream, and ConvertLocator finds a converter for that MIME type.
        /// </summary>
        private IConverterLocator ConvertLocator;
        private IFileTypeLocator FileTypeLocator;
        public abstract string InputMimeType { get; }

        public abstract string OutputMimeType { get; }

        internal abstract global::Aspose.Email.LoadOptions GetOptions();
        internal abstract ImageFormat GetOutputType();
        internal abstract IFileType GetOutputObject(Stream stream, Dictionary<string, string> metadata);



        #endregion Abstracts
        #region constructors
        /// <summary>
        /// Renders the MHTML form of each message; attachments go through located converters
        /// instead.
        /// </summary>
        FileConverter Converter = new FileConverter();
        ConfigurationBuilder Builder = new ConfigurationBuilder();

        public EmailConverter(IConverterLocator convertlocator, IFileTypeLocator fileTypeLocator)
        {
            ConvertLocator = convertlocator;
            FileTypeLocator = fileTypeLocator;
            // Tries to apply the embedded license up to five times. After each
            // NullReferenceException it waits one second and writes a warning to the event log
            // under source CS5; other exceptions are not caught. If all five attempts fail, the
            // constructor still returns normally.
            var retryCount = 5;
            do
            {
            try
            {
                if (!License.IsLicensed)
                {
                    License.SetLicense(new MemoryStream(Resources.Aspose_Total));
                }
                    break;
                }
                catch (NullReferenceException ex)
                {
                    retryCount--;
                    Thread.Sleep(1000);
                    EventLog.WriteEntry("CS5", ex.ToString(), EventLogEntryType.Warning);
                }
            } while (retryCount > 0);
        }
        #endregion

        /// <summary>
        /// Convert email (.eml or .msg) files and, depending on the Attachment parameter, their visible attachments to images.
        /// The getPageImagePath delegate provides the file name for each page that is written.
        /// Method returns the filepaths of the written images together with their metadata.
        /// </summary>
        public virtual IEnumerable<PPTConvertItem> ConvertFiles(IEnumerable<IFileType> inputFiles, Func<int, string> getPageImagePath, ParameterList convertParameters = null)
        {
            var preparedStreams = new Dictionary<string, Stream>();
            // Counts the records already yielded so that attachment pages continue the numbering
            // passed to getPageImagePath; for example, three message pages leave it at 3, and the
            // first attachment page then asks for getPageImagePath(3).
            var pageCount = 0;
            // This runs on first enumeration, not at call time; ConfirmRequiredParameters in the
            // public Convert methods makes a missing Attachment parameter fail earlier.
            var attachmentOption = (EmailAttachment)Enum.Parse(typeof(EmailAttachment), convertParameters.StringParameters.First(p => p.Name == Attachment).Value);

            var streams = Utility.GetStreamCollection(inputFiles);

            foreach (var stream in streams)
            {
                // The message is disposed when this block ends, after its pages have been
                // enumerated; its attachments outlive it because GetAttachments copies each one
                // into its own MemoryStream.
                using (var message = MapiMessage.Load(stream, GetOptions()))
                {
                    if (attachmentOption != EmailAttachment.AttachmentsOnly)
                    {
                        var msgStream = new MemoryStream();
                        // MHTML is the intermediate form that FileConverter renders into pages in
                        // the subclass's image format.
                        message.Save(msgStream, SaveOptions.DefaultMhtml);
                        var msgStreams = new List<Stream>() { msgStream };

                        var records = ProcessMSG(msgStreams, getPageImagePath, convertParameters, GetEmailMetadata(message));
                        foreach (var record in records)
                        {
                            yield return record;
                            pageCount++;
                        }
                    }

                    //extract attachments
                    if (attachmentOption != EmailAttachment.MessageOnly)
                        GetAttachments(message, attachmentOption, ref preparedStreams);
                }
            }

            // Runs only after every input message has been rendered, so all message pages come
            // before all attachment pages in the output.
            foreach (var preparedStream in preparedStreams)
            {
                var fileExt = FileTypeLocator.GetMimeTypeFromName(preparedStream.Key);
                // The target is this converter's own OutputMimeType, so a PNG email converter also
                // yields PNG attachment images.
                var converter = ConvertLocator.GetConverter(fileExt, OutputMimeType);

                var pageFile = FileTypeLocator.GetFileType(fileExt, preparedStream.Value);
                // The lambda ignores the converter's page index and takes the next value of
                // pageCount instead, keeping one running sequence across all attachments.
                var images = converter.Convert(new[] { pageFile }, i => getPageImagePath(pageCount++), convertParameters);

                foreach (var image in images)
                {
                    // Attachment pages here carry an empty metadata dictionary, unlike message
                    // pages, which carry the email metadata.
                    yield return new PPTConvertItem(image, new Dictionary<string, string>());
                }
            }
        }

        public virtual IEnumerable<KeyValuePair<Stream, Dictionary<string, string>>> ConvertFiles(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            var preparedStreams = new Dictionary<string, Stream>();
            // Same parsing rules and deferred execution as the path-based overload.
            var attachmentOption = (EmailAttachment)Enum.Parse(typeof(EmailAttachment), convertParameters.StringParameters.First(p => p.Name == Attachment).Value);

            var streams = Utility.GetStreamCollection(inputFiles);

            foreach (var stream in streams)
            {
                using (var message = MapiMessage.Load(stream, GetOptions()))
                {
                    if (attachmentOption != EmailAttachment.AttachmentsOnly)
                    {
                        var msgStream = new MemoryStream();
                        message.Save(msgStream, SaveOptions.DefaultMhtml);
                        var msgStreams = new List<Stream>() { msgStream };

                        var records = ProcessMSG(msgStreams, convertParameters, GetEmailMetadata(message));
                        foreach (var record in records)
                        {
                            yield return record;
                        }
                    }

                    //extract attachments
                    if (attachmentOption != EmailAttachment.MessageOnly)
                        GetAttachments(message, attachmentOption, ref preparedStreams);
                }
            }



            foreach (var preparedStream in preparedStreams)
            {
                var fileExt = FileTypeLocator.GetMimeTypeFromName(preparedStream.Key);
                var converter = ConvertLocator.GetConverter(fileExt, OutputMimeType);

                var pageFile = FileTypeLocator.GetFileType(fileExt, preparedStream.Value);
                var images = converter.Convert(new[] { pageFile }, convertParameters);

                foreach (var image in images)
                {
                    var metadata = image.GetMetadata();
                    // Adds the attachment's unique name, such as report (2).pdf, unless the
                    // image's metadata already has that key; a null metadata dictionary is passed
                    // on unchanged.
                    if (metadata != null && !metadata.ContainsKey(AttachmentName))
                        metadata.Add(AttachmentName, preparedStream.Key);

                    yield return new KeyValuePair<Stream, Dictionary<string, string>>(image.GetStream(), metadata);
                }
            }
        }

        private object GetTypedConverter(Type type)
        {
            return typeof(IConverterLocator).GetMethod("GetConverter").MakeGenericMethod(type, typeof(ITIFFileType)).Invoke(ConvertLocator, null);
        }
        /// <summary>
        /// Copies each visible attachment into its own MemoryStream, keyed by a name that is unique
        /// within preparedStreams, which accumulates across every message of one ConvertFiles call.
        /// </summary>
        void GetAttachments(MapiMessage message, EmailAttachment attachmentOption, ref Dictionary<string, Stream> preparedStreams)
        {
            if (GetAttachmentCount(message) <= 0)
                return;

            foreach (MapiAttachment attachment in GetVisibleAttachments(message))
            {
                Stream newstream = new MemoryStream();
                attachment.Save(newstream);
                var name = attachment.LongFileName;
                var count = 1;
                // Duplicate names get a numbered suffix built from the original name: a second
                // report.pdf becomes report (2).pdf, and if that is also taken, report (3).pdf.
                while (preparedStreams.ContainsKey(name))
                    name = Path.GetFileNameWithoutExtension(attachment.LongFileName) + " (" + ++count + ")" + Path.GetExtension(attachment.LongFileName);
                preparedStreams.Add(name, newstream);
            }
        }

        /// <summary>
        /// Converts the prepared message streams to images
        /// </summary>
        private IEnumerable<PPTConvertItem> ProcessMSG(List<Stream> preparedStreams, Func<int, string> getPageFileName, ParameterList convertParameters, Dictionary<string, string> metadata)
        {
            // Every page of the message shares the same metadata dictionary instance.
            var results =  Converter.Convert(preparedStreams, GetOutputType(), getPageFileName, convertParameters);
            foreach (var result in results)
            {
                yield return new PPTConvertItem(result, metadata);
            }

        }
        private IEnumerable<KeyValuePair<Stream, Dictionary<string,string>>> ProcessMSG(List<Stream> preparedStreams,  ParameterList convertParameters, Dictionary<string, string> metadata)
        {
            var results = Converter.Convert(preparedStreams, GetOutputType(), convertParameters);
            foreach (var result in results)
            {
                yield return new KeyValuePair<Stream,Dictionary<string,string>>(result, metadata);
            }

        }


        /// <summary>
        /// Keeps attachments that lack the PR_ATTACHMENT_HIDDEN property or have it set to false,
        /// and that either lack property tag 2147287043 or hold a 32-bit value other than 8 in it.
        /// Returns null when the message has no attachment collection.
        /// </summary>
        internal List<MapiAttachment> GetVisibleAttachments(MapiMessage message)
        {
            if (message.Attachments == null)
                return null;
            return message.Attachments.Where(x => (!x.Properties.Keys.Contains(MapiPropertyTag.PR_ATTACHMENT_HIDDEN) || !x.Properties[MapiPropertyTag.PR_ATTACHMENT_HIDDEN].GetBoolean()) && (!x.Properties.Keys.Contains(2147287043L) || x.Properties[2147287043L].GetInt32() != 8)).ToList();
        }

        internal int GetAttachmentCount(MapiMessage message)
        {
            // A null message or a null attachment collection counts as zero; otherwise only
            // visible attachments are counted.
            if (message == null || message.Attachments == null)
                return 0;
            return GetVisibleAttachments(message).Count;
        }

        internal Dictionary<string, string> GetEmailMetadata(MapiMessage message)
        {
            // Builds a fresh dictionary for each message. It holds the subject, the sender
            // address, semicolon-separated To, CC and BCC lists, the submit and delivery times
            // formatted with ToString, the visible attachment count and a sensitivity label.
            var metadata = new Dictionary<string, string>();
            metadata["Subject"] = message.Subject;
            metadata["To"] = ConvertToEmailList(message.Recipients, MapiRecipientType.MAPI_TO);
            metadata["From"] = message.SenderEmailAddress;
            metadata["CC"] = ConvertToEmailList(message.Recipients, MapiRecipientType.MAPI_CC);
            metadata["BCC"] = ConvertToEmailList(message.Recipients, MapiRecipientType.MAPI_BCC);
            metadata["SentOn"] = message.ClientSubmitTime.ToString();
            metadata["ReceivedTime"] = message.DeliveryTime.ToString();
            metadata["AttachCount"] = GetAttachmentCount(message).ToString();
            metadata["Sensitivity"] = GetMessageSensitivity(message);
            return metadata;
        }

        internal string GetMessageSensitivity(MapiMessage message)
        {
            if (message != null)
            {
                // Maps the four known sensitivity levels to labels, with CompanyConfidential
                // becoming Confidential; any other value, or a null message, yields Normal.
                switch (message.Sensitivity)
                {
                    case MapiSensitivity.None:
                        return "Normal";
                    case MapiSensitivity.Personal:
                        return "Personal";
                    case MapiSensitivity.Private:
                        return "Private";
                    case MapiSensitivity.CompanyConfidential:
                        return "Confidential";
                }
            }

            return "Normal";
        }
        internal string ConvertToEmailList(MapiRecipientCollection recipients, MapiRecipientType recipientType)
        {
            var recepientMails = "";
            if (recipients != null && recipients.Count > 0)
            {
                foreach (var recipient in recipients)
                {
                    // Joins the matching addresses with semicolons, so To recipients A and B give
                    // A;B; no match, or an empty or null collection, gives an empty string.
                    if (recipient.RecipientType == (MapiRecipientType)recipientType)
                    {
                        if (!string.IsNullOrWhiteSpace(recepientMails))
                        {
                            recepientMails += ";";
                        }
                        recepientMails += recipient.EmailAddress;
                    }
                }

            }
            return recepientMails;
        }
        /// <summary>
        /// Called eagerly by the public Convert methods, so a missing Attachment parameter fails at
        /// call time rather than during enumeration; the TIFF option checks run first.
        /// </summary>
        void ConfirmRequiredParameters(ParameterList convertParameters)
        {
            DefaultOptionsConvert.ConfirmRequiredConvertToTiff(convertParameters);

            if (convertParameters.StringParameters.All(x => x.Name != Attachment))
            {
                throw new NullReferenceException("Attachment parameter is missing");
            }
        }

        #region IImageConverter
        /// <summary>
        /// Converts the input files to output files with the email metadata
        /// </summary>
        public IEnumerable<IFileType> Convert(IEnumerable<IFileType> inputFiles, ParameterList convertParameters = null)
        {
            ConfirmRequiredParameters(convertParameters);
            // The subclass wraps each stream and metadata pair into its own output file type as
            // the result is enumerated.
            return ConvertFiles(inputFiles, convertParameters).Select(kvp => GetOutputObject(kvp.Key, kvp.Value));
        }

        public IEnumerable<string> Convert(IEnumerable<IFileType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            ConfirmRequiredParameters(convertParameters);
            // Only the page paths are returned; the metadata in each pair is dropped.
            return ConvertFiles(inputFiles, getPageFile, convertParameters).Select(x => x.Key);
        }

        public IEnumerable<OutType> Convert(IEnumerable<InType> inputFiles, ParameterList convertParameters = null)
        {
            // The typed overloads cast and delegate; the Cast to OutType succeeds only if
            // GetOutputObject returns that type.
            return Convert(inputFiles.Cast<IFileType>(), convertParameters).Cast<OutType>();
        }

        public IEnumerable<string> Convert(IEnumerable<InType> inputFiles, Func<int, string> getPageFile, ParameterList convertParameters = null)
        {
            return Convert(inputFiles.Cast<IFileType>(), getPageFile, convertParameters);
        }
    
        #endregion

        #region IConfigurable

        public IConfigDefinition GetConvertConfigDefinition()
        {
            var builder = Builder.GetDefaultConvertToTIFFOptions(false);
            builder.AddStringConfigSetting("PagesToConvertJson").WithDefaultValue(null);
            // Attachment defaults to MessageOnly, so by default only the message is rendered and
            // its attachments are skipped.
            builder.AddEnumConfigSetting<EmailAttachment>(Attachment).WithDefaultValue(EmailAttachment.MessageOnly.ToString());

            return builder.BuildConfigDefinition();
        }
        #endregion
    }
}
