/*
 * Holds one error text and one warning text for an area item and raises PropertyChanged on every
 * assignment so bound views refresh; an empty string means no message.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaItemValidationMessage : INotifyPropertyChanged
    {
        private string errorMessage = string.Empty;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                // The event fires even when the new text equals the old one.
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        private string warningMessage = string.Empty;
        public string WarningMessage
        {
            get { return warningMessage; }
            set
            {
                warningMessage = value;
                OnPropertyChanged("WarningMessage");
            }
        }

        /// <summary>
        /// Copies both texts into this instance, raising two notifications, rather than keeping the
        /// source object, so subscribers on this message stay attached.
        /// </summary>
        internal void UpdateFrom(AreaItemValidationMessage message)
        {
            ErrorMessage = message.ErrorMessage;
            WarningMessage = message.WarningMessage;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
