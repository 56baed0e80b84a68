using System;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.Infrastructure.Utilities.EmailManager
{
    /// <summary>
    /// Defines the <see cref="MAPIMailHelper" />
    /// </summary>
    internal class MAPIMailHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MAPIMailHelper"/> class.
        /// </summary>
        private MAPIMailHelper()
        {
        }

        /// <summary>
        /// The MAPISendMail
        /// </summary>
        /// <param name="session">The session<see cref="IntPtr"/></param>
        /// <param name="hwnd">The hwnd<see cref="IntPtr"/></param>
        /// <param name="message">The message<see cref="MapiMessage"/></param>
        /// <param name="flg">The flg<see cref="int"/></param>
        /// <param name="rsv">The rsv<see cref="int"/></param>
        /// <returns>The <see cref="int"/></returns>
        [DllImport(@"MAPI32.DLL", CharSet = CharSet.Ansi)]
        public static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        /// <summary>
        /// Express The Description of an electronic MAPI Message
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MapiMessage
        {
            /// <summary>
            /// Defines the reserved
            /// </summary>
            public int reserved;

            /// <summary>
            /// Defines the subject
            /// </summary>
            public string subject;

            /// <summary>
            /// Defines the noteText
            /// </summary>
            public string noteText;

            /// <summary>
            /// Defines the messageType
            /// </summary>
            public string messageType;

            /// <summary>
            /// Defines the dateReceived
            /// </summary>
            public string dateReceived;

            /// <summary>
            /// Defines the conversationID
            /// </summary>
            public string conversationID;

            /// <summary>
            /// Defines the flags
            /// </summary>
            public int flags;

            /// <summary>
            /// Defines the originator
            /// </summary>
            public IntPtr originator = IntPtr.Zero;

            /// <summary>
            /// Defines the recipientCount
            /// </summary>
            public int recipientCount;

            /// <summary>
            /// Defines the recipients
            /// </summary>
            public IntPtr recipients = IntPtr.Zero;

            /// <summary>
            /// Defines the fileCount
            /// </summary>
            public int fileCount;

            /// <summary>
            /// Defines the files
            /// </summary>
            public IntPtr files = IntPtr.Zero;
        }

        /// <summary>
        /// Defines the <see cref="MapiRecipDesc" />
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MapiRecipDesc
        {
            /// <summary>
            /// Defines the reserved
            /// </summary>
            public int reserved;

            /// <summary>
            /// Defines the recipientClass
            /// </summary>
            public int recipientClass;

            /// <summary>
            /// Defines the name
            /// </summary>
            public string name;

            /// <summary>
            /// Defines the address
            /// </summary>
            public string address;

            /// <summary>
            /// Defines the eIDSize
            /// </summary>
            public int eIDSize;

            /// <summary>
            /// Defines the entryID
            /// </summary>
            public IntPtr entryID = IntPtr.Zero;
        }
    }
}
