/*
 * Exposes a device firmware-update schedule as an auto-upgrade configuration number and a
 * time-of-day string.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DeviceFirmwareUpdateScheduleData : DataObjectBase
    {
        private readonly DeviceFirmwareUpdateSchedule deviceFirmwareUpdateSchedule;

        public DeviceFirmwareUpdateScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            // A direct cast, so a domain object of another type throws InvalidCastException here
            // rather than failing later inside a getter.
            deviceFirmwareUpdateSchedule = (DeviceFirmwareUpdateSchedule)domainObject;
        }

        public Int64 DeviceAutoFirmwareUpgradeConfiguration
        {
            get
            {
                // Convert.ToUInt32 throws OverflowException on a negative value, so this field is
                // never negative.
                return Convert.ToUInt32(AutoFirmwareUpgradeTypeGenerator.GetAutoFirmwareUpgradeConfigurationTypeForCCXDevice(deviceFirmwareUpdateSchedule));
            }
        }

        public string UpdateTimeString
        {
            get
            {
                // The stored offset is formatted by DataObjectUtilities.GetTimeString as a fixed
                // time, then passed through GetDefaultValue.
                return GetDefaultValue(DataObjectUtilities.GetTimeString(deviceFirmwareUpdateSchedule.CCXDeviceAutoFirmwareUpgradeTimeOffset, BelridorTime.FixedTime));
            }
        }
    }
}
