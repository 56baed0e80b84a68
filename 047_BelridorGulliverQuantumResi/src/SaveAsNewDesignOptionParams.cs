/*
 * Holds the name and location entered for saving a design option as a new one, and raises
 * PropertyChanged so that bound controls stay in step.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi
{
    public class SaveAsNewDesignOptionParams : INotifyPropertyChanged
    {
        private string newDesignOptionName;
        private string newDesignOptionLocation;

        public string NewDesignOptionName
        {
            get { return newDesignOptionName; }
            set
            {
                // PropertyChanged is raised only on an actual change, using ordinal string
                // comparison, so assigning the same text again raises nothing.
                if (newDesignOptionName != value)
                {
                    newDesignOptionName = value;
                    // The literal must match the property name exactly for WPF bindings to pick up
                    // the change.
                    OnPropertyChanged("NewDesignOptionName");
                }
            }
        }

        public string NewDesignOptionLocation
        {
            get { return newDesignOptionLocation; }
            set
            {
                if (newDesignOptionLocation != value)
                {
                    newDesignOptionLocation = value;
                    OnPropertyChanged("NewDesignOptionLocation");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
