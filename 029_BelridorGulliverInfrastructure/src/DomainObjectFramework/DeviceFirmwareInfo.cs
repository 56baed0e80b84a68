/*
 * Bundles a device's hardware identity with its OS, boot and optional bridge firmware revisions,
 * and works out the file name each image gets on a processor. The four-argument constructor stores
 * the revisions, then derives both file names from DeviceInfoForFirmwareUpdate. The other
 * constructors chain to it and afterwards overwrite the database GUID and timestamp or add the
 * bridge image. The static CreateDeviceFirmwareInfo helpers build DeviceFirmwareRev objects with a
 * null file path. FilenameOnProcessor and DeviceFirmwareInformation pick one of the three images
 * by FirmwareType.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [Serializable]
    public class DeviceFirmwareInfo
    {
        #region Properties

        /// <summary>
        /// QSM device classes use the base device, whose custom byte is 0, so their file names and
        /// update target ignore the real custom byte. Every other class uses the hardware info as
        /// given.
        /// </summary>
        public DeviceInfo DeviceInfoForFirmwareUpdate
        {
            get
            {
                if (this.DeviceHardwareInformation.DeviceClassType.IsDeviceClassForQSM())
                {
                    return this.DeviceHardwareInformation.BaseDeviceWithHardwareRevInfo;
                }
                return this.DeviceHardwareInformation;
            }
        }

        /// <summary>
        /// Null unless the five-argument constructor that takes a bridge image was used.
        /// </summary>
        public DeviceFirmwareRev DeviceBridgeOSInformation
        {
            get;
            private set;
        }

        public DeviceFirmwareRev DeviceOSInformation
        {
            get;
            private set;
        }

        public DeviceFirmwareRev DeviceBootInformation
        {
            get;
            private set;
        }

        public DeviceInfo DeviceHardwareInformation
        {
            get;
            private set;
        }

        public string OSFilenameOnProcessor
        {
            get;
            private set;
        }

        public string BootFilenameOnProcessor
        {
            get;
            private set;
        }

        public string BridgeFilenameOnProcessor
        {
            get;
            private set;
        }

        public Guid DatabaseGUID
        {
            get;
            private set;
        }

        public uint LastTweakTimestamp
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor constructing the DeviceFirmwareInfo.
        /// </summary>
        /// <param name="deviceOSInformation">Device OS Information</param>
        /// <param name="deviceBootInformation">Device Boot Information</param>
        /// <param name="deviceHardwareInformation">Device Hardware Information</param>
        /// <param name="useSpecifiedFilePath">boolean specifying whether GUI Specified Filename should be used instead of set by it.</param>
        public DeviceFirmwareInfo(DeviceFirmwareRev deviceOSInformation, DeviceFirmwareRev deviceBootInformation, DeviceInfo deviceHardwareInformation, bool useSpecifiedFilePath)
        {
            this.DeviceOSInformation = deviceOSInformation;
            this.DeviceBootInformation = deviceBootInformation;
            // Must be assigned before the file-name logic below, because
            // DeviceInfoForFirmwareUpdate reads it and would throw on null.
            DeviceHardwareInformation = deviceHardwareInformation;

            // Defaults: a GUID whose sixteen bytes are all 0xFF and a timestamp of 0. Only the
            // constructor taking databaseGUID replaces them.
            this.DatabaseGUID = new Guid(new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
            this.LastTweakTimestamp = 0;

            // With no boot image the boot name stays the empty string.
            var bootFile = string.Empty;
            if (DeviceBootInformation != null)
            {
                // Generated names are used only when the caller did not ask for the given path and
                // the update device is in one of these families. Every other case keeps the file
                // name taken from the firmware path.
                if (useSpecifiedFilePath == false &&
                   (this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.DBI ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.Dfc ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType.IsKeyPadDeviceFamily() ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.ControlInterface ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.EcoBallast ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.Shade))
                {
                    // Family byte, product byte and hardware revision are each written as four
                    // uppercase hex digits, followed by 0001 for the boot image. E.g. family 0x03,
                    // product 0x12 and revision 2 give 0003001200020001.frm.
                    bootFile = ((byte)this.DeviceInfoForFirmwareUpdate.DeviceFamilyType).ToString("X4") +
                                ((byte)this.DeviceInfoForFirmwareUpdate.DeviceProductType).ToString("X4") +
                                this.DeviceInfoForFirmwareUpdate.DeviceHardwareRevision.ToString("X4") +
                                ((byte)1).ToString("X4") +
                                ".frm";
                }
                else
                {
                    // Path.GetFileName returns null for a null path, so a boot revision made by
                    // the factory methods gets a null name here.
                    bootFile = Path.GetFileName(DeviceBootInformation.FilePath);
                }
            }

            this.BootFilenameOnProcessor = bootFile;

            var osFile = string.Empty;
            // Repeats the family test used for the boot name, so both images follow the same
            // naming scheme.
            if (useSpecifiedFilePath == false &&
               (this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.DBI ||
                this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.Dfc ||
                this.DeviceInfoForFirmwareUpdate.DeviceFamilyType.IsKeyPadDeviceFamily() ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.ControlInterface ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.EcoBallast ||
                    this.DeviceInfoForFirmwareUpdate.DeviceFamilyType == DeviceFamily.Shade))
            {
                // Same layout as the boot name but ending in 0000, so the example device gives
                // 0003001200020000.frm. osFile is still empty here, so prefixing it adds nothing.
                osFile = osFile + ((byte)this.DeviceInfoForFirmwareUpdate.DeviceFamilyType).ToString("X4") +
                                ((byte)this.DeviceInfoForFirmwareUpdate.DeviceProductType).ToString("X4") +
                                this.DeviceInfoForFirmwareUpdate.DeviceHardwareRevision.ToString("X4") +
                                ((byte)0).ToString("X4") +
                                ".frm";
            }
            else
            {
                // DeviceOSInformation is dereferenced without a null check, so callers must supply
                // OS revision info whenever this branch is taken.
                osFile = Path.GetFileName(DeviceOSInformation.FilePath);
            }
            this.OSFilenameOnProcessor = osFile;
        }

        /// <summary>
        /// Constructor constructing the DeviceFirmwareInfo.
        /// </summary>
        /// <param name="deviceOSInformation">Device OS Information</param>
        /// <param name="deviceBootInformation">Device Boot Information</param>
        /// <param name="deviceHardwareInformation">Device Hardware Information</param>
        ///  <param name="databaseGUID">Database GUID</param>
        ///  <param name="lastTweakTimestamp">Last Tweek Timestamp</param>
        public DeviceFirmwareInfo(DeviceFirmwareRev deviceOSInformation, DeviceFirmwareRev deviceBootInformation, 
                                  DeviceInfo deviceHardwareInformation, Guid databaseGUID, uint lastTweakTimestamp)
              : this(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, false)
        {
            // Runs after the chained constructor, replacing its default GUID and zero timestamp.
            // The chained call always passes false for useSpecifiedFilePath.
            this.DatabaseGUID = databaseGUID;
            this.LastTweakTimestamp = lastTweakTimestamp;
        }

        public DeviceFirmwareInfo(DeviceFirmwareRev deviceOSInformation, DeviceFirmwareRev deviceBridgeInformation, 
                                  DeviceFirmwareRev deviceBootInformation, DeviceInfo deviceHardwareInformation,
                                  bool useSpecifiedFilePath)
            : this(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, useSpecifiedFilePath)
        {
            // The bridge image takes the OS file name, so BridgeOS and OS resolve to the same name
            // on the processor.
            this.DeviceBridgeOSInformation = deviceBridgeInformation;
            this.BridgeFilenameOnProcessor = this.OSFilenameOnProcessor;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the empty string for any FirmwareType other than OS, Boot and BridgeOS. BridgeOS
        /// yields null unless the bridge constructor ran.
        /// </summary>
        public string FilenameOnProcessor(FirmwareType firmwareType)
        {
            switch (firmwareType)
            {
                case FirmwareType.OS:
                    return this.OSFilenameOnProcessor;

                case FirmwareType.Boot:
                    return this.BootFilenameOnProcessor;

                case FirmwareType.BridgeOS:
                    return this.BridgeFilenameOnProcessor;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns null for unlisted firmware types, and also for Boot or BridgeOS when that image
        /// was never supplied.
        /// </summary>
        public DeviceFirmwareRev DeviceFirmwareInformation(FirmwareType firmwareType)
        {
            switch (firmwareType)
            {
                case FirmwareType.OS:
                    return this.DeviceOSInformation;

                case FirmwareType.Boot:
                    return this.DeviceBootInformation;

                case FirmwareType.BridgeOS:
                    return this.DeviceBridgeOSInformation;

                default:
                    return null;
            }
        }

        /// <summary>
        /// The revisions get a null file path, so any name not generated comes out null. The GUID
        /// and timestamp replace the defaults.
        /// </summary>
        public static DeviceFirmwareInfo CreateDeviceFirmwareInfo(ushort majorOsRev, ushort minorOsRev, ushort buildOsRev,
                                                                  ushort majorBootRev, ushort minorBootRev, ushort buildBootRev,
                                                                  DeviceInfo deviceInfo, Guid databaseGUID, uint lastTweakTimestamp)
        {
            var deviceOSInfo = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            var deviceBootInfo = new DeviceFirmwareRev(null, majorBootRev, minorBootRev, buildBootRev);
            return new DeviceFirmwareInfo(deviceOSInfo, deviceBootInfo, deviceInfo, databaseGUID, lastTweakTimestamp);
        }

        public static DeviceFirmwareInfo CreateDeviceFirmwareInfo(ushort majorOsRev, ushort minorOsRev, ushort buildOsRev,
                                                                  ushort majorBootRev, ushort minorBootRev, ushort buildBootRev, 
                                                                  DeviceInfo deviceInfo)
        {
            var deviceOSInfo = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            var deviceBootInfo = new DeviceFirmwareRev(null, majorBootRev, minorBootRev, buildBootRev);
            return new DeviceFirmwareInfo(deviceOSInfo, deviceBootInfo, deviceInfo, false);
        }

        /// <summary>
        /// OS-only variant: boot info is null, so the boot name is empty and Equals and GetHashCode
        /// leave the boot image out.
        /// </summary>
        public static DeviceFirmwareInfo CreateDeviceFirmwareInfo(ushort majorOsRev, ushort minorOsRev, ushort buildOsRev,
                                                          DeviceInfo deviceInfo)
        {
            var deviceOSInfo = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            return new DeviceFirmwareInfo(deviceOSInfo, null, deviceInfo, false);
        }

        public override bool Equals(object obj)
        {
            var firmwareInfo = obj as DeviceFirmwareInfo;
            if (firmwareInfo == null)
            {
                return false;
            }
            else
            {
                // The branch is chosen from obj, not from this. Bridge and boot are compared only
                // when obj carries them; hardware and OS info are always compared.
                if (firmwareInfo.DeviceBridgeOSInformation != null)
                {
                    return object.Equals(firmwareInfo.DeviceBootInformation, this.DeviceBootInformation) &&
                        firmwareInfo.DeviceHardwareInformation.Equals(this.DeviceHardwareInformation) &&
                        firmwareInfo.DeviceOSInformation.Equals(this.DeviceOSInformation) &&
                        firmwareInfo.DeviceBridgeOSInformation.Equals(this.DeviceBridgeOSInformation);
                }
                else if (firmwareInfo.DeviceBootInformation != null)
                {
                    return firmwareInfo.DeviceBootInformation.Equals(this.DeviceBootInformation) &&
                        firmwareInfo.DeviceHardwareInformation.Equals(this.DeviceHardwareInformation) &&
                        firmwareInfo.DeviceOSInformation.Equals(this.DeviceOSInformation);
                }
                else
                {
                    return firmwareInfo.DeviceHardwareInformation.Equals(this.DeviceHardwareInformation) &&
                        firmwareInfo.DeviceOSInformation.Equals(this.DeviceOSInformation);
                }
            }
        }

        //Overriding to fix code Analysis
        public override int GetHashCode()
        {
            // Boot hash (0 when absent) XOR the OR of the hardware and OS hashes; the bridge image
            // is not included.
            return (this.DeviceBootInformation == null ? 0 : this.DeviceBootInformation.GetHashCode()) ^
                   (this.DeviceHardwareInformation.GetHashCode() |
                    this.DeviceOSInformation.GetHashCode());
        }
        #endregion
    }
}
