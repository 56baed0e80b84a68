/*
 * Holds the empty page view model and DeviceClassTypeInfo, a row that pairs a device class with
 * its upgradable devices and a tick state. Only the tick state can change after construction, and
 * each real change raises PropertyChanged so bound check boxes refresh.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Adds nothing to ViewModelBase; the page's content comes from the link and device tree views
    /// that its composer places in regions.
    /// </summary>
    public class PegasusFirmwareUpgradeSelectLinksAndDevicesViewModel : ViewModelBase
    {
        public PegasusFirmwareUpgradeSelectLinksAndDevicesViewModel()
        {}
    }

    public class DeviceClassTypeInfo : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly DeviceClass deviceClass;
        /// <summary>
        /// Kept by reference rather than copied, so later changes made by the caller to this list
        /// show through Devices.
        /// </summary>
        private readonly List<IPegasusFirmwareUpgradableObject> devices;
        private bool isChecked;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public DeviceClass DeviceClass
        {
            get { return deviceClass; }
        }

        public List<IPegasusFirmwareUpgradableObject> Devices
        {
            get { return devices; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Assigning the current value again, for example true to true, changes nothing and
                // raises no event.
                if (isChecked != value)
                {
                    isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Neither argument is checked for null, and IsChecked starts false, so every class begins
        /// unticked.
        /// </summary>
        public DeviceClassTypeInfo(DeviceClass deviceClass, List<IPegasusFirmwareUpgradableObject> devices)
        {
            this.deviceClass = deviceClass;
            this.devices = devices;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The handler is null while nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
