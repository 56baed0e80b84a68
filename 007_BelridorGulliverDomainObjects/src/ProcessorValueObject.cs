/*
 * Holds one flag, whether a processor model supports the building-automation protocol, and raises
 * PropertyChanged when the flag changes.
 */
using System.ComponentModel;

using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProcessorValueObject : INotifyPropertyChanged
    {
        private bool isBACNetEnabled;
        public bool IsBACNetEnabled
        {
            get
            {
                return isBACNetEnabled;
            }
            set
            {
                // Setting the same value again raises no event; the event fires only after the
                // field holds the new value.
                if (IsBACNetEnabled != value)
                {
                    isBACNetEnabled = value;
                    NotifyPropertyChanged("IsBACNetEnabled");
                }              
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
