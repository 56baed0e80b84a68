/*
 * Base for colour values, raising PropertyChanged with a property name whenever at least one
 * listener is subscribed.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class ColorValueBase : INotifyPropertyChanged
    {
        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
