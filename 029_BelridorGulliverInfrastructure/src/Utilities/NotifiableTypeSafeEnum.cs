/*
 * Adds a bindable IsEnabled flag to type-safe enum values and raises PropertyChanged only when the
 * flag actually changes. Each enum value is one shared instance, so setting IsEnabled on it
 * changes what every binding to that value sees.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    using System.ComponentModel;

    /// <summary>
    /// Type safe enum class which is notifiable.
    /// </summary>
    public abstract class NotifiableTypeSafeEnum : TypeSafeEnum, INotifyPropertyChanged
    {
        /// <summary>
        /// Represents a value indicating whether the value represented is enabled.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets a value indicating whether the item is enabled and can be selected.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // Setting the same value again raises nothing.
                if (value != this.isEnabled)
                {
                    this.isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Raises the property chaned event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the call does nothing, and the name passed in is not checked
            // against real properties.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
