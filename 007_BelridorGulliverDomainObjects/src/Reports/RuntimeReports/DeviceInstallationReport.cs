/*
 * Fills the device installation table with one control-station row per qualifying wall station,
 * each followed by device rows for the loads and zones of that station's devices. Execute creates
 * the typed table and calls FillData, which first gathers leaf areas by recursion from RootArea,
 * then walks each area's control stations and their devices in order, so device rows always follow
 * their station's row. AddRow builds each device row, filling load, booster and zone cells only
 * when those objects exist. Plate, colour and booster cells show a localised not-applicable text
 * where the value does not apply.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class DeviceInstallationReport : DomainObjectReportBase
    {
        private void FillData(DeviceInstallationReportDataTable deviceInstallationDataTable)
        {
            // Get the list of leaf areas
            List<Area> areaList = new List<Area>();
            // Only leaf areas get rows; intermediate areas are descended into but never reported
            // themselves.
            PopulateChildLeafAreas(this.RootArea, areaList);

            // For every controlstation, look for their offset controlstations or dimmer associcated with it
            foreach (Area childArea in areaList)
            {
                // The porcessor name should be included if the area has controlstation or dimmer as child
                if (childArea.GetAllControlStationDevices().Count > 0)
                {
                    // Reached only when the area has at least one control station device; each
                    // station is then still checked by ShouldAddInInstallationReport before it
                    // gets a row.
                    foreach (ControlStation controlStation in childArea.GetControlStations())
                    {
                        if (controlStation.ShouldAddInInstallationReport())
                        {
                            DeviceInstallationReportRow deviceInstallationRow = deviceInstallationDataTable.NewDeviceInstallationReportRow();
                            // The same station id is written on every device row by AddRow, which
                            // ties those rows to this one, while RowType tells the two kinds of
                            // row apart.
                            deviceInstallationRow.ControlStationID = controlStation.Id;
                            deviceInstallationRow.Area = childArea.Path.FullPathWithoutRootAreaAndProcessorSystemName;
                            deviceInstallationRow.DeviceLocation = controlStation.Name;
                            deviceInstallationRow.WallPlate = GetControlStationFaceplateBelridorModelNumber(controlStation);
                            deviceInstallationRow.Color = GetControlStationColorDescription(controlStation);
                            deviceInstallationRow.BoxNumber = controlStation.BoxNumber;
                            deviceInstallationRow.RowType = DeviceInstallationReportDataRowType.ControlStationDataRow.ToString();

                            deviceInstallationDataTable.Rows.Add(deviceInstallationRow);

                            // For every control station look for child iTouch etc that are associated with the control station
                            // Cycle through all top level children of the control station 
                            // e.g grafikeye, iTouch for Palladiom. Both ite have top level ucsgs
                            foreach (ControlStationDevice childControlStationDevice in controlStation.GetControlStationDevices())
                            {
                                // Shade devices, ThermostatV4 and GRX legacy models get one row
                                // per assigned switch leg, with the base model number and each
                                // leg's own zone; such a device with no legs adds no row at all.
                                if ((childControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Shade
                                    || childControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ThermostatV4)
                                    || childControlStationDevice.ModelInfo.IsGRXLegacyDevice())
                                {                                    
                                    foreach (SwitchLeg switchleg in childControlStationDevice.GetAssignedSwitchLegs()) 
                                    {
                                        // Null entries in the leg list are skipped rather than
                                        // producing an empty row.
                                        if (switchleg != null)
                                        {
                                            AddRow(deviceInstallationDataTable, controlStation.Id, childControlStationDevice.GangPosition, switchleg, switchleg.AssociatedZone, childControlStationDevice.ModelInfo.BelridorModelNumberBase);
                                        }
                                    }
                                }
                                //SeeTouch case 
                                //Add new row based on the number of UCSG associated to the seetouch device
                                //for the UCSG that is associated to SliderGroup, ControlUI's switchlegcontrollers cannot be controlling any switchlegs.
                                //for the buttonGroup (lights scene seetouch), the ControlUI's switchlegcontrollers can be controlling switchlegs, if so, add row for the number of switchlegs.
                                // for showing the Slider Group associated switchlegs, user needs to look into the buttonGroup's zone table to figure out which zone that slider is associated to.  
                                else if (childControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice() ||
                                    childControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSeeTempKeypad() ||
                                    childControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                                {
                                    // Remote, SeeTemp keypad and Palladiom thermostat devices get
                                    // one row per zone control UI, even when no zone is assigned,
                                    // in which case the load and zone cells stay unset.
                                    foreach (var childZoneControlUI in childControlStationDevice.ChildZoneControlUIs)
                                    {
                                        Zone zone = null;
                                        SwitchLeg associatedSwitchLeg = null;

                                        if (childZoneControlUI.AssignedZone != null)
                                        {
                                            zone = childZoneControlUI.AssignedZone;
                                            // Only the zone's first assigned switch leg is shown;
                                            // a zone with none leaves the leg unset.
                                            associatedSwitchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault();
                                        }

                                        AddRow(deviceInstallationDataTable, controlStation.Id, childControlStationDevice.GangPosition, associatedSwitchLeg, zone, childControlStationDevice.BelridorModelNumber);
                                    }
                                }
                                else
                                {
                                    // Every other device gets exactly one row, showing the leg of
                                    // its first switch-leg controller and that leg's zone when a
                                    // leg is assigned.
                                    Zone zone = null;
                                    SwitchLeg switchLeg = null;
                                    if (childControlStationDevice.ObservableSwitchLegControllers.Count > 0 && childControlStationDevice.ObservableSwitchLegControllers[0].AssignedSwitchLeg != null)
                                    {
                                        switchLeg = childControlStationDevice.ObservableSwitchLegControllers[0].AssignedSwitchLeg;
                                        zone = switchLeg.AssociatedZone;
                                    }
                                   
                                    // The full model number is used here, while the switch-leg
                                    // branch above uses the base number.
                                    AddRow(deviceInstallationDataTable, controlStation.Id, childControlStationDevice.GangPosition, switchLeg, zone, childControlStationDevice.BelridorModelNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PowerBooter, LoadName and LoadNumber are set only when a leg is given and Zone only when
        /// a zone is given, so those cells stay unset otherwise; GangID comes from the device's
        /// gang position.
        /// </summary>
        private void AddRow(DeviceInstallationReportDataTable deviceInstallationDataTable, uint controlStationId, uint GangPosition, SwitchLeg associatedSwitchLeg, Zone zone, string deviceModelNumber)
        {
            DeviceInstallationReportRow deviceInstallationRow = deviceInstallationDataTable.NewDeviceInstallationReportRow();
            deviceInstallationRow.ControlStationID = controlStationId;
            deviceInstallationRow.GangID = GangPosition;

            if (associatedSwitchLeg != null)
            {
                // With a leg present, this is either the booster's base model number or the
                // not-applicable text, never empty.
                deviceInstallationRow.PowerBooter = GetPowerBoosterModelNumber(associatedSwitchLeg);
                deviceInstallationRow.LoadName = associatedSwitchLeg.Name;
                deviceInstallationRow.LoadNumber = associatedSwitchLeg.ControllableOutputNumber;
            }

            if (zone != null)
            {
                deviceInstallationRow.Zone = zone.Path.FullPathWithoutRootAreaAndProcessorSystemName;
            }

            deviceInstallationRow.DeviceModelNumber = deviceModelNumber;

            deviceInstallationRow.RowType = DeviceInstallationReportDataRowType.ControlStationDeviceDataRow.ToString();

            deviceInstallationDataTable.Rows.Add(deviceInstallationRow);
        }

        /// <summary>
        /// Stations on the Syston faceplate system show the not-applicable text instead of a
        /// colour; a null station gives an empty string.
        /// </summary>
        private string GetControlStationColorDescription(ControlStation controlStation)
        {
            string firstRowValue = string.Empty;
            if (controlStation != null)
            {
                if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Syston)
                {
                    firstRowValue = GetNotApplicableString();
                }
                else
                {
                    firstRowValue = controlStation.ColorInfo.Description;
                }
            }
            return firstRowValue;
        }

        /// <summary>
        /// Follows the same rule as the colour: not-applicable text for Syston faceplates, the
        /// station's model number otherwise, and empty for a null station.
        /// </summary>
        private string GetControlStationFaceplateBelridorModelNumber(ControlStation controlStation)
        {
            string firstRowValue = string.Empty;
            if (controlStation != null)
            {
                if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Syston)
                {
                    firstRowValue = GetNotApplicableString();
                }
                else
                {
                    firstRowValue = controlStation.BelridorModelNumber;
                }
            }
            return firstRowValue;
        }

        /// <summary>
        /// Returns empty for a null leg, the booster's base model number when the leg's assigned
        /// controller has booster model info, and the not-applicable text otherwise.
        /// </summary>
        private string GetPowerBoosterModelNumber(SwitchLeg switchLeg)
        {
            string firstRowValue = string.Empty;
            if (switchLeg != null)
            {                
                if (((switchLeg.SwitchLegControllerAssignedTo != null) && (switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)))
                {
                    firstRowValue = switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo.BelridorModelNumberBase;
                }
                else
                {
                    firstRowValue = GetNotApplicableString();
                }
            }
            return firstRowValue;
        }

        private string GetNotApplicableString()
        {
            // The text is fetched on every call, in the report culture.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.XTRS_CC_C_EnclosureLoadDeviceInformation_Not_Applicable, ReportUtilities.ReportCultureInfo);
        }

        /// <summary>
        /// Depth-first: leaf children are added in the order GetAreas returns them and non-leaf
        /// children are recursed into in place, so list order follows the tree. The root itself is
        /// never added, even when it has no child areas.
        /// </summary>
        private void PopulateChildLeafAreas(Area rootArea, List<Area> areaList)
        {
            foreach (Area childControlStationArea in rootArea.GetAreas())
            {
                if (childControlStationArea.IsLeaf)
                {
                    areaList.Add(childControlStationArea);
                }
                else
                {
                    PopulateChildLeafAreas(childControlStationArea, areaList);
                }
            }
        }

        /// <summary>
        /// Execute to generate the report dataset.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <returns>
        /// The generated data set.
        /// </returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // The table depends only on RootArea; the template argument is not read here.
            var datasetDeviceInstallationDataTable = new DeviceInstallationReportDataTable();
            FillData(datasetDeviceInstallationDataTable);
            return datasetDeviceInstallationDataTable;
        }
    }
}
