/*
 * Observable description of the firmware package currently loaded: when and from where it was
 * loaded, its processor version and its device manifest. The setters are internal, so
 * FirmwareFileProvider in this assembly fills it, and each setter raises PropertyChanged only when
 * the new value differs.
 */
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    public class FirmwarePackageInformation : INotifyPropertyChanged
    {
        #region Fields

        private DateTime downloadDate;
        private string firmwareFilePath;
        /// <summary>
        /// Starts empty, which is also the value given to packages that have no processor version.
        /// </summary>
        private string version = string.Empty;
        /// <summary>
        /// Non-null from the start, but its DeviceFirmwareList stays null until a loaded manifest
        /// replaces this object.
        /// </summary>
        private DeviceFirmwarePackageInformation deviceFirmwarePackageInformation = new DeviceFirmwarePackageInformation();

        #endregion fields

        #region Properties

        public DateTime DownloadDate
        {
            get { return downloadDate; }
            internal set
            {
                if (downloadDate != value)
                {
                    downloadDate = value;
                    NotifyPropertyChanged(nameof(DownloadDate));
                }
            }
        }

        public string FirmwareFilePath
        {
            get { return firmwareFilePath; }
            internal set
            {
                if (firmwareFilePath != value)
                {
                    firmwareFilePath = value;
                    NotifyPropertyChanged(nameof(FirmwareFilePath));
                }
            }
        }

        public string Version
        {
            get { return version; }
            internal set
            {
                if (version != value)
                {
                    version = value;
                    NotifyPropertyChanged(nameof(Version));
                }
            }
        }

        public DeviceFirmwarePackageInformation DeviceFirmwarePackageInformation
        {
            get 
            { 
                return deviceFirmwarePackageInformation; 
            }
            internal set
            {
                // Compares references, so assigning a freshly deserialized manifest always
                // notifies, even when its content is the same.
                if (deviceFirmwarePackageInformation != value)
                {
                    deviceFirmwarePackageInformation = value;
                    NotifyPropertyChanged(nameof(DeviceFirmwarePackageInformation));
                }
            }
        }
        #endregion properties

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Methods

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion methods

    }
}
