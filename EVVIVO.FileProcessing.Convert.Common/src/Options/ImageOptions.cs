/*
 * Defines five email attachment modes with fixed values 0 to 4, from the message alone to
 * attachments only.
 */
namespace EVVIVO.FileProcessing.Convert.Common.Options
{
    using EVVIVO.FileProcessing.Common.Configuration.Values;
    using EVVIVO.FileProcessing.Common.FileTypes;
    using System;

    public enum EmailAttachment
    {
        MessageOnly = 0, 
        MessageWithEmbedded = 1, 
        MessageWithEmbeddedAndSeparated = 2, 
        MessageWithSeparated = 3, 
        AttachmentsOnly = 4,
    }
}
