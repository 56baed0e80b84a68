/*
 * Signals activation file errors, carrying an error code and a file value along with the message.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public class BleapException : BelridorException
    {
        private BleapBusinessRunErrorCode bleapErrorCode;
        public BleapBusinessRunErrorCode BleapErrorCode { get { return bleapErrorCode; } }

        private string bleapFileValue = string.Empty;
        public string BleapFileValue { get { return bleapFileValue; } }

        internal BleapException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.bleapErrorCode = BleapBusinessRunErrorCode.Misc;
        }
        
        /// <summary>
        /// The message-only form wraps a new Exception with the same message as its inner exception
        /// and uses the Misc code.
        /// </summary>
        internal BleapException(string message)
            : this(message, new Exception(message))
        {
            this.bleapErrorCode = BleapBusinessRunErrorCode.Misc;
        }

        /// <summary>
        /// Only this constructor sets a code other than Misc and sets a file value; with the other
        /// constructors BleapFileValue stays empty.
        /// </summary>
        internal BleapException(string message, BleapBusinessRunErrorCode errorCode, string bleapFileValue)
            : this(message, new Exception(message))
        {
            this.bleapErrorCode = errorCode;
            this.bleapFileValue = bleapFileValue;
        }
    }
}
