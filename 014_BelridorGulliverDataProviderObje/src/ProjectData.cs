/*
 * Exposes project-wide settings for the hardware data: identity, location, electrical defaults,
 * service-plan choices, version stamps and a set of BACnet area property switches. Most getters
 * read the wrapped Project when called. ProductType comes from the global configuration and GuiRev
 * from a static version call, so neither depends on the wrapped project. Booleans pass through as
 * bool or become 1 and 0, enums become numeric codes, and each BACnet switch tests one flag of a
 * single bitmask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class ProjectData: DataObjectBase
    {
        /// <summary>
        /// Null when the wrapped object is not a Project; the getters dereference it, so the
        /// argument must be a Project and fields must not be read after disposal.
        /// </summary>
        private Project ? project ;
        public ProjectData(IDomainObject domainObject) : base(domainObject)
        {
            project = domainObject as Project;
        }

        /// <summary>
        /// The project Guid is first mapped through GuidManager.GetGuidForNetowrk, then serialized
        /// by Guid.ToByteArray into 16 bytes whose first three fields are in little-endian order.
        /// </summary>
        public byte[] Guid { get => GuidManager.Instance.GetGuidForNetowrk(project.Guid).ToByteArray(); }

        public long TransferTimestamp { get => project.LastTweakTimestamp; }

        /// <summary>
        /// Always the same fixed literal, whatever the project holds.
        /// </summary>
        public string AccountNumber { get => "Belridor"; }

        public string ? UserIdentification { get => GetDefaultValue(project.UserID); }

        /// <summary>
        /// Requires a selected state; TimeZoneID and CurrentIntegrationIdTemplateType likewise
        /// require their referenced objects to be set.
        /// </summary>
        public long SelectedStateId { get => project.SelectedState.Id; }

        public string ? SelectedCityName { get => GetDefaultValue(project.GetSelectedCityName()); }

        public long LatitudeTimesTen { get => project.Latitude; }

        public long LongitudeTimesTen { get => project.Longitude; }

        public long TimeZoneID { get => project.TimeZone.Id; }

        public long CurrentIntegrationIdTemplateType { get => (int) project.CurrentIntegrationIdTemplate.TemplateType; }

        public string ? Number => GetDefaultValue(project.Number);

        public long ProjectType { get => (int) project.ProjectType; }

        public long ProjectPhase { get => project.ProjectPhase.Code; }

        /// <summary>
        /// Convert.ToUInt32 maps true to 1 and false to 0.
        /// </summary>
        public long ReCalculateDeviceNumbering { get => Convert.ToUInt32(project.ReCalculateDeviceNumbering); }

        public string ? QuotationNumber { get => project.GetQuotationNumber(); }

        /// <summary>
        /// Read from the process-wide configuration singleton, so every project exported in the
        /// same process reports the same value.
        /// </summary>
        public long ProductType { get => (int) GulliverConfiguration.Instance.ProductType; }

        public long MostCommonVoltage { get => (int) project.MostCommonVoltage; }

        public long MostCommonAmperage { get => (int) project.MostCommonAmperage; }

        public long AlternateVoltage { get => (int) project.AlternateVoltage; }

        public long AlternateAmperage { get => (int) project.AlternateAmperage; }

        public int OccupancyDisableLevel { get => project.OccupancyDisableLevel; }

        public long TransformerPlug { get => (int) project.TransformerPlug; }

        public long RfProductFrequency { get => (int) project.RfProductFrequency; }

        public long LineFrequency { get => (int) project.LineFrequency; }

        public long WarrantyDurationMapID { get => project.StartupWarrantyAndDurationInfo.Id; }

        public long MaintenanceAndServicePlanID { get => (int) project.MaintenanceAndServicePlanType; }

        public long MaintenanceAndServiceDuration { get => project.MaintenanceAndServiceDuration; }

        public long AddOnServiceTypeID { get => (int) project.AddOnServiceType; }

        public long ServiceResponseTimeID { get => (int) project.ServiceResponseTimeType; }

        public long AnnualMaintenanceVisit { get => project.AnnualMaintenanceVisit; }

        public bool IsProratedYearsSelected { get => project.IsProratedYearsSelected; }

        /// <summary>
        /// True for every demo status other than None, so all non-None statuses collapse into one
        /// flag.
        /// </summary>
        public bool IsDemoMode { get => project.DemoModeStatus != DemoModeStatus.Off; }

        public bool IsNetworkByBelridor { get => project.IsNetworkByBelridor; }

        public byte [] GuiRev { get {
            Version version = Project.GetGUIVersion();
            List<byte> bytes = new List<byte>(){
                Convert.ToByte(version.Major),
                Convert.ToByte(version.Minor)
			};
            bytes.AddRange(BitConverter.GetBytes(Convert.ToUInt16(version.Build)));
            bytes.AddRange(BitConverter.GetBytes(Convert.ToUInt16(version.Revision)));
            return bytes.ToArray();
		} }

        /// <summary>
        /// Fixed three-byte stamp 1, 140, 13; the casts leave these values unchanged.
        /// </summary>
        public byte [] DbRev { get {
            return new byte[]{
                Convert.ToByte((byte)1),
                Convert.ToByte((byte)140),
                Convert.ToByte((ushort)13)
             };
        } }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsDBExtractionSupported { get => false; }

        public bool UseLowerCommand { get => project.SwitchCommand; }

        public bool ConnectBridgePresent { get => project.IsConnectEnabled; }

        /// <summary>
        /// This switch and the ones after it each test one flag of the same BACNetAreaProperties
        /// bitmask, and HasFlag is true only when every bit of that flag is set. When the bitmask
        /// holds only LightingLevel and OccupancyState, just those two getters return true and all
        /// the others return false.
        /// </summary>
        public bool PowerSavingByPersonalControl { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsByPersonalControl); }

        public bool PowerSavingByOccupancyScheduling { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsBySchedules); }

        public bool PowerSavingByOccupancyVacancy { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsByOccupancyVacancy); }

        public bool PowerSavingByDayLighting { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsByDayLighting); }

        public bool PowerSavingByTuning { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsByTuning); }

        public bool PowerSavingByLoadShedding { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PowerSavingsByLoadShedding); }

        public bool LampNearingEndOfLife { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.NumberofLoadswithLampsNearingEndofLife); }

        public bool ShadeGroupHyperionBrightnessSensorState { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.RadioWindowSensorBrightOverrideState); }

        public bool NumberOfSensorFailures { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.NumberofWirelessInputDeviceFailures); }

        public bool LightLevelDiscrepancy { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LightLevelDiscrepancy); }

        public bool ShadeGroupHyperionShadowSensorState { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.RadioWindowSensorDarkOverrideState); }

        public bool HyperionModeEnabled { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.RoofMountCloudyDaySensorAreaStatus); }

        public bool TotalPower { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.MaximumLightingPowerAvailable); }

        public bool InstantPower { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LightingPowerUsed); }

        public bool HyperionEnabled { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.HyperionEnabled); }

        public bool NumberOfDeviceNotResponding { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.NumberOfDeviceNotResponding); }

        public bool NumberOfLampFailures { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.NumberOfLampFailures); }

        public bool OccupancyActiveState { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.OccupancyMode); }

        public bool LoadShedAmount { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LoadShedGoal); }

        public bool LoadShedAllowed { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LoadShedAllowed); }

        public bool AdditionalOccupiedTimeout { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.AdditionalOccupiedTimeout); }

        public bool OccupiedLevel { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.OccupiedLevel); }

        public bool UnoccupiedLevel { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.UnOccupiedLevel); }

        public bool OccupancyState { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.OccupancyState); }

        public bool OccupancyEnabled { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.PermanentltDisabledOccupancy); }

        public bool DayLightingLevel { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.DaylightingLevel); }

        public bool DayLightingEnabled { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.DaylightingEnabled); }

        public bool LightingScene { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LightingScene); }

        public bool LightingState { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LightingState); }

        public bool LightingLevel { get => (project.BACNetAreaProperties).HasFlag(BACnetAreaPropertyType.LightingLevel); }

        /// <summary>
        /// Passed through unchanged from the project's BACNetScaleFactor.
        /// </summary>
        public long BacnetTemperatureScalingFactor { get => project.BACNetScaleFactor; }

        /// <summary>
        /// AutoFirmwareUpgradeTypeGenerator computes the setting from the whole project on each
        /// read, and the result is converted to an unsigned number.
        /// </summary>
        public uint ProcessorAutoFirmwareUpgradeConfiguration { 
            get => Convert.ToUInt32(AutoFirmwareUpgradeTypeGenerator.GetAutoFirmwareUpgradeConfigurationTypeForProc(project)); 
        }

        public string Xid { get => project.Xid; }

        public bool SuppressNotificationsForUnactivatedDevices { get => project.SuppressNotificationsForUnactivatedDevices; }

        /// <summary>
        /// Clears the project reference only on explicit disposal and only while not yet disposed;
        /// base.Dispose runs in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    project = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
