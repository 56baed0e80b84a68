/*
 * Holds one pending mail, made up of subject, body, a single recipient and a list of files. It
 * passes that mail to Simple MAPI's MAPISendMail with the dialog flag, so the mail client opens a
 * pre-filled compose window. Callers use the lazily created Instance, call GenerateMailDetails to
 * store the fields, then call GenerateMail. GenerateMail builds a MapiMessage, marshals the
 * attachment descriptors into unmanaged memory, makes the call and then frees that memory. While a
 * send is in progress, a flag makes any other GenerateMail call return MAPI_POPUP_OPENED.
 */
using Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.Infrastructure.Utilities.EmailManager
{
    /// <summary>
    /// Defines the <see cref="MailManager" />
    /// </summary>
    public class MailManager
    {
        /// <summary>
        /// Defines the mailRecipient
        /// </summary>
        private MailRecipient mailRecipient;

        /// <summary>
        /// Defines the attachments
        /// </summary>
        private List<string> attachments;

        /// <summary>
        /// Defines the mailSubject
        /// </summary>
        private string mailSubject = string.Empty;

        /// <summary>
        /// Defines the mailBody
        /// </summary>
        private string mailBody = string.Empty;

        /// <summary>
        /// Defines the errorCode
        /// </summary>
        private MapiErrorType errorCode = MapiErrorType.MAPI_DEFAULT;

        /// <summary>
        /// Defines the MAPI_DIALOG
        /// </summary>
        private const int MAPI_DIALOG = 0x00008;

        /// <summary>
        /// Defines the doesPopupAlreadyOpened
        /// </summary>
        private bool doesPopupAlreadyOpened = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="MailManager"/> class.
        /// </summary>
        private MailManager()
        {
            // One recipient object is created and reused; each GenerateMailDetails call overwrites
            // its address.
            mailRecipient = new MailRecipient();
        }

        /// <summary>
        /// Defines the instance
        /// </summary>
        private static MailManager instance = null;

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static MailManager Instance
        {
            get
            {
                // The first access creates the shared instance, so all callers read and overwrite
                // the same stored mail fields.
                if (instance == null)
                {
                    instance = new MailManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The GenerateMail
        /// </summary>
        /// <returns>The <see cref="MapiErrorType"/></returns>
        public MapiErrorType GenerateMail()
        {
            // The flag stays true for the whole MAPISendMail call and is cleared in finally. A
            // call made during a send gets MAPI_POPUP_OPENED, and an exception still resets the
            // flag.
            if (!doesPopupAlreadyOpened)
            {
                try
                {
                    doesPopupAlreadyOpened = true;
                    MAPIMailHelper.MapiMessage mailMessage = new MAPIMailHelper.MapiMessage();
                    mailMessage.subject = mailSubject;
                    mailMessage.noteText = mailBody;
                    // With an empty address this is a null pointer, and recipientCount stays 0, so
                    // the pointer and the count always agree.
                    mailMessage.recipients = mailRecipient.GetHandleOfMailRecipient();
                    int recipientCount = 0;
                    if (!string.IsNullOrEmpty(mailRecipient.EmailAddress))
                    {
                        recipientCount = 1;
                    }
                    mailMessage.recipientCount = recipientCount;
                    // If attachments is null or empty, files stays IntPtr.Zero and fileCount stays
                    // 0.
                    bool hasAttachments = attachments != null && attachments.Count > 0;
                    if (hasAttachments)
                    {
                        // AllocFileAttachments also returns IntPtr.Zero with a count of 0 for more
                        // than 100 files, so such a mail opens with no attachments.
                        mailMessage.files = AllocFileAttachments(out mailMessage.fileCount);
                    }

                    // Zero session and window handles are passed along with MAPI_DIALOG. The
                    // integer result is cast to MapiErrorType and is also kept in errorCode.
                    try
                    {
                        errorCode = (MapiErrorType)MAPIMailHelper.MAPISendMail(new IntPtr(0), new IntPtr(0), mailMessage, (MAPI_DIALOG), 0);
                    }
                    finally
                    {
                        if (hasAttachments)
                        {
                            // The descriptor block is released only after MAPISendMail has returned or thrown,
                            // because the client reads it during the call.
                            DeallocFiles(mailMessage);
                        }
                    }
                }
                finally
                {
                    doesPopupAlreadyOpened = false;
                }
            }
            else
            {
                errorCode = MapiErrorType.MAPI_POPUP_OPENED;
            }
            return errorCode;
        }

        /// <summary>
        /// The GenerateMailDetails
        /// </summary>
        /// <param name="subject">The subject<see cref="string"/></param>
        /// <param name="body">The body<see cref="string"/></param>
        /// <param name="fileAttachments">The fileAttachments<see cref="List{string}"/></param>
        /// <param name="recipient">The recipient<see cref="string"/></param>
        public void GenerateMailDetails(string subject, string body, List<string> fileAttachments, string recipient)
        {
            // Only stores values; nothing is checked until GenerateMail. The list is kept by
            // reference, so changes the caller makes to it later still affect the mail.
            mailBody = body;
            mailSubject = subject;
            attachments = fileAttachments;
            mailRecipient.EmailAddress = recipient;
        }

        /// <summary>
        /// The DeallocFiles
        /// </summary>
        /// <param name="mailMessage">The mailMessage<see cref="MAPIMailHelper.MapiMessage"/></param>
        private void DeallocFiles(MAPIMailHelper.MapiMessage mailMessage)
        {
            // IntPtr.Zero means nothing was allocated, for example with no files or more than 100.
            if (mailMessage.files != IntPtr.Zero)
            {
                Type fileDescType = typeof(MapiFileDescriptor);
                int fileDescSize = Marshal.SizeOf(fileDescType);
                IntPtr pFileCurrent = mailMessage.files;
                // Walks fileCount descriptors laid end to end. DestroyStructure frees each
                // descriptor's marshalled strings before FreeHGlobal releases the whole block.
                for (int i = 0; i < mailMessage.fileCount; i++)
                {
                    Marshal.DestroyStructure(pFileCurrent, fileDescType);
                    pFileCurrent = IntPtr.Add(pFileCurrent, fileDescSize);
                }
                Marshal.FreeHGlobal(mailMessage.files);
            }
        }

        /// <summary>
        /// The AllocFileAttachments
        /// </summary>
        /// <param name="fileCount">The fileCount<see cref="int"/></param>
        /// <returns>The <see cref="IntPtr"/></returns>
        private IntPtr AllocFileAttachments(out int fileCount)
        {
            // fileCount is set to 0 before any early return, so the caller's count always matches
            // a zero pointer.
            fileCount = 0;
            if (null == attachments)
            {
                return IntPtr.Zero;
            }
            // Zero files or more than 100 give no attachments; for example, 101 paths attach
            // nothing.
            if (attachments.Count <= 0 || attachments.Count > 100)
            {
                return IntPtr.Zero;
            }

            int fileDescSize = Marshal.SizeOf(typeof(MapiFileDescriptor));
            // The block holds one descriptor per file in a row; three attachments take three times
            // fileDescSize bytes.
            IntPtr filesPointer = Marshal.AllocHGlobal(attachments.Count * fileDescSize);

            MapiFileDescriptor mapiFileDesc = new MapiFileDescriptor();
            // Every file gets position -1, which Simple MAPI reads as not placed in the body text.
            mapiFileDesc.position = -1;
            IntPtr folderPointer = filesPointer;
            for (int fileAttachmentCount = 0; fileAttachmentCount < attachments.Count; fileAttachmentCount++)
            {
                string fullPathOfAttachment = attachments[fileAttachmentCount];
                // name carries only the file part shown in the mail, and path carries the full
                // path used to read the file. For example, C:\out\order.xml gives the name
                // order.xml.
                mapiFileDesc.name = Path.GetFileName(fullPathOfAttachment);
                mapiFileDesc.path = fullPathOfAttachment;

                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // strings.
                Marshal.StructureToPtr(mapiFileDesc, folderPointer, false);
                folderPointer = IntPtr.Add(folderPointer, fileDescSize);
            }

            // The count is set only after every descriptor is written, so it always matches the
            // entries in the block.
            fileCount = attachments.Count;
            return filesPointer;
        }

        /// <summary>
        /// Defines the <see cref="MapiFileDescriptor" />
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class MapiFileDescriptor
        {
            /// <summary>
            /// Defines the reserved
            /// </summary>
            public int reserved;

            /// <summary>
            /// Defines the flags
            /// </summary>
            public int flags;

            /// <summary>
            /// Defines the position
            /// </summary>
            public int position;

            /// <summary>
            /// Defines the path
            /// </summary>
            public string path;

            /// <summary>
            /// Defines the name
            /// </summary>
            public string name;

            /// <summary>
            /// Defines the type
            /// </summary>
            public IntPtr type;

            /// <summary>
            /// Initializes a new instance of the <see cref="MapiFileDescriptor"/> class.
            /// </summary>
            public MapiFileDescriptor()
            {
            }
        }
    }
}
