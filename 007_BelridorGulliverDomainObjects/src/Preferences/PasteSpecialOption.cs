/*
 * Abstract bindable paste-special option: subclasses supply the item, the paste type and the two
 * flags, store the flags in the protected fields and raise PropertyChanged through
 * OnPropertyChanged.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public abstract class PasteSpecialOption : INotifyPropertyChanged
    {
        protected bool isPasteModeAppend;
        protected bool isOptionSelected;

        public abstract object PasteSpecialItem { get; set; }
        public abstract PasteTypes PasteType { get; }
        public abstract bool IsPasteModeAppend { get; set; }
        public abstract bool IsOptionSelected { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached, the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
