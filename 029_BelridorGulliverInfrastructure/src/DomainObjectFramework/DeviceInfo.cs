/*
 * Identifies a device by family, product, hardware revision and a custom byte, with an optional
 * serial number and processor operating mode. Every constructor ends in the four-byte one.
 * Defaults are a custom byte of 0x01, a null serial and OPERATING_MAX as the mode. DeviceClassType
 * packs these bytes into a 32-bit DeviceClass code. DeviceFirmwareInfo reads that class and
 * BaseDeviceWithHardwareRevInfo to decide which device identity names its firmware files.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [Serializable]
    public class DeviceInfo
    {
        #region Constructors
        public DeviceInfo(DeviceFamily deviceFamilyType, DeviceProduct deviceProductType, byte deviceHardwareRevision)
            : this(deviceFamilyType, deviceProductType, deviceHardwareRevision, 0x01)
        {
        }

        public DeviceInfo(DeviceFamily deviceTypeFamily, DeviceProduct deviceTypeProduct, byte deviceTypeHardwareRev, byte[] deviceTypeSerialNumber)
            : this(deviceTypeFamily, deviceTypeProduct, deviceTypeHardwareRev, deviceTypeSerialNumber, 0x01)
        {
        }
        
        public DeviceInfo(DeviceFamily deviceFamilyType, DeviceProduct deviceProductType, byte deviceHardwareRevision, byte deviceTypeCustom)
        {
            this.deviceFamilyType = deviceFamilyType;
            this.deviceProductType = deviceProductType;
            this.deviceHardwareRevision = deviceHardwareRevision;
            this.deviceTypeCustom = deviceTypeCustom;
            
        }


        public DeviceInfo(DeviceFamily deviceTypeFamily, DeviceProduct deviceTypeProduct, byte deviceTypeHardwareRev, byte[] deviceTypeSerialNumber, byte deviceTypeCustom)
            : this(deviceTypeFamily, deviceTypeProduct, deviceTypeHardwareRev, deviceTypeCustom)
        {
            this.deviceTypeSerialNumber = deviceTypeSerialNumber;
        }
       

        /// <summary>
        /// Chains through the serial-number constructor, so the custom byte is 0x01 here.
        /// </summary>
        public DeviceInfo(DeviceFamily deviceFamilyType,
                           DeviceProduct deviceProductType,
                           byte deviceTypeHardwareRev,
                           byte[] deviceTypeSerialNumber,
                           ProcessorOperatingModes operatingMode)
            : this(deviceFamilyType, deviceProductType, deviceTypeHardwareRev, deviceTypeSerialNumber)
        {
            this.operatingMode = operatingMode;
        }

        #endregion

        #region Private Data Members
        private byte deviceTypeCustom;
        #endregion

        #region Data Members
        private DeviceFamily deviceFamilyType;
        private DeviceProduct deviceProductType;
        private byte deviceHardwareRevision;
        private byte[] deviceTypeSerialNumber;
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new instance on every read with the custom byte forced to 0. The serial number
        /// and operating mode are not carried over.
        /// </summary>
        public DeviceInfo BaseDeviceWithHardwareRevInfo
        {
            get { return new DeviceInfo(this.DeviceFamilyType, this.DeviceProductType, this.DeviceHardwareRevision, 0x00); }
        }

        public byte[] DeviceTypeSerailNumber
        {
            get
            {
                return this.deviceTypeSerialNumber;
            }
        }

        public DeviceClass DeviceClassType
        {
            get
            {
                int deviceClass;
                // Only processors other than WiredSeeTouch keep their real hardware revision and
                // custom byte in the code. Everything else gets 0x01 in both low bytes, the same
                // low half that DeviceClassUtility's masking produces.
                if((DeviceFamilyType == DeviceFamily.Processor) && (DeviceProductType != DeviceProduct.WiredSeeTouch))
                {
                    // Family goes in bits 24-31, product in 16-23, hardware revision in 8-15 and
                    // the custom byte in 0-7. E.g. family 0x02, product 0x05, revision 3 and
                    // custom 1 pack to 0x02050301.
                    deviceClass = ((byte)this.deviceFamilyType << 24) | ((byte)this.deviceProductType << 16) | (this.deviceHardwareRevision << 8) | this.deviceTypeCustom;
                }
                else
                {
                    // Example: family 0x04 and product 0x07 give 0x04070101, whatever the revision
                    // and custom byte.
                    deviceClass = ((byte)this.deviceFamilyType << 24) | ((byte)this.deviceProductType << 16) | (0x01 << 8) | 0x01; //MultipleInstance Allowed
                }
                
                var deviceclasstype = DeviceClass.Unknown;
                // A packed value with no named member yields DeviceClass.Unknown.
                if (Enum.IsDefined(typeof(DeviceClass), deviceClass))
                {
                    deviceclasstype = (DeviceClass)deviceClass;
                }
                return deviceclasstype;
            }
        }

        public DeviceFamily DeviceFamilyType
        {
            get { return this.deviceFamilyType; }
        }

        public DeviceProduct DeviceProductType
        {
            get { return this.deviceProductType; }
        }

        public byte DeviceHardwareRevision
        {
            get { return this.deviceHardwareRevision; }
        }

        public byte DeviceTypeCustom
        {
            get { return this.deviceTypeCustom; }
        }

        private ProcessorOperatingModes operatingMode = ProcessorOperatingModes.OPERATING_MAX;

        public ProcessorOperatingModes OperatingMode
        {
            get { return operatingMode; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Compares family, product, hardware revision and custom byte. Serial number and operating
        /// mode are ignored, so instances that differ only in those compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DeviceInfo)
            {
                DeviceInfo deviceInfo = (DeviceInfo)obj;
                if (deviceInfo.DeviceFamilyType.Equals(this.deviceFamilyType))
                {
                    if (deviceInfo.DeviceProductType.Equals(this.deviceProductType))
                    {
                        if (deviceInfo.DeviceHardwareRevision.Equals(this.deviceHardwareRevision))
                        {
                            return deviceInfo.DeviceTypeCustom.Equals(this.deviceTypeCustom);
                        }
                    }
                }
                return false;
            }
            return false;
        }

        //Overriding to fix code Analysis
        public override int GetHashCode()
        {
            // Because + binds tighter than ^, this is family ^ (revision + product). E.g. family
            // 2, revision 3 and product 5 give 2 ^ 8 = 10.
            return (byte)DeviceFamilyType ^ DeviceHardwareRevision + (byte)DeviceProductType;
        }

        /// <summary>
        /// Family and product are written in uppercase hex without padding, revision and custom
        /// byte in decimal. E.g. family 0x1A, product 5, revision 3 and custom 1 give 1A.5.3.1.
        /// </summary>
        public override string ToString()
        {
            return ((byte)DeviceFamilyType).ToString("X") + "." +
                   ((byte)DeviceProductType).ToString("X") + "." +
                   DeviceHardwareRevision.ToString() + "." +
                   DeviceTypeCustom.ToString();
        }
        #endregion
    }
}
