using System;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Describes one device heard during discovery. The constructor converts the raw class number
    /// to a DeviceClass and derives the hex serial, the support flag, the hardware revision and the
    /// unknown-class flag; these init-only values are fixed afterwards. The shade and inline-dimmer
    /// categories are recomputed from DeviceClass on every read. Only DeviceModelViewBase and
    /// IsIdentificationInProgress change later, and each raises PropertyChanged when its value
    /// actually changes.
    /// </summary>
    public class DeviceHeardInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor compares the converted class to this value to set IsUnknownDeviceClass.
        /// </summary>
        private const DeviceClass unknownDeviceClass = (DeviceClass)0x101; // Added because this device class is used to identify generic device classes in some cases

        public event PropertyChangedEventHandler PropertyChanged; //Added a propertychanged event as now we are showing/hiding controls to identfy deviced based on devicemodelviewbase

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the handler first, so a subscriber removed between the null check and the
            // call cannot make the call fail.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            // Reports the hex serial rather than the raw number.
            return String.Format(" SerialNumber: {0} Device Class: {1} Is Supported: {2}", SerialNumberInHex, DeviceClass, IsDeviceClassSupported);
        }

        private DeviceModelViewBase deviceModelViewBase;
        public DeviceModelViewBase DeviceModelViewBase
        {
            get
            {
                return deviceModelViewBase;
            }
            set
            {
                // Assigning the value already held raises no notification.
                if (value != deviceModelViewBase)
                {
                    deviceModelViewBase = value;
                    OnPropertyChanged("DeviceModelViewBase");
                }
            }
        }

        public DeviceHeardInfo(uint serialNumber, uint deviceClass, DeviceModelViewBase deviceModelViewBase, bool isCorrectDeviceFamilyHeard)
        {
            this.SerialNumber = serialNumber;
            // Must run before the lines that read DeviceClass, since IsUnknownDeviceClass and
            // IsDeviceClassSupported use the converted value.
            this.DeviceClass = ModelInfoObjectBase.GetDeviceClassType(deviceClass);
            this.IsUnknownDeviceClass = DeviceClass == unknownDeviceClass; //if this flag is true we will have to figure out device class from hardware
            // Set through the field, so construction raises no PropertyChanged.
            this.deviceModelViewBase = deviceModelViewBase;
            this.IsCorrectDeviceFamilyHeard = isCorrectDeviceFamilyHeard;
            // X8 gives eight uppercase hex digits, zero-padded; for example 255 becomes 000000FF.
            SerialNumberInHex = serialNumber.ToString("X8");
            IsDeviceClassSupported = ProductInfo.Instance.IsDeviceClassSupported(DeviceClass);
            // Derived from the raw class number passed in, not from the converted DeviceClass.
            HardwareRevision = ModelInfoObjectBase.GetDeviceHardwareRevision(deviceClass);
        }

        /// <summary>
        /// Overwritten on every read of IsHeardDeviceShade; the getter never uses it as a cache.
        /// </summary>
        private bool isHeardDeviceShade;

        public bool IsHeardDeviceShade
        {
            get
            {
                // True when the class is one of the motor or contact-closure output classes listed
                // here; any other class, including the unknown one, gives false.
                isHeardDeviceShade = (DeviceClass == DeviceClass.LegacyMotor
                                        || DeviceClass == DeviceClass.AcquiredChannelMotor
                                        || DeviceClass == DeviceClass.SilentChannelMotor
                                        || DeviceClass == DeviceClass.QuiteChannelMotorWithIntegratedEncoder
                                        || DeviceClass == DeviceClass.BiDirectionalContactClosureOutputInterface
                                        || DeviceClass == DeviceClass.UnidirectionalContactClosureOutputInterface
                                        || DeviceClass == DeviceClass.NarrowModelMotor
                                        || DeviceClass == DeviceClass.FortyMmDiameterThirtySixVdcMotor
                                        || DeviceClass == DeviceClass.FortySevenMmDiameterTwentyFourVdcMotor
                                        || DeviceClass == DeviceClass.FortySevenMmDiameterThirtySixVdcMotor
                                        || DeviceClass == DeviceClass.SeventyEightMmThirtySixVdcMotor
                                        || DeviceClass == DeviceClass.QuietThirtySixVdcMotor);

                return isHeardDeviceShade;
            }
        }

        private bool isInlineDimmerOrSwitch;

        public bool IsInlineDimmerOrSwitch
        {
            get
            {
                // True only for the panel and keypad classes listed here; it is recomputed on each
                // read, like the shade check.
                isInlineDimmerOrSwitch = (DeviceClass == DeviceClass.IntelliknobPanel
                                            || DeviceClass == DeviceClass.IntelliknobPanelVariant
                                            || DeviceClass == DeviceClass.VivePanel
                                            || DeviceClass == DeviceClass.AustralianQspFrontPanel
                                            || DeviceClass == DeviceClass.SwissQspFrameV2
                                            || DeviceClass == DeviceClass.AustralianKeypadDimmer);

                return isInlineDimmerOrSwitch;
            }
        }

        /// A unknown device class can't be managed in all the databse. So this flag is used to identify the device class based on hardware version
        public bool IsUnknownDeviceClass { get; init; }

        /// <summary>
        /// Set once by the constructor from ProductInfo's check of the converted class.
        /// </summary>
        public bool IsDeviceClassSupported { get; init; }

        /// <summary>
        /// Comes from the raw class number through ModelInfoObjectBase.
        /// </summary>
        public byte HardwareRevision { get; init; }

        public uint SerialNumber { get; init; }

        public string SerialNumberInHex { get; init; }

        public DeviceClass DeviceClass { get; init; }

        public bool IsCorrectDeviceFamilyHeard { get; init; }

        bool isIdentificationInProgress;
        public bool IsIdentificationInProgress
        {
            get
            {
                return isIdentificationInProgress;
            }
            set
            {
                // Notifies only on an actual change, so setting the same value again causes no UI
                // update.
                if (isIdentificationInProgress != value)
                {
                    isIdentificationInProgress = value;
                    OnPropertyChanged("IsIdentificationInProgress");
                }
            }
        }
    }
}
