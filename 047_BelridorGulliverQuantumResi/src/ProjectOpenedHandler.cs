/*
 * Runs the repairs and migrations a project needs once it has been opened, changing the project's
 * domain objects in place through Project.Fetch(). Handle is the main entry point. It fetches the
 * control-station devices and enclosures once, then runs fixes chosen by the configured product
 * type. It joins the non-empty text those fixes return into one information dialog; the fixes that
 * run after the dialog only log. The other public methods are separate entry points that Handle
 * never calls. Most steps catch and log their own exceptions so that one failed repair does not
 * stop the rest, and a few turn auto-save off around multi-step edits and back on in finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using InfoObjectsModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Has no fields, so each method reads whatever project Project.Fetch() returns at the moment
    /// it runs.
    /// </summary>
    [BelridorLogging]
    public static class ProjectOpenedHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        ///<summary>
        /// Handle
        ///</summary>
        public static void Handle()
        {
            // Both collections are read once here and passed to several steps below.
            // HandleReconnectionOfIncandescentHalogenNonDimLoadAndRRD_8ANS and
            // HandleNullDeviceTemplateForEnclosureAndSensors query the project again instead of
            // using them.
            ReadOnlyCollection<ControlStationDevice> csDevices = Project.Fetch().GetRootArea().GetAllControlStationDevices();
            ReadOnlyCollection<Enclosure> enclosures = Project.Fetch().GetRootArea().GetAllEnclosures();
            // Gathers the notice text returned by the steps below. Null and empty entries are
            // removed before the dialog, so a step that changed nothing can still add its result
            // without producing a blank paragraph.
            var stringList = new List<string>();
            // Runs for every product type, before any other repair or notice.
            HandleMissingDomainMode();
            // Only adds an informational note; nothing in the project is changed for this case.
            if (DomainObjectUtilities.IsBCIInterfaceAllowed())
            {
                stringList.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BCITranslationNote));
            }
            // The notice is added when at least one fixture has this product type; this line
            // changes no fixture.
            if (Project.Fetch().GetFixtures().Any(fixture => fixture.FixtureProductType == SmartLampFixtureType.CustomPointSource))
            {
                stringList.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnassignProjectLocXFixtures));
            }

            // The two branches are exclusive and this check is tested first. A product matching
            // both checks therefore never gets the link, zone and one-line-report fixes in the
            // else branch.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS())
            {
                // The nested block runs only for the stand-alone product. The ESN adaptive cleanup
                // after it runs for every product in the outer branch.
                if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                {
                    // UnAssignMaestroDualCircuitDevicesWithDifferentVoltageLoads returns an empty
                    // string and HandlePowerRequirementsForThermostats returns null when nothing
                    // changed. Both are added anyway and removed by the filter before the dialog.
                    stringList.Add(UnAssignMaestroDualCircuitDevicesWithDifferentVoltageLoads(csDevices));
                    stringList.Add(HandlePowerRequirementsForThermostats(csDevices));
                    // The disconnect step runs only when this database query returns at least one
                    // enclosure device, so an empty result adds no message.
                    List<EnclosureDevice> incompatibleEnclosureDevices = ValidationOnProjectOpen.GetPNEPowpakEnclosureDevicesConnectedToPicoL41InDatabase();
                    if (incompatibleEnclosureDevices.Any())
                    {
                        stringList.Add(DisconnectPicoL41FromPnePowPakModules(incompatibleEnclosureDevices));
                    }
                    if (ValidationOnProjectOpen.ValidateIfProjectHasViveHub())
                    {
                        // Every processor in the root area is passed in;
                        // HandleViveAssignmentOnViveHub picks out the hub processors itself.
                        List<Processor> projectViveHubs = Project.Fetch().GetRootArea().GetAllProcessors().ToList();
                        stringList.Add(HandleViveAssignmentOnViveHub(projectViveHubs));
                    }
                }

                stringList.Add(UnassignESNAdpativesConnectedTo277VForwardPhaseLoads());
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // Repairs the order of every CCA link owned by the root area's parent, not only
                // links under the root area.
                Collection<Link> ccaLinks = new Collection<Link>(Project.Fetch().GetRootAreaParent().GetLinks(LinkType.CCA));
                foreach (Link ccaLink in ccaLinks)
                {
                    ILinkAssignable firstRepeaterOnCCALink = ccaLink.GetFirstRepeaterOnCCALink();
                    if (firstRepeaterOnCCALink is not null)
                    {
                        // Reassign the first repeater's link node when it is not the first device on the link
                        if (ccaLink.DevicesOnLink.FirstOrDefault(dev => !dev.IsProcessor) != firstRepeaterOnCCALink)
                        {
                            // Unassigning the node and assigning it again lets AssignLinkNode
                            // place it anew. The serial-number state is read first and written
                            // back afterwards, so the device keeps the state it had before the
                            // round trip whatever the round trip did to it.
                            LinkNode ledLinkNode = firstRepeaterOnCCALink.GetLinkNodes().FirstOrDefault(ln => ln.LinkType == LinkType.CCA);
                            SerialNumberState serialNumberState = firstRepeaterOnCCALink.SerialNumberState;
                            ccaLink.UnassignLinkNode(ledLinkNode);
                            ccaLink.AssignLinkNode(ledLinkNode);
                            firstRepeaterOnCCALink.SerialNumberState = serialNumberState;
                        }
                    }
                }

                // This narrower product check lives inside the branch, so the other product in
                // this branch gets only the CCA reorder and the zone cleanup.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    stringList.Add(ShowCrossConnectionWarningMessageForOneLineReport());
                    HandleTTapLinkForHomeWorks();
                }
                // Runs for both products in this branch, after the CCA links have been reordered.
                RemoveZonesAssignedToStandaloneDevices(csDevices);
            }

            // Runs for every product type, using the enclosure collection read at the start of
            // Handle.
            stringList.Add(UpdatePanelTypeToSatelliteIf277VLoadsAreAssignedOnBreakerTypePanel(enclosures));
            // Drops null and empty results. For example, a list of null, "", "A" and "B" becomes
            // "A" and "B".
            stringList = stringList.Where(message => !string.IsNullOrEmpty(message)).ToList();

            // All remaining notices appear in one dialog with a blank line between them. No dialog
            // opens when every step returned nothing.
            if (stringList.Any())
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(string.Join(Environment.NewLine + Environment.NewLine, stringList));
            }

            // Everything from here on runs after the dialog has closed. These steps report only
            // through the log, or through error dialogs of their own.
            if (GulliverConfiguration.Instance.ProductType.IsButtonGroupTemplateSupportedForProduct())
            {
                HandleMultipleButtonGroupTemplateInButtonGroup();
            }

            // The stored procedure deletes orphaned sensor connections first.
            // HandleMissingSensorSensorConnectionAssociation then checks, further down, for
            // sensors that lack one.
            HandleOrphanSensorSensorConnectionAssociation();

            HandleReconnectionOfIncandescentHalogenNonDimLoadAndRRD_8ANS();

            // Template repair for devices, enclosures and sensors runs only for this product pair.
            // It runs before the colour repair below, which reads each template's properties.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                HandleNullDeviceTemplate(csDevices, enclosures);
            }
            HandleMissingSensorSensorConnectionAssociation();
            // The riser call runs only when floor plans are supported and the project has no
            // risers at all; its return value is not used.
            if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported() && !Project.Fetch().ObservableRisers.Any())
            {
                Project.Fetch().GetUnspecifiedRiser();
            }
            HandleMyRoomQSLinkPowerSupply();
            HandleValidateFixtureNotAssociatedWithGraphicalObjectsAndFixtureGroup();
            HandleSuppressNotificationsForUnactivatedDevices();
            ValidationOnProjectOpen.ValidateAndFixSharedSceneDimmerLocalLoadProgramming();
            HandlemyRoomXCTemplateOpened();
            HandleAssignBacnetToThermostat(csDevices);
            // Adds programming models for doors only while this feature flag is on.
            if (FeatureFlagType.MotorizedFrontDoor.IsFeatureFlagEnabled())
            {
                ValidationOnProjectOpen.ValidateAndAddProgrammingModelForDoor();
            }
            // Runs after templates have been assigned above, so any templates created there are
            // also checked for colour.
            HandleMissingColorInfoInDeviceTemplate();
            ValidationOnProjectOpen.FindMultipleSwitchlegsAssgnedOnSameController();
            CleanupUnreferencedOpenStopCloseStopSequences();
            ValidationOnProjectOpen.ValidateProgrammingModelsForDoorAssignedCCIsPresentInDatabase();
            // Last step, so zone control types are checked after all the unassign and reassign
            // work above.
            RecalculateStaleZoneControlTypes();
        }

        private static void HandleMissingColorInfoInDeviceTemplate()
        {
            // Any exception ends the whole colour pass, including for templates not yet visited.
            // It is logged and not rethrown, so Handle carries on with its next step.
            try
            {
                // ToList takes a separate list, so helpers that delete a template during the loop
                // do not change the sequence being iterated.
                var deviceTemplates = Project.Fetch().ObservableDeviceTemplates.ToList();

                foreach (var deviceTemplate in deviceTemplates)
                {
                    // A template with no ColorInfo takes its colour from its sensor-bearing users.
                    // A template that has a colour is revisited only when it is a Sensor or
                    // DeviceSensor template.
                    if (deviceTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) is null)
                    {
                        SetSensorDeviceTemplateColor(deviceTemplate);
                    }
                    else if (deviceTemplate.ModelInfo.TemplateType is TemplateType.SensorDeviceTemplate or TemplateType.DeviceSensor)
                    {
                        // The follow-up check runs only when the template's stored colour equals
                        // the colour the project gives for the template's model info.
                        if (deviceTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) ==
                            Project.Fetch().GetColorInfo(deviceTemplate.ModelInfo))
                        {
                            UpdateTemplateColorWhenMismatchedWithDeviceColor(deviceTemplate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while updating device template for sensors");
            }
        }

        /// <summary>
        /// Each sensor-bearing user of the template supplies its own colour. If any user's update
        /// reports true, the template is deleted once, after every user has been processed.
        /// </summary>
        private static void SetSensorDeviceTemplateColor(DeviceTemplateReadOnly deviceTemplate)
        {
            List<DeviceTemplateReadOnly> deviceTemplatesToDelete = [];
            // Declared outside the loop. Every user returned by GetTemplateUsersWithSensor is one
            // of the two matched types, so each iteration sets it before it is passed on.
            ColorInfo colorInfo = null;

            foreach (var templateUser in GetTemplateUsersWithSensor(deviceTemplate))
            {
                if (templateUser is ControlStationDevice controlStationDevice)
                {
                    colorInfo = controlStationDevice.ColorInfo;
                }
                else if (templateUser is SensorBase sensor)
                {
                    colorInfo = sensor.ColorInfo;
                }

                // All entries would be this same template, so the Contains check keeps the list to
                // at most one item. Deleting only after the loop keeps the template alive while
                // its remaining users are updated.
                if (DomainObjectUtilities.UpdateColorInfoForAssociatedTemplate(templateUser, deviceTemplate, colorInfo) &&
                    !deviceTemplatesToDelete.Contains(deviceTemplate))
                {
                    deviceTemplatesToDelete.Add(deviceTemplate);
                }
            }

            // For example, three users where two report true still lead to a single Delete call.
            deviceTemplatesToDelete.ForEach(x => x.Delete());
        }

        /// <summary>
        /// Keeps control-station devices that have a sensor and sensor objects that have a colour.
        /// Every other kind of template user is dropped, so a template used only by other kinds
        /// gets no colour update.
        /// </summary>
        private static List<IDeviceTemplateUser> GetTemplateUsersWithSensor(DeviceTemplateReadOnly deviceTemplate)
        {
            return deviceTemplate.GetTemplateUsers()
                .Where(x =>
                    x switch
                    {
                        ControlStationDevice { Sensor: not null } => true,
                        SensorBase { ColorInfo: not null } => true,
                        _ => false
                    })
                .ToList();
        }

        /// <summary>
        /// Unlike SetSensorDeviceTemplateColor, a template flagged here is deleted only once no
        /// users remain on it.
        /// </summary>
        private static void UpdateTemplateColorWhenMismatchedWithDeviceColor(DeviceTemplateReadOnly deviceTemplate)
        {
            List<DeviceTemplateReadOnly> deviceTemplatesToDelete = [];
            // ToList takes a separate list because each device's update may change which users the
            // template has.
            foreach (var controlStationDevice in deviceTemplate.GetTemplateUsers().OfType<ControlStationDevice>().ToList())
            {
                if (controlStationDevice.UpdateTemplateColorWhenMismatchedWithDeviceColor() &&
                    !deviceTemplatesToDelete.Contains(deviceTemplate))
                {
                    deviceTemplatesToDelete.Add(deviceTemplate);
                }
            }

            // For example, if one device's update returns true but another device still uses the
            // template, the count is 1 and nothing is deleted.
            deviceTemplatesToDelete
                .Where(t => t.GetTemplateUsers().Count == 0)
                .ToList()
                .ForEach(x => x.Delete());
        }

        /// <summary>
        /// Handle Adding interface for legacy panels
        /// </summary>
        /// <param name="listOfLegacyPanel">List Of LegacyPanel</param>
        public static void HandleAdditionOfQSInterfaceOnLegacyPanel(List<EnclosureModelView> listOfLegacyPanel)
        {
            // Each panel has its own try block, so a failure on one panel is logged with its model
            // number and the remaining panels are still handled.
            foreach (EnclosureModelView legacyPanel in listOfLegacyPanel)
            {
                try
                {
                    LegacyPanelInterfaceProvider.AddInterfaceForLegacyPanel(legacyPanel);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception while adding the interface for legacy pane {BelridorModelNumberBase}", legacyPanel.ModelInfo.BelridorModelNumberBase);
                }
            }
        }

        /// <summary>
        /// show warning message as cross link can't be avilable as quantum stand alone not support cross link as connection for repeater and processor
        /// </summary>
        private static string ShowCrossConnectionWarningMessageForOneLineReport()
        {
            // Lists the full path of every enclosure with cross-link connections, one per line,
            // under a heading. It returns an empty string when there are none.
            StringBuilder message = new StringBuilder();

            // Reads the enclosures from the project again rather than using the collection from
            // Handle.
            var panelWithCrosslinkConnection = Project.Fetch().GetRootArea().GetAllEnclosures().Where(enc => enc.DoesLVPanelHasCrossLinkConnections());

            foreach (var panel in panelWithCrosslinkConnection)
            {
                message.Append($"{panel.Path.FullPathWithoutRootArea}");
                message.Append(Environment.NewLine);
            }

            // The heading is added only when at least one panel was listed, so an empty result
            // stays empty and is filtered out of the dialog.
            if (message.Length > 0)
            {
                message.Insert(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CrossLinkConnectionNotSupported) + Environment.NewLine);
            }

            return message.ToString();
        }

        private static void HandleSuppressNotificationsForUnactivatedDevices()
        {
            // When the flag is off the setting is forced to false; when the flag is on the stored
            // value is left as it is.
            if (!FeatureFlagType.BelridorCloudIntegrationTemporaryFeatureFlag.IsFeatureFlagEnabled())
            {
                Project.Fetch().SuppressNotificationsForUnactivatedDevices = false;
            }
        }

        /// <summary>
        /// Adds the nightlight and emergency domain modes to the project's first domain when they
        /// are missing. Any failure is logged and not rethrown.
        /// </summary>
        private static void HandleMissingDomainMode()
        {
            // The type of DomainMode object that is missing, the enum value of type ObjectType is 72 for DomainNightlightMode
            // and 73 for DomainEmergencyMode
            ObjectType domainModeType = (ObjectType)ushort.MaxValue;

            try
            {
                // First throws when the project has no domains; the catch then logs the general
                // verification error, because the marker is still unchanged.
                Domain domain = Project.Fetch().GetDomains().First();

                if (domain.DomainNightlightMode is null)
                {
                    domainModeType = ObjectType.DomainNightLightMode;
                    Log.LogInformation("Domain mode: {ObjectType} is missing and adding a new one.", domainModeType);

                    domain.AddNewDomainMode(ObjectType.DomainNightLightMode);
                }

                // The two checks are independent. If adding the nightlight mode throws, the
                // emergency mode is not checked on this run.
                if (domain.DomainEmergencyMode is null)
                {
                    domainModeType = ObjectType.DomainEmergencyMode;
                    Log.LogInformation("Domain mode: {ObjectType} is missing and adding a new one.", domainModeType);

                    domain.AddNewDomainMode(ObjectType.DomainEmergencyMode);
                }
            }
            catch (Exception ex)
            {
                // Because the marker is overwritten before each add, the log names the mode whose
                // add was in progress when the exception occurred.
                if (domainModeType != (ObjectType)ushort.MaxValue)
                {
                    Log.LogError(ex, "Domain mode: {ObjectType} is missing, and failed to add a new one.", domainModeType);
                }
                else
                {
                    Log.LogError(ex, "Error in verifying Domain mode.");
                }
            }
        }

        /// <summary>
        /// Gives control-station devices that have no template one chosen by their model info, and
        /// refreshes shade-group counts on every device. It then goes on to enclosures and sensors.
        /// </summary>
        private static void HandleNullDeviceTemplate(IEnumerable<ControlStationDevice> controlStationDevices,
            IEnumerable<Enclosure> enclosures)
        {

            if (controlStationDevices is not null)
            {
                foreach (ControlStationDevice controlStationDevice in controlStationDevices)
                {
                    // The device's parent is treated as a ControlStation, which owns the template
                    // assignment.
                    var controlStation = (ControlStation)controlStationDevice.BelridorParent;
                    if (controlStationDevice.AssociatedTemplate is null)
                    {
                        controlStation.AssignDeviceTemplateWithNoAssociateTemplate(controlStationDevice.ModelInfo, controlStationDevice);
                    }

                    // Runs for every device, including those that already had a template.
                    controlStation.UpdateShadeGroupCountToAssociatedQSGDeviceTemplate(controlStationDevice);
                }
            }
            // Runs even when the device collection is null, because enclosures and sensors are
            // handled separately.
            HandleNullDeviceTemplateForEnclosureAndSensors(enclosures);
        }

        private static void HandleNullDeviceTemplateForEnclosureAndSensors(IEnumerable<Enclosure> enclosures)
        {
            Area rootArea = Project.Fetch().GetRootArea();
            if (enclosures is not null)
            {
                // Only enclosures with no template are visited. Spec-grade panels take their
                // template from their power-panel solution, and all other enclosures take one from
                // the root area by model info.
                foreach (Enclosure enclosure in enclosures.Where(enc => enc.AssociatedTemplate is null))
                {
                    if (enclosure.IsSpecGradePanel)
                    {
                        enclosure.AssignTemplateBasedOnPowerPanelSolution();
                    }
                    else
                    {
                        rootArea.AssignTemplateForNullAssociateTemplate(enclosure.ModelInfo, enclosure);
                    }
                }
            }

            // Sensors are read from the root area here rather than passed in, so this step always
            // works on the project's current sensor list.
            ReadOnlyCollection<SensorBase> sensors = rootArea.GetAllSensorBases();

            if (sensors is not null)
            {
                foreach (SensorBase sensor in sensors.Where(sensor => sensor.AssociatedTemplate is null))
                {
                    rootArea.AssignTemplateForNullAssociateTemplate(sensor.ModelInfo, sensor);
                }
            }
        }

        /// <summary>
        /// Deletes Zone & associated zonables for standalone devices, after dual member devices are unassigned
        /// </summary>
        /// <param name="controlStationDevices">Collection of CSDs</param>
        private static void RemoveZonesAssignedToStandaloneDevices(IEnumerable<ControlStationDevice> controlStationDevices)
        {
            if (controlStationDevices is not null)
            {
                // Get Zones form ZCUIs for Standalone devices
                IEnumerable<Zone> standaloneDevicesZones = controlStationDevices.Where(csd => csd.IsStandaloneDevice)
                    .SelectMany(sad => sad.ObservableZoneControlUIs)
                    .Select(zcui => zcui.AssignedZone);

                // A zone-control UI with no assigned zone yields null, which the null-conditional
                // call skips.
                foreach (Zone standAloneZone in standaloneDevicesZones)
                {
                    standAloneZone?.DeleteZoneAndAssociatedZonables();
                }
            }
        }

        private static void HandleReconnectionOfIncandescentHalogenNonDimLoadAndRRD_8ANS()
        {
            // Reads the devices again instead of using the collection from Handle.
            ReadOnlyCollection<ControlStationDevice> controlStationDevices = Project.Fetch().GetRootArea().GetAllControlStationDevices();

            foreach (ControlStationDevice rrdDevice in controlStationDevices.Where(csd => csd.IsRetrofitDimDevice))
            {
                // Un-assign & Re-assign incandescent halogen, non-dim load.
                IEnumerable<SwitchLegController> switchLegControllers = rrdDevice.GetSwitchLegControllers().Where(swlc => swlc.AssignedSwitchLeg != null && swlc.AssignedSwitchLeg.LoadType == LoadType.IncandescentHalogenNonDim);

                foreach (SwitchLegController switchLegController in switchLegControllers)
                {
                    // Kept in a local before the unassign, so that after the unassign its zone can
                    // still be handed to the zone-control UI.
                    SwitchLeg switchLeg = switchLegController.AssignedSwitchLeg;
                    switchLegController.UnassignSwitchLeg(switchLeg);

                    // Get ZCUI assigned to SLC
                    ZoneControlUI zcui = rrdDevice.GetZoneControlUIs().FirstOrDefault(zcui => zcui.AssociatedSwitchLegController == switchLegController);

                    if (zcui is not null)
                    {
                        try
                        {
                            // Assigning the zone again through the UI reconnects the load. A
                            // PreValidationException is shown as an error dialog and the loop
                            // continues; any other exception leaves Handle.
                            zcui.AssignZone(switchLeg.AssociatedZone);
                        }
                        catch (PreValidationException ex)
                        {
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method will check for any button group link with duplicate button group template and remove the button group link.
        /// </summary>
        private static void HandleMultipleButtonGroupTemplateInButtonGroup()
        {
            // Runs the named stored procedure against the project database, and disposes the
            // provider when it finishes.
            using (var dbProvider = DataAccessManager.NewProjectProvider("delete_BtnGrpTmplInBtnGrpForDuplicate"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This method will delete the sensor sensor connection association, if sensor is not associated with any enclosures/control station device 
        /// </summary>
        private static void HandleOrphanSensorSensorConnectionAssociation()
        {
            // Same pattern as above with a different stored procedure. The query itself decides
            // which associations count as orphaned.
            using (var dbProvider = DataAccessManager.NewProjectProvider("del_OrphanSensorSensorCnnAssn"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Unpowers dual control thermostats whose power supply output is overloaded
        /// </summary>
        /// <param name="controlStationDevices"></param>
        private static string HandlePowerRequirementsForThermostats(IEnumerable<ControlStationDevice> controlStationDevices)
        {
            string message = null;
            // Get the thermostats if assigned selected control type  as Dual and power supply output is there
            IEnumerable<ControlStationDevice> thermostats = controlStationDevices
                .Where(csd => csd.IsPalladiomThermostat && csd.SelectedControlType == PalladiomThermostatControlType.Dual && csd.PowerSupplyOutputAssignedTo != null && csd.PowerSupplyOutputAssignedTo.RemainingPowerSupply < 0);

            // The query is lazy, so Any and foreach each run the filter. If unpowering one
            // thermostat raises RemainingPowerSupply on a shared output, later thermostats on that
            // output are tested against the new value.
            if (thermostats.Any())
            {
                foreach (ControlStationDevice thermostat in thermostats)
                {
                    // A thermostat powered from a shade power-supply output is removed from its
                    // first link that supports power assignment. Any other thermostat has its
                    // T-link node unpowered.
                    if (thermostat.PowerSupplyOutputAssignedTo.IsShadePowerSupplyOutput)
                    {
                        thermostat.GetLinksAssignedTo().First(link => link.LinkInfo.LinkType.SupportsPowerAssignment()).UnassignFromLink(thermostat);
                    }
                    else
                    {
                        TLinkNode.GetTLinkNodeOfDevice(thermostat, null).UnpowerTLinkNode();
                    }
                }

                // The notice is a fixed string, not a list of devices, and it ends with a newline.
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PalladiomThermostatPowerRequirementNotificationMessage) + Environment.NewLine;
            }

            return message;
        }

        /// <summary>
        /// For each of these thermostats, every local zone that has a switch leg with no controller
        /// gets a new BACnet gateway enclosure. The gateway is linked to the thermostat's MODBUS
        /// link and the switch leg is put on a new controller. Finally, every remote zone flag on
        /// the thermostat is cleared.
        /// </summary>
        private static void HandleAssignBacnetToThermostat(IEnumerable<ControlStationDevice> controlStationDevices)
        {
            Log.LogDebug("Starting HandleAssignBacnetToThermostat method");

            try
            {
                // Auto-save stays off for all the enclosure, link and controller changes. The
                // finally block turns it back on even when an exception escapes.
                AutoSaveManager.Instance.Disable();
                // Get the myRoom Palladiom thermostats
                IEnumerable<ControlStationDevice> thermostats = controlStationDevices
                    .Where(csd => csd.IsMyRoomPalladiomThermostat);

                foreach (ControlStationDevice thermostat in thermostats)
                {
                    Log.LogDebug("Processing thermostat device: {DevicePath}, ID: {DeviceId}",
                        thermostat.FullPath, thermostat.Id);

                    ControlStation controlStation = (ControlStation)thermostat.BelridorParent;

                    // Remote zones and zone-control UIs with no zone are skipped here; the remote
                    // flags are cleared further down.
                    foreach (var zcui in thermostat.ObservableZoneControlUIs.Where(z => !z.IsRemoteZone && z.AssignedZone != null))
                    {
                        var zone = zcui.AssignedZone;

                        // Assign SwitchLeg without controller
                        var switchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault(sl => sl.ZonableControllerAssignedTo == null);

                        if (switchLeg != null)
                        {
                            Log.LogDebug("Found switch leg without controller {SwitchLegController} in zone {ZoneId}",
                                switchLeg.Id, zone.Id);

                            // The link is read from the ModbusLinkNode property. When that node is
                            // missing or on no link, nothing is created for this zone.
                            LinkNode bacNetLinkNode = thermostat.ModbusLinkNode;
                            if (bacNetLinkNode?.LinkAssignedTo is not null)
                            {
                                // The gateway's template is built from the model info fetched by
                                // this id.
                                var expModelInfo = ModelInfo.Fetch(5604);
                                var expDeviceTemplate = DeviceTemplateFactory.Instance.GetTemplate(expModelInfo, true);
                                Area parentArea = (Area)controlStation.BelridorParent;
                                // The name starts from the given base name and is made unique
                                // among enclosures in the thermostat's parent area.
                                string enclosureName = parentArea.GetNextAvailableNameInList(ObjectType.Enclosure, "BACnet Gateway");
                                Enclosure addedEnclosure = null;

                                try
                                {
                                    addedEnclosure = parentArea.AddNewEnclosure(enclosureName, expDeviceTemplate);
                                    Log.LogDebug("Created new BACnet enclosure: {EnclosureName}, ID: {EnclosureId} in area {AreaPath}",
                                        enclosureName, addedEnclosure.Id, parentArea.Path.FullPathWithoutRootArea);

                                    // The gateway's first enclosure device is treated as the
                                    // processor; without one, the enclosure is created but left
                                    // unlinked.
                                    EnclosureDevice processor = addedEnclosure.GetEnclosureDevices().FirstOrDefault();
                                    if (processor != null)
                                    {
                                        // Only a non-owner BACnet node is taken, so the gateway
                                        // joins the thermostat's existing link as a member and
                                        // does not own it.
                                        var bacnetNode = processor.GetLinkNodes()
                                            .FirstOrDefault(ln => !ln.LinkNodeInfo.IsLinkOwner && ln.LinkType == LinkType.BACNet);
                                        if (bacnetNode != null)
                                        {
                                            bacNetLinkNode.LinkAssignedTo.AssignLinkNodeAndReArrange(bacnetNode);
                                            Log.LogDebug("Successfully assigned BACnet link node {LinkNodeId} to MODBUS link {LinkId}",
                                                bacnetNode.Id, bacNetLinkNode.LinkAssignedTo.Id);

                                            // Once the switch leg has a controller, the search for
                                            // a switch leg without one no longer finds it, so
                                            // opening the project again does not create a second
                                            // gateway for this zone.
                                            var switchlegController = processor.AddNewSwitchLegController();
                                            switchlegController.AssignSwitchLeg(switchLeg);
                                            Log.LogDebug("Assigned switch leg {SwitchLegId} to BACnet switch leg controller {ControllerId}",
                                                switchLeg.Id, switchlegController.Id);
                                        }
                                    }
                                }
                                catch (PreValidationException ex)
                                {
                                    // On a PreValidationException the new enclosure is deleted,
                                    // unless it is already deleted, so no half-linked gateway
                                    // remains and the next zone is still processed.
                                    Log.LogError(ex, "Failed to assign BACnet enclosure to MODBUS link for thermostat {ThermostatPath}",
                                        thermostat.FullPath);
                                    if (addedEnclosure != null && !addedEnclosure.IsDeleted)
                                    {
                                        addedEnclosure.Delete();
                                        Log.LogDebug("Deleted BACnet enclosure {EnclosureId} after failed MODBUS assignment",
                                            addedEnclosure.Id);
                                    }
                                }
                            }
                        }
                    }

                    // Runs for every such thermostat, including those that got no gateway. Every
                    // remote flag is set to false once the local zones have been handled.
                    var remoteZonesToFix = thermostat.ObservableZoneControlUIs.Where(z => z.IsRemoteZone).ToList();
                    if (remoteZonesToFix.Any())
                    {
                        Log.LogDebug("Setting IsRemoteZone to false for {RemoteZoneCount} zones on thermostat {DeviceId}",
                            remoteZonesToFix.Count, thermostat.Id);
                        foreach (var zcui in remoteZonesToFix)
                        {
                            zcui.IsRemoteZone = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception ends the whole pass over the remaining thermostats. It is
                // logged and also shown to the user as an error.
                Log.LogError(ex, "Exception occurred while assigning BACnet to thermostat. Message: {Message}", ex.Message);
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message, false);
            }
            finally
            {
                AutoSaveManager.Instance.Enable();
            }

            Log.LogDebug("Closing HandleAssignBacnetToThermostat method");
        }

        /// <summary>
        /// This method will handle the things taht are needed to be assigned after migration
        /// </summary>
        public static void HandleNLO()
        {
            // Deletes duplicate facades
            Singleton<NaturalLightOptimizerManager>.Instance.DeleteDuplicateFacade();
            // Will check and see if NLO is missing and adds it
            Singleton<NaturalLightOptimizerManager>.Instance.CheckAndUpdateNLOStatus();
            // Migration - Added to handle null integration id for NLO object
            HandleNLOIntegrationIDWhenControlObjectMissing();
        }

        /// <summary>
        /// Handles Rentable Space during project migration
        /// </summary>
        public static void HandleRentableSpace()
        {
            // With the flag on, a default rentable space is added to the first processor system.
            // The single-space repair below runs either way.
            if (FeatureFlagType.HospitalityFeatureFlag.IsFeatureFlagEnabled())
            {
                Project.Fetch().AllProcessorSystems.First().AddDefaultRentableSpace();
            }

            HandleSingleRentableSpace();
        }

        /// <summary>
        /// This method deletes the PDGroup-PDIndicator association, if OccupancyGroup's ShouldContributeToPresenceDetectionByDefault flag is false.
        /// </summary>
        public static void HandlePDGroupPDIndicatorAssociation()
        {
            // Deletes each presence-detection association whose associated object is an occupancy
            // group that does not contribute to presence detection by default.
            var project = Project.Fetch();
            var occupancyGroupsToBeRemoved = new List<PDGroupPDIndicatorAssociation>();
            if (project.PresenceDetectionGroupExists() == true)
            {
                // Loads every object of this type into the cache before CacheManager.GetAll reads
                // it.
                DomainObjects.CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PDGroupPDIndicatorAssociation);
                var associationList = CacheManager.GetAll(ObjectType.PDGroupPDIndicatorAssociation)
                    .Select(assoc => assoc as PDGroupPDIndicatorAssociation)
                    .Where(assoc => assoc.AssociatedObject is OccupancyGroup);

                foreach (var assoc in associationList)
                {
                    if (assoc.AssociatedObject as OccupancyGroup is not null)
                    {
                        if (!(assoc.AssociatedObject as OccupancyGroup).ShouldContributeToPresenceDetectionByDefault)
                        {
                            occupancyGroupsToBeRemoved.Add(assoc);
                        }
                    }
                }

                // Deleting only after the cache has been fully read means the association list is
                // not enumerated while it changes. The IsDeleted check skips any entry already
                // deleted along the way.
                foreach (var occupancyGroup in occupancyGroupsToBeRemoved.Where(assoc => !assoc.IsDeleted))
                {
                    occupancyGroup.Delete();
                }
            }
        }

        /// <summary>
        /// This method will have something handling NLO shows
        /// 1. If not created, add a NLO Template Show
        /// </summary>
        public static void HandleNLOShow()
        {
            // Only the first domain is checked; a template show is created when that domain has
            // none.
            if (!Project.Fetch().GetDomains()[0].ObservableNaturalLightOptimizerShows.Any())
            {
                NaturalLightOptimizerShowManager.CreateNLOTemplate();
            }
        }

        public static void HandlePowerAssignmentReCalculation()
        {
            // re calculating power for Quantum stand alone devices
            if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
            {
                // Runs only for the stand-alone product, and only on its QS links owned by the
                // root area's parent.
                foreach (var link in Project.Fetch().GetRootAreaParent().GetLinks().Where(link => link.LinkInfo.LinkType == LinkType.QuantumLink))
                {
                    // The processor's parent is treated as an Enclosure. Only links whose owning
                    // processor has a model with just a power supply are recalculated.
                    DomainObjectBase parent = link.GetOwnerLinkNode().BelridorParent;
                    if (parent is Processor proc && ((Enclosure)proc.BelridorParent).ModelInfo.IsProcessorExistsWithPowerSupplyOnly())
                    {
                        // Every device on the link except the owning processor is recalculated
                        // against the link it uses to reach its communications master.
                        foreach (var device in link.DevicesOnLink.OfType<DomainDeviceBase>().Where(device => !device.Equals(proc)))
                        {
                            if (device.LinkNodeToCommunicationsMasterDevice is not null)
                            {
                                device.LinkToCommunicationsMasterDevice?.RecalculatePowerAsisgnmentAndDeviceGrouping(device);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unassign maestro dual child devices on QS Project Open: reason is VRL25-15439
        /// </summary>
        /// <param name="controlStationDevices"></param>
        private static string UnAssignMaestroDualCircuitDevicesWithDifferentVoltageLoads(IEnumerable<ControlStationDevice> controlStationDevices)
        {
            StringBuilder message = new StringBuilder();
            // Get the Maestro Dual Circuit Devices
            // GetAssignedSwitchLegs() always returns a list with two elements due to handling in the framework. Hence use of First and Last.
            foreach (ControlStationDevice maestroDualCircuitDevice in
                controlStationDevices.Where(csd => csd.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType == InfoObjectsModelInfo.ControlStationDeviceType.ACPartNumber
                                                   && csd.ModelInfo?.ControlStationDeviceInfo?.DeviceType == InfoObjectsModelInfo.DeviceType.DualCircuitOn_OffLoad
                                                   && csd.ModelInfo?.ControlStationDeviceInfo?.DeviceFamilyType == Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily.Maestro
                                                   && csd.ModelInfo?.ControlStationDeviceInfo?.DeviceClassType == DeviceClass.ControlStationDevice_CCO
                                                   && (csd.ModelAppearance is InfoObjectsModelInfo.ModelAppearanceType.MaestroColorChangeKits.MC_REMOTE_COVER_PLATE_U
                                                   || csd.ModelAppearance is InfoObjectsModelInfo.ModelAppearanceType.MaestroColorChangeKits.MC_REMOTE_COVER_PLATE_D)))
            {
                var switchLegs = maestroDualCircuitDevice.GetAssignedSwitchLegs();
                // The Count check makes First and Last two different switch legs. For example,
                // legs of equal voltage pass untouched, while differing voltages unassign the
                // device's first zone-control UI.
                if (switchLegs.Count == 2 && switchLegs.First().Voltage != switchLegs.Last().Voltage)
                {
                    maestroDualCircuitDevice.GetZoneControlUIs().First().UnassignZone();

                    // Each device path is followed by "\n". The last one is trimmed before the
                    // heading is inserted, so the notice does not end in a blank line.
                    message.Append(maestroDualCircuitDevice.FullPath + "\n");
                }
            }

            if (message.Length > 0)
            {
                message.Remove(message.Length - 1, 1);
                message.Insert(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Warning_278V_Single_Pole_Net_Load_MismatchedLegVoltageWarning) + Environment.NewLine);
            }

            return message.ToString();
        }

        // Unassign 277V forward phase leads from ESN Adaptive LEDs
        private static string UnassignESNAdpativesConnectedTo277VForwardPhaseLoads()
        {
            // Lists each unassigned controller as "panel path - fixture names", one per line,
            // under a heading. It returns an empty string when nothing matched.
            StringBuilder unAssignedLinkMessage = new();

            try
            {
                // Only enclosure devices of the ESN phase-adaptive type are visited.
                foreach (var enclosureDevice in Project.Fetch().GetRootArea().GetAllEnclosureDevices()
                    .Where(enclDevice => enclDevice.EnclosureDeviceType == EnclosureDeviceType.ESNPhaseAdaptive))
                {
                    // The voltage is compared by its raw enum value, and the load type must also
                    // be a switched adaptive ESN fixture.
                    foreach (var swlc in enclosureDevice.GetSwitchLegControllers().Where(swlc => swlc.AssignedSwitchLeg is not null
                        && (int)swlc.AssignedSwitchLeg.Voltage == 128
                        && swlc.AssignedSwitchLeg.LoadType == LoadType.SwitchedAdaptiveESNFixture))
                    {
                        unAssignedLinkMessage.Append(((Enclosure)enclosureDevice.BelridorParent).Path.FullPathWithoutRootArea);
                        unAssignedLinkMessage.Append(" - ");
                        // The fixture names are read while the switch leg is still assigned; the
                        // unassign below clears it from this controller.
                        unAssignedLinkMessage.Append(string.Join(", ", swlc.AssignedSwitchLeg.AssignedFixtureNames));
                        unAssignedLinkMessage.Append(Environment.NewLine);

                        // Unassign the SwitchLegController = 277v Forward Phse load
                        swlc.UnassignSwitchLeg(swlc.AssignedSwitchLeg);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // When an exception stops the loop, any lines already written are still returned
                // and shown, and the unassigns already done are kept.
                Log.LogError(ex, "Error while unassigning 277V Forward Phase loads form ESN Phase Adaptvie Enclosures");
            }

            // Remove new line at the end of string builder
            if (unAssignedLinkMessage.Length > 0)
            {
                // Removes one trailing character, then inserts the heading followed by a colon and
                // a newline.
                unAssignedLinkMessage.Remove(unAssignedLinkMessage.Length - 1, 1);
                unAssignedLinkMessage.Insert(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message_UnassignedESNAdaptive) + ":" +
                               Environment.NewLine);
            }
            return unAssignedLinkMessage.ToString();
        }

        private static string UpdatePanelTypeToSatelliteIf277VLoadsAreAssignedOnBreakerTypePanel(ReadOnlyCollection<Enclosure> enclosures)
        {
            StringBuilder updatedPanelTypeToSatelliteMessage = new();

            try
            {
                // Only enclosures whose ModelInfo equals this fetched model and whose panel type
                // is Breaker are checked.
                var dinRailModelInfo = ModelInfoController.GetController().GetModelInfo(5103);
                foreach (var enc in enclosures.Where(enc => enc.ModelInfo == dinRailModelInfo && enc.QSPanelSolution.PanelType == AthenaDinPanelType.Breaker))
                {
                    bool isTypeUpdated = false;
                    // One switch leg whose voltage is not among the panel's supported voltages is
                    // enough; the break skips the remaining legs of that enclosure.
                    foreach (var switchLeg in enc.ObservableEnclosureDevices.SelectMany(ed => ed.GetAssignedSwitchLegs()))
                    {
                        if (!enc.QSPanelSolution.VoltagesSupportedByPowerPanel.Contains((int)switchLeg.GetZoneParameters().Voltage))
                        {
                            isTypeUpdated = true;
                            break;
                        }
                    }

                    if (isTypeUpdated)
                    {
                        updatedPanelTypeToSatelliteMessage.Append(((Enclosure)enc).Path.FullPathWithoutRootArea);
                        updatedPanelTypeToSatelliteMessage.Append(Environment.NewLine);

                        // The change passes both the new Satellite type and the panel's current
                        // Breaker type.
                        enc.UpdateQSPanelSolution(new QSPanelPropertyChangeArguments(QSPanelProperty.PanelType, AthenaDinPanelType.Satellite, enc.QSPanelSolution.PanelType));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex, "Error while updating Athena din rail panel type from \"Satellite with Breakers\" to \"Satellite\" because unsupported load types were assigned to Breaker type panel");
            }

            // Remove new line at the end of string builder
            if (updatedPanelTypeToSatelliteMessage.Length > 0)
            {
                updatedPanelTypeToSatelliteMessage.Remove(updatedPanelTypeToSatelliteMessage.Length - 1, 1);

                // The notice names both panel types, using each enum value's display string, above
                // the list of panel paths.
                string previousPanelTypeString = BelridorEnum.GetValueString(AthenaDinPanelType.Breaker);
                string currentPanelTypeString = BelridorEnum.GetValueString(AthenaDinPanelType.Satellite);

                string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LVPanelTypeAutoUpdateMessage, previousPanelTypeString, currentPanelTypeString);

                updatedPanelTypeToSatelliteMessage.Insert(0, message + Environment.NewLine);
            }

            return updatedPanelTypeToSatelliteMessage.ToString();
        }

        /// <summary>
        /// Handle Missing Sensor Sensor Connection
        /// </summary>
        private static void HandleMissingSensorSensorConnectionAssociation()
        {
            // All work happens in ValidationOnProjectOpen; this wrapper only names the step for
            // Handle.
            ValidationOnProjectOpen.ValidateIfSensorConnectionIsNotPresentForSensorInDatabase();
        }

        /// <summary>
        /// Disconnect Pico L41 from PNE PowPak Modules in the Project and show message
        /// </summary>
        private static string DisconnectPicoL41FromPnePowPakModules(List<EnclosureDevice> incompatibleEnclosureDevices)
        {
            // Lists each removed sensor link as "panel path - sensor display name", one per line,
            // under a heading. It returns an empty string when nothing was removed.
            StringBuilder unAssignedLinkMessage = new();

            try
            {
                foreach (EnclosureDevice enclosureDevice in incompatibleEnclosureDevices)
                {
                    foreach (DeviceSensorAssociation deviceSensorAssociation in enclosureDevice.GetDeviceSensorAssociations())
                    {
                        // Disconnect Pico L41 from RMJS PowPak Modules
                        Sensor sensor = deviceSensorAssociation.AssociatedSensor;

                        // Only sensors that report themselves incompatible with this enclosure
                        // device's model id are unassigned. Compatible sensors on the same device
                        // stay linked.
                        if (sensor is not null && sensor.IsIncompatibleWithDevice(enclosureDevice.ModelInfo.Id))
                        {
                            sensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                            unAssignedLinkMessage.Append(((Enclosure)enclosureDevice.BelridorParent).Path.FullPathWithoutRootArea);
                            unAssignedLinkMessage.Append(" - ");
                            unAssignedLinkMessage.Append(string.Join(", ", sensor.DisplayName));
                            unAssignedLinkMessage.Append(Environment.NewLine);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex, "Error while unassigning Pico L41 from RMJS PowPak Modules.");
            }

            // Remove new line at the end of string builder
            if (unAssignedLinkMessage.Length > 0)
            {
                // Same ending as the ESN cleanup: trim one trailing character, then add the
                // heading and a colon.
                unAssignedLinkMessage.Remove(unAssignedLinkMessage.Length - 1, 1);
                unAssignedLinkMessage.Insert(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message_UnassignedIsV7PicoL41AndRMJSPowPakModules) + ":" +
                               Environment.NewLine);
            }

            return unAssignedLinkMessage.ToString();
        }

        public static void HandleProcessorSystemAssignment()
        {
            // Runs only when validation reports that processors need a processor system.
            if (ValidationOnProjectOpen.ValidateIfProcessorSystemAssignmentRequire())
            {
                //Add a new processor system if none exists.
                // Get all unassigned processors to the processor system
                // Assign processors to the system one by one.

                var project = Project.Fetch();
                // Creates a processor system when none exists, so the First call below always has
                // one.
                if (!project.AllProcessorSystems.Any())
                {
                    var newProc = project.Domain.AddNewProcessorSystem();
                    Log.LogInformation("New processor system is added: {ProcessorSystem}", newProc);
                }
                ProcessorSystem processorSystem = project.AllProcessorSystems.First();

                // Takes every processor whose enclosure type passes IsAthenaProcessor; it does not
                // check whether a processor already belongs to a system.
                IEnumerable<Processor> unassignedProcessors = project.GetRootArea().GetAllProcessors().Where(proc => proc.EnclosureType.IsAthenaProcessor());
                Log.LogInformation("{ProcessorCount} Un-assigned processor(s) to processor system found.", unassignedProcessors.Count());

                // An exception stops the loop, and assignments made before it are kept.
                try
                {
                    foreach (Processor processor in unassignedProcessors)
                    {
                        Log.LogInformation("Assigning processor {ProcessorName} ID: {ProcessorId} to processor system {ProcessorSystemName}.",
                            processor.Name, processor.Id, processorSystem.Name);

                        // The address is set before the processor joins the system. Each pass asks
                        // the system for its next free number, so processors are numbered in
                        // enumeration order.
                        processor.AddressOfProcessorInSystemOneBased = processorSystem.GetNextAvailableProcessorNumberInSystem();
                        processorSystem.AssignProcessor(processor);

                        Log.LogInformation("Processor {ProcessorName} is assigned to processor system {ProcessorSystemName}.", processor.Name, processorSystem.Name);
                    }
                }
                catch (System.Exception ex)
                {
                    Log.LogError(ex, "Unable to assign processor(s) to the processor system.");
                }
            }
        }

        public static string HandleProjectCountryCompatibilityWithVoltage()
        {
            // Returns the validation's message unchanged, for the caller to show.
            return ValidationOnProjectOpen.ValidateIfProjectCountryCompatibleWithVoltage();
        }

        public static void HandleValidateFixtureNotAssociatedWithGraphicalObjectsAndFixtureGroup()
        {
            // True means corrupt fixture graphical objects were found and removed; a false result
            // logs nothing.
            if (ValidationOnProjectOpen.ValidateFixtureNotAssociatedWithGraphicalObjectsAndFixtureGroup())
            {
                Log.LogInformation("Corrupt Fixture Graphical Objects were found and removed from the project DB.");
            }
        }

        private static void HandleTTapLinkForHomeWorks()
        {
            var project = Project.Fetch();
            // Missing T-links and T-link nodes are created before the per-link pass, which relies
            // on them.
            ConvertLinksToTLinksInLinkAssignment.CreateMissingTLinkAndTLinkNode();
            List<GraphicalDomainObjectBase> floorPlanItems = new();
            foreach (var qsLink in project.GetRootAreaParent().GetLinks(LinkType.QuantumLink))
            {
                LinkNode ownerLinkNode = qsLink.GetOwnerLinkNode();
                if (ownerLinkNode is null)
                {
                    // A QS link with no owner node is recorded as an app-monitoring event and
                    // skipped; the remaining links are still processed.
                    DaldeVoUtilities.LogAppCenterEvent("Db Corruption: QS Link without Owner LinkNode");
                    continue;
                }

                // For Quantum Processors with No Power Supply Output
                // Add QPJ Fixed supply outputs
                if (ownerLinkNode.BelridorParent is Processor processor && !processor.GetChildPowerSupplyOutput().Any() && processor.ModelInfo.PowerSupplyInfo is not null)
                {
                    // Outputs are added by zero-based index. For example, NumberOfOutputs of 3
                    // adds outputs 0, 1 and 2, and only when the processor had none.
                    for (int powerSupplyOutput = 0; powerSupplyOutput < processor.ModelInfo.PowerSupplyInfo.NumberOfOutputs; powerSupplyOutput++)
                    {
                        processor.AddPowerSupplyOutput(powerSupplyOutput);
                    }
                }

                // Each link adds the floor-plan items it affects to the shared list; cross-floor
                // notes are updated once, for the distinct items, after every link has been
                // handled.
                qsLink.HandleTLinkNodesForLVDinRailPanels(floorPlanItems);
                
                // For Quantum Processors with Power Supply Output
                if (!qsLink.PowerSupplyLinkAssociations.Any(pso => pso.BelridorParent == ownerLinkNode.BelridorParent))
                {
                    ((DomainDeviceBase)ownerLinkNode.BelridorParent).AddNewPowerSupplyLinkAssociation(qsLink);
                }
            }
            // Distinct keeps an item touched by several links from being updated more than once.
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(floorPlanItems.Distinct());
        }

        /// <summary>
        /// For Pegasus links that supply power, makes sure the owning processor has the matching
        /// power-supply output and link association. It then creates missing T-link nodes for
        /// devices on the link and powers them from the processor.
        /// </summary>
        private static void HandleMyRoomQSLinkPowerSupply()
        {
            var project = Project.Fetch();

            var qsLinks = project.GetRootAreaParent().GetLinks(LinkType.PegasusLink);
            foreach (var qsLink in qsLinks)
            {
                LinkNode ownerLinkNode = qsLink.GetOwnerLinkNode();
                // The null-conditional read makes a link with no owner node fail the Processor
                // pattern below, so such links are skipped.
                DomainObjectBase ownerObject = ownerLinkNode?.BelridorParent;

                // The step only runs when the processor lacks an output whose OutputNumber matches
                // the owner node's output number, so a second open finds the output and does
                // nothing.
                if (ownerObject is Processor proc
                    && qsLink.CanSupplyPowerToDevices
                    && !proc.GetChildPowerSupplyOutput().Any(powerSupply => powerSupply.OutputNumber == ownerLinkNode.LinkNodeInfo.AssociatedPowerSupplyOutputNumber))
                {
                    // Create PowerSupplyOutput explicitly for myRoomXC project with Pegasus Link
                    proc.AddPowerSupplyOutput((int)ownerLinkNode.LinkNodeInfo.AssociatedPowerSupplyOutputNumber - 1);

                    if (!qsLink.PowerSupplyLinkAssociations.Any(pso => pso.BelridorParent == proc))
                    {
                        proc.AddNewPowerSupplyLinkAssociation(qsLink); // Add PowerSupplyLinkAssociation explicitly for myRoomXC project with Pegasus Link
                    }

                    // Only link-node parents that are DomainDeviceBase are visited, and a T-link
                    // node is added only where the device supports one and has none on this link.
                    foreach (var device in qsLink.GetAssignedLinkNodes().Select(linknode => linknode.BelridorParent).OfType<DomainDeviceBase>())
                    {
                        // Create T-Link explicitly for myRoomXC project with Pegasus Link if missing
                        if (device.SupportsTLinkNode(qsLink) && TLinkNode.GetTLinkNodeOfDevice(device, qsLink) == null)
                        {
                            qsLink.TLink.AddNewTLinkNode(device);
                        }
                    }

                    // Power up T-Link nodes for explicitly for myRoomXC project with Pegasus Link
                    TLinkNode.GetTLinkNodeOfDevice(proc, qsLink)?.PowerAllDevicesFromPowerSupplyingDevice();
                }
            }
        }

        /// <summary>
        /// Unassigns the Sensor if it is associated to a Belridor Connected Bridge
        /// </summary>
        private static string HandleViveAssignmentOnViveHub(IEnumerable<Processor> processorsInProject)
        {
            StringBuilder message = new StringBuilder();
            // Hubs are the processors whose parent enclosure type passes IsEnergyTriPakHub. With
            // none, the method returns an empty string.
            var viveHubs = processorsInProject.Where(p => p.ParentEnclosureType.IsEnergyTriPakHub());

            if (viveHubs.Any())
            {
                // Distinct makes a sensor linked to several hubs be checked, and listed, only
                // once.
                var viveSensorsInProject = viveHubs.SelectMany(viveHub => viveHub.GetDeviceSensorAssociations()
                                                              .Select(ds => ds.AssociatedSensor))
                                                              .Where(sensor => sensor is not null
                                                              && sensor.SensorTypes == SensorTypes.Room)
                                                              .Distinct();

                viveSensorsInProject.ForEach(sensor =>
                {
                    // Counted before anything is unassigned. For example, five hub-only
                    // associations give 5 > 4, so every association of that sensor is removed.
                    bool hasMoreThanFourAssociations = sensor.GetAssignedDeviceSensorAssociation().Count > 4;

                    if (sensor.GetAssignedDeviceSensorAssociation().Any(dsa => IsNotAViveHub(dsa.BelridorParent)) || hasMoreThanFourAssociations)
                    {
                        // ToList takes a separate list because each unassign removes an entry from
                        // the sensor's association collection.
                        sensor.GetAssignedDeviceSensorAssociation().ToList().ForEach(dss => sensor.UnassignDeviceSensorAssociation(dss));
                        // The listed path is that of the sensor's grandparent object, one line per
                        // sensor.
                        message.Append((((DomainObjectBase)sensor).BelridorParent.BelridorParent as ProjectDomainObjectBase).Path.FullPath + "\n");
                    }
                });

                if (message.Length > 0)
                {
                    message.Remove(message.Length - 1, 1);
                    message.Insert(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LCBProjectMigrationNotification) + Environment.NewLine);
                }
            }

            return message.ToString();
        }

        private static bool IsNotAViveHub(Gulliver.DomainObjects.DomainObjectBase device)
        {
            // True for anything that is not a Processor, and for a Processor whose parent
            // enclosure type is not a hub.
            return device is not Processor processor || !processor.ParentEnclosureType.IsEnergyTriPakHub();
        }

        private static void HandleSingleRentableSpace()
        {
            var project = Project.Fetch();
            // Runs only for template databases, and only when the first processor system's single
            // rentable space has no area associations yet. After one successful run the
            // association exists and the step is skipped.
            if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
            {
                var processorSystem = project.AllProcessorSystems.FirstOrDefault();
                var rentableSpace = processorSystem?.GetSingleRentableSpace();
                if (rentableSpace is not null && rentableSpace.GetChildRentableSpaceAreaAssociations().Count == 0)
                {
                    IMessageDialogService messageDialog = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
                    IBelridorI18NReaderInstance uiReader = BelridorI18NReader.GetReader().GetInstance();
                    var rootArea = project.GetRootArea();
                    var childAreas = rootArea.ObservableAreas.ToList();
                    try
                    {
                        // Auto-save is off while the area tree is rebuilt, and the finally block
                        // turns it back on.
                        AutoSaveManager.Instance.Disable();

                        // With several top-level areas, all of them are moved under one new area
                        // that takes the root's name and is tied to the rentable space. With a
                        // single area, that area is tied directly.
                        if (childAreas.Count() > 1)
                        {
                            Log.LogInformation("myRoomXC Template project has multiple child area under root, total child areas:{ChildAreaCount}",
                                childAreas.Count());

                            // Create a new child area under root area
                            var newChildArea = rootArea.AddNewArea();

                            // Move the existing child areas under root area to the new child area
                            foreach (var childArea in childAreas)
                            {
                                // Every area that was a direct child of the root is moved, so the
                                // root ends up with only the new area below it.
                                newChildArea.MoveArea(childArea);
                            }

                            newChildArea.Name = rootArea.Name;

                            //Associate Newly created child area with rentable space
                            rentableSpace.AddNewRentableSpaceAreaAssociation(newChildArea);

                            Log.LogInformation("myRoomXC Template project area tree is reorganized successfully under area id: {AreaId} also associated with rentable space id:{RentableSpaceId}",
                                newChildArea.Id, rentableSpace.Id);

                            messageDialog.ShowInformation(uiReader.GetString(I18NStringKey.ReorganizationMessage));
                        }
                        else
                        {
                            Area childArea = childAreas.First();
                            //Associate Newly created child area with rentable space
                            rentableSpace.AddNewRentableSpaceAreaAssociation(childAreas.First());

                            Log.LogInformation("myRoomXC Template project has single child under root hence associated rentable space Id:{RentableSpaceId} with area id:{AreaId}",
                                rentableSpace.Id, childArea.Id);

                            // The rename is offered only when the names differ ignoring case. It
                            // is applied only when the dialog returns CheckBox1.
                            if (!rootArea.Name.Equals(childArea.Name, StringComparison.CurrentCultureIgnoreCase) &&
                                messageDialog.ShowDualStateMessageBox(uiReader.GetString(I18NStringKey.ChildAreaRenameMessage, childArea.Name, rootArea.Name),
                                    uiReader.GetString(I18NStringKey.WarningTitle),
                                    uiReader.GetString(I18NStringKey.ChangeTheNameMessage), uiReader.GetString(I18NStringKey.Update), CustomDialogIcons.Exclamation) == DualStateDialogResult.Button1)
                            {
                                childArea.Name = rootArea.Name;

                                Log.LogInformation("myRoomXC Template project's single child area is renamed with root area's name: {AreaName}",
                                    childArea.Name);
                            }
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        Log.LogError(ex, "myRoomXC Template error occurred while reorganizing area tree.");
                        messageDialog.ShowError(ex.Message);
                    }
                    finally
                    {
                        AutoSaveManager.Instance.Enable();
                    }
                }
            }
        }

        private static void HandlemyRoomXCTemplateOpened()
        {
            if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
            {
                // In template databases, BACnet ids are switched off and Pegasus links no longer
                // generate network credentials when they are created.
                BACNetIdManager.GetManager().SetIsBACnetIDSupported(false);
                PegasusLinkNetworkCredentialGenerator.GenerateCredentialOnLinkCreation = false;
            }
        }

        // Migration - VRL25-22892 - Assign integration id manually to the devices with unassigned one.
        private static void HandleNLOIntegrationIDWhenControlObjectMissing()
        {
            try
            {
                // Collects the ids the manager has registered as NaturalLightOptimizer objects.
                var nloIDList = IntegrationIdManager.GetManager().GetDomainObjectList().Where(p => p.Value == ObjectType.NaturalLightOptimizer)
                   .Select(p => p.Key).ToList();

                foreach (var id in nloIDList)
                {
                    // Calling to NaturalLightOptimizer.Fetch is necessary because it populates the id manager.
                    var nlo = NaturalLightOptimizer.Fetch(id);
                    // An id whose object cannot be fetched is removed from the manager.
                    if (nlo is null)
                    {
                        IntegrationIdManager.GetManager().RemoveDomainControlBase(id);
                    }

                }
                // The manager is saved once, after all ids have been checked, even when none was
                // removed.
                IntegrationIdManager.GetManager().Save();
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex, "Error while checking NLO IntegrationID.");
            }
        }

        private static void CleanupUnreferencedOpenStopCloseStopSequences()
        {
            // The query is lazy, so Any, Count and ToList each run it again.
            var orphanedSequences = Project.Fetch().GetDomains()[0]
                .GetChildSequences()
                .Where(s => s.SequenceType == SequenceType.OpenStopCloseStop && s.GetAllAssociatedPresetAssignments().Count == 0);

            // ToList fixes the set of sequences before any is deleted, so the deletions do not
            // change the sequence being enumerated.
            if (!orphanedSequences.Any())
            {
                return;
            }
            Log.LogWarning("Found {Count} OpenStopCloseStop sequences with no programming reference. Deleting...", orphanedSequences.Count());

            foreach (Sequence sequence in orphanedSequences.ToList())
            {
                try
                {
                    // Each deletion has its own try block, so one failure is logged and the
                    // remaining sequences are still deleted.
                    sequence.Delete();
                    Log.LogInformation("OpenStopCloseStop Sequence: {SequenceId} deleted successfully.", sequence.Id);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Failed to delete OpenStopCloseStop sequence: {SequenceId}", sequence.Id);
                }
            }
        }

        private static void RecalculateStaleZoneControlTypes()
        {
            foreach (Zone zone in Project.Fetch().GetRootArea().GetAllZones())
            {
                try
                {
                    // Only the first fixture found across the zone's zonables is compared; zones
                    // with no fixtures are skipped.
                    Fixture fixture = zone.GetAssignedZonables().SelectMany(zonable => zonable.GetAssociatedFixtures()).FirstOrDefault();
                    if (fixture is null)
                    {
                        continue;
                    }

                    var actualControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType);
                    // The zone is recalculated only when its stored control type differs from the
                    // one that fixture's load type maps to.
                    if (actualControlType != zone.ControlType)
                    {
                        var staleControlType = zone.ControlType;
                        // The recalculated value comes from the zone itself and may differ from
                        // the expected value, so both are logged.
                        zone.RecalculateControlType();
                        Log.LogWarning("Zone {ZoneId} had a stale ControlType ({StaleControlType}); its LoadType computes {ActualControlType}. Recalculated ControlType is {RecalculatedControlType}.",
                            zone.Id, staleControlType, actualControlType, zone.ControlType);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged per zone and the loop moves on to the next zone.
                    Log.LogError(ex, "Error while checking zone {ZoneId} for a stale ControlType.", zone.Id);
                }
            }
        }
    }
}
