/*
 * Holds one box's value as an object and raises PropertyChanged only when the value changes, which
 * the digits control uses to rebuild its Value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Belridor.Gulliver.CommonWpfControls
{
    public class Digit : INotifyPropertyChanged
    {
        private object digitValue;

        public object DigitValue
        {
            get { return digitValue; }
            set
            {
                // A null current value always counts as changed, so even assigning null again
                // raises the event.
                if (digitValue == null || !digitValue.Equals(value))
                {
                    digitValue = value;
                    OnPropertyChanged(nameof(DigitValue));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }    
    }
}
