/*
 * Builds a report of trim-level changes on zones, grouped by the device that owns each zone.
 * PopulateDomainObjectsCollection first sorts the synced switch-leg records into the
 * device-to-zone map. FillDataTableForTweakReport then walks that map and writes one heading row
 * per device, followed by one row per change. The map is shared state between the two steps, so it
 * must be filled before the table is written. Execute rebuilds the map on every call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class ZoneTweaksReport : TweaksReportBase
    {
        private const IndentationLevel zoneTextIndentation = IndentationLevel.Level1;
        private const IndentationLevel zoneValueIndentation = IndentationLevel.Level2;

        /// <summary>
        /// Maps each device to its zones, and each zone to the synced records reported under it.
        /// The map is replaced on every population pass, so rows from an earlier run never carry
        /// over.
        /// </summary>
        private IDictionary<DomainDeviceBase, IDictionary<Zone, IList<SyncedObject>>> ZonesCollection = new Dictionary<DomainDeviceBase, IDictionary<Zone, IList<SyncedObject>>>();

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            return GetZoneTweaksReport(reportTemplate);
        }

        #region Private Members

        /// <summary>
        /// Method to get the tweak report which contains Zone tweaks done for Trim devices
        /// </summary>
        private DataTable GetZoneTweaksReport(ReportTemplate reportTemplate)
        {
            // Must run before the table is filled, because FillDataTableForTweakReport reads only
            // ZonesCollection.
            PopulateDomainObjectsCollection();

            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate, true);
            FillDataTableForTweakReport(returnDataTable);
            return returnDataTable;
        }

        /// <summary>
        /// Method to fill Data Table
        /// </summary>
        /// <param name="returnDataTable"> data table that needs to be filled</param>
        private void FillDataTableForTweakReport(DataTable returnDataTable)
        {
            // Devices are sorted by display name. Zones and their records are not sorted, so they
            // come out in the order the dictionaries enumerate them.
            foreach (DomainDeviceBase domainDevice in ZonesCollection.Keys.OrderBy(x => x.DisplayName))
            {
                string deviceDisplayText = GetDeviceDisplayText(domainDevice, zoneTextIndentation);
                // Each device gets one heading row at Level1. Every change for that device follows
                // it as its own row at Level2.
                AddDataRow(returnDataTable, deviceDisplayText, 1, true);
                foreach (Zone zone in ZonesCollection[domainDevice].Keys)
                {
                    foreach (SyncedObject syncedZone in ZonesCollection[domainDevice][zone])
                    {
                        string tweakText = GetZoneDisplayText(zone, syncedZone, zoneValueIndentation);
                        AddDataRow(returnDataTable, tweakText, 3);
                    }
                }
            }
        }

        /// <summary>
        /// Method to return the text indicating the Zone that is Tweaked
        /// </summary>
        private string GetZoneDisplayText(Zone zone, SyncedObject syncedZone, IndentationLevel level)
        {
            // The text starts with the zone's path, written with angle separators and without the
            // root area, followed by a space.
            string returnString = $"{zone.Path.FullPathWithoutRootAreaWithAngleSeparator} ";
            bool isValidState = true;
            if (isValidState)
            {
                isValidState = syncedZone.IsValid;
            }
            BelridorI18NReader.GetReader().GetInstance();
            // Two property numbers choose between the high-trim and low-trim wording. For any
            // other property number, only the path is kept, plus the unsupported text if the
            // record is invalid.
            switch (syncedZone.PropertyNumber)
            {
                case (ConfigurationPropertyNumberEnum)PropertyName.BaistZone17:
                    {
                        // Both values go through Convert.ToInt32 and are then formatted in the
                        // current culture. For example, an original of 90 and an update of 85
                        // become "90" and "85", which are passed into the localized high-trim
                        // string.
                        string originalValue = Convert.ToInt32(syncedZone.OriginalValue).ToString(Infrastructure.I18N.I18NManager.CurrentCulture);
                        string updatedValue = Convert.ToInt32(syncedZone.UpdatedValue).ToString(Infrastructure.I18N.I18NManager.CurrentCulture);
                        returnString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportHighTrimZoneTweak, originalValue, updatedValue);
                        break;
                    }
                case (ConfigurationPropertyNumberEnum)PropertyName.BaistZone50:
                    {
                        string originalValue = Convert.ToInt32(syncedZone.OriginalValue).ToString(Infrastructure.I18N.I18NManager.CurrentCulture);
                        string updatedValue = Convert.ToInt32(syncedZone.UpdatedValue).ToString(Infrastructure.I18N.I18NManager.CurrentCulture);
                        returnString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportLowTrimZoneTweak, originalValue, updatedValue);
                        break;
                    }
            }
            // An invalid record still gets its row, but the localized unsupported-tweak text is
            // appended to it.
            if (!isValidState)
            {
                returnString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportUnsupportedTweak);
            }
            return GetFormattedStringForDataRow(returnString, level);
        }

        /// <summary>
        /// Method to populate Object Collection
        /// </summary>
        private void PopulateDomainObjectsCollection()
        {
            ProjectSyncManager projectSyncManager = ProjectSyncManager.Instance;

            Collection<SyncedObject> ledPrograms = projectSyncManager.SyncDataForTweakableObjects;

            ZonesCollection = new Dictionary<DomainDeviceBase, IDictionary<Zone, IList<SyncedObject>>>();
            // Only switch-leg records are grouped. Every other object type is logged and skipped.
            foreach (SyncedObject switchLeg in ledPrograms)
            {
                if (switchLeg.ObjectType == ObjectType.SwitchLeg)
                {
                    // The record is resolved to its project SwitchLeg. Its zone is the key, and
                    // the parent of its assigned zonable controller is the device.
                    SwitchLeg ledProgramInDb = (SwitchLeg)projectSyncManager.GetSyncedDomainObject(switchLeg);
                    Zone switchLegZone = ledProgramInDb.AssociatedZone;
                    ZonableControllerBase zonableController = ledProgramInDb.ZonableControllerAssignedTo;
                    // A switch leg with no assigned zonable controller has no device to group
                    // under, so it is left out of the report without logging.
                    if (zonableController != null)
                    {
                        DomainDeviceBase switchLegDevice = (DomainDeviceBase)zonableController.BelridorParent;

                        // A null result means the device has not been seen yet. In that case a new
                        // zone map is created, holding this zone and this record.
                        IDictionary<Zone, IList<SyncedObject>> zones = ContainsDeviceForHighLowEndTrim(switchLegDevice);
                        if (zones == null)
                        {
                            zones = new Dictionary<Zone, IList<SyncedObject>>() { { switchLegZone, new List<SyncedObject>() { switchLeg } } };
                            ZonesCollection.Add(switchLegDevice, zones);
                        }
                        else if (zones.ContainsKey(switchLegZone))
                        {
                            zones[switchLegZone].Add(switchLeg);
                        }
                        else
                        {
                            zones.Add(switchLegZone, new List<SyncedObject> { switchLeg });
                        }
                        
                    }
                }
                else
                    Log.LogInformation("Zone Tweak Report doesn't support object: {ObjectId} of object type: {ObjectType}", switchLeg.ObjectId, switchLeg.ObjectType);
            }
        }

        /// <summary>
        /// Method to get the zones already collected for the device.
        /// </summary>
        /// <param name="domainDevice"></param>
        /// <returns></returns>
        private IDictionary<Zone, IList<SyncedObject>> ContainsDeviceForHighLowEndTrim(DomainDeviceBase domainDevice)
        {
            // Returns the device's existing zone map, or null when the device is not yet in
            // ZonesCollection. The caller relies on that null to create the entry.
            IDictionary<Zone, IList<SyncedObject>> zones = null ;
            if (ZonesCollection.ContainsKey(domainDevice))
            {
                zones = ZonesCollection[domainDevice];
            }

            return zones;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The logger comes from the shared BelridorLogging provider for this type.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<ZoneTweaksReport> Log => BelridorLogging<ZoneTweaksReport>.Log;
        #endregion

    }
}
