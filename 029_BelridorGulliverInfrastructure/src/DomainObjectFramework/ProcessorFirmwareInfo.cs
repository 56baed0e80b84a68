/*
 * Firmware description for a processor that extends DeviceFirmwareInfo with a VersionNumber and an
 * optional DeviceDatabaseInfo. The constructors mirror the two base forms. One takes a flag for
 * using a specified file path, and the others take a database GUID and a last tweak timestamp. The
 * static CreateProcessorFirmwareInfo overloads build the OS and boot DeviceFirmwareRev values from
 * major, minor and build numbers and then call the matching constructor, so callers holding raw
 * revision numbers need not build revision objects themselves. Which fields end up set depends on
 * the overload, so check the comments on each one.
 */
using System;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Marked serializable, so both fields below are part of the serialized state along with the
    /// base class fields.
    /// </summary>
    [Serializable]
    public class ProcessorFirmwareInfo : DeviceFirmwareInfo
    {
        /// <summary>
        /// Stays null unless one of the two constructors that take a DeviceDatabaseInfo is used.
        /// </summary>
        private DeviceDatabaseInfo deviceDatabaseInfo;
        /// <summary>
        /// Keeps the enum's default value when a constructor does not set it; the file-path
        /// constructor sets it, with Version1 as its default argument.
        /// </summary>
        private VersionNumber version;

        public VersionNumber Version
        {
            get { return version; }
        }

        public DeviceDatabaseInfo DeviceDatabaseInfo { get { return deviceDatabaseInfo; } }

        /// <summary>
        /// File-path form: no database GUID or timestamp reaches the base, and DeviceDatabaseInfo
        /// stays null.
        /// </summary>
        public ProcessorFirmwareInfo(DeviceFirmwareRev deviceOSInformation,
                                    DeviceFirmwareRev deviceBootInformation,
                                    DeviceInfo deviceHardwareInformation,
                                    bool useSpecifiedFilePath,
                                    VersionNumber version = VersionNumber.Version1)
            : base(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, useSpecifiedFilePath)
        {
            this.version = version;
        }

        /// <summary>
        /// Database form without extras: both Version and DeviceDatabaseInfo keep their defaults.
        /// </summary>
        public ProcessorFirmwareInfo(DeviceFirmwareRev deviceOSInformation,
                                    DeviceFirmwareRev deviceBootInformation,
                                    DeviceInfo deviceHardwareInformation,
                                    Guid databaseGUID,
                                    uint lastTweakTimestamp)
            : base(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, databaseGUID, lastTweakTimestamp)
        {
        }

        /// <summary>
        /// Adds DeviceDatabaseInfo but still leaves Version at its default.
        /// </summary>
        public ProcessorFirmwareInfo(DeviceFirmwareRev deviceOSInformation,
                                    DeviceFirmwareRev deviceBootInformation,
                                    DeviceInfo deviceHardwareInformation,
                                    Guid databaseGUID,
                                    uint lastTweakTimestamp,
                                    DeviceDatabaseInfo deviceDatabaseInfo)
            : base(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, databaseGUID, lastTweakTimestamp)
        {
            this.deviceDatabaseInfo = deviceDatabaseInfo;
        }

        /// <summary>
        /// Chains to the five-argument constructor for the base call and then sets both extra
        /// fields; it is the only constructor that sets every field.
        /// </summary>
        public ProcessorFirmwareInfo(DeviceFirmwareRev deviceOSInformation,
                                    DeviceFirmwareRev deviceBootInformation,
                                    DeviceInfo deviceHardwareInformation,
                                    Guid databaseGUID,
                                    uint lastTweakTimestamp,
                                    DeviceDatabaseInfo deviceDatabaseInfo,
                                    VersionNumber version)
            : this(deviceOSInformation, deviceBootInformation, deviceHardwareInformation, databaseGUID, lastTweakTimestamp)
        {
            this.deviceDatabaseInfo = deviceDatabaseInfo;
            this.version = version;
        }

        /// <summary>
        /// Full form: builds both revisions and goes through the seven-argument constructor, so
        /// every field is set.
        /// </summary>
        public static ProcessorFirmwareInfo CreateProcessorFirmwareInfo(ushort majorOsRev,
                                                                        ushort minorOsRev,
                                                                        ushort buildOsRev,
                                                                        ushort majorBootRev,
                                                                        ushort minorBootRev,
                                                                        ushort buildBootRev,
                                                                        DeviceInfo deviceInfo,
                                                                        Guid databaseGUID,
                                                                        uint lastTweakTimestamp,
                                                                        DeviceDatabaseInfo deviceDataseInfo,
                                                                        VersionNumber version)
        {
            // Both revisions are built with null as their first argument; only the three numbers
            // are supplied.
            DeviceFirmwareRev os = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            DeviceFirmwareRev boot = new DeviceFirmwareRev(null, majorBootRev, minorBootRev, buildBootRev);

            return new ProcessorFirmwareInfo(os, boot, deviceInfo, databaseGUID, lastTweakTimestamp, deviceDataseInfo, version);
        }

        /// <summary>
        /// Database form: Version and DeviceDatabaseInfo stay at their defaults.
        /// </summary>
        public static ProcessorFirmwareInfo CreateProcessorFirmwareInfo(ushort majorOsRev,
                                                                        ushort minorOsRev,
                                                                        ushort buildOsRev,
                                                                        ushort majorBootRev,
                                                                        ushort minorBootRev,
                                                                        ushort buildBootRev,
                                                                        DeviceInfo deviceInfo,
                                                                        Guid databaseGUID,
                                                                        uint lastTweakTimestamp)
        {
            DeviceFirmwareRev os = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            DeviceFirmwareRev boot = new DeviceFirmwareRev(null, majorBootRev, minorBootRev, buildBootRev);

            return new ProcessorFirmwareInfo(os, boot, deviceInfo, databaseGUID, lastTweakTimestamp);
        }

        /// <summary>
        /// Passes false for the file-path flag, so the base gets no database GUID or timestamp and
        /// DeviceDatabaseInfo stays null.
        /// </summary>
        public static ProcessorFirmwareInfo CreateProcessorFirmwareInfo(ushort majorOsRev,
                                                                        ushort minorOsRev,
                                                                        ushort buildOsRev,
                                                                        ushort majorBootRev,
                                                                        ushort minorBootRev,
                                                                        ushort buildBootRev,
                                                                        DeviceInfo deviceInfo,
                                                                        VersionNumber version = VersionNumber.Version1)
        {
            DeviceFirmwareRev os = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);
            DeviceFirmwareRev boot = new DeviceFirmwareRev(null, majorBootRev, minorBootRev, buildBootRev);

            return new ProcessorFirmwareInfo(os, boot, deviceInfo, false, version);
        }

        /// <summary>
        /// OS-only form: the boot revision is null and the version is fixed at Version1. Example:
        /// arguments 2, 1, 30 and a DeviceInfo give an OS revision with major 2, minor 1 and build
        /// 30, and no boot information.
        /// </summary>
        public static ProcessorFirmwareInfo CreateProcessorFirmwareInfo(ushort majorOsRev,
                                                                        ushort minorOsRev,
                                                                        ushort buildOsRev,
                                                                        DeviceInfo deviceInfo)
        {
            DeviceFirmwareRev os = new DeviceFirmwareRev(null, majorOsRev, minorOsRev, buildOsRev);

            return new ProcessorFirmwareInfo(os, null, deviceInfo, false, VersionNumber.Version1);
        }
    }
}
