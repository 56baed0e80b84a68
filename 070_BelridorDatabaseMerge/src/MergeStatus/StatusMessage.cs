/*
 * Wraps one status text as a bindable object. Setting Message raises PropertyChanged so a bound
 * view refreshes, and ToString returns the text for plain list display.
 */
using System.ComponentModel;

namespace Belridor.DatabaseMerge.MergeStatus
{
    public class StatusMessage : INotifyPropertyChanged
    {
        private string message;
        public StatusMessage(string msg)
        {
            Message = msg;
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                // Raised on every set, even when the value is unchanged; the call made from the
                // constructor has no subscribers yet.
                OnPropertyChanged("Message");
            }
        }

        public override string ToString()
        {
            return Message;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
