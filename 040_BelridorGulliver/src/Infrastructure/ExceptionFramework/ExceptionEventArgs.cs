/*
 * Carries an exception notice to subscribers: ExceptionProcessor builds one for each notice and
 * passes it to the ExceptionEventDelegate. The constructor fixes the exception, severity and
 * caption. A handler can replace the user message, and IsBlocking is set through an object
 * initializer.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    #region Event Delegates

    public delegate void ExceptionEventDelegate(ExceptionEventArgs eventArguments);

    #endregion Event Delegates

    #region Event Args
    
    /// <summary>
    /// Exposes the information that is used when an exception event is raised.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        #region Locals

        private BelridorException exception;

        private ExceptionSeverity severity;

        private string userMessage;
        
        private string messageBoxCaption;

        #endregion Locals

        #region Properties
        
        /// <summary>
        /// Gets the exception that caused the Publish to occur.
        /// </summary>
        public BelridorException Exception
        {
            get
            {
                return this.exception;
            }
        }

        /// <summary>
        /// Gets the severity level to be used for the exception. 
        /// </summary>
        public ExceptionSeverity Severity
        {
            get
            {
                return this.severity;
            }
        }

        public string UserMessage
        {
            get
            {
                return this.userMessage;
            }
            // Writable so a handler can replace the text; the processor may hand over null here.
            set
            {
                this.userMessage = value;
            }
        }

        public string MessageBoxCaption
        {
            get
            {
                return this.messageBoxCaption;
            }
        }

        /// <summary>
        /// Set after construction by the processor from its isBlocking argument. It is false unless
        /// a caller asks for blocking.
        /// </summary>
        public bool IsBlocking { get; set; }

        #endregion Properties

        /// <summary>
        /// The user message comes before the caption in the argument order.
        /// </summary>
        public ExceptionEventArgs(BelridorException ex, ExceptionSeverity severity, string userMessage, string messageBoxCaption)
        {
            this.exception = ex;

            this.severity = severity;

            this.messageBoxCaption = messageBoxCaption;

            this.userMessage = userMessage;
        }
    }

    #endregion Event Args
}
