namespace Belridor.Gulliver.Infrastructure
{
    using System;
    using System.Runtime.Serialization; 
    using Belridor.Gulliver.CoreInfrastructure.Logging;

    /// <summary>
    /// The <c>DownloadFileException</c> This exception to be used when a download of file fail
    /// This exception has been added in solving PDTOP-1227
    /// </summary>
    [Serializable()]
    [BelridorLogging]
    public class DownloadFileException : Exception   
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DownloadFileException class 
        /// </summary>
        /// <param name="message">error message</param>
        public DownloadFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DownloadFileException class
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        [Obsolete]
        protected DownloadFileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
