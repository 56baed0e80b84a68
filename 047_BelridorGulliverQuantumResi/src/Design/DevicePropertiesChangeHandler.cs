/*
 * Guards edits to power panels, modules, sensors, control station devices, fixtures and smart
 * lamps. Each public check works out which assigned loads, sensor links, zones or daylighting
 * settings the new value would invalidate. It asks the user through the shared message dialog
 * service, then deletes, unassigns or keeps them and reports whether the change may go ahead.
 * Candidate solutions come from the panel, load interface and sensor model calculators and are
 * compared with the current model view, and affected switch leg controllers feed one tri-state
 * dialog helper. The class keeps no state; text, dialogs and product type come from global
 * singletons on each use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using SensorConnectionSystemType = Belridor.Gulliver.InfoObjects.ModelInfo.SystemTypes;

namespace Belridor.Gulliver.QuantumResi.Design;

[BelridorLogging]
public static class DevicePropertiesChangeHandler
{
    private static ILogger Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Fetched from the I18N reader on every access; nothing is cached in the class, and other
    /// methods reach the same reader directly.
    /// </summary>
    private static IBelridorI18NReaderInstance languageManager
    {
        get
        {
            return BelridorI18NReader.GetReader().GetInstance();
        }
    }
    /// <summary>
    /// Looked up from the service locator singleton on each access; methods that call
    /// Singleton&lt;ServiceLocator&gt;.Instance.GetMessageDialogService() directly make the same
    /// call.
    /// </summary>
    private static IMessageDialogService MessageDialogService
    {
        get
        {
            return Singleton<ServiceLocator>.Instance.GetMessageDialogService();
        }
    }
    /// <summary>
    /// Read live from the global configuration; ByPassDomain changes how programming deletion and
    /// smart lamp changes are confirmed further down.
    /// </summary>
    private static ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

    /// <summary>
    /// Decides whether a power panel property change may be applied and, if so, applies it. Generic
    /// panels go to their own load check and are never updated here, and an SD6T breaker type
    /// change is accepted with no check and no update. Every other panel gets a matching model
    /// solution and collects the assigned switch leg controllers that the new solution cannot keep.
    /// It then asks the user and calls UpdatePowerPanelModelSolution only on a positive answer.
    /// Returns true when the caller may continue; a PreValidationException is shown as an error and
    /// yields false.
    /// </summary>
    public static bool SetMatchingPowerPanelModel(PowerPanelPropertyChangeArguments drivingProperty, EnclosureModelView selectedEnclosureModelView)
    {
        // Starts true, so a path that finds nothing to remove lets the change through without any
        // dialog.
        bool isLoadGetRemove = true;
        try
        {
            if (selectedEnclosureModelView.EnclosureType == EnclosureType.GenericPanel)
            {
                // This branch never calls UpdatePowerPanelModelSolution; its result only reports
                // whether the user accepted the load removals or capacity notes.
                isLoadGetRemove = CheckLoadsToRemoveForGenericPanel(drivingProperty, selectedEnclosureModelView);
            }
            else if (selectedEnclosureModelView.EnclosureType == EnclosureType.SD6T && drivingProperty.ChangedProperty == PowerPanelProperty.BreakerType)
            {
                isLoadGetRemove = true;
            }
            else
            {
                // The candidate solution that everything below compares with the panel's current
                // PowerPanelModelSolution.
                PowerPanelModelSolution powerPanelModelSolution = selectedEnclosureModelView.GetMatchingPowerPanelModel(drivingProperty);

                // Current and new TVM module counts, used by GetLoadsToBeRemoved to find outputs
                // that lose their TVM when the load count stays the same.
                int currentTVMModuleCount = selectedEnclosureModelView.PowerPanelModelSolution.TVMModuleCount;
                int updatedTVMModuleCount = powerPanelModelSolution.TVMModuleCount;

                int maxLoadingSupportedOnPanelAfterUpdate = powerPanelModelSolution.MaximumLoadsSupported;
                int currentMaxLoadSupported = selectedEnclosureModelView.PowerPanelModelSolution.MaximumLoadsSupported;
                // Positive when the new model supports fewer loads, negative when it supports
                // more, zero when equal. For example 48 now and 24 after gives 24, so assigned
                // outputs past the 24th are considered; 24 now and 48 after gives -24.
                int loadsToRemove = currentMaxLoadSupported - maxLoadingSupportedOnPanelAfterUpdate;

                List<int> voltagesUpdatedOnPanel = powerPanelModelSolution.VoltagesSupportedByPowerPanel.ToList();

                List<SwitchLegControllerModelView> loadsToBeRemovedFromSWLC = new List<SwitchLegControllerModelView>();

                // A growing GP panel gains contained devices, so the check below compares how many
                // new ones it needs with the free device slots on the link its driver device is
                // assigned to.
                if (selectedEnclosureModelView.IsGPPanel && loadsToRemove < 0)
                {
                    if (selectedEnclosureModelView.DeviceModelViewCollection.Any(device => device.IsAssignedToLink))
                    {

                        DeviceModelViewBase assignedDriverModel;
                        // Legacy panels with a QS interface take the link of their assigned
                        // QSInterface_0_10 device; other panels take the first device assigned to
                        // any link.
                        if (selectedEnclosureModelView.ContainsQSInterfaceForLegacyPanel)
                        {
                            assignedDriverModel = selectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault(device => device.IsAssignedToLink && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSInterface_0_10);

                        }
                        else
                        {
                            assignedDriverModel = selectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault(device => device.IsAssignedToLink);
                        }

                        // Free capacity on that link is its maximum device count minus the devices
                        // already assigned, e.g. 32 maximum with 28 assigned leaves 4.
                        long availableQSIDevices = assignedDriverModel.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.MaximumNumberOfDevices - assignedDriverModel.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.NumberOfAssignedDevices;

                        // Devices needed is the new solution's contained model count minus the
                        // panel's current device count; e.g. 10 contained models against 7 devices
                        // needs 3, which fits in 4 free slots and shows no warning.
                        if (PowerPanelCalculator.Instance.ContainedModelInfoList[powerPanelModelSolution.ContainedModelInfoListId].Count() - selectedEnclosureModelView.DeviceModelViewCollection.Count > availableQSIDevices)
                        {
                            string messageString = VisualIdManager.GetManager().GetString(VisualID.InsufficientTVMChannelsMsgForGPChangingPowerPanelModelStr);
                            // Cancel sets isLoadGetRemove to false. The LP dimming branch below
                            // assigns it again, but the other branches keep it, which skips both
                            // the removal dialog and the model update.
                            isLoadGetRemove = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(messageString, CustomDialogIcons.Warning,
                            VisualIdManager.GetManager().GetString(VisualID.OkText)) == CustomDialogResults.OK ? true : false;
                        }
                    }
                }

                // LP dimming panels are checked by module counts and spec grade panels by main
                // board position. All other panels combine TVM trimming, voltage and interface
                // compatibility, and a plain output cap.
                if (selectedEnclosureModelView.IsLPDimmingPanel)
                {
                    // Switching the panel type to LPDimmer checks TVM demand against the new
                    // solution's maximum TVM count. Any other change compares module counts and
                    // may already delete or unassign loads inside
                    // CheckIfLoadAssignedOnRemovingModules.
                    if (drivingProperty.ChangedProperty == PowerPanelProperty.PanelType && ((PanelType)drivingProperty.NewValueForChangedProperty).Equals(PanelType.LPDimmer))
                    {
                        isLoadGetRemove = ShowMessageForExtraTenVoltModule(selectedEnclosureModelView, powerPanelModelSolution.MaximumTVMCountForPanel);
                    }
                    else
                    {
                        isLoadGetRemove = CheckIfLoadAssignedOnRemovingModules(drivingProperty, selectedEnclosureModelView, powerPanelModelSolution);
                    }
                    // Adds TVM-only outputs beyond the new TVM count; they reach the common
                    // removal dialog below only if isLoadGetRemove is still true.
                    GetLoadsToBeRemoved(loadsToRemove, updatedTVMModuleCount, currentTVMModuleCount, selectedEnclosureModelView, ref loadsToBeRemovedFromSWLC);
                }
                else if (selectedEnclosureModelView.IsSpecGradePanel)
                {
                    // Only a shrinking spec grade panel loses outputs; a growing or equal one adds
                    // nothing to the list.
                    if (loadsToRemove > 0)
                    {
                        // Positions that disappear: with 48 loads now and 32 after, Range(33, 16)
                        // yields positions 33 to 48.
                        IEnumerable<int> devicesToBeDropped = Enumerable.Range(maxLoadingSupportedOnPanelAfterUpdate + 1, currentMaxLoadSupported - maxLoadingSupportedOnPanelAfterUpdate);
                        // Only MainBootBlock devices at those positions are inspected, and from
                        // them only switch leg controllers that have a switch leg assigned are
                        // collected.
                        selectedEnclosureModelView.DeviceModelViewCollection.Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.MainBootBlock && devicesToBeDropped.Contains((int)(device as EnclosureDeviceModelView).Position)).ToList().ForEach(device =>
                        {
                            loadsToBeRemovedFromSWLC.AddRange(device.SwitchLegControllerModelViewCollection.Where(swlc => swlc.AssignedSwitchLeg is not null));
                        });
                    }

                }
                else
                {
                    // TVM trimming applies here only when the load count is unchanged but the TVM
                    // module count falls.
                    GetLoadsToBeRemoved(loadsToRemove, updatedTVMModuleCount, currentTVMModuleCount, selectedEnclosureModelView, ref loadsToBeRemovedFromSWLC);

                    // Also collects every assigned output whose load voltage or required load
                    // interface the new solution can no longer serve. CanLoadToBeRemovedFromSWLC
                    // writes the new solution's values into the DeviceParameters it reads from
                    // each device while testing.
                    loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection).Where(switchLegControllerModelView => CanLoadToBeRemovedFromSWLC(switchLegControllerModelView, powerPanelModelSolution)));

                    // When the QS 0-10 interface is present, only its outputs count toward the
                    // cap; otherwise outputs of all devices count in collection order. Skip keeps
                    // the first maxLoadingSupportedOnPanelAfterUpdate outputs, so with a new limit
                    // of 24 the 25th output onward is collected when it has a switch leg.
                    if (loadsToRemove > 0)
                    {
                        if (selectedEnclosureModelView.DeviceModelViewCollection.Any(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSInterface_0_10))
                        {
                            loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection
                            .Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSInterface_0_10).SelectMany(device => device.SwitchLegControllerModelViewCollection).Skip(maxLoadingSupportedOnPanelAfterUpdate)
                            .Where(swlc => swlc.AssignedSwitchLeg is not null));
                        }
                        else
                        {
                            loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection).Skip(maxLoadingSupportedOnPanelAfterUpdate).Where(swlc => swlc.AssignedSwitchLeg is not null));
                        }
                    }
                }

                // The single & evaluates both operands, but the dialog appears only when something
                // was collected and no earlier step refused.
                if (loadsToBeRemovedFromSWLC.Count > 0 & isLoadGetRemove)
                {
                    // Deletion or unassignment happens inside this call, before the model update
                    // below. Only Button3 (cancel) comes back as false; any other dialog result returns
                    // true without touching the loads.
                    isLoadGetRemove = MessageForUnassignAndDeleteLoad(loadsToBeRemovedFromSWLC, VisualIdManager.GetManager().GetString(VisualID.ChangingPowerPanelPropertyMsg));
                }

                if (isLoadGetRemove)
                {
                    // Reached only when every dialog on the path allowed it; by then any chosen
                    // deletions or unassignments have already been made.
                    selectedEnclosureModelView.UpdatePowerPanelModelSolution(drivingProperty, powerPanelModelSolution);
                }
            }
        }

        catch (PreValidationException exception)
        {
            // The exception's message is shown as an error and the change is refused by returning
            // false.
            isLoadGetRemove = false;
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message);
        }
        return isLoadGetRemove;
    }

    /// <summary>
    /// Collects outputs that would lose their TVM when the panel keeps its load count but gets
    /// fewer TVM modules. An output qualifies only if it has a TVM interface assigned and every
    /// compatible load interface is a TVM type. The value GetTVMCountForPanel returns for its
    /// device position and output must also exceed the new module count; e.g. 5 against 4 remaining
    /// modules is collected, 4 is not. The list is passed by ref but only appended to.
    /// </summary>
    private static void GetLoadsToBeRemoved(int loadsToRemove, int updatedTVMModuleCount, int currentTVMModuleCount, EnclosureModelView selectedEnclosureModelView, ref List<SwitchLegControllerModelView> loadsToBeRemovedFromSWLC)
    {
        // Nothing is added when the load count changes or when the TVM module count stays the same
        // or grows.
        if (loadsToRemove == 0 && updatedTVMModuleCount < currentTVMModuleCount)
        {
            loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection)
                .Where(swlc =>
                {
                    if (swlc.IsTVMInterfaceAssigned)
                    {
                        // An output with any non-TVM compatible interface stays out of the list;
                        // All is true on an empty list, so an output with no compatible interfaces
                        // counts as TVM-only.
                        var isTVMInterfaceOnly = swlc.CompatibleLoadInterfaceModelInfos.All(loadInterface => loadInterface.LoadInterfaceInfo.InterfaceType.IsTVMInterface());
                        if (isTVMInterfaceOnly)
                        {
                            return PowerPanelCalculator.GetTVMCountForPanel(((EnclosureDeviceModelView)swlc.DeviceModelView).Position, swlc.OutputNumber) > updatedTVMModuleCount;
                        }
                    }
                    return false;
                }));
        }
    }

    /// <summary>
    /// Tests one output against the new solution by loading the solution's values into the
    /// DeviceParameters object from the device model view and rerunning the multi-switch-leg
    /// calculator. Outputs without an assigned switch leg always return false. The parameters
    /// object is changed: entries for outputs above the new maximum are removed, and model info,
    /// voltage, supported voltages and maximum TVM count are replaced.
    /// </summary>
    private static bool CanLoadToBeRemovedFromSWLC(SwitchLegControllerModelView switchLegControllerModelView, PowerPanelModelSolution powerPanelModelSolution)
    {
        bool canLoadBeRemoved = false;
        if (switchLegControllerModelView.AssignedSwitchLeg is not null)
        {
            DeviceParameters deviceParameters = switchLegControllerModelView.DeviceModelView.DeviceParameters;
            // Output keys above the new maximum load count are dropped first; with a maximum of
            // 24, entries for outputs 25 and up go. ToList takes a snapshot before entries are
            // removed from the same collection.
            deviceParameters.DeviceProperties.Where(zonePar => zonePar.Key > powerPanelModelSolution.MaximumLoadsSupported).ToList().ForEach(zonePar => deviceParameters.DeviceProperties.Remove(zonePar.Key));
            // The first entry in the new solution's contained model list supplies the device model
            // used for the calculation.
            deviceParameters.DeviceModelInfo = PowerPanelCalculator.Instance.ContainedModelInfoList[powerPanelModelSolution.ContainedModelInfoListId].ToList()[0].Value;
            deviceParameters.DeviceVoltage = (VoltageTypes)powerPanelModelSolution.SupportedVoltage;
            deviceParameters.DeviceSupportedVoltages = powerPanelModelSolution.VoltagesSupportedByPowerPanel.Select(intValue => (VoltageTypes)intValue).ToList();
            deviceParameters.MaximumTVMCountForPanel = PowerPanelCalculator.GetMaxTVMCountForPanel(powerPanelModelSolution);
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, switchLegControllerModelView.DeviceModelView.CheckPowerLimitsForLoadInterface);
            // An output counts as controllable when the calculator returns at least one result for
            // its output number.
            bool canControlOutput = multiSwitchLegDevice.ContainsKey(switchLegControllerModelView.OutputNumber) && multiSwitchLegDevice[switchLegControllerModelView.OutputNumber].Count > 0;
            bool hasLoadInterface = canControlOutput && multiSwitchLegDevice[switchLegControllerModelView.OutputNumber].Any(loadInterface => loadInterface.LoadInterfaceModelInfo != null);
            // In C# & binds tighter than |, so the load is kept when its voltage is supported and
            // the output is controllable, or when any result has a load interface model; removal
            // is the negation. E.g. an unsupported voltage with no load interface model returns
            // true.
            canLoadBeRemoved = !(powerPanelModelSolution.VoltagesSupportedByPowerPanel.Contains((int)switchLegControllerModelView.AssignedSwitchLeg.Voltage) & canControlOutput | hasLoadInterface);
            
        }
        return canLoadBeRemoved;
    }
    
    /// <summary>
    /// For a NEMA rated enclosure that supports TVM, recalculates the output with the switch leg's
    /// zone parameters. When every resulting load interface is a TVM type, it warns with the UL924
    /// load limit message and returns the user's Ok/Cancel. Other enclosures, outputs with no
    /// results, or a mix of interface types return true without a dialog. GetLoadInterfaceSolution
    /// first writes the zone parameters into the device parameters.
    /// </summary>
    public static bool CheckValidationForXPPanel(SwitchLegControllerModelView switchLegControllerModelView, SwitchLegModelView switchLeg)
    {
        bool canChangeExtraModuleCount = true;
        // The controller's grandparent model view must be an EnclosureModelView; any other parent
        // type skips the check and returns true.
        if (switchLegControllerModelView.ParentModelView.ParentModelView is EnclosureModelView enclosureModelView && enclosureModelView.IsNemaRated && enclosureModelView.IsTVMSupported)
        {
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = GetLoadInterfaceSolution(switchLegControllerModelView, switchLeg.ZoneParameters);
            if (multiSwitchLegDevice.ContainsKey(switchLegControllerModelView.OutputNumber))
            {
                List<MultiSwitchlegLoadInterfaceCalculationResult> loadInterfaces = multiSwitchLegDevice[switchLegControllerModelView.OutputNumber];
                if (loadInterfaces.Count > 0)
                {
                    // TrueForAll also requires a load interface model on every result, so a single
                    // result without one skips the warning.
                    if (loadInterfaces.TrueForAll(loadInterface => loadInterface.LoadInterfaceModelInfo is not null && loadInterface.LoadInterfaceModelInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface()))
                    {
                        string CommonMessageStr = string.Format(I18NManager.CurrentUICulture, "{0}: {1}", VisualIdManager.GetManager().GetString(VisualID.NemaRating), !enclosureModelView.IsNemaRated);
                        string FinalMessage = string.Format(I18NManager.CurrentUICulture, "{0}{1}{2}", VisualIdManager.GetManager().GetString(VisualID.UL924LoadsLimitMessage), Environment.NewLine, CommonMessageStr);
                        canChangeExtraModuleCount = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(FinalMessage, CustomDialogIcons.Warning,
                        VisualIdManager.GetManager().GetString(VisualID.OkText)) == CustomDialogResults.OK ? true : false;
                    }
                }
            }
        }
        return canChangeExtraModuleCount;
    }

    /// <summary>
    /// Core of the single-controller ShowMessageForExtraTenVoltModule overloads. For a TVM-capable
    /// enclosure under a product type the configuration check does not exclude, it recalculates the
    /// output with the proposed zone parameters. It asks Ok/Cancel when the expected TVM count
    /// exceeds the panel's current total by more than one. Returns None when no question was asked,
    /// which the list overloads treat as no objection.
    /// </summary>
    public static CustomDialogResults ShowMessageForExtraTenVoltModule(SwitchLegControllerModelView switchLegControllerModelView, ZoneParameters zoneParameters)
    {
        CustomDialogResults result = CustomDialogResults.None;
        if (switchLegControllerModelView.ParentModelView.ParentModelView is EnclosureModelView enclosureModelView && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && enclosureModelView.IsTVMSupported)
        {
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = GetLoadInterfaceSolution(switchLegControllerModelView, zoneParameters);
            uint totalTVMOnPanel = enclosureModelView.TotalTVMOnPanel;

            // Example: a panel with 3 TVMs accepts an expected count up to 4, and 5 prompts.
            // GetExpectedTotalTVMOnPanel returns 0 when the output would not use a TVM, which
            // never prompts.
            if (GetExpectedTotalTVMOnPanel(multiSwitchLegDevice, switchLegControllerModelView) > totalTVMOnPanel + 1)
            {
                result = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.TotalCountConfiguredAsTVM, I18NManager.CurrentUICulture), CustomDialogIcons.Question);
            }
        }

        return result;
    }

    /// <summary>
    /// Lets domain object callers reuse the model view check by fetching the
    /// SwitchLegControllerModelView for the controller from ModelViewCache.
    /// </summary>
    public static CustomDialogResults ShowMessageForExtraTenVoltModule(SwitchLegController switchLegController, ZoneParameters zoneParameters)
    {
        return ShowMessageForExtraTenVoltModule(ModelViewCache.GetModelView(switchLegController, typeof(SwitchLegControllerModelView)) as SwitchLegControllerModelView, zoneParameters);
    }

    /// <summary>
    /// Picks the sensor model that matches the changed property and selects it. When the new model
    /// belongs to a different family group and the sensor is assigned on a device, it first warns
    /// that connections will change. On Ok, SensorVandal sensors are unassigned from their
    /// connection, and SensorRuggedized sensors lose every device association and then their
    /// connection. On Cancel nothing is unassigned and the selection is left unchanged.
    /// </summary>
    public static void UpdateOccVacSensorModelInfo(SensorProperty changedProperty, object changedValue, SensorModelView selectedModel)
    {
        bool canContinue = true;
        ModelInfo modelInfo = SensorModelCalculator.Instance.GetSensorModelInfo(changedProperty, changedValue, selectedModel.ModelInfo);
        // Family groups of the current and candidate models are compared to decide whether
        // connections are affected.
        FamilyGroupType sensorFamilyGroup = SensorFilterInfo.Fetch(selectedModel.ModelInfo.Id).FamilyGroup;
        FamilyGroupType updatedSensorFamilyGroup = SensorFilterInfo.Fetch(modelInfo.Id).FamilyGroup;
        // A move within the same family group, or of a sensor not assigned on a device, skips the
        // warning and goes straight to selection.
        if (sensorFamilyGroup != updatedSensorFamilyGroup && selectedModel.IsSensorAssignedOnDevice)
        {
            canContinue = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.ConnectionChangeWarning, I18NManager.CurrentUICulture), CustomDialogIcons.Warning) == CustomDialogResults.OK;
            if (canContinue)
            {
                // Only the old family group decides what is undone; sensors of other groups are
                // reselected without unassigning anything.
                if (sensorFamilyGroup == FamilyGroupType.SensorVandal)
                {
                    selectedModel.SensorConnectionAssignedTo.UnassignSensor(selectedModel);
                }
                else if (sensorFamilyGroup == FamilyGroupType.SensorRuggedized)
                {
                    // ToList iterates a snapshot of the associations, so unassigning does not run
                    // over the live collection.
                    selectedModel.DeviceSensorAssociationModelViewCollection.ToList().ForEach(association => selectedModel.UnassignDeviceSensorAssociation(association));
                    // Unlike the SensorVandal branch, the connection is checked for null before
                    // the sensor is unassigned from it.
                    if (selectedModel.SensorConnectionAssignedTo is not null)
                    {
                        selectedModel.SensorConnectionAssignedTo.UnassignSensor(selectedModel);
                    }
                }
            }
        }
        if (canContinue)
        {
            // The new model is applied only here, after any unassigning above.
            selectedModel.PropertiesModelView.SelectedModel = SensorFilterInfo.Fetch(modelInfo.Id);
        }
    }

    /// <summary>
    /// Selects the photocell model matching the changed property without any confirmation, then
    /// tells the parent area to drop the old sensor type and add the new one. The old type must be
    /// read before the selection changes, because SensorTypes is read again afterwards for the new
    /// type. The parent must be an AreaModelView whose Area is an Area.
    /// </summary>
    public static void UpdatePhotCellProperty(SensorProperty changedProperty, object changedValue, SensorModelView selectedModel)
    {
        ModelInfo modelInfo = SensorModelCalculator.Instance.GetPhotoCellSensorModelInfo(changedProperty, changedValue, selectedModel.ModelInfo);
        SensorTypes oldSensorType = selectedModel.SensorTypes;
        selectedModel.PropertiesModelView.SelectedModel = SensorFilterInfo.Fetch(modelInfo.Id);
        ((selectedModel.ParentModelView as AreaModelView).Area as Area).UpdateAreaItemForSensor(oldSensorType, false);
        ((selectedModel.ParentModelView as AreaModelView).Area as Area).UpdateAreaItemForSensor(selectedModel.SensorTypes, true);
    }

    

    /// <summary>
    /// Checks TVM demand for a fixture change on a switch leg. It builds zone parameters with the
    /// fixture's load type, the fixture wattage and the project's boost for that load type, then
    /// runs the controller check. The ZoneParameters and each FixtureParameters are read from the
    /// switch leg and its fixture assignments and changed before the call.
    /// </summary>
    public static CustomDialogResults ShowMessageForExtraTenVoltModule(SwitchLegModelView switchLeg, FixtureModelView fixtureModelView)
    {
        ZoneParameters zoneParameters = switchLeg.ZoneParameters;
        zoneParameters.LoadType = fixtureModelView.LoadType;
        LoadTypeValuesModelView loadTypeValues = ProjectModelView.GetInstance.LoadTypeValuesModelViewCollection.FirstOrDefault(loadTypeValue => loadTypeValue.LoadType == fixtureModelView.LoadType);
        // The multiplier stays 1 when the project has no values for the load type; otherwise it is
        // one plus BoostPercentage over 100.
        double boostPercentage = 1;
        if (loadTypeValues is not null)
        {
            boostPercentage = 1 + (loadTypeValues.BoostPercentage / 100);
        }
        List<FixtureParameters> fixtures = new List<FixtureParameters>();
        // Every fixture assignment on the switch leg gets the new fixture's wattage and the same
        // boost.
        foreach (FixtureAssignmentModelView fixtureAssignment in switchLeg.AssociatedFixtureAssignmentModelViewCollection)
        {
            FixtureParameters fixture = fixtureAssignment.FixtureParameters;
            fixture.FixturePower = fixtureModelView.FixtureWattage;
            fixture.LoadBoostPercentage = boostPercentage;
            fixtures.Add(fixture);
        }
        zoneParameters.FixtureParameters = fixtures;
        return ShowMessageForExtraTenVoltModule(switchLeg.SwitchLegControllerAssignedTo, zoneParameters);
    }

    /// <summary>
    /// Load type variant: returns None when the switch leg or its controller is missing. It uses
    /// LoadBoost directly as the multiplier, where the fixture overload derives it from
    /// BoostPercentage.
    /// </summary>
    public static CustomDialogResults ShowMessageForExtraTenVoltModule(SwitchLegModelView switchLeg, LoadType changedLoadType)
    {
        CustomDialogResults result = CustomDialogResults.None;
        if (switchLeg is not null && switchLeg.SwitchLegControllerAssignedTo is not null)
        {
            ZoneParameters zoneParameters = switchLeg.ZoneParameters;
            zoneParameters.LoadType = changedLoadType;
            LoadTypeValuesModelView loadTypeValues = ProjectModelView.GetInstance.LoadTypeValuesModelViewCollection.FirstOrDefault(loadTypeValue => loadTypeValue.LoadType == changedLoadType);
            double boostPercentage = 1;
            if (loadTypeValues is not null)
            {
                boostPercentage = loadTypeValues.LoadBoost;
            }
            List<FixtureParameters> fixtures = new List<FixtureParameters>();
            foreach (FixtureAssignmentModelView fixtureAssignment in switchLeg.AssociatedFixtureAssignmentModelViewCollection)
            {
                FixtureParameters fixture = fixtureAssignment.FixtureParameters;
                fixture.LoadBoostPercentage = boostPercentage;
                fixtures.Add(fixture);
            }
            zoneParameters.FixtureParameters = fixtures;
            result = ShowMessageForExtraTenVoltModule(switchLeg.SwitchLegControllerAssignedTo, zoneParameters);
        }
        return result;
    }

    /// <summary>
    /// Checks each switch leg until one answer decides: the first Ok stops further checks and
    /// returns true, and the first Cancel returns false. Legs that need no prompt return None and
    /// are passed over. An empty list returns true.
    /// </summary>
    public static bool ShowMessageForExtraTenVoltModule(List<SwitchLegModelView> switchlegs, LoadType changedLoadType)
    {
        CustomDialogResults result = CustomDialogResults.None;
        foreach (SwitchLegModelView switchLeg in switchlegs)
        {
            result = ShowMessageForExtraTenVoltModule(switchLeg, changedLoadType);
            if (result == CustomDialogResults.OK)
            {
                break;
            }
            else if (result == CustomDialogResults.Cancel)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same loop as the load type list overload, using the fixture check for each switch leg.
    /// </summary>
    public static bool ShowMessageForExtraTenVoltModule(List<SwitchLegModelView> switchlegs, FixtureModelView fixtureModelView)
    {
        CustomDialogResults result = CustomDialogResults.None;
        foreach (SwitchLegModelView switchLeg in switchlegs)
        {
            result = ShowMessageForExtraTenVoltModule(switchLeg, fixtureModelView);
            if (result == CustomDialogResults.OK)
            {
                break;
            }
            else if (result == CustomDialogResults.Cancel)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks a generic panel voltage against the voltages of loads assigned on it. Voltages are
    /// compared as bit flags: a load voltage fits only when all its bits are in the panel value, so
    /// a panel value of 3 accepts 1 (3 &amp; 1 = 1) but not 4 (3 &amp; 4 = 0). On any mismatch the
    /// user is asked, and on Ok every collected switch leg's assigned fixture takes the panel
    /// voltage, including those that already fit. Without assigned switch legs it returns true.
    /// </summary>
    public static bool ValidateGenericPanelVoltageWithAssignLoads(VoltageTypes genericPanelVoltage, EnclosureModelView selectedEnclosureModelView)
    {
        bool continueAction = true;
        if (selectedEnclosureModelView.AssignedSwitchLegsCount > 0)
        {
            List<SwitchLegModelView> switchLegModelViews = new List<SwitchLegModelView>();
            selectedEnclosureModelView.EnclosureAssignmentCollection.ToList().ForEach(enclosureAssignment =>
            {
                // Assignments without an assignment object or without an assigned switch leg are
                // skipped.
                if(enclosureAssignment.Assignment is not null && enclosureAssignment.Assignment.AssignedSwitchLeg is not null)
                {
                    switchLegModelViews.Add(enclosureAssignment.Assignment.AssignedSwitchLeg);
                }
            });
            bool changesVoltage = false;
            // Distinct avoids testing the same voltage twice; one mismatching voltage is enough to
            // prompt.
            switchLegModelViews.Select(switchLegModelView => switchLegModelView.Voltage).Distinct().ToList().ForEach(voltage =>
            {
                if((genericPanelVoltage & voltage) != voltage)
                {
                    changesVoltage = true;
                }
            });
            if (changesVoltage)
            {
                string genericPanelVoltageString = BelridorEnum.GetValueString(genericPanelVoltage);
                // The panel voltage text is passed as both format arguments of the message.
                string message = VisualIdManager.GetManager().GetString(VisualID.VoltageMismatchForAssignedLoadsErrorStr, genericPanelVoltageString, genericPanelVoltageString);
                continueAction = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(message, CustomDialogIcons.Question, VisualIdManager.GetManager().GetString(VisualID.OkText)) == CustomDialogResults.OK ? true : false;
                if (continueAction)
                {
                    // Each collected switch leg must have a fixture assignment with an assigned
                    // fixture model view here.
                    switchLegModelViews.ForEach(switchLegModelView => switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage = genericPanelVoltage);
                }
            }
        }
        return continueAction;
    }

    /// <summary>
    /// Returns true for any non-null model when the group has at least one device; the out key
    /// carries the warning text key, or null. For the three listed enclosure device types, the key
    /// depends on whether sensors connected to the first device would be dropped and whether that
    /// device is activated. For a QSController the key is set when the new model has fewer
    /// occupancy association slots, or fewer slots overall, than the first device uses now.
    /// </summary>
    public static bool CanChangeQSMModel(ModelInfo modelInfo, DeviceGroupModelViewBase deviceGroupModel, out I18NStringKey messageStringKey)
    {
        messageStringKey = null;
        bool canChangeQSMModel = false;
        // A null model or an empty device group returns false with a null message key.
        if ((modelInfo is not null) && (deviceGroupModel.DeviceModelViewCollection.Count > 0))
        {
            canChangeQSMModel = true;
            if (modelInfo.EnclosureDeviceInfo is not null)
            {
                if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEye
                || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HomeworksRadioPowr
                || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HomeworksQSSeelctInterface)
                {
                    if (IsAnySensorAssignedGetRemove(deviceGroupModel.DeviceModelViewCollection[0], modelInfo))
                    {
                        // An activated device gets the deactivated variant of the sensor message,
                        // any other device the removed variant.
                        if (deviceGroupModel.DeviceModelViewCollection[0].IsActivated)
                        {
                            messageStringKey = VisualID.ModelSensorsAssocAreDeactivatedMsgStr;
                        }
                        else
                        {
                            messageStringKey = VisualID.ModelSensorsAssocAreRemovedMsgStr;
                        }
                    }
                    else
                    {
                        // With no sensor connection lost, only an activated device gets a message;
                        // otherwise the key stays null.
                        if (deviceGroupModel.DeviceModelViewCollection[0].IsActivated)
                        {
                            messageStringKey = VisualID.ModelActivatedMsgStr;
                        }
                    }
                }
                else if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSController)
                {
                    List<DeviceSensorAssociationModelView> associatedSensorAssociations = deviceGroupModel.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Where(dsa => dsa.AssociatedSensor is not null).ToList();
                    // Counts current associations whose sensor has the Occupancy flag; each
                    // associated sensor is cast to SensorModelView.
                    int associatedMaxOccSensorCount = associatedSensorAssociations.Count(dsa => (dsa.AssociatedSensor as SensorModelView).SensorTypes.HasFlag(SensorTypes.Occupancy));
                    int occSensorMaxCount = modelInfo.DeviceSensorAssociationInfoList.Count(dsa => dsa.SensorTypes.HasFlag(SensorTypes.Occupancy));
                    // Example: 3 associated occupancy sensors against 2 occupancy slots in the new
                    // model sets the key, as do 5 associations in total against 4 slots of any
                    // kind.
                    if (associatedMaxOccSensorCount > occSensorMaxCount || associatedSensorAssociations.Count > modelInfo.DeviceSensorAssociationInfoList.Count)
                    {
                        messageStringKey = VisualID.ModelSensorsAssocAreRemovedMsgStr;
                    }
                }
            }
        }
        return canChangeQSMModel;
    }

    /// <summary>
    /// Chooses the in-wall sensor model after one property changes and selects it. Candidates are
    /// narrowed by the changed property; a direct model choice is taken as it is. Otherwise the
    /// candidate closest to the current model is chosen, preferring ones still compatible with the
    /// assigned loads. If loads are assigned and the choice is not compatible, Button1 deletes
    /// the zones and Button2 unassigns them, and both continue with the change; Button3 stops it.
    /// </summary>
    public static void UpdateInWallSensorFilterInfo(SensorProperty changedProperty, object newValue, ControlStationDeviceModelView selectedCSD)
    {
        bool continueChange = true;
        InWallSensorFilterInfo selectedFilterInfo = null;
        // Candidates come from the properties model view's model collection, and the current
        // selection serves as the reference point for the distance below.
        IEnumerable<InWallSensorFilterInfo> modelInfos = selectedCSD.PropertiesModelView.ModelCollection.Cast<InWallSensorFilterInfo>();
        IEnumerable<InWallSensorFilterInfo> filteredModels = null;
        InWallSensorFilterInfo parentFilterInfo = selectedCSD.PropertiesModelView.SelectedModel as InWallSensorFilterInfo;
        double minDistance = double.MaxValue;
        switch (changedProperty)
        {
            case SensorProperty.SensorType:
                filteredModels = modelInfos.Where(modelInfo => modelInfo.SensorType == (SensorTypes)newValue);
                break;
            case SensorProperty.TechType:
                filteredModels = modelInfos.Where(modelInfo => modelInfo.TechType == (TechType)newValue);
                break;
            case SensorProperty.PoleType:
                filteredModels = modelInfos.Where(modelInfo => modelInfo.PoleType == (PoleType)newValue);
                break;
            case SensorProperty.ModelNumber:
                selectedFilterInfo = (InWallSensorFilterInfo)newValue;
                filteredModels = modelInfos.Where(modelInfo => (modelInfo).Id == selectedFilterInfo.Id);
                break;
        }
        // Compatibility is worked out for the narrowed candidates, or, on a single-output device,
        // for every model the load interface calculator offers except the current one.
        IList<InWallSensorFilterInfo> compatibleModelInfos = GetCompatibleFilterInfos(selectedCSD, filteredModels, parentFilterInfo).Cast<InWallSensorFilterInfo>().ToList();
        if (selectedFilterInfo is null)
        {
            if (compatibleModelInfos.Count > 0)
            {
                // Prefers candidates that are both narrowed and compatible; if none overlap, all
                // narrowed candidates stay in play.
                IList<InWallSensorFilterInfo> commonInfo = compatibleModelInfos.Intersect(filteredModels).ToList();
                if (commonInfo.Count > 0)
                {
                    filteredModels = commonInfo;
                }
            }
            filteredModels.ToList().ForEach(model =>
            {
                // Euclidean distance over the enum values of sensor type, technology and pole
                // type; values differing by 1, 0 and 2 give sqrt(1 + 0 + 4), about 2.24. Ties keep
                // the earlier candidate, because only a strictly smaller distance replaces it.
                double distance = Math.Sqrt(Math.Pow((int)model.SensorType - (int)parentFilterInfo.SensorType, 2) + Math.Pow((int)model.TechType - (int)parentFilterInfo.TechType, 2) + Math.Pow((int)model.PoleType - (int)parentFilterInfo.PoleType, 2));
                if (distance < minDistance)
                {
                    minDistance = distance;
                    selectedFilterInfo = model;
                }
            });
        }

        // A device with no assigned switch legs skips the dialog and takes the chosen model
        // directly.
        if (selectedCSD.AssignedSwitchLegs.Count > 0)
        {
            // Prompts when nothing is compatible or when the chosen model is not among the
            // compatible ones.
            if (compatibleModelInfos.Count == 0 || compatibleModelInfos.Contains(selectedFilterInfo) == false)
            {
                TriStateDialogResult result = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowTriStateMessageBoxWithGrayButton(
                languageManager.GetString(VisualID.DimPrefModelUpdateConfWarningMsgStr),
                languageManager.GetString(VisualID.ZoneAssignProceedMsgStr), // Proceed
                languageManager.GetString(VisualID.RemoveAssignedZonesMsgStr), // Delete zones
                languageManager.GetString(VisualID.RetainAssignedZonesMsgStr), // Retain zones
                languageManager.GetString(VisualID.CancelText), CustomDialogIcons.Warning);

                if (result == TriStateDialogResult.Button1)
                {
                    // ToList takes a snapshot of the zones before each one is deleted together
                    // with its zonables.
                    foreach (ZoneModelView zone in selectedCSD.AssignedZones.ToList())
                    {
                        zone.DeleteZoneAndAssociatedZonables();
                    }
                    continueChange = true;
                }
                else if (result == TriStateDialogResult.Button2)
                {
                    // Unassigns the zones with the argument false; the model change then goes
                    // ahead.
                    selectedCSD.UnassignZones(false);
                    continueChange = true;
                }
                else if (result == TriStateDialogResult.Button3)
                {
                    // Only Button3 blocks the change; any other dialog result leaves
                    // continueChange true.
                    continueChange = false;
                }
            }
        }
        if (continueChange)
        {
            selectedCSD.PropertiesModelView.SelectedModel = selectedFilterInfo;
        }
    }

    /// <summary>
    /// Returns the models that can still drive every assigned output, or an empty list when nothing
    /// is assigned. A single-output device asks the calculator for its available single-switch-leg
    /// results and keeps every model except the current one, ignoring filteredModels. A
    /// multi-output device tries each filtered model in turn. Voltage is the location's most common
    /// voltage when the model supports it, otherwise the project's alternate voltage, and the model
    /// is kept only if the calculator returns a result for every configured output.
    /// </summary>
    private static IList<FilterInfoBase> GetCompatibleFilterInfos(ControlStationDeviceModelView selectedCSD, IEnumerable<FilterInfoBase> filteredModels, InWallSensorFilterInfo oldFilterInfo)
    {
        IList<FilterInfoBase> compatibleModelInfos = new List<FilterInfoBase>();
        if (selectedCSD.AssignedSwitchLegs.Count > 0)
        {
            Project currentProjectDomainObject = Project.Fetch();
            DeviceParameters deviceParameters = selectedCSD.DeviceParameters;
            if (selectedCSD.SwitchLegControllerModelViewCollection.Count == 1)
            {
                List<SingleSwitchlegLoadInterfaceCalculationResult> calculationResult = LoadInterfaceCalculator.GetAvailableSingleSwitchLegDeviceResults(selectedCSD.SwitchLegControllerModelViewCollection[0].OutputNumber, deviceParameters, true);
                if (calculationResult.Count > 0)
                {
                    calculationResult.ForEach(result =>
                    {
                        if (result.DeviceModelInfo.Id != oldFilterInfo.Id)
                        {
                            // Results are mapped back to filter infos by model id for comparison
                            // with the candidate list.
                            compatibleModelInfos.Add(InWallSensorFilterInfo.Fetch(result.DeviceModelInfo.Id));
                        }
                    });
                }
            }
            else
            {
                foreach (FilterInfoBase filteredModel in filteredModels)
                {
                    // The same DeviceParameters object is reused for every candidate, and each
                    // assignment overwrites the previous candidate's model and voltages.
                    deviceParameters.DeviceModelInfo = filteredModel.ModelInfo;
                    if (deviceParameters.DeviceModelInfo.VoltageTypeList.Contains(currentProjectDomainObject.SelectedLocationMostCommonVoltage))
                    {
                        deviceParameters.DeviceVoltage = currentProjectDomainObject.SelectedLocationMostCommonVoltage;
                    }
                    else
                    {
                        deviceParameters.DeviceVoltage = currentProjectDomainObject.AlternateVoltage;
                    }
                    deviceParameters.DeviceSupportedVoltages = deviceParameters.DeviceModelInfo.VoltageTypeList.ToList();
                    Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegCalculationResult = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, true);
                    bool isCompatible = true;
                    // One configured output without a result makes the model incompatible; the
                    // loop does not stop early, but the outcome is the same.
                    foreach (ushort outputConfigured in deviceParameters.DeviceProperties.Keys)
                    {
                        if (!multiSwitchLegCalculationResult.ContainsKey(outputConfigured) || multiSwitchLegCalculationResult[outputConfigured].Count == 0)
                        {
                            isCompatible = false;
                        }
                    }
                    if (isCompatible)
                    {
                        compatibleModelInfos.Add(filteredModel);
                    }
                }
            }
        }
        return compatibleModelInfos;
    }

    /// <summary>
    /// Returns true when the load type change would disturb daylighting and false otherwise,
    /// without any dialog. The first switchLegCountToValidate legs are tested with
    /// CanRetainDaylightAssignmentOnLoadChange; later legs count only if a gain group is assigned.
    /// The first hit stops the loop. Example: with a count of 2, two legs that retain and a third
    /// with a gain group give true. An empty sequence returns true, because confirmation starts
    /// true and is never reassigned.
    /// </summary>
    public static bool ConfirmUpdateLoadTypeForDaylight(IEnumerable<SwitchLegModelView> switchLegs, LoadType newLoadType, int switchLegCountToValidate)
    {
        bool confirmation = true;
        int count = 0;
        foreach (SwitchLegModelView switchLegModelView in switchLegs)
        {
            if (count < switchLegCountToValidate)
            {
                confirmation = !switchLegModelView.CanRetainDaylightAssignmentOnLoadChange(newLoadType);
            }
            else
            {
                confirmation = switchLegModelView.GainGroupAssignedTo is not null;
            }

            if (confirmation)
            {
                break;
            }
            count++;
        }

        return confirmation;
    }

    /// <summary>
    /// Shows the daylight warning once if any leg cannot keep its daylight assignment; otherwise
    /// returns true without asking.
    /// </summary>
    public static bool ConfirmUpdateLoadTypeForDaylight(IEnumerable<SwitchLegModelView> switchLegs, LoadType newLoadType)
    {
        bool confirmation = true;
        if (switchLegs.Any(swl => !swl.CanRetainDaylightAssignmentOnLoadChange(newLoadType)))
        {
            confirmation = ShowMessageOnUpdateLoadTypeForDaylight();
        }

        return confirmation;
    }

    /// <summary>
    /// Domain object twin of the model view overload, with the same counting rule and the same true
    /// result for an empty sequence.
    /// </summary>
    public static bool ConfirmUpdateLoadTypeForDaylight(IEnumerable<SwitchLeg> switchLegs, LoadType newLoadType, int switchLegCountToValidate)
    {
        bool confirmation = true;
        int count = 0;
        foreach (SwitchLeg switchLegModelView in switchLegs)
        {
            if (count < switchLegCountToValidate)
            {
                confirmation = !switchLegModelView.CanRetainDaylightAssignmentOnLoadChange(newLoadType);
            }
            else
            {
                confirmation = switchLegModelView.GainGroupAssignedTo is not null;
            }

            if (confirmation)
            {
                break;
            }
            count++;
        }

        return confirmation;
    }

    /// <summary>
    /// Single-leg form: warns only when this leg cannot keep its daylight assignment under the new
    /// load type.
    /// </summary>
    public static bool ConfirmUpdateLoadTypeForDaylight(SwitchLeg switchLeg, LoadType newLoadtype)
    {
        bool confirmation = true;

        if (!switchLeg.CanRetainDaylightAssignmentOnLoadChange(newLoadtype))
        {
            confirmation = ShowMessageOnUpdateLoadTypeForDaylight();
        }

        return confirmation;
    }

    /// <summary>
    /// Model view form of the single-leg check, with the same rule.
    /// </summary>
    public static bool ConfirmUpdateLoadTypeForDaylight(SwitchLegModelView switchLeg, LoadType newLoadtype)
    {
        bool confirmation = true;
        if (!switchLeg.CanRetainDaylightAssignmentOnLoadChange(newLoadtype))
        {
            confirmation = ShowMessageOnUpdateLoadTypeForDaylight();
        }

        return confirmation;
    }

    public static bool ShowMessageOnUpdateLoadTypeForDaylight()
    {
        // Continue/Cancel dialog in which only Continue counts as consent.
        return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowContinueCancel(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.ChangeLoadTypeOfSwitchLegAssignedToLocalDaylightMsg), BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.AreYouSureProceedMsg), CustomDialogProminentButton.Continue, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
    }

    /// <summary>
    /// Asks only when the assignment's parent is daylightable with the InternalSensor design type
    /// and the target fixture is missing or its controller model's device class lacks local
    /// daylighting; a null controller model counts as unsupported. Returns None when no question is
    /// needed, otherwise the Continue/Cancel result.
    /// </summary>
    public static CustomDialogResults ShowConfirmationForDaylightingProgramming(FixtureAssignment fixtureAssignment, Fixture targetFixture)
    {
        bool displayMessage = false;
        if (fixtureAssignment.BelridorParent is IDaylightable daylightableElement)
        {
            displayMessage = daylightableElement.DaylightingDesignType == DaylightingDesignType.InternalSensor &&
                (targetFixture is null || !(targetFixture.FixtureControllerModelInfo?.GetDeviceClass().IsLocalDaylightingSupported() ?? false));
        }

        if (!displayMessage)
        {
            return CustomDialogResults.None;
        }

        return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowContinueCancel(
                    BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.UpdateZonesLocalDaylightAssignmentsMsg),
                    BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.AreYouSureProceedMsg),
                    CustomDialogProminentButton.Continue,
                    CustomDialogIcons.Warning);
    }

    /// <summary>
    /// Under ByPassDomain only daylightable model views are considered: non-Qsf design types get a
    /// Continue/Cancel question, Qsf returns true, and anything else, including the null default,
    /// returns false. Every other product type shows the enclosure template Yes/No warning
    /// regardless of the argument.
    /// </summary>
    public static bool DoesUserConfirmToDeleteProgramming(DomainObjectModelViewBase domainObjectModelView = null)
    {
        if (CurrentProductType == ProductType.ByPassDomain)
        {
            if (domainObjectModelView is IDaylightableModelView daylightableModelViewBase)
            {
                if (daylightableModelViewBase.DaylightingDesignType != DaylightingDesignType.Qsf)
                {
                    return MessageDialogService.ShowContinueCancel(
                          languageManager.GetString(VisualID.UpdateZonesLocalDaylightAssignmentsMsg),
                          languageManager.GetString(VisualID.AreYouSureProceedMsg),
                          CustomDialogProminentButton.Continue,
                          CustomDialogIcons.Warning) == CustomDialogResults.Continue;
                }
                return true;
            }
            return false;
        }
        else
        {
            return MessageDialogService.ShowYesNo(
                        languageManager.GetString(VisualID.EnclosureTemplateWarningMsgStrId), CustomDialogIcons.Question) == CustomDialogResults.Yes ? true : false;
        }
    }

    /// <summary>
    /// Used when a panel becomes LPDimmer. It applies the new maximum TVM count to each device's
    /// parameters, recalculates, and counts outputs whose first load interface is a TVM type, in
    /// device and output order. If any such output's GetTVMCountForPanel value is above the running
    /// count, the user is asked once; only Cancel returns false. Example: if the first TVM output
    /// found reports 2, the running count of 1 is exceeded and the prompt appears. The foreach
    /// casts each device to EnclosureDeviceModelView.
    /// </summary>
    private static bool ShowMessageForExtraTenVoltModule(EnclosureModelView enclosureModelView, uint totalTVMCount)
    {
        int currentTVMCountForSelectedTemplate = 0;
        foreach (EnclosureDeviceModelView device in enclosureModelView.DeviceModelViewCollection)
        {
            DeviceParameters deviceParameters = device.DeviceParameters;
            deviceParameters.MaximumTVMCountForPanel = totalTVMCount;
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, device.CheckPowerLimitsForLoadInterface);
            foreach (ushort outputConfigured in multiSwitchLegDevice.Keys)
            {
                List<MultiSwitchlegLoadInterfaceCalculationResult> loadInterfaces = multiSwitchLegDevice[outputConfigured];
                if (loadInterfaces.Count > 0 && loadInterfaces[0].LoadInterfaceModelInfo is not null && loadInterfaces[0].LoadInterfaceModelInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
                {
                    currentTVMCountForSelectedTemplate++;
                    if (PowerPanelCalculator.GetTVMCountForPanel(device.Position, outputConfigured) > currentTVMCountForSelectedTemplate)
                    {
                        return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.TotalCountConfiguredAsTVM), CustomDialogIcons.Question) != CustomDialogResults.Cancel;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies to link-connected devices moving to an IsPowPak enclosure model (when the current
    /// device is an enclosure device) or to one of the listed control station models (when it is a
    /// control station device). If the new model cannot join the type of link the device is on, the
    /// user must answer Yes. An IsPowPakSingleZoneController model also needs Yes when assigned
    /// switch legs outnumber what it allows on the first digital link. Every other case returns
    /// true.
    /// </summary>
    public static bool IsNewModelInfoChangeAllowed(DeviceModelViewBase deviceModelView, ModelInfo newModelInfo)
    {
        if (((deviceModelView.EnclosureDeviceInfo != null && newModelInfo.EnclosureDeviceInfo != null && newModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPak()) ||
            (deviceModelView.ControlStationDeviceInfo != null && (newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WiredMasterGwattNodo
            || newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WiredMasterGwattFieldAssignable
            || newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WiredMaestroGwattNodo
            || newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WiredMaestroGwattFieldAssignable
            || newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MasterWirelessDimmerSwitchSensorGwattARUP
            || newModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor())))
            && deviceModelView.LinkNodeToCommunicationsMasterDevice != null)
        {
            Link linkAssignedTo = deviceModelView.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo;
            // Only link types are compared: the device's current link type must appear in some
            // link node info of the new model.
            if (linkAssignedTo != null && !newModelInfo.LinkNodeInfoList.Any(lni => lni.LinkInfoList.Any(linkInfo => linkInfo.LinkType == linkAssignedTo.LinkInfo.LinkType)))
            {
                return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.ChangingRA2toRa3DueLinkWarningMessage, I18NManager.CurrentUICulture), CustomDialogIcons.Warning) == CustomDialogResults.Yes;
            }

            if (newModelInfo.EnclosureDeviceInfo != null && newModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakSingleZoneController())
            {
                EnclosureDeviceModelView enclosureDeviceModelView = deviceModelView as EnclosureDeviceModelView;

                // Example: a new model allowing 8 devices on the link with 10 assigned switch legs
                // prompts, while 10 or more allowed does not. Both sides are cast to ulong before
                // comparing.
                if ((ulong)newModelInfo.GetMaximumNumberOfDevices(enclosureDeviceModelView.DigitalLinks.First().LinkInfo) < (ulong)enclosureDeviceModelView.AssignedSwitchLegs.Count)
                {
                    return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(VisualID.ChangingPowpakDueToLinkAssignmentLimitWarningMessage, I18NManager.CurrentUICulture), CustomDialogIcons.Warning) == CustomDialogResults.Yes;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Asks about programming only when some lamp's emitter zone has preset assignments, using the
    /// first lamp's emitter view for the product type rules. Only if that passes does it offer to
    /// deactivate active lamps, and both must agree for true.
    /// </summary>
    public static bool DoesUserConfirmToDeleteProgrammingAndDeactivateSmartLamps(IEnumerable<SmartLampModelView> smartLampsToCheck)
    {
        var result = !smartLampsToCheck.Any(smartLampMV => smartLampMV.EmitterModelView.AssociatedZone.AssociatedPresetAssignments.Count != 0) || DoesUserConfirmToDeleteProgramming(smartLampsToCheck.FirstOrDefault().EmitterModelView);
        return result && DeactivateSmartLampIfRequired(smartLampsToCheck);
    }

    /// <summary>
    /// A fixture without smart lamps can always change. With a new product type that the fixture's
    /// load type supports, only deactivation is asked. Otherwise ByPassDomain allows the change
    /// outright, and other product types go through programming deletion and deactivation.
    /// </summary>
    public static bool CanChangeSmartLampFixtureProperties(this FixtureModelView fixtureModelView, SmartLampFixtureType newProductType = null)
    {
        if (!fixtureModelView.AssociatedSmartLamps.Any())
        {
            return true;
        }

        bool canChange;
        if (newProductType is not null && fixtureModelView.CanChangeFixtureProductType(newProductType))
        {
            canChange = newProductType == fixtureModelView.AssociatedSmartLamps || DeactivateSmartLampIfRequired(fixtureModelView.AssociatedSmartLamps);
        }
        else
        {
            canChange = CurrentProductType == ProductType.ByPassDomain || DoesUserConfirmToDeleteProgrammingAndDeactivateSmartLamps(fixtureModelView.AssociatedSmartLamps);
        }

        return canChange;
    }

    /// <summary>
    /// Returns true when no lamp is active; otherwise asks once and, on Continue, deactivates every
    /// active lamp and logs each id. Cancel leaves them active and returns false.
    /// smartLampsWhichAreActive is a deferred query, evaluated once by Any and again by the loop.
    /// </summary>
    public static bool DeactivateSmartLampIfRequired(IEnumerable<SmartLampModelView> smartLampModelViews)
    {
        bool result = true;
        var smartLampsWhichAreActive = smartLampModelViews.Where(smartLampMV => smartLampMV.IsActivated);
        if (smartLampsWhichAreActive.Any())
        {
            if (MessageDialogService.ShowContinueCancel(languageManager.GetString(VisualID.DeactiavteSmartLampsOnLoadOrProductTypeChangeMessage), null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
            {
                foreach (SmartLampModelView smartLampModelView in smartLampsWhichAreActive)
                {
                    Log.LogInformation("Deactivation for smartLamps: {SmartLampId} performed on changing load/product type", smartLampModelView.Id);
                    smartLampModelView.DeactivateDevice();
                }
            }
            else
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Puts the product type description into the incompatibility message; only Yes returns true.
    /// </summary>
    public static bool DoesUserConfirmIncompatibleProductTypeChange(SmartLampFixtureType smartLampFixtureType)
    {
        string fixtureProductType = smartLampFixtureType.GetDescription();
        return CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(VisualID.DefaultedMessageForIncompatibleLoadTypeToSmartLampFixtureProduct, fixtureProductType), CustomDialogIcons.Question);
    }

    /// <summary>
    /// True when some filtered smart lamp info pairs the new product type with the fixture's
    /// current load type.
    /// </summary>
    private static bool CanChangeFixtureProductType(this FixtureModelView fixtureModelView, SmartLampFixtureType newProductType)
    {
        return ProductInfoHelper.FilteredSmartLampInfos.Where(info => info.FixtureProductType == newProductType && info.SupportedLoadType == fixtureModelView.LoadType).Any();
    }
    
    /// <summary>
    /// Handles generic panels for three changes: a smaller QS device count, a panel type with fewer
    /// loads, or a maximum load count on a QSNWK_W6S panel limited by circuit selectors. Outputs
    /// past the new limit that have a switch leg assigned are collected in collection order.
    /// Capacity notes gather in priorityMessages. Notes with no loads to remove get an Ok/Cancel,
    /// and with loads the notes come before the delete, unassign or keep dialog. Returns true when
    /// nothing applies.
    /// </summary>
    private static bool CheckLoadsToRemoveForGenericPanel(PowerPanelPropertyChangeArguments drivingProperty, EnclosureModelView selectedEnclosureModelView)
    {
        bool isLoadGetRemove = true;
        List<SwitchLegControllerModelView> loadsToBeRemovedFromSWLC = new List<SwitchLegControllerModelView>();
        int maxLoadingSupportedOnPanelAfterUpdate = selectedEnclosureModelView.MaximumLoadsSupported;
        int loadsToRemove = 0;
        List<string> priorityMessages = new List<string>();

        if (drivingProperty.ChangedProperty == PowerPanelProperty.QSDeviceCount)
        {
            int deviceCount = (int)drivingProperty.NewValueForChangedProperty;
            // A count of zero, or one at or above the current maximum, removes nothing; e.g. 16 on
            // a 24-load panel collects assigned outputs from the 17th on.
            if (deviceCount > 0 && deviceCount < maxLoadingSupportedOnPanelAfterUpdate)
            {
                loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection).Skip(deviceCount).Where(swlc => swlc.AssignedSwitchLeg is not null));
            }
        }
        else if (drivingProperty.ChangedProperty == PowerPanelProperty.PanelType)
        {
            PanelType updatedPanelType = (PanelType)drivingProperty.NewValueForChangedProperty;
            // Here loadsToRemove holds the new type's maximum load count and is used as the number
            // of outputs to keep.
            loadsToRemove = updatedPanelType.GetMaxLoadsSupported();
            if (loadsToRemove < maxLoadingSupportedOnPanelAfterUpdate)
            {
                priorityMessages.Add(string.Format(CultureInfo.CurrentUICulture, "{0} {1}.", VisualIdManager.GetManager().GetString(VisualID.LoadWillBeRemovedNextLowestCountMsg), loadsToRemove));
                loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection).Skip(loadsToRemove).Where(swlc => swlc.AssignedSwitchLeg is not null));
            }
            if (updatedPanelType == PanelType.QSNWK_W6S)
            {
                // The circuit selector count comes from the panel's current MaximumLoadsSupported,
                // which this method does not change.
                int newNumberOfCircuitSelectors = PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(selectedEnclosureModelView.MaximumLoadsSupported);
                if (newNumberOfCircuitSelectors != selectedEnclosureModelView.NumberOfCircuitSelectors)
                {
                    priorityMessages.Add(string.Format(CultureInfo.CurrentUICulture, "{0} {1}.", VisualIdManager.GetManager().GetString(VisualID.CircuitSelectorMaxCountMsg), newNumberOfCircuitSelectors));
                }
            }
        }
        else if (drivingProperty.ChangedProperty == PowerPanelProperty.MaximumLoadCount && (selectedEnclosureModelView).PanelType == PanelType.QSNWK_W6S)
        {
            // A nonzero result is shown in the message and used as the number of outputs kept;
            // zero adds neither a note nor any outputs.
            loadsToRemove = PowerPanelCalculator.GetCompatibleLoadWithCircuitSelectorsForGPPanel((int)drivingProperty.NewValueForChangedProperty, maxLoadingSupportedOnPanelAfterUpdate);
            if (loadsToRemove != 0)
            {
                priorityMessages.Add(VisualIdManager.GetManager().GetString(VisualID.MaximumCountForCircuitSelectors, loadsToRemove));
                loadsToBeRemovedFromSWLC.AddRange(selectedEnclosureModelView.DeviceModelViewCollection.SelectMany(device => device.SwitchLegControllerModelViewCollection).Skip(loadsToRemove).Where(swlc => swlc.AssignedSwitchLeg is not null));

            }
        }

        if (priorityMessages.Count > 0)
        {
            StringBuilder messageTobeShown = new StringBuilder();
            // Header first, then each note on its own line; the removal text is appended last when
            // loads were collected.
            messageTobeShown.Append(VisualIdManager.GetManager().GetString(VisualID.ReductionInLoadingCapabilityMsgStr));
            priorityMessages.ForEach(messageString =>
            {
                messageTobeShown.AppendLine();
                messageTobeShown.Append(messageString);
            });
            if (loadsToBeRemovedFromSWLC.Count == 0)
            {
                isLoadGetRemove = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(messageTobeShown.ToString(), CustomDialogIcons.Question,
                VisualIdManager.GetManager().GetString(VisualID.OkText)) == CustomDialogResults.OK ? true : false;
            }
            else
            {
                messageTobeShown.AppendLine();
                messageTobeShown.Append(VisualIdManager.GetManager().GetString(VisualID.ChangingPowerPanelPropertyMsg));
                isLoadGetRemove = MessageForUnassignAndDeleteLoad(loadsToBeRemovedFromSWLC, messageTobeShown.ToString());
            }
        }
        else if (loadsToBeRemovedFromSWLC.Count > 0)
        {
            isLoadGetRemove = MessageForUnassignAndDeleteLoad(loadsToBeRemovedFromSWLC, VisualIdManager.GetManager().GetString(VisualID.ChangingPowerPanelPropertyMsg));
        }

        return isLoadGetRemove;
    }

    /// <summary>
    /// Returns the GetTVMCountForPanel value for the edited output when its first calculated load
    /// interface is a TVM type, and 0 otherwise. The controller's parent must be an
    /// EnclosureDeviceModelView to supply the position.
    /// </summary>
    private static uint GetExpectedTotalTVMOnPanel(Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice, SwitchLegControllerModelView switchLegControllerModelView)
    {
        uint calculatedTVMCount = 0;
        ushort modifiedOutput = (ushort)switchLegControllerModelView.OutputNumber;
        if (multiSwitchLegDevice.ContainsKey(modifiedOutput))
        {
            List<MultiSwitchlegLoadInterfaceCalculationResult> loadInterfaces = multiSwitchLegDevice[modifiedOutput];
            if (loadInterfaces.Count > 0 && loadInterfaces[0].LoadInterfaceModelInfo is not null && loadInterfaces[0].LoadInterfaceModelInfo.LoadInterfaceInfo.InterfaceType.IsTVMInterface())
            {
                calculatedTVMCount = PowerPanelCalculator.GetTVMCountForPanel(((EnclosureDeviceModelView)switchLegControllerModelView.ParentModelView).Position, modifiedOutput);
            }
        }
        return calculatedTVMCount;
    }

    /// <summary>
    /// Puts the proposed zone parameters on the controller's output in the device's
    /// DeviceParameters and recalculates all outputs. For DALI load types only the first fixture is
    /// kept, with its power set to zero, so at least one fixture parameter is required.
    /// </summary>
    private static Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> GetLoadInterfaceSolution(SwitchLegControllerModelView switchLegControllerModelView, ZoneParameters zoneParameters)
    {
        DeviceParameters deviceParameters = switchLegControllerModelView.DeviceModelView.DeviceParameters;
        if (zoneParameters.LoadType.IsDALI())
        {
            FixtureParameters fixtureParameters = zoneParameters.FixtureParameters[0];
            fixtureParameters.FixturePower = 0;
            zoneParameters.FixtureParameters = new List<FixtureParameters> { fixtureParameters };
        }
        deviceParameters.DeviceProperties[switchLegControllerModelView.OutputNumber] = zoneParameters;
        Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSwitchLegDevice = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(deviceParameters, switchLegControllerModelView.DeviceModelView.CheckPowerLimitsForLoadInterface);
        return multiSwitchLegDevice;
    }

    /// <summary>
    /// Compares each module kind of the current panel with the new solution. For a smaller count,
    /// assigned outputs on the surplus modules are collected. For any count change not driven by
    /// that kind's own property, the new count is added as a message line. It shows Ok/Cancel for
    /// count changes alone, or the delete, unassign or keep dialog with those lines first when
    /// loads would be lost. Returns true when nothing changed.
    /// </summary>
    private static bool CheckIfLoadAssignedOnRemovingModules(PowerPanelPropertyChangeArguments drivingProperty, EnclosureModelView selectedEnclosureModelView, PowerPanelModelSolution newSolution)
    {
        bool isContinued = true;

        // Iterates every CCPPanelContainedModelType value; values without a case fall to default
        // and are ignored.
        List<CCPPanelContainedModelType> enclosureRPMTypes = Enum.GetValues(typeof(CCPPanelContainedModelType)).Cast<CCPPanelContainedModelType>().ToList();
        IDictionary<string, int> updatedValuesForModules = new Dictionary<string, int>();
        List<SwitchLegControllerModelView> loadsToBeRemovedFromSWLC = new List<SwitchLegControllerModelView>();
        enclosureRPMTypes.ForEach(rpm =>
        {
            switch (rpm)
            {
                case CCPPanelContainedModelType.TVM:
                    if (selectedEnclosureModelView.XPModuleCount != newSolution.XPModuleCount)
                    {
                        if (selectedEnclosureModelView.XPModuleCount > newSolution.XPModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.TenVoltDimmingModule, newSolution.XPModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.TenVoltModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.TenVoltModuleCount), newSolution.XPModuleCount);
                        }
                    }
                    break;
                case CCPPanelContainedModelType.DimmingModule:
                    if (selectedEnclosureModelView.DimmingModuleCount != newSolution.DimmingModuleCount)
                    {
                        if (selectedEnclosureModelView.DimmingModuleCount > newSolution.DimmingModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.DimmingModule, newSolution.DimmingModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.DimmingModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.DimmingModulesCount), newSolution.DimmingModuleCount);
                        }
                    }
                    break;
                case CCPPanelContainedModelType.VLEDModule:
                    if (selectedEnclosureModelView.AdaptiveModuleCount != newSolution.AdaptiveModuleCount)
                    {
                        if (selectedEnclosureModelView.AdaptiveModuleCount > newSolution.AdaptiveModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.VLedModule, newSolution.AdaptiveModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.AdaptiveVLEDModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.AdaptiveVLEDModuleStr), newSolution.AdaptiveModuleCount);
                        }
                    }
                    break;
                case CCPPanelContainedModelType.ELVModule:
                    if (selectedEnclosureModelView.ELVModuleCount != newSolution.ELVModuleCount)
                    {
                        if (selectedEnclosureModelView.ELVModuleCount > newSolution.ELVModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.ELVModule, newSolution.ELVModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.ELVModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.ELVStr), newSolution.ELVModuleCount);
                        }
                    }
                    break;
                case CCPPanelContainedModelType.MAXSWCount:
                    if (selectedEnclosureModelView.MotorModuleCount != newSolution.MotorModuleCount)
                    {
                        if (selectedEnclosureModelView.MotorModuleCount > newSolution.MotorModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.MotorModule, newSolution.MotorModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.MotorModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.MotorModuleMsg), newSolution.MotorModuleCount);
                        }
                    }
                    break;
                case CCPPanelContainedModelType.FanSpeedModule:
                    if (selectedEnclosureModelView.FanSpeedModuleCount != newSolution.FanSpeedModuleCount)
                    {
                        if (selectedEnclosureModelView.FanSpeedModuleCount > newSolution.FanSpeedModuleCount)
                        {
                            loadsToBeRemovedFromSWLC.AddRange(GetSwitchLegControllersHavingLoadsAssigned(selectedEnclosureModelView, EnclosureDeviceSecondaryType.FanSpeedModule, newSolution.FanSpeedModuleCount));
                        }
                        if (drivingProperty.ChangedProperty is not PowerPanelProperty.FanSpeedModuleCount)
                        {
                            updatedValuesForModules.Add(VisualIdManager.GetManager().GetString(VisualID.FanSpeedModuleMsg), newSolution.FanSpeedModuleCount);
                        }
                    }
                    break;
                default:
                    break;
            }
        });
        StringBuilder message = new StringBuilder();
        string messageTobeShown = string.Empty;
        if (updatedValuesForModules.Count > 0)
        {
            foreach (KeyValuePair<string, int> pair in updatedValuesForModules)
            {
                message.AppendLine();
                message.AppendFormat("{0}: {1}", pair.Key, pair.Value);
            }
            // The message is the spare capacity header followed by one line such as "label: 2" for
            // each module count the new solution sets.
            messageTobeShown = $"{VisualIdManager.GetManager().GetString(VisualID.LeaveSpareCapacityMessage)}{message}";
        }
        // When only counts move, Cancel blocks the change; when loads are affected, the tri-state
        // dialog decides instead.
        if (updatedValuesForModules.Count != 0 && loadsToBeRemovedFromSWLC.Count == 0)
        {
            isContinued = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(messageTobeShown, CustomDialogIcons.Question,
            VisualIdManager.GetManager().GetString(VisualID.OkText)) == CustomDialogResults.OK ? true : false;
        }
        else if (loadsToBeRemovedFromSWLC.Count > 0)
        {
            StringBuilder messageToShow = new StringBuilder();
            if (!messageTobeShown.Equals(string.Empty))
            {
                messageToShow.Append(messageTobeShown);
                messageToShow.AppendLine();
            }
            messageToShow.Append(VisualIdManager.GetManager().GetString(VisualID.ChangingPowerPanelPropertyMsg));
            isContinued = MessageForUnassignAndDeleteLoad(loadsToBeRemovedFromSWLC, messageToShow.ToString());
        }
        return isContinued;
    }

    /// <summary>
    /// Keeps the first newRPMCount modules of the given secondary type in collection order and
    /// returns assigned outputs on the rest; e.g. 4 dimming modules cut to 2 returns assigned
    /// outputs of the 3rd and 4th. Every device needs enclosure device info.
    /// </summary>
    private static List<SwitchLegControllerModelView> GetSwitchLegControllersHavingLoadsAssigned(EnclosureModelView selectedEnclosureModelView, EnclosureDeviceSecondaryType rpmType, int newRPMCount)
    {
        List<SwitchLegControllerModelView> loadsToBeRemovedFromSWLC = new List<SwitchLegControllerModelView>();
        List<DeviceModelViewBase> filteredDeviceModelViews = selectedEnclosureModelView.DeviceModelViewCollection.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == rpmType).Skip(newRPMCount).ToList();
        loadsToBeRemovedFromSWLC.AddRange(filteredDeviceModelViews.SelectMany(device => device.SwitchLegControllerModelViewCollection).Where(swlc => swlc.AssignedSwitchLeg is not null));
        return loadsToBeRemovedFromSWLC;
    }

    /// <summary>
    /// Shows the delete, unassign or keep dialog for the collected controllers. LeftResult deletes
    /// each assigned switch leg and Button1 (unassign) unassigns it. Button3 (cancel) returns false
    /// with the loads untouched, and any other result returns true without changes.
    /// </summary>
    private static bool MessageForUnassignAndDeleteLoad(List<SwitchLegControllerModelView> listOfSWLC, string message)
    {
        bool isContinued = true;
        TriStateDialogResult messageResult = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowTriStateMessageBoxWithGrayButton(
                message,
                languageManager.GetString(VisualID.DeleteLoadMsgStr, I18NManager.CurrentUICulture),
                languageManager.GetString(VisualID.UnAssignLoadMsgStr, I18NManager.CurrentUICulture),
                languageManager.GetString(VisualID.KeepLoadMsgStr, I18NManager.CurrentUICulture),
                languageManager.GetString(VisualID.CancelText, I18NManager.CurrentUICulture), CustomDialogIcons.Question);
        if (messageResult == TriStateDialogResult.LeftResult)
        {
            listOfSWLC.ForEach(swlc => DeleteSwitchLeg(swlc));
        }
        else if (messageResult == TriStateDialogResult.Button1)
        {
            listOfSWLC.ForEach(swlc => swlc.UnassignSwitchLeg());
        }
        if (messageResult == TriStateDialogResult.Button3)
        {
            isContinued = false;
        }
        return isContinued;
    }

    /// <summary>
    /// Deletes the switch leg and, when it is the only zonable in its zone, deletes the zone first.
    /// A zone with two or more zonables is kept, and a controller without a switch leg is ignored.
    /// </summary>
    private static void DeleteSwitchLeg(SwitchLegControllerModelView swlc)
    {
        if (swlc.AssignedSwitchLeg is not null)
        {
            SwitchLegModelView associatedSwitchLeg = swlc.AssignedSwitchLeg;
            if (associatedSwitchLeg.AssociatedZone is null || associatedSwitchLeg.AssociatedZone.AssociatedZonableModelViewCollection.Count > 1)
            {
                associatedSwitchLeg.Delete();
            }
            else
            {
                associatedSwitchLeg.AssociatedZone.Delete();
                associatedSwitchLeg.Delete();
            }
        }
    }

    /// <summary>
    /// Reports whether moving to newModelInfo would drop sensor connections that are in use. If the
    /// new model lacks ContactClosureOutput, any contact closure input connection holding sensors
    /// counts. If it lacks Occ4W12V, any connection with sensor associations counts. Each flag is
    /// tested with &amp; against zero, so one missing flag is enough to check its group.
    /// </summary>
    private static bool IsAnySensorAssignedGetRemove(DeviceModelViewBase device, ModelInfo newModelInfo)
    {
        // logic to check any sensor is assigned to removing input of device
        if ((newModelInfo.SensorConnectionSystemType & SensorConnectionSystemType.ContactClosureOutput) == 0)
        {
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in device.SensorConnectionModelViewCollection)
            {
                if (sensorConnectionModelView.SensorConnectionDetailInfo.IsContactClosureInputSensorConnection && sensorConnectionModelView.SensorModelViewCollection.Count > 0)
                {
                    return true;
                }
            }
        }

        // logic to check any sensor is assigned to removing output of device
        if ((newModelInfo.SensorConnectionSystemType & SensorConnectionSystemType.Occ4W12V) == 0)
        {
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in device.SensorConnectionModelViewCollection)
            {
                if (sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
                {
                    return true;
                }

            }
        }
        return false;
    }

    
}
