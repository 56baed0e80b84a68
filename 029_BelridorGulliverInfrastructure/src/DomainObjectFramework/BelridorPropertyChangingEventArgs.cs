/*
 * Extends the standard property-changing notice with the old and new values, a flag a handler can
 * set to cancel the change, and an optional message.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class BelridorPropertyChangingEventArgs : PropertyChangingEventArgs
    {
        public object OldValue { get; private set; }

        /// <summary>
        /// NewValue and CancelChange have public setters, so a handler can replace the value or
        /// veto the change, while OldValue stays read-only.
        /// </summary>
        public object NewValue { get; set; }

        public bool CancelChange { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Message stays null with this constructor.
        /// </summary>
        public BelridorPropertyChangingEventArgs(string propertyName, object oldValue, object newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
            CancelChange = false;
        }

        public BelridorPropertyChangingEventArgs(string propertyName, object oldValue, object newValue, string message)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
            CancelChange = false;
            this.Message = message;
        }
    }
}
