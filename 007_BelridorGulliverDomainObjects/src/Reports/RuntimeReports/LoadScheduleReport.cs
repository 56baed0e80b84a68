/*
 * Produces the DataTable behind the load schedule report. Execute reads the view option from the
 * report template, builds a fixed set of columns (Nightlight and Address are added only for some
 * product types), then walks every templated and non-templated area. In the controllable-output
 * view, each qualifying switch leg or emitter becomes one row, filled by FillSwitchLegData or
 * FillEmitterData. In the zone view, AddZone writes one row per zone and shows the shared "Mixed"
 * text wherever its switch legs or emitters disagree. The viewOption field is the only state the
 * steps share, so ParseParameters must run before any rows are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// This class is used to get the Load schedule for areas
    /// </summary>
    [BelridorLogging]
    internal class LoadScheduleReport : DomainObjectReportBase
    {
        /// <summary>
        /// Set by ParseParameters and read by GetLoadScheduleReport to choose per-output rows or
        /// per-zone rows. If the template never sets the LoadScheduleReportView parameter, the
        /// field keeps the enum's default value. Any value other than ControllableOutputView gives
        /// the zone view.
        /// </summary>
        private LoadScheduleReportViewOptions viewOption;

        #region Column Names       
        //aggregate data grouping columns
        private const string areaIdColumnName = "AreaID";
        /// <summary>
        /// Each of these names is both the column added in InitializeReturnDataTable and the key
        /// every fill method writes to. The DataRow string indexer throws for a name the table does
        /// not have, so adding or renaming a column means changing both places.
        /// </summary>
        private const string areaNameColumnName = "AreaName";
        private const string zoneNumberColumnName = "ZoneNumber";
        private const string zoneNameColumnName = "ZoneName";
        private const string zoneDescriptionColumnName = "ZoneDescription";
        private const string loadTypeColumnName = "LoadType";
        private const string totalWattageColumnName = "TotalWattage";
        private const string voltageColumnName = "Voltage";
        private const string fixtureNameColumnName = "FixtureName";
        private const string controllableOutputColumnName = "ControllableOutput";
        private const string customerCircuitColumnName = "CustomerCircuit";
        private const string wattageColumnName = "Wattage";
        private const string outputNumberColumnName = "OutputNumber";
        private const string feedColumnName = "Feed";
        private const string interfaceColumnName = "Interface";
        private const string interfaceQuantityColumnName = "InterfaceQuantity";
        private const string highEndColumnName = "HighEnd";
        private const string lowEndColumnName = "LowEnd";
        private const string manualOverrideColumnName = "ManualOverride";
        private const string electronicBypassColumnName = "ElectronicBypass";
        private const string chicagoSettingsColumnName = "ChicagoSettings";
        private const string raiseLowerConfigurationColumnName = "RaiseLowerConfiguration";
        private const string aFCIColumnName = "AFCI";
        private const string nightlightColumnName = "Nightlight";
        private const string assignedToColumnName = "AssignedTo";
        private const string wiringControlType = "WiringControlType";
        private const string elcdModelInfo = "ELCDModelInfo";
        /// <summary>
        /// Address and Nightlight exist only for some product types (see
        /// InitializeReturnDataTable). Every write to them therefore sits behind the same
        /// product-type check that decided whether the column was added.
        /// </summary>
        private const string address = "Address";
        private const string fixtureProductType = "ProductType";
        private const string emergencyColumnName = "Emergency";
        /// <summary>
        /// Marker that GetEmergencyModesOfSwitchLegs and GetNightlightsOfSwitchLegs add for a
        /// switch leg with no preset assignment. AddZone reads it as "no level" rather than as a
        /// percentage. It still counts as a distinct entry, so a zone with both assigned and
        /// unassigned legs has two entries and reports Mixed.
        /// </summary>
        private const int NightlightInvalidValue = -1;

        #endregion Column Names

        /// <summary>
        /// Localized Mixed text, fetched once per report instance in the report culture. It is
        /// written wherever a zone or output has more than one distinct load type, voltage,
        /// fixture, wattage, interface, product type, emergency level or nightlight level.
        /// </summary>
        private readonly string mixedType = VisualIdManager.GetManager().GetString(I18NStringKey.S_10784_Mixed, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// Gets the load schedule report for the Area
        /// <param name="returnDataTable">Datatable to fill</param>
        /// </summary>
        private void GetLoadScheduleReport(DataTable returnDataTable)
        {
            // Rows are appended in the order this collection returns areas, and within an area in
            // zonable or zone order, so the table's row order follows that ordering.
            ReadOnlyCollection<Area> areasCollection = RootArea.GetAllTemplatesAndNonTemplatedAreas().AsReadOnly();
            foreach (var area in areasCollection)
            {
                // Areas with neither zones nor zonables add no rows. Both lists are fetched again
                // just below, so this check only serves to skip empty areas.
                if (area.GetZones().Count > 0 || area.GetZonables().Count > 0)
                {
                    ReadOnlyCollection<Zone> zonesInAreaTemplateOrComponent = area.GetZones();
                    ReadOnlyCollection<IZonable> zonablesInAreaTemplateOrComponent = area.GetZonables();

                    // The view option sets the row grain: one row per switch leg or emitter here,
                    // or one row per zone in the else branch, where a row can summarise several
                    // outputs.
                    if (viewOption == LoadScheduleReportViewOptions.ControllableOutputView)
                    {
                        foreach (IZonable zonable in zonablesInAreaTemplateOrComponent)
                        {
                            SwitchLeg switchLegObject = zonable as SwitchLeg;
                            Emitter emitterObject = zonable as Emitter;

                            // Emitters always get a row. Switch legs are skipped when their load
                            // type is a shade type or their control type is DaliLoad, which
                            // matches the zone view's skipping of ShadeZone and DaliLoad zones.
                            // Any other kind of zonable is dropped because both casts give null.
                            if (emitterObject != null ||
                                (switchLegObject != null && !switchLegObject.LoadType.IsShadeLoadType() && switchLegObject.ControlType != ControlType.DaliLoad))
                            {
                                DataRow collectionRow = returnDataTable.NewRow();

                                collectionRow[areaIdColumnName] = area.Id;
                                collectionRow[areaNameColumnName] = area.ReportName;

                                // Because of the check above, exactly one of the two casts is
                                // non-null here, so the else branch always receives an emitter.
                                if (switchLegObject != null)
                                {
                                    FillSwitchLegData(switchLegObject, collectionRow);
                                }
                                else
                                {
                                    FillEmitterData(emitterObject, collectionRow);
                                }

                                // A zonable with no associated zone still gets a row, with zone
                                // number 0 and an empty zone name and description.
                                collectionRow[zoneNumberColumnName] = zonable.AssociatedZone != null ? zonable.AssociatedZone.ZoneNumber : 0;
                                collectionRow[zoneNameColumnName] = zonable.AssociatedZone != null ? zonable.AssociatedZone.Name : string.Empty;
                                collectionRow[zoneDescriptionColumnName] = zonable.AssociatedZone != null ? zonable.AssociatedZone.ZoneDescription : string.Empty;

                                // The load-type list is built for this single zonable. More than
                                // one name means the output itself carries several load types, and
                                // the row shows Mixed.
                                List<string> loadTypeList = ReportUtilities.GetLoadTypesNameList(new List<IZonable> { zonable });

                                if (loadTypeList.Count > 1)
                                {
                                    collectionRow[loadTypeColumnName] = mixedType;
                                }
                                else
                                {
                                    collectionRow[loadTypeColumnName] = loadTypeList.First();

                                    // WiringControlType is filled only for a multi-load-type
                                    // switch leg that has a single load-type name. In every other
                                    // case the column stays DBNull.
                                    if (switchLegObject != null && switchLegObject.IsSwitchLegOfMultiLoadType)
                                    {
                                        collectionRow[wiringControlType] = BelridorEnum.GetValueString(switchLegObject.WiringControlType);
                                    }
                                }

                                // Customer Circuit is always written as an empty string, in this
                                // view and in the zone view.
                                collectionRow[customerCircuitColumnName] = "";
                                // Unlike TotalWattage, which the fill methods set, this column
                                // holds the per-fixture breakdown text from
                                // GetFixtureWattagesString.
                                collectionRow[wattageColumnName] = GetFixtureWattagesString(zonable);

                                returnDataTable.Rows.Add(collectionRow);
                            }
                        }
                    }
                    else // Zone View
                    {
                        // Every zone of the area is handed to AddZone, which decides for itself
                        // whether the zone produces a row.
                        foreach (Zone zone in zonesInAreaTemplateOrComponent)
                        {
                            AddZone(returnDataTable, area, zone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one controllable-output row for an emitter. Columns that do not apply to an
        /// emitter get the not-applicable or empty-column strings rather than staying null.
        /// Wattage, voltage and fixture product type all come from the first associated fixture
        /// only, so this path needs the emitter to have at least one fixture. Assigned To and
        /// Address are written first by the helper.
        /// </summary>
        private void FillEmitterData(Emitter emitter, DataRow collectionRow)
        {
            FillAssignedToAndAddressDataForEmitter(emitter, collectionRow);

            Fixture fixture = emitter.GetAssociatedFixtures().First();
            collectionRow[totalWattageColumnName] = fixture.FixtureWattage;
            collectionRow[voltageColumnName] = BelridorEnum.GetValueString(fixture.Voltage);

            if (fixture.IsUserDefined)
            {
                // The quantity shown is the zone's TotalFixtureQuantity, not a count for this
                // emitter; for example, a zone with 6 fixtures gives "Name (6)". A user-defined
                // fixture shows its own name; any other fixture shows the localized generic
                // fixture label.
                collectionRow[fixtureNameColumnName] = string.Format("{0} ({1})", fixture.Name, emitter.AssociatedZone?.TotalFixtureQuantity);
            }
            else
            {
                collectionRow[fixtureNameColumnName] = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.S_20046_Fixture, ReportUtilities.ReportCultureInfo), emitter.AssociatedZone?.TotalFixtureQuantity.ToString());
            }

            collectionRow[controllableOutputColumnName] = emitter.ZonableName;
            // Output number, feed and raise/lower configuration are empty strings for emitters;
            // only switch legs fill them.
            collectionRow[outputNumberColumnName] = string.Empty;
            collectionRow[feedColumnName] = string.Empty;
            collectionRow[raiseLowerConfigurationColumnName] = string.Empty;

            collectionRow[manualOverrideColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9038_NotApplicable); //assigning N/A for not applicable feature like Manual Override for LED drivers

            collectionRow[interfaceColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like interface for LED drivers
            collectionRow[interfaceQuantityColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like interface for LED drivers
            // Only a WhiteTune emitter shows its high and low end, as percent values (HighEnd 90
            // gives "90%"). Other load types get the empty-column string.
            if (emitter.LoadType == LoadType.WhiteTune)
            {
                collectionRow[highEndColumnName] = $"{emitter.HighEnd}%";
                collectionRow[lowEndColumnName] = $"{emitter.LowEnd}%";
            }
            else
            {
                collectionRow[highEndColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like HighEnd for LED drivers
                collectionRow[lowEndColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like LowEnd for LED drivers
            }

            collectionRow[electronicBypassColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like ElectronicBypass for LED drivers
            collectionRow[chicagoSettingsColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like ChicagoSettings for LED drivers
            // When the emitter has an emergency mode type, the text comes from
            // GetEmergencyValueForChromaZone. The Emergency column is typed object so it can hold
            // that method's non-string result, such as the color value array; otherwise the
            // localized Off text is written.
            if (emitter.EmergencyModeType.IsEmergencyModeType())
            {
                collectionRow[emergencyColumnName] = GetEmergencyValueForChromaZone(emitter.ControlType, emitter.EmergencyPowerOnState, emitter.LoadType);
            }
            else
            {
                collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_944_Off, ReportUtilities.ReportCultureInfo);
            }

            // Emitters always show the S_9644_NoAFCIDevReq string for AFCI. Nightlight gets the
            // same string, but only under the product-type check that also decides whether
            // InitializeReturnDataTable adds the column.
            collectionRow[aFCIColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                collectionRow[nightlightColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
            }
            // The fixture product type is shown only when the first fixture's current load-type
            // properties are of the lighting properties type cast here. The as-cast gives null for
            // any other type, which falls through to the empty-column string.
            var fixtureLoadTypeProperties = fixture.CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
            if (fixtureLoadTypeProperties != null)
            {
                collectionRow[fixtureProductType] = fixtureLoadTypeProperties.FixtureType.Description;
            }
            else
            {
                collectionRow[fixtureProductType] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
            }
        }

        /// <summary>
        /// Turns an emergency power-on state into report text according to control type. Smart-lamp
        /// control types get color text, white-tune smart lamps get a level string built from the
        /// state's Intensity, and any other control type gets null. Both the per-emitter path and
        /// the per-zone path call it, so the two views format these values the same way.
        /// </summary>
        private object GetEmergencyValueForChromaZone(ControlType controlType, PowerOnState emergencyPowerOnState, LoadType loadType)
        {
            object emergency = null;
            if (controlType.IsBelridorSmartLamp())
            {
                emergency = ColorValueFormatter.GetColorEmergencyReportValue(emergencyPowerOnState).GetValueAsObjectArray();
            }
            else if (controlType.IsWhiteTuneSmartLamp())
            {
                emergency = ChromaZoneDisplayStringCalculator.GetLevelString((int)emergencyPowerOnState.Intensity);
            }
            return emergency;
        }

        /// <summary>
        /// Starts from the defaults Not Assigned and "--" and overwrites them only when a
        /// controller assignment is found. If the assigned controller's parent is a device, that
        /// device's path is shown, plus a link address when one applies. Otherwise the first link
        /// the parent smart lamp is assigned to is used, and its owner device's path and name are
        /// shown.
        /// </summary>
        private void FillAssignedToAndAddressDataForEmitter(Emitter emitter, DataRow collectionRow)
        {
            collectionRow[assignedToColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_20611_NotAssigned, ReportUtilities.ReportCultureInfo);
            // Address is written only when the product type supports the column. Without this
            // check the write would throw, because InitializeReturnDataTable did not add the
            // column.
            if (IsAddressColumnSupported())
            {
                collectionRow[address] = "--";
            }

            //LED driver is directly assigned to a device
            if (emitter.ZonableControllerAssignedTo != null)
            {
                if (emitter.ZonableControllerAssignedTo.BelridorParent is DomainDeviceBase deviceAssignedTo)
                {
                    collectionRow[assignedToColumnName] = GetAssignedToForDevice(deviceAssignedTo);
                    if (IsAddressColumnSupported())
                    {
                        LinkNode ownerLinkNode = deviceAssignedTo.LinkNodeToCommunicationsMasterDevice;
                        // A link address is shown only when the device's link node to the
                        // communications master exists and is ballast-addressed. The early return
                        // stops the No Address text below from overwriting it.
                        if(ownerLinkNode != null && ownerLinkNode.IsBallastAddressed)
                        {
                            collectionRow[address] = ownerLinkNode.AddressOnLink;
                            return;
                        }
                        collectionRow[address] = VisualIdManager.GetManager().GetString(I18NStringKey.S_30194_NoAddress, ReportUtilities.ReportCultureInfo);
                    }
                }
                else
                {
                    //LED driver is assigned to a link. Get the containing device's assigned path.
                    Link linkAssignedTo = (emitter.BelridorParent as SmartLamp).GetLinksAssignedTo().FirstOrDefault();
                    // With no assigned link, the row keeps Not Assigned and "--". With a link, the
                    // path is DisplayPathWithoutRootArea plus the separator and the owner device's
                    // name, and Address stays "--".
                    if (linkAssignedTo != null)
                    {
                        DomainDeviceBase ownerDevice = linkAssignedTo.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                        collectionRow[assignedToColumnName] = ownerDevice.DisplayPathWithoutRootArea + $"{PathProvider.Separator}{ownerDevice.Name}";
                    }
                }
            }
        }

        /// <summary>
        /// Gate for the Address column. It is used when the column is added and before every write
        /// to it, and all of these places must agree or a write would hit a missing column.
        /// </summary>
        private bool IsAddressColumnSupported()
        {
            return (GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3());
        }

        /// <summary>
        /// Fills one controllable-output row for a switch leg, working through the columns in a
        /// fixed order. Several columns (manual override, nightlight) are written more than once,
        /// and the later write always wins, so the order of the steps decides what the report
        /// shows.
        /// </summary>
        private void FillSwitchLegData(SwitchLeg switchleg, DataRow collectionRow)
        {
            FillAssignedToData(switchleg, collectionRow);

            if (IsAddressColumnSupported())
            {
                // Address rules: a smart load whose fixtures all lack HasHerculesController shows
                // the ballast link node's AddressOnLink when that node is ballast-addressed, and
                // No Address otherwise. A smart load with such a controller, or any non-smart
                // load, shows "--".
                if (switchleg.IsSmartLoad)
                {
                    if (!switchleg.AssignedFixture.Any(x => x.HasHerculesController))
                    {
                        LinkNode ownerLinkNode = switchleg.SwitchLegControllerAssignedTo != null ? switchleg.SwitchLegControllerAssignedTo.GetCorrespondingBallastLinkNode() : null;
                        if (ownerLinkNode != null && ownerLinkNode.IsBallastAddressed)
                        {
                            collectionRow[address] = ownerLinkNode.AddressOnLink;
                        }
                        else
                        {
                            collectionRow[address] = VisualIdManager.GetManager().GetString(I18NStringKey.S_30194_NoAddress, ReportUtilities.ReportCultureInfo);
                        }
                    }
                    else
                    {
                        collectionRow[address] = "--";
                    }
                }
                else
                {
                    collectionRow[address] = "--";
                }
            }

            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // This first nightlight value is always replaced by the product-gated block
                // further down, which uses the same condition and adds the On case for switched
                // loads at 100.
                collectionRow[nightlightColumnName] = GetValidNightLightAndEmergencyValues(switchleg.ControlType, switchleg.NightlightPresetAssignment);
            }

            // A TotalWattage of 0 shows the localized Variable text, so 0 gives Variable and 120
            // gives "120". A Variable voltage shows Automatic; any other voltage shows its enum
            // value string.
            collectionRow[totalWattageColumnName] = switchleg.TotalWattage == 0 ? VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo) : switchleg.TotalWattage.ToString();
            collectionRow[voltageColumnName] = switchleg.Voltage == VoltageTypes.Variable ? VisualIdManager.GetManager().GetString(I18NStringKey.S_19950_Automatic) : BelridorEnum.GetValueString(switchleg.Voltage);
            collectionRow[fixtureNameColumnName] = ReportUtilities.GetFormattedFixturesForWhiteTuning(switchleg.GetFixtureAssignments());

            // OutputNumber stays DBNull when the switch leg has no ControllableOutputNumber.
            if (switchleg.ControllableOutputNumber != null)
            {
                collectionRow[outputNumberColumnName] = switchleg.ControllableOutputNumber;
            }

            collectionRow[feedColumnName] = switchleg.Feed;

            if (switchleg.AssociatedZone != null)
            {
                collectionRow[raiseLowerConfigurationColumnName] = switchleg.AssociatedZone.RaiseLowerConfiguration;
            }
            else
            {
                collectionRow[raiseLowerConfigurationColumnName] = string.Empty;
            }

            // Manual override is settled by successive overwrites. First the raw level is written,
            // then N/A if the load type's manual override is not editable. Last, for the three
            // control types listed, the level is cast to LevelValuesForSwitchedLoad, and this wins
            // over both earlier writes.
            collectionRow[manualOverrideColumnName] = switchleg.ManualOverrideLevel;

            if (!LoadTypeDefaultValues.GetIsManualOverrideEditable(switchleg.LoadType))
            {
                collectionRow[manualOverrideColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9038_NotApplicable); //assigning N/A for not applicable feature like Manual Override for NonSwitched LL
            }

            if (switchleg.ControlType == ControlType.DimmerModuleUnsensed || switchleg.ControlType == ControlType.DimmerModuleUsingBorderLinkRelay || switchleg.ControlType == ControlType.Ecosystem0To10V)
            {
                collectionRow[manualOverrideColumnName] = (LevelValuesForSwitchedLoad)switchleg.ManualOverrideLevel; //referring to the enum values and getting the levels in its value
            }

            // The ballast interface is looked up even though a power booster takes precedence
            // below; it is used only when the assigned controller has no power booster model.
            var interfaceObj = GetBallastInterfaceForSwitchLeg(switchleg);
            if (switchleg.SwitchLegControllerAssignedTo != null && switchleg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
            {
                var currController = switchleg.SwitchLegControllerAssignedTo as SwitchLegController;
                var interfaceName = currController.PowerBoosterModelInfo.BelridorModelNumberBase;

                // For an interface type contained in a panel, the name is extended with the panel
                // text, the TVM count from PowerPanelCalculator for the enclosure position and
                // output number, the slash text, and a neutral TVM quantity. That quantity is 2
                // for an even output number and 1 for an odd one, so output 4 ends in 2 and output
                // 3 ends in 1.
                if(currController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel())
                {
                    uint countOfPowerAccessories = PowerPanelCalculator.GetTVMCountForPanel((uint)Convert.ToInt32((currController.BelridorParent as EnclosureDevice).Position), currController.OutputNumber);
                    uint neutralTvmQuantity = (uint)((currController.OutputNumber % 2 == 0) ? 2: 1);
                    interfaceName = interfaceName + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_14405_PanelRevPage, ReportUtilities.ReportCultureInfo) + countOfPowerAccessories.ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_12056_PanelSlash) + neutralTvmQuantity.ToString();
                }

                collectionRow[interfaceColumnName] = interfaceName;
                // Interface Quantity is the booster's chain count here. It is 1 for a plain
                // ballast interface, and the empty-column string when there is neither.
                collectionRow[interfaceQuantityColumnName] = currController.PowerBoosterChainCount;
            }
            else if (interfaceObj != null)
            {
                collectionRow[interfaceColumnName] = interfaceObj.BelridorModelNumberBase;
                collectionRow[interfaceQuantityColumnName] = 1;
            }
            else
            {
                collectionRow[interfaceColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
                collectionRow[interfaceQuantityColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
            }

            // High and low end are shown only when the load type allows editing them and the
            // switch leg has a zone. A color-tuning zone gets kelvin values such as "2700K"; any
            // other zone gets percents such as "95%".
            if (LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(switchleg.LoadType) && switchleg.AssociatedZone != null)
            {
                if (switchleg.AssociatedZone.ControlType == ControlType.DecoraColorTuning)
                {
                    collectionRow[highEndColumnName] = string.Format("{0}K", switchleg.HighEnd);
                    collectionRow[lowEndColumnName] = string.Format("{0}K", switchleg.LowEnd);
                }
                else
                {
                    collectionRow[highEndColumnName] = string.Format("{0}%", switchleg.HighEnd);
                    collectionRow[lowEndColumnName] = string.Format("{0}%", switchleg.LowEnd);
                }
            }
            else
            {
                collectionRow[highEndColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like HighEnd for LED drivers
                collectionRow[lowEndColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum); //assigning N/A for not applicable feature like LowEnd for LED drivers
            }

            collectionRow[controllableOutputColumnName] = switchleg.Name;
            collectionRow[electronicBypassColumnName] = switchleg.ElectronicBypassLevel;
            collectionRow[chicagoSettingsColumnName] = switchleg.AbsoluteMinimumLevel;

            // The AFCI flag indexes a two-entry dictionary of localized strings: true shows the
            // required-device text and false the no-device text.
            var afciList = new Dictionary<bool, string>();
            afciList.Add(false, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_15826_NoAfciDevice, ReportUtilities.ReportCultureInfo));
            afciList.Add(true, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_15825_RequiredAfciDevice, ReportUtilities.ReportCultureInfo));
            collectionRow[aFCIColumnName] = afciList[switchleg.AFCI];

            // Emergency checks run in priority order. First comes no preset assignment, then mixed
            // emergency fixtures, then a switched load at 100 (On) or at 0 (Off), then the value
            // 65280 (emergency hold). Anything else is formatted by
            // GetValidNightLightAndEmergencyValues. The On and Off cases apply only to switched
            // loads, so a dimmed load at 100 shows the formatted level instead.
            if (switchleg.EmergencyModePresetAssignment == null)
            {
                collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
            }
            else if (switchleg.ContainsMixedEmergencyFixtures)
            {
                collectionRow[emergencyColumnName] = mixedType;
            }
            else if (switchleg.LoadType.IsLoadTypeSwitched() && switchleg.EmergencyModePresetAssignment.LevelParameter.ParameterValue == 100)
            {
                collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_947_On, ReportUtilities.ReportCultureInfo);
            }

            else if (switchleg.LoadType.IsLoadTypeSwitched() && switchleg.EmergencyModePresetAssignment.LevelParameter.ParameterValue == 0)
            {
                collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_944_Off, ReportUtilities.ReportCultureInfo);
            }
            else if (switchleg.EmergencyModePresetAssignment.LevelParameter.ParameterValue == 65280)
            {
                collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_27376_emergencyHold, ReportUtilities.ReportCultureInfo);
            }
            else
            {
                collectionRow[emergencyColumnName] = GetValidNightLightAndEmergencyValues(switchleg.ControlType, switchleg.EmergencyModePresetAssignment);
            }
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // A switched load whose nightlight preset is 100 shows On. Every other case goes
                // through the formatter, including no preset, for which the formatter returns the
                // S_9644 string.
                if (switchleg.LoadType.IsLoadTypeSwitched() && switchleg.NightlightPresetAssignment != null && switchleg.NightlightPresetAssignment.LevelParameter.ParameterValue == 100)
                {
                    collectionRow[nightlightColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_947_On, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    collectionRow[nightlightColumnName] = GetValidNightLightAndEmergencyValues(switchleg.ControlType, switchleg.NightlightPresetAssignment);
                }
            }
            // ELCD model stays DBNull unless the switch leg has an ELCDModelInfo.
            if (switchleg.ELCDModelInfo != null)
            {
                collectionRow[elcdModelInfo] = switchleg.ELCDModelInfo.BelridorModelNumberBase;
            }
            // Only the first distinct fixture product type decides whether descriptions are shown.
            // When it passes IsLegacyLampOrLinearOrLightBarSlim, the descriptions of all distinct
            // types are joined with commas, for example "A,B".
            var fixtureProductTypes = switchleg.AssignedFixture.Select(fix => fix.FixtureProductType).Distinct();
            if (fixtureProductTypes.First().IsLegacyLampOrLinearOrLightBarSlim())
            {
                var fixtureProductTypeDescriptions = new List<string>();
                foreach (var fixtureProductType in fixtureProductTypes)
                {
                    fixtureProductTypeDescriptions.Add(fixtureProductType.Description);
                }
                collectionRow[fixtureProductType] = string.Join(",", fixtureProductTypeDescriptions);
            }
            else
            {
                collectionRow[fixtureProductType] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
            }
        }

        /// <summary>
        /// Writes Not Assigned when there is no controller; otherwise writes the device path from
        /// GetAssignedToForDevice. When the device has more than one switch leg controller, an
        /// output number is appended so that rows on the same device can be told apart. A leg not
        /// assigned to a link uses its own controller's number. A link-assigned leg on an R8 device
        /// uses the controller of the zone's first assigned zone control UI.
        /// </summary>
        private void FillAssignedToData(SwitchLeg switchleg, DataRow collectionRow)
        {
            if (switchleg.SwitchLegControllerAssignedTo == null)
            {
                collectionRow[assignedToColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_20611_NotAssigned, ReportUtilities.ReportCultureInfo);
            }
            else
            {
                DomainDeviceBase deviceAssignedTo = switchleg.SwitchLegControllerAssignedTo.BelridorParent as DomainDeviceBase;
                collectionRow[assignedToColumnName] = GetAssignedToForDevice(deviceAssignedTo);

                //if there can be more than one Switch Leg Controllers, append the output number of the Switch Leg Controller also
                if (deviceAssignedTo.ObservableSwitchLegControllers.Count > 1)
                {
                    if (!switchleg.IsAssignedToLink)
                    {
                        // The += concatenates onto the object already in the row. Output number 3,
                        // for example, adds the separator, the localized Output word, a space and
                        // 3 to the path.
                        collectionRow[assignedToColumnName] += $"{PathProvider.Separator}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S_132_Output, ReportUtilities.ReportCultureInfo)} {switchleg.SwitchLegControllerAssignedTo.OutputNumber.ToString()}";
                    }
                    else // if switchleg is assigned to link
                    {
                        if (deviceAssignedTo.DeviceClassType == DeviceClass.R8)
                        {
                            collectionRow[assignedToColumnName] += $"{PathProvider.Separator}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S_132_Output, ReportUtilities.ReportCultureInfo)} {switchleg.AssociatedZone.GetAllAssignedZoneControlUIs()[0].AssociatedSwitchLegController.OutputNumber.ToString()}";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the Assigned To path for a device in one of three ways. A ControlStationDevice
        /// uses its parent ControlStation's full path without root area and processor system name,
        /// plus the device name. An EaBus or ELink enclosure device is replaced by the device that
        /// owns the link its first child link node is on. Any other device uses
        /// DisplayPathWithoutRootArea.
        /// </summary>
        private object GetAssignedToForDevice(DomainDeviceBase deviceAssignedTo)
        {
            string assignedTo;
            if (deviceAssignedTo is ControlStationDevice)
            {
                assignedTo = (deviceAssignedTo.BelridorParent as ControlStation).Path.FullPathWithoutRootAreaAndProcessorSystemName;
                assignedTo += $"{PathProvider.Separator}{deviceAssignedTo.Name}";
            }
            else if (deviceAssignedTo.ModelInfo.EnclosureDeviceInfo != null && (deviceAssignedTo.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EaBus
                || deviceAssignedTo.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ELink))
            {
                // Only the first child link node is followed. The owner device then becomes the
                // subject, and the position of that link node among the owner's link-owning nodes
                // gives the subnet number.
                LinkNode linkNodeAssingedToDaliSubDevice = deviceAssignedTo.ChildLinkNodes[0].LinkAssignedTo.GetOwnerLinkNode();
                deviceAssignedTo = linkNodeAssingedToDaliSubDevice.BelridorParent as DomainDeviceBase;
                List<LinkNode> linkNodes = deviceAssignedTo.ObservableLinkNodes.Where(l => l.LinkNodeInfo.IsLinkOwner).ToList();
                int indexOfLinkNode = linkNodes.IndexOf(linkNodeAssingedToDaliSubDevice);

                assignedTo = deviceAssignedTo.DisplayPathWithoutRootArea;
                // An R8 owner is named by its device name. Any other owner gets the localized
                // Subnet text with a one-based index, so a link node at position 1 in the list is
                // shown as subnet 2.
                if (deviceAssignedTo.DeviceClassType == DeviceClass.R8)
                {
                    assignedTo += $"{PathProvider.Separator}{deviceAssignedTo.Name}";
                }
                else
                {
                    assignedTo += $"{PathProvider.Separator}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S_7125_Subnet, ReportUtilities.ReportCultureInfo, indexOfLinkNode + 1)}";
                }
            }
            else
            {
                assignedTo = deviceAssignedTo.DisplayPathWithoutRootArea;
            }
            return assignedTo;
        }

        /// <summary>
        /// Method to assign values for individual zone rows in the data Table
        /// </summary>
        /// <param name="returnDataTable"></param>
        /// <param name="area"></param>
        /// <param name="zone"></param>
        private void AddZone(DataTable returnDataTable, Area area, Zone zone)
        {
            // Every zone except shade zones and DaliLoad zones gets one row. Values are summarised
            // over the zone's assigned switch legs, or over the emitters of a ChromaZone, and show
            // Mixed where they differ. Address, high/low end, manual override, bypass and minimum
            // level are taken from the first assigned switch leg only.
            if (!(zone is ShadeZone) &&
                zone.ControlType != ControlType.DaliLoad) //Dali zones are not shown here anymore.
            {
                DataRow collectionRow = returnDataTable.NewRow();
                collectionRow[areaIdColumnName] = area.Id;
                collectionRow[areaNameColumnName] = area.ReportName;
                collectionRow[zoneNumberColumnName] = zone.ZoneNumber;
                collectionRow[zoneNameColumnName] = zone.Name;
                collectionRow[zoneDescriptionColumnName] = zone.ZoneDescription;
                // A ChromaZone's emergency value is read from its emitters' power-on states. Other
                // zones use the distinct emergency preset levels of their switch legs.
                if (zone.ObjectType == ObjectType.ChromaZone)
                {
                    collectionRow[emergencyColumnName] = GetEmergencyModeForOblaniaZone(zone);
                }
                else
                {
                    var emergencyModes = GetEmergencyModesOfSwitchLegs(zone);
                    // More than one distinct level gives Mixed, as does any leg with mixed
                    // emergency fixtures; a real level next to the no-preset marker counts as two
                    // levels. A zone with no switch legs has zero levels, matches neither branch
                    // and leaves Emergency DBNull.
                    if (emergencyModes.Count() > 1 || zone.GetAssignedSwitchLegs().Any(swl => swl.ContainsMixedEmergencyFixtures))
                    {
                        collectionRow[emergencyColumnName] = mixedType;
                    }
                    else if (emergencyModes.Count() == 1)
                    {
                        // With a single level, the checks run in this order: a switched load at
                        // 100 is On and at 0 is Off, and 65280 shows emergency hold. Any other
                        // value except the no-preset marker is formatted by control type. The
                        // marker alone means no leg has a preset and shows the S_9644 string.
                        if (zone.LoadType.IsLoadTypeSwitched() && emergencyModes.FirstOrDefault() == 100)
                        {
                            collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_947_On, ReportUtilities.ReportCultureInfo);
                        }
                        else if (zone.LoadType.IsLoadTypeSwitched() && emergencyModes.FirstOrDefault() == 0)
                        {
                            collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_944_Off, ReportUtilities.ReportCultureInfo);
                        }
                        else if (emergencyModes.FirstOrDefault() == 65280)
                        {
                            collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_27376_emergencyHold, ReportUtilities.ReportCultureInfo);
                        }
                        else if (emergencyModes.FirstOrDefault() != NightlightInvalidValue)
                        {
                            collectionRow[emergencyColumnName] = GetValidNightLightAndEmergencyValues(zone.ControlType, emergencyModes.FirstOrDefault());
                        }
                        else
                        {
                            collectionRow[emergencyColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
                        }
                    }
                }

                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // Nightlight follows the same pattern. More than one distinct value is Mixed.
                    // A single real value is On for a switched load at 100 and is formatted
                    // otherwise. No legs, or only the marker, gives the S_9644 string.
                    var nightlights = GetNightlightsOfSwitchLegs(zone);
                    if (nightlights.Count() > 1)
                    {
                        collectionRow[nightlightColumnName] = mixedType;
                    }
                    else if (nightlights.Count() == 1 && nightlights.FirstOrDefault() != NightlightInvalidValue)
                    {
                        if (zone.LoadType.IsLoadTypeSwitched() && nightlights.FirstOrDefault() == 100)
                        {
                            collectionRow[nightlightColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_947_On, ReportUtilities.ReportCultureInfo);
                        }
                        else
                        {
                            collectionRow[nightlightColumnName] = GetValidNightLightAndEmergencyValues(zone.ControlType, nightlights.FirstOrDefault());
                        }
                    }
                    else
                    {
                        collectionRow[nightlightColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
                    }
                }

                // Under the product-type check that gates the Nightlight column, load type comes
                // from zone.LoadTypes; otherwise it comes from the load-type names of the zone's
                // zonables. Two or more entries show Mixed.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (zone.LoadTypes.Count > 1)
                    {
                        collectionRow[loadTypeColumnName] = mixedType;
                    }
                    else
                    {
                        collectionRow[loadTypeColumnName] = BelridorEnum.GetValueString(zone.LoadTypes[0], ReportUtilities.ReportCultureInfo);
                    }
                }
                else
                {
                    List<string> loadTypeList = ReportUtilities.GetLoadTypesNameList(zone.GetAssignedZonables());
                    if (loadTypeList.Count > 1)
                    {
                        collectionRow[loadTypeColumnName] = mixedType;
                    }
                    else
                    {
                        collectionRow[loadTypeColumnName] = loadTypeList.First();
                        // WiringControlType is read from the first switch leg that
                        // IsMultipleFixtureLoad, but written only when some leg
                        // IsSwitchLegOfMultiLoadType.
                        SwitchLeg switchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault(swl => swl.IsMultipleFixtureLoad);

                        if (zone.GetAssignedSwitchLegs().Any(swl => swl.IsSwitchLegOfMultiLoadType))
                        {
                            collectionRow[wiringControlType] = BelridorEnum.GetValueString(switchLeg.WiringControlType);
                        }
                    }
                }

                // A total wattage of zero shows as Variable, so 0 gives Variable and 500 gives
                // "500".
                collectionRow[totalWattageColumnName] = zone.TotalWattage == 0 ? VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo) : zone.TotalWattage.ToString();

                // computing voltage
                if (zone.Voltage.Count > 1)
                {
                    collectionRow[voltageColumnName] = mixedType;
                }
                else
                {
                    // More than one voltage shows Mixed. A single Variable voltage, or a zone
                    // whose LoadType is Ballast, shows Automatic; otherwise the voltage's enum
                    // value string is shown.
                    collectionRow[voltageColumnName] = (zone.Voltage[0] == VoltageTypes.Variable || zone.LoadType == LoadType.Ballast) ? VisualIdManager.GetManager().GetString(I18NStringKey.S_19950_Automatic) : BelridorEnum.GetValueString(zone.Voltage[0]);
                }

                // The first assigned switch leg stands in for the whole zone in the Address,
                // Interface and level columns below. It is null for a zone with no switch legs,
                // and then those columns keep their defaults or stay DBNull.
                SwitchLeg switchelg = (zone.GetAssignedSwitchLegs().FirstOrDefault());
                if (IsAddressColumnSupported())
                {
                    if (switchelg != null && switchelg.IsSmartLoad)
                    {
                        LinkNode ownerLinkNode = switchelg.SwitchLegControllerAssignedTo != null ? switchelg.SwitchLegControllerAssignedTo.GetCorrespondingBallastLinkNode() : null;
                        if (ownerLinkNode != null && ownerLinkNode.IsBallastAddressed)
                        {
                            collectionRow[address] = ownerLinkNode.AddressOnLink;
                        }
                        else
                        {
                            collectionRow[address] = VisualIdManager.GetManager().GetString(I18NStringKey.S_30194_NoAddress, ReportUtilities.ReportCultureInfo);
                        }
                    }
                    else
                    {
                        collectionRow[address] = "--";
                    }
                }
                // Fixture names are de-duplicated. Quantity defaults to 1; for a ChromaZone it is
                // the zone's TotalFixtureQuantity. Otherwise it is the sum of NumberOfFixtures
                // over all legs' fixture assignments, so legs with 4 and 2 fixtures give 6.
                var fixtures = zone.AssignedFixture.Select(fix => fix.Name).Distinct();
                long fixtureQuantity = 1;
                if (zone.GetAssignedZonables().Any())
                {
                    if (zone.ObjectType == ObjectType.ChromaZone)
                    {
                        fixtureQuantity = zone.TotalFixtureQuantity;
                    }
                    else
                    {
                        fixtureQuantity = zone.GetAssignedSwitchLegs().SelectMany(swl => swl.ChildFixtureAssignments).Sum(fa => fa.NumberOfFixtures);
                    }
                }
                // Several distinct names show Mixed. A single name that upper-cases to OVERRIDE
                // FIXTURE, or no fixtures at all, shows the localized fixture label with the
                // quantity in parentheses. Otherwise the row shows the name, its fixture group
                // relation text and the quantity.
                if (fixtures.Count() > 1)
                {
                    collectionRow[fixtureNameColumnName] = mixedType;
                }
                else if ((fixtures.Count() == 1 && fixtures.FirstOrDefault().ToString().ToUpper() == "OVERRIDE FIXTURE") || (!fixtures.Any()))
                {
                    collectionRow[fixtureNameColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_20046_Fixture, ReportUtilities.ReportCultureInfo) + " (" + fixtureQuantity.ToString() + ")";
                }
                else
                {
                    string fixtureRelationText = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(zone.AssignedFixture.First());
                    collectionRow[fixtureNameColumnName] = (fixtures.FirstOrDefault() + fixtureRelationText + " (" + fixtureQuantity.ToString() + ")");
                }

                collectionRow[controllableOutputColumnName] = zone.Name;

                // Load Schedule has Customer Circuit field
                collectionRow[customerCircuitColumnName] = "";

                // Distinct wattages across the zone: the per-fixture wattages of a ChromaZone's
                // emitters, or the Wattage lists of its switch legs. More than one shows Mixed;
                // none, or a single 0, shows Variable.
                var zoneWattages = GetZoneWattages(zone);
                if (zoneWattages.Count() > 1)
                {
                    collectionRow[wattageColumnName] = mixedType;
                }
                else
                {
                    collectionRow[wattageColumnName] = !zoneWattages.Any() || zoneWattages.First() == 0 ? VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo) : zoneWattages.First().ToString();
                }

                collectionRow[raiseLowerConfigurationColumnName] = zone.RaiseLowerConfiguration;

                //loading interface column
                var interfaces = GetBallastInterfacesForZone(zone);
                // A power booster on the first switch leg's controller takes precedence. Here the
                // panel text is added only for TwistLockPowerPanel interfaces, and the neutral TVM
                // quantity follows the same even/odd rule as in FillSwitchLegData.
                if (switchelg != null && switchelg.SwitchLegControllerAssignedTo != null && switchelg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
                {
                    var currPowerBooster = switchelg.SwitchLegControllerAssignedTo as SwitchLegController ;
                     var interfaceName = currPowerBooster.PowerBoosterModelInfo.BelridorModelNumberBase;
                    if (currPowerBooster.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.TwistLockPowerPanel)
                    {
                        uint countOfPowerAccessories = PowerPanelCalculator.GetTVMCountForPanel((uint)Convert.ToInt32((currPowerBooster.BelridorParent as EnclosureDevice).Position), currPowerBooster.OutputNumber);
                        uint neutralTvmQuantity = (uint)((currPowerBooster.OutputNumber % 2 == 0) ? 2 : 1);
                        interfaceName = interfaceName + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_14405_PanelRevPage) + countOfPowerAccessories.ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.S_12056_PanelSlash) + neutralTvmQuantity.ToString();
                    }

                    collectionRow[interfaceColumnName] = interfaceName;
                    collectionRow[interfaceQuantityColumnName] = currPowerBooster.PowerBoosterChainCount;
                }
                else if(interfaces.Count > 0)
                {
                    // Without a booster, Interface Quantity counts the switch legs that have any
                    // ballast interface. For example, three legs with two different interfaces
                    // give quantity 3 and Interface Mixed.
                    int switchLegCount = zone.GetAssignedSwitchLegs().Count(swl => GetBallastInterfaceForSwitchLeg(swl) != null);
                    collectionRow[interfaceQuantityColumnName] = switchLegCount;
                    if (interfaces.Count == 1)
                    {
                        collectionRow[interfaceColumnName] = interfaces[0].BelridorModelNumberBase;
                    }
                    else if (interfaces.Count > 1)
                    {
                        collectionRow[interfaceColumnName] = mixedType;
                    }
                }
                else
                {
                    collectionRow[interfaceColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
                    collectionRow[interfaceQuantityColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
                }

                // High and low end, manual override, bypass and minimum level come from the first
                // switch leg only. The values are in kelvin for a color-tuning zone and in percent
                // otherwise.
                if (switchelg != null)
                {
                    // including HighEnd, LowEnd, ManualOverride, ElectronicByPass, ChicagoSettings
                    if (switchelg.AssociatedZone.ControlType == ControlType.DecoraColorTuning)
                    {
                        collectionRow[highEndColumnName] = string.Format("{0}K", switchelg.HighEnd);
                        collectionRow[lowEndColumnName] = string.Format("{0}K", switchelg.LowEnd);
                    }
                    else
                    {
                        collectionRow[highEndColumnName] = string.Format("{0}%", switchelg.HighEnd);
                        collectionRow[lowEndColumnName] = string.Format("{0}%", switchelg.LowEnd);
                    }
                    collectionRow[manualOverrideColumnName] = switchelg.ManualOverrideLevel;
                    collectionRow[electronicBypassColumnName] = switchelg.ElectronicBypassLevel;
                    collectionRow[chicagoSettingsColumnName] = switchelg.AbsoluteMinimumLevel;
                }
                // Fixture product type is shown only for smart-lamp zones: one distinct type gives
                // its description, and more than one gives Mixed.
                if (zone.ControlType.IsBelridorSmartLamp())
                {
                    var fixtureProductTypes = zone.AssignedFixture.Select(fix => fix.FixtureProductType).Distinct();
                    if (fixtureProductTypes.Count() > 1)
                    {
                        collectionRow[fixtureProductType] = mixedType;
                    }
                    else
                    {
                        collectionRow[fixtureProductType] = fixtureProductTypes.First().Description;
                    }
                }
                else
                {
                    collectionRow[fixtureProductType] = VisualIdManager.GetManager().GetString(I18NStringKey.S_8979_EmptyColum);
                }

                // For a white-tune smart-lamp ChromaZone, the high and low end written above are
                // replaced by the first emitter's values in kelvin.
                if (zone.ControlType.IsWhiteTuneSmartLamp())
                {
                    var chromaZone = zone as ChromaZone;
                    if (chromaZone != null)
                    {
                        var emitter = chromaZone.GetAssignedZonables().OfType<Emitter>().FirstOrDefault(); // get the first assigned zonable -> whitetune emitter
                        if (emitter != null)
                        {
                            collectionRow[highEndColumnName] = string.Format("{0}K", emitter.HighEnd);
                            collectionRow[lowEndColumnName] = string.Format("{0}K", emitter.LowEnd);
                        }
                    }
                }

                returnDataTable.Rows.Add(collectionRow);
            }
        }

        /// <summary>
        /// Summarises the emergency power-on states of a ChromaZone's emitters. If all states are
        /// present and each later one is a clone of the first, the result is that state's formatted
        /// value. All null gives Off, and a mix of set and unset states, or differing states, gives
        /// Mixed. Any other zone type returns an empty string.
        /// </summary>
        private object GetEmergencyModeForOblaniaZone(Zone zone)
        {
            object emergencyMode = string.Empty;
            if (zone.ObjectType == ObjectType.ChromaZone)
            {
                var powerOnStates = zone.GetAssignedZonables().OfType<Emitter>().Select(emitter => emitter.EmergencyPowerOnState);
                if (powerOnStates.Any() && powerOnStates.All(powerOnState => powerOnState != null))
                {
                    var powerOnState = powerOnStates.First();
                    // IsCloneOf compares each later state with the first one, so equality is
                    // judged against a single reference state rather than pairwise.
                    if (powerOnStates.Skip(1).All(state => state.IsCloneOf(powerOnState)))
                    {
                        emergencyMode = GetEmergencyValueForChromaZone(zone.ControlType, powerOnState, zone.LoadType);
                    }
                    else
                    {
                        emergencyMode = mixedType;
                    }
                }
                else if (powerOnStates.All(powerOnState => powerOnState == null))
                {
                    emergencyMode = VisualIdManager.GetManager().GetString(I18NStringKey.S_944_Off, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    emergencyMode = mixedType;
                }
            }
            return emergencyMode;
        }

        /// <summary>
        /// Returns a lazily evaluated distinct sequence. AddZone enumerates it with Count, Any and
        /// First, and each call re-runs the query over the zone.
        /// </summary>
        private static IEnumerable<uint> GetZoneWattages(Zone zone)
        {
            IEnumerable<uint> zoneWattages;
            if (zone.ObjectType == ObjectType.ChromaZone)
            {
                zoneWattages = zone
                    .GetAssignedZonables()
                    .OfType<Emitter>()
                    .SelectMany(emitter => emitter.GetAssociatedFixtures().Select(f => f.FixtureWattage))
                    .Distinct();
            }
            else
            {
                zoneWattages = zone
                    .GetAssignedSwitchLegs()
                    .SelectMany(swl => swl.Wattage)
                    .Distinct();
            }
            return zoneWattages;
        }

        /// <summary>
        /// Formats a preset assignment's level, or returns the S_9644 string when there is no
        /// assignment. It delegates to the int overload so both share the kelvin/percent rule.
        /// </summary>
        private static string GetValidNightLightAndEmergencyValues(ControlType controlType, PresetAssignment presetAssingment)
        {
            string presetLevel = string.Empty;
            if (presetAssingment != null)
            {
                presetLevel = GetValidNightLightAndEmergencyValues(controlType, presetAssingment.LevelParameter.ParameterValue);
            }
            else
            {
                presetLevel = VisualIdManager.GetManager().GetString(I18NStringKey.S_9644_NoAFCIDevReq, ReportUtilities.ReportCultureInfo);
            }
            return presetLevel;
        }

        /// <summary>
        /// For the color-tuning control type, the value is passed into the S_29067 kelvin level
        /// format. Every other control type gets the number followed by the localized percent text,
        /// so 40 becomes 40 plus that text.
        /// </summary>
        private static string GetValidNightLightAndEmergencyValues(ControlType controlType, int parameterValue)
        {
            string levelInfo = string.Empty;
            if (controlType == ControlType.DecoraColorTuning)
            {
                levelInfo = VisualIdManager.GetManager().GetString(I18NStringKey.S_29067_LevelKInfo, parameterValue.ToString());
            }
            else
            {
                levelInfo = parameterValue.ToString() + VisualIdManager.GetManager().GetString(I18NStringKey.S_19933_Percent);
            }
            return levelInfo;
        }

        /// <summary>
        /// Method to get the Fixture and Wattage string
        /// </summary>
        /// <param name="zonable"></param>
        /// <returns></returns>
        private string GetFixtureWattagesString(IZonable zonable)
        {
            // Builds the Wattage text for one zonable. A switch leg with a single wattage returns
            // it, or Variable for 0. With several wattages, user-defined fixtures are listed as
            // "watts (name)", and all other fixtures are summed into one entry labelled with the
            // fixture text, or Variable if the sum is 0. An emitter returns its first fixture's
            // wattage, or Variable for 0.
            StringBuilder fixtureWattageStr = new StringBuilder();
            bool includeOverrideFixture = false;
            uint totalOverrideFixtureWattage = 0;

            SwitchLeg switchLeg = zonable as SwitchLeg;

            if (switchLeg != null)
            {
                if (switchLeg.Wattage.Count == 1)
                {
                    if (switchLeg.Wattage[0] != 0)
                    {
                        return switchLeg.Wattage[0].ToString();
                    }
                    else
                    {
                        return VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo);
                    }
                }
                else
                {
                    foreach (FixtureAssignment currentFixtureAssignment in switchLeg.GetFixtureAssignments())
                    {
                        if (currentFixtureAssignment.AssignedFixture.IsUserDefined)
                        {
                            // The separator depends on SortOrder, not on the builder's length, so
                            // a comma goes before every user-defined assignment except the one
                            // with SortOrder 0.
                            if (currentFixtureAssignment.SortOrder != 0)
                            {
                                fixtureWattageStr.Append(", ");
                            }
                            fixtureWattageStr.Append(currentFixtureAssignment.AssignedFixture.FixtureWattage.ToString());
                            fixtureWattageStr.Append(" (" + currentFixtureAssignment.AssignedFixture.Name + ")");
                        }
                        else
                        {
                            includeOverrideFixture = true;
                            totalOverrideFixtureWattage += currentFixtureAssignment.AssignedFixture.FixtureWattage;
                        }
                    }

                    if (includeOverrideFixture)
                    {
                        // A comma goes before the summed entry only when user-defined entries were
                        // already written. For example, fixture A at 60 W with SortOrder 0 plus
                        // two other fixtures at 40 W each gives "60 (A), " followed by 80 and the
                        // fixture label in parentheses.
                        if (fixtureWattageStr.Length != 0)
                        {
                            fixtureWattageStr.Append(", ");
                        }

                        if (totalOverrideFixtureWattage > 0)
                        {
                            fixtureWattageStr.Append(totalOverrideFixtureWattage.ToString() + " (" + VisualIdManager.GetManager().GetString(I18NStringKey.S_20046_Fixture, ReportUtilities.ReportCultureInfo) + ")");
                        }
                        else
                        {
                            fixtureWattageStr.Append(VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo) + " (" + VisualIdManager.GetManager().GetString(I18NStringKey.S_20046_Fixture, ReportUtilities.ReportCultureInfo) + ")");
                        }
                    }
                }
            }

            Emitter emitter = zonable as Emitter;
            if (emitter != null)
            {
                // An emitter's wattage comes from its first associated fixture only.
                uint totalEmitterWattage = emitter.GetAssociatedFixtures().First().FixtureWattage;
                if (totalEmitterWattage != 0 )
                {
                    return totalEmitterWattage.ToString();
                }
                else
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.S_18297_Variable, ReportUtilities.ReportCultureInfo);
                }
            }

            return fixtureWattageStr.ToString();
        }

        /// <summary>
        /// Collects the distinct ballast interfaces across the zone's switch legs in first-seen
        /// order. Duplicates are detected with the ModelInfo type's equality through Contains.
        /// </summary>
        private ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> GetBallastInterfacesForZone(Zone zone)
        {
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> interfaceList = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();
            foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo inter = GetBallastInterfaceForSwitchLeg(switchLeg);
                if (inter != null && !interfaceList.Contains(inter))
                {
                    interfaceList.Add(inter);
                }
            }
            return interfaceList.AsReadOnly();
        }

        /// <summary>
        /// A switch leg's own BallastInterface wins. If it has none, the fixture of the first
        /// fixture assignment is tried, but only when that fixture's current load-type properties
        /// type IsLighting.
        /// </summary>
        private static Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo GetBallastInterfaceForSwitchLeg(SwitchLeg switchLeg)
        {
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface = switchLeg.BallastInterface;

            if (ballastInterface == null && switchLeg.ChildFixtureAssignments[0].AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && switchLeg.ChildFixtureAssignments[0].AssignedFixture.BallastInterface != null)
            {
                ballastInterface = switchLeg.ChildFixtureAssignments[0].AssignedFixture.BallastInterface;
            }
            return ballastInterface;
        }
        /// <summary>
        /// Add columns to the data table and initialize them
        /// </summary>
        /// <param name="returnDataTable"></param>
        private void InitializeReturnDataTable(DataTable returnDataTable, ReportTemplate reportTemplate)
        {
            // These column types decide what the fill methods can store. AreaID is uint and
            // ZoneNumber is ushort, Emergency is object so it can hold non-string values, and
            // every other column is string. Nightlight and Address are added only under the same
            // checks that guard writes to them.
            returnDataTable.Columns.Add(areaIdColumnName, typeof(uint));
            returnDataTable.Columns.Add(areaNameColumnName, typeof(string));
            returnDataTable.Columns.Add(zoneNumberColumnName, typeof(ushort));
            returnDataTable.Columns.Add(zoneNameColumnName, typeof(string));
            returnDataTable.Columns.Add(zoneDescriptionColumnName, typeof(string));
            returnDataTable.Columns.Add(emergencyColumnName, typeof(object));
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                returnDataTable.Columns.Add(nightlightColumnName, typeof(string));
            }

            returnDataTable.Columns.Add(loadTypeColumnName, typeof(string));
            returnDataTable.Columns.Add(totalWattageColumnName, typeof(string));
            returnDataTable.Columns.Add(voltageColumnName, typeof(string));
            returnDataTable.Columns.Add(fixtureNameColumnName, typeof(string));
            returnDataTable.Columns.Add(controllableOutputColumnName, typeof(string));
            returnDataTable.Columns.Add(customerCircuitColumnName, typeof(string));
            returnDataTable.Columns.Add(wattageColumnName, typeof(string));
            returnDataTable.Columns.Add(outputNumberColumnName, typeof(string));
            returnDataTable.Columns.Add(feedColumnName, typeof(string));
            returnDataTable.Columns.Add(interfaceColumnName, typeof(string));
            returnDataTable.Columns.Add(interfaceQuantityColumnName, typeof(string));
            returnDataTable.Columns.Add(highEndColumnName, typeof(string));
            returnDataTable.Columns.Add(lowEndColumnName, typeof(string));
            returnDataTable.Columns.Add(manualOverrideColumnName, typeof(string));
            returnDataTable.Columns.Add(electronicBypassColumnName, typeof(string));
            returnDataTable.Columns.Add(chicagoSettingsColumnName, typeof(string));
            returnDataTable.Columns.Add(raiseLowerConfigurationColumnName, typeof(string));
            returnDataTable.Columns.Add(aFCIColumnName, typeof(string));
            returnDataTable.Columns.Add(assignedToColumnName, typeof(string));
            returnDataTable.Columns.Add(wiringControlType, typeof(string));
            returnDataTable.Columns.Add(elcdModelInfo, typeof(string));

            if (IsAddressColumnSupported())
            {
                returnDataTable.Columns.Add(address, typeof(string));
            }

            returnDataTable.Columns.Add(fixtureProductType, typeof(string));
        }

        /// <summary>
        /// Collects the distinct emergency preset levels of the zone's switch legs, adding
        /// NightlightInvalidValue once for any leg without a preset. For example, legs at 50, 50
        /// and none give [50, -1], which AddZone reports as Mixed.
        /// </summary>
        private static IEnumerable<int> GetEmergencyModesOfSwitchLegs(Zone zone)
        {
            var emergenceyModes = new List<int>();
            foreach (var switchLeg in zone.GetAssignedSwitchLegs())
            {
                if (switchLeg.EmergencyModePresetAssignment != null)
                {
                    if (!emergenceyModes.Contains(switchLeg.EmergencyModePresetAssignment.LevelParameter.ParameterValue))
                    {
                        emergenceyModes.Add(switchLeg.EmergencyModePresetAssignment.LevelParameter.ParameterValue);
                    }
                }
                else if (!emergenceyModes.Contains(NightlightInvalidValue))
                {
                    emergenceyModes.Add(NightlightInvalidValue);
                }
            }
            return emergenceyModes;
        }
        /// <summary>
        /// Same collection for nightlight presets. For example, two legs both at 20 give [20], a
        /// single value, and a zone with no legs gives an empty list.
        /// </summary>
        private static IEnumerable<int> GetNightlightsOfSwitchLegs(Zone zone)
        {
            var nightLights = new List<int>();
            foreach (var switchLeg in zone.GetAssignedSwitchLegs())
            {
                if (switchLeg.NightlightPresetAssignment != null)
                {
                    if (!nightLights.Contains(switchLeg.NightlightPresetAssignment.LevelParameter.ParameterValue))
                    {
                        nightLights.Add(switchLeg.NightlightPresetAssignment.LevelParameter.ParameterValue);
                    }
                }
                else if (!nightLights.Contains(NightlightInvalidValue))
                {
                    nightLights.Add(NightlightInvalidValue);
                }
            }
            return nightLights.AsReadOnly();
        }

        /// <summary>
        /// Logger for this class, taken from BelridorLogging. Execute uses it to record start,
        /// completion and failure.
        /// </summary>
        private static ILogger<LoadScheduleReport> Log
        {
            get { return BelridorLogging<LoadScheduleReport>.Log; }
        }

        /// <summary>
        /// Gets the results
        /// </summary>
        /// <param name="reportTemplate">DomainObject Report Template</param>
        /// <returns>DataTable containing the results</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            Log.LogInformation("Load schedule: Executing domain report");
            try
            {
                // Order matters: ParseParameters sets viewOption and InitializeReturnDataTable
                // adds the columns before GetLoadScheduleReport writes rows that index those
                // columns by name. Any exception is logged and rethrown with throw;, so the caller
                // sees the original exception and stack.
                DataTable returnDataTable = new DataTable();
                ParseParameters(reportTemplate);
                InitializeReturnDataTable(returnDataTable, reportTemplate);
                GetLoadScheduleReport(returnDataTable);
                Log.LogInformation("Load schedule: Domain report execution completed");
                return returnDataTable;
            }
            catch
            {
                Log.LogError("Load schedule: Domain report execution failed");
                throw;
            }
        }

        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            // Only a LoadScheduleReportView parameter that has a value set changes viewOption; if
            // several are present, the last one wins. Enum.Parse throws for a string that is
            // neither a LoadScheduleReportViewOptions name nor a number, and Execute logs and
            // rethrows that.
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (parameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.LoadScheduleReportViewOption && parameterValue.HasValueBeenSet())
                {
                    viewOption = (LoadScheduleReportViewOptions)Enum.Parse(typeof(LoadScheduleReportViewOptions), parameterValue.GetValueAsString());
                }
            }
        }
    }
}
