/*
 * Carries the name of a changed configuration setting to event handlers; the name is fixed at
 * construction and read-only.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public class ConfigPropertyChangedEventArgs : EventArgs
    {
        private readonly string propertyName;

        public ConfigPropertyChangedEventArgs(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return propertyName; }
        }
    }
}
