/*
 * Exposes one enclosure's power-panel options, desktop or server hardware choices and processor
 * model so they can be bound and edited, sending every edit to the underlying Enclosure and then
 * raising property-changed notifications so dependent values and lists are read again. Power-panel
 * setters wrap each change in a PowerPanelPropertyChangeArguments carrying the new and old value
 * and pass it to UpdatePowerPanelModelSolution, which also rebuilds the assignment collection.
 * Desktop and server setters go through UpdateDesktopModelSolution or UpdateServerModelSolution,
 * chosen by EnclosureType. The processor type and mount setters find a hub model, try to swap the
 * first enclosure device's model info, and ask the user before unassigning when the processor is
 * shared. All three update paths do nothing once IsDeleted is set.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using ProcessorType = Belridor.Gulliver.InfoObjects.ModelInfo.ProcessorType;
namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
    {
        #region Power Panel Model Solution

        /// <summary>
        /// Each module-count setter compares with the current value first, so writing the same
        /// count triggers no model update, no assignment rebuild and no notifications. The old
        /// value goes in as the third argument so Enclosure receives both sides of the change.
        /// </summary>
        public int FanSpeedModuleCount
        {
            get => PowerPanelModelSolution.FanSpeedModuleCount;
            set
            {
                if (FanSpeedModuleCount != value)
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.FanSpeedModuleCount, value, FanSpeedModuleCount));
            }
        }

        public int ELVModuleCount
        {
            get => PowerPanelModelSolution.ELVModuleCount;
            set
            {
                if (ELVModuleCount != value)
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.ELVModuleCount, value, ELVModuleCount));
            }
        }

        public int AdaptiveModuleCount
        {
            get => PowerPanelModelSolution.AdaptiveModuleCount;
            set
            {
                if (AdaptiveModuleCount != value)
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.AdaptiveModuleCount, value, AdaptiveModuleCount));
            }
        }

        public int TVMModuleCount
        {
            get => PowerPanelModelSolution.TVMModuleCount;
            set
            {
                if (TVMModuleCount != value)
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.TVMModuleCount, value, TVMModuleCount));
            }
        }

        public PanelType PanelType
        {
            // Only PanelType tolerates a null PowerPanelModelSolution and returns PanelType.NotSet
            // in that case. The module counts and the filtering lists below dereference the
            // solution directly, so they throw if it is null.
            get => PowerPanelModelSolution?.PanelType ?? PanelType.NotSet;
            set
            {
                if (PanelType != value)
                    UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PanelType, value, PanelType));
            }
        }
        /// <summary>
        /// Get Power Panel Model Solution matching given property changed arguments
        /// </summary>
        /// <param name="drivingProperty">property changed arguments, generally from UI element</param>
        /// <returns>matching power panel model solution</returns>
        public PowerPanelModelSolution GetMatchingPowerPanelModel(PowerPanelPropertyChangeArguments drivingProperty)
        {
            // Only delegates the lookup to Enclosure. The returned solution can be passed as the
            // second argument of UpdatePowerPanelModelSolution.
            return Enclosure.GetMatchingPowerPanelModel(drivingProperty);
        }

        #endregion
        #region Power Panel Filtering Collections

        /// <summary>
        /// Lists the available Power Panel Models.
        /// </summary>
        public ReadOnlyCollection<string> AvailablePowerPanelModels => PowerPanelModelSolution.AvailablePowerPanelModels;
        public ReadOnlyCollection<PowerPanelSize> AvailablePowerPanelSize => PowerPanelModelSolution.AvailablePowerPanelSize;
        public ReadOnlyCollection<int> MaximumLoadsSupportedByPowerPanelModels => PowerPanelModelSolution.MaximumLoadsSupportedByPowerPanel;
        public Dictionary<int, string> NumberOfLinksSupportedByPowerPowerModels => PowerPanelModelSolution.NumberOfLinksSupported;
        public ReadOnlyCollection<VoltageBreakerSizePair> AvailableVoltageBreakerSizePairs => PowerPanelModelSolution.AvailableVoltageBreakerSizePairs;

        /// <summary>
        /// True only when the supported voltages contain both 120 and 347. A panel that supports
        /// just one of them, or neither, is not dual voltage.
        /// </summary>
        public bool IsDualVoltagePanel => PowerPanelModelSolution.VoltagesSupportedByPowerPanel.Contains((int)VoltageTypes.OneHundredTwentyVolts) && PowerPanelModelSolution.VoltagesSupportedByPowerPanel.Contains((int)VoltageTypes.ThreeHundredFortySevenVolts);


        public ReadOnlyCollection<VoltageTypes> AvailableVoltagesForGenericPanel => PowerPanelModelSolution.AvailableVoltagesForGenericPanel;
        public ReadOnlyCollection<PowerPanelFeed> AvailableFeeds => PowerPanelModelSolution.AvailablePowerPanelFeeds;       
        /// <summary>
        /// Fixed to Single and Aux and independent of the model solution. A new read-only list is
        /// built on every read.
        /// </summary>
        public ReadOnlyCollection<PowerPanelFeedType> DinRailPanelAvailableFeedTypes { get => new List<PowerPanelFeedType> { PowerPanelFeedType.Single, PowerPanelFeedType.Aux }.AsReadOnly(); }

        public ReadOnlyCollection<PowerPanelFeedType> AvailableFeedTypes => PowerPanelModelSolution.AvailableFeedTypes;

        public ReadOnlyCollection<int> AvailableCustomBreakerSizes => PowerPanelModelSolution.AvailableCustomBreakerSizes;

        /// <summary>
        /// List of integers for the drop down list that allows the user to select the amount of loads to display in the power panel up to the max
        /// limit of loads for the panel.  Depends on the voltage selected.
        /// </summary>
        public ReadOnlyCollection<int> AvailableModules
        {
            get
            {
                // Four voltages allow one more module. For example, 230 gives Range(0, 10), which
                // is 0 through 9, while 277 or any other voltage gives Range(0, 9), which is 0
                // through 8.
                if (VoltageBreakerSizePair.Voltage == VoltageTypes.OneHundredTwentyVolts ||
                    VoltageBreakerSizePair.Voltage == VoltageTypes.TwoHundredThirtyVolts ||
                    VoltageBreakerSizePair.Voltage == VoltageTypes.TwoHundredTwentyVolts ||
                    VoltageBreakerSizePair.Voltage == VoltageTypes.TwoHundredFortyVolts)
                    return Enumerable.Range(0, 10).ToList().AsReadOnly();
                else
                    return Enumerable.Range(0, 9).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// List of integers for the number of dimmimg modules allowed from min of 0 to max 9.
        /// Depends on the PanelType selected.
        /// </summary>
        public ReadOnlyCollection<int> AvailableDimmingModules
        {
            get
            {
                // Switching-only panels get Range(1, 8), which is 1 through 8, so zero is not
                // offered and the top value is 8. Every other panel type, including NotSet, gets 0
                // through 9.
                if (PanelType == PanelType.SwitchingOnly)
                {
                    return Enumerable.Range(1, 8).ToList().AsReadOnly();
                }
                return Enumerable.Range(0, 10).ToList().AsReadOnly();
            }
        }

        public bool CircuitBreakerSupportedForCurrentLocation => PowerPanelModelSolution.CircuitBreakerSupportedForCurrentLocation;

        public string Feeder
        {
            get => Enclosure.Feeder;

            set
            {
                // The Enclosure is written only when the text actually differs.
                if (Enclosure.Feeder != value)
                {
                    Enclosure.Feeder = value;
                }
            }
        }

        public bool IsPowerPanelAvailableForAllProjectLocationVoltages
        {
            get
            {
                return PowerPanelModelSolution.IsPowerPanelAvailableForForAllProjectLocationVoltages;
            }
        }

        public ReadOnlyCollection<PanelType> AvailableModularPanelTypes => PowerPanelModelSolution.AvailableModularPanelTypes;

        public ReadOnlyCollection<VoltageTypes> AvailableAlternateWiringVoltages
        {
            get
            {
                // The list is built on first read and kept in the field, so the contents are
                // always 190 and 277. Each read wraps that same list in a new read-only view.
                if (this.availableAlternateWiringVoltages == null)
                {
                    this.availableAlternateWiringVoltages = new List<VoltageTypes>();
                    this.availableAlternateWiringVoltages.Add(VoltageTypes.Voltage190);
                    this.availableAlternateWiringVoltages.Add(VoltageTypes.TwoHundredSeventySevenVolts);
                }

                return this.availableAlternateWiringVoltages.AsReadOnly();
            }
        }

        #endregion

        #region Station Servers - Desktops 

        public HardwareModelSolution HardwareModelSolution
        {
            get { return Enclosure.HardwareModelSolution; }
        }

        public ReadOnlyCollection<string> AvailableModels
        {
            get
            {
                // Desktop enclosures filter by DesktopType. Every other enclosure type, not only
                // Server and TabServer, filters by ServerType.
                if (EnclosureType == EnclosureType.Desktop)
                {
                    return DesktopServerCalculator.Instance.GetFilteredModelNumbers<DesktopType>(EnclosureType);
                }
                else
                {
                    return DesktopServerCalculator.Instance.GetFilteredModelNumbers<ServerType>(EnclosureType);
                }
            }
        }

        public ReadOnlyCollection<DesktopType> AvailableDesktopTypes => DesktopServerCalculator.Instance.GetFilteredTypes<DesktopType>(EnclosureType);

        public string HardwareModelNumber
        {
            get { return HardwareModelSolution.ModelNumber; }

            set
            {
                if (HardwareModelNumber != value)
                {
                    // Desktop writes go to the desktop solution, and both Server and TabServer go
                    // to the server solution. Any other enclosure type ignores the write and
                    // raises no notification.
                    switch (EnclosureType)
                    {
                        case EnclosureType.Desktop:
                            UpdateDesktopModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.ModelNumber, value, HardwareModelNumber));
                            break;
                        case EnclosureType.Server:
                        case EnclosureType.TabServer:
                            UpdateServerModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.ModelNumber, value, HardwareModelNumber));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public bool ByOthers
        {
            get
            {
                // Requires HardwareModelSolution to be a DesktopModelSolution. Otherwise the
                // as-cast yields null and reading ByOthers throws a NullReferenceException. The
                // same holds for DesktopType.
                return (HardwareModelSolution as DesktopModelSolution).ByOthers;
            }

            set
            {
                if (ByOthers != value)
                {
                    UpdateDesktopModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.ByOthers, value, ByOthers));
                }
            }
        }

        /// <summary>
        /// Desktop enclosures read the desktop flag. Every other type reads the server flag.
        /// </summary>
        public bool IsByOthersCheckBoxVisible => EnclosureType == EnclosureType.Desktop ? 
                                                    DesktopServerCalculator.Instance.ShouldIncludeDesktopBelridorModels :
                                                    DesktopServerCalculator.Instance.ShouldIncludeServerBelridorModels;

        public DesktopType DesktopType
        {
            get
            {
                return (HardwareModelSolution as DesktopModelSolution).DesktopType;
            }

            set
            {
                if (DesktopType != value)
                {
                    UpdateDesktopModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.Type, value, DesktopType));
                }
            }
        }

        public void UpdateDesktopModelSolution(DesktopServerPropertyChangeArguments desktopServerPropertyChangeArguments)
        {
            // Skipped when deleted. All three desktop properties are raised, not only the one
            // changed, so bindings read again whatever Enclosure.UpdateDesktopModelSolution left
            // in the solution.
            if (!IsDeleted)
            {
                Enclosure.UpdateDesktopModelSolution(desktopServerPropertyChangeArguments);
                RaisePropertyChangedEvent("HardwareModelNumber");
                RaisePropertyChangedEvent("ByOthers");
                RaisePropertyChangedEvent("DesktopType");
            }
        }

        public ReadOnlyCollection<ServerType> AvailableServerTypes => DesktopServerCalculator.Instance.GetFilteredTypes<ServerType>(EnclosureType);

        public bool VirtualServer
        {
            get
            {
                // Requires HardwareModelSolution to be a ServerModelSolution, because the as-cast
                // gives null otherwise. HighReliabilityServer, IncludeAccessories and ServerType
                // share this precondition.
                return (HardwareModelSolution as ServerModelSolution).VirtualServer;
            }

            set
            {
                if (VirtualServer != value)
                {
                    UpdateServerModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.VirtualServer, value, VirtualServer));
                }
            }
        }

        public bool HighReliabilityServer
        {
            get
            {
                return (HardwareModelSolution as ServerModelSolution).HighReliabilityServer;
            }

            set
            {
                if (HighReliabilityServer != value)
                {
                    UpdateServerModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.HighReliabilityServer, value, HighReliabilityServer));
                }
            }
        }

        public bool IncludeAccessories
        {
            get
            {
                return (HardwareModelSolution as ServerModelSolution).IncludeAccessories;
            }

            set
            {
                if (IncludeAccessories != value)
                {
                    UpdateServerModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.IncludeAccessories, value, IncludeAccessories));
                }
            }
        }

        public ServerType ServerType
        {
            get
            {
                return (HardwareModelSolution as ServerModelSolution).ServerType;
            }

            set
            {
                if (ServerType != value)
                {
                    UpdateServerModelSolution(new DesktopServerPropertyChangeArguments(DesktopServerProperty.Type, value, ServerType));
                }
            }
        }

        public void UpdateServerModelSolution(DesktopServerPropertyChangeArguments desktopServerPropertyChangeArguments)
        {
            // Works the same way as the desktop path but raises the five server-bound properties
            // after Enclosure applies the change. Nothing is applied or raised for a deleted view.
            if (!IsDeleted)
            {
                Enclosure.UpdateServerModelSolution(desktopServerPropertyChangeArguments);
                RaisePropertyChangedEvent("HardwareModelNumber");
                RaisePropertyChangedEvent("VirtualServer");
                RaisePropertyChangedEvent("HighReliabilityServer");
                RaisePropertyChangedEvent("IncludeAccessories");
                RaisePropertyChangedEvent("ServerType");
            }
        }

        public ReadOnlyCollection<PMSServerInfo> AvailablePMSModels
        {
            get
            {
                // Loaded once and cached in availablePMSModels. The first load also raises
                // SelectedPMSServer so its binding reads again against the new list. It needs at
                // least one entry in FamilyCategoryInfoList, because index 0 is read.
                if (availablePMSModels == null)
                {
                    availablePMSModels = DesktopServerCalculator.Instance.GetPMSModels(Enclosure.ModelInfo.FamilyCategoryInfoList[0].Id,false);
                    OnPropertyChanged("SelectedPMSServer");
                }
                return availablePMSModels.AsReadOnly();
            }
        }

        public ProcessorType ProcessorType
        {
            get => this.ModelInfo.ProcessorInfo.ProcessorType;
            set
            {
                if (this.ProcessorType != value)
                {
                    // The lookup first keeps the current mount. If no hub model has the new type
                    // with that mount, it retries with the first available mount that differs from
                    // the current one. If no such mount exists, FirstOrDefault yields the enum
                    // default. newModelInfo can still be null and is passed on as it is.
                    ModelInfo newModelInfo = this.GetETPHubModelInfo(value, this.ModelInfo.ProcessorInfo.MountType);
                    if (newModelInfo == null)
                    {
                        newModelInfo = this.GetETPHubModelInfo(value, this.DeviceModelViewCollection[0].PropertiesModelView.AvailableHubModelsMountType.FirstOrDefault(modelType =>
                        {
                            return modelType != this.MountType;
                        }));
                    }
                    try
                    {
                        // Applies to the first enclosure device and reuses the link of the first
                        // link node of the first child processor, so at least one of each must
                        // exist or the indexing throws. The cached inputSensorConnections is
                        // cleared so its next read rebuilds, UpdateAccessors refreshes derived
                        // state, and the notification is queued at Render priority.
                        this.Enclosure.GetEnclosureDevices()[0].ChangeModelInfo(newModelInfo, this.Enclosure.GetChildProcessors()[0].GetLinkNodes()[0].LinkAssignedTo);
                        this.inputSensorConnections = null;
                        this.UpdateAccessors();
                        this.RaisePropertyChangedEventAsync(nameof(InputSensorConnections), System.Windows.Threading.DispatcherPriority.Render);
                    }
                    catch (PreValidationException preValidationException)
                    {
                        // Only ProcessorUsedOnOtherDevice leads to a prompt. Other
                        // PreValidationException codes show their message, and other
                        // exception types propagate. Cancel is the prominent button, and only
                        // Continue unassigns the device and applies newModelInfo.
                        if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ProcessorUsedOnOtherDevice)
                        {
                            if (ServiceLocator.Instance.GetMessageDialogService().ShowContinueCancel
                                (I18NConstants.SharedProcessorSwitchProcessorMessage, null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                this.UnAssignDeviceFromProcessorAndChangeModelInfo(newModelInfo);
                            }
                        }
                        else
                        {
                            ServiceLocator.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
                        }
                    }
                    // Both properties are raised whatever the outcome, including a cancelled
                    // prompt, so the UI shows the values the model actually holds.
                    this.RaisePropertyChangedEventAsync("MountType", System.Windows.Threading.DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync("ProcessorType", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        private ModelInfo GetETPHubModelInfo(ProcessorType processorType, ProcessorMountType mountType)
        {
            ModelInfo modelInfo = null;
            // The loop does not stop at a match, so when several hub models share type and mount,
            // the last one wins. With no match the method returns null.
            foreach (ModelInfo model in this.DeviceModelViewCollection[0].PropertiesModelView.AvailableETPHubModelCollection)
            {
                if (model.ProcessorInfo.ProcessorType == processorType && model.ProcessorInfo.MountType == mountType)
                {
                    modelInfo = model;
                }
            }
            return modelInfo;
        }

        public ProcessorMountType MountType
        {
            get => this.ModelInfo.ProcessorInfo.MountType;
            set
            {
                if (this.MountType != value)
                {
                    // Mirrors the ProcessorType setter with the roles swapped. It keeps the
                    // current processor type first, then falls back to the first available hub
                    // type that differs from the current one, combined with the requested mount.
                    ModelInfo newModelInfo = this.GetETPHubModelInfo(this.ModelInfo.ProcessorInfo.ProcessorType, value);
                    if (newModelInfo == null)
                    {
                        newModelInfo = this.GetETPHubModelInfo(this.DeviceModelViewCollection[0].PropertiesModelView.AvailableHubModelsType.FirstOrDefault(modelType =>
                        {
                            return modelType != this.ProcessorType;
                        }), value);
                    }
                    try
                    {
                        this.Enclosure.GetEnclosureDevices()[0].ChangeModelInfo(newModelInfo, this.Enclosure.GetChildProcessors()[0].GetLinkNodes()[0].LinkAssignedTo);
                        this.inputSensorConnections = null;
                        this.UpdateAccessors();
                        this.RaisePropertyChangedEventAsync(nameof(InputSensorConnections), System.Windows.Threading.DispatcherPriority.Render);
                    }
                    catch (PreValidationException preValidationException)
                    {
                        if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ProcessorUsedOnOtherDevice)
                        {
                            if (ServiceLocator.Instance.GetMessageDialogService().ShowContinueCancel
                                (I18NConstants.SharedProcessorSwitchProcessorMessage, null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                this.UnAssignDeviceFromProcessorAndChangeModelInfo(newModelInfo);
                            }
                        }
                        else
                        {
                            ServiceLocator.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
                        }
                    }
                    this.RaisePropertyChangedEventAsync("MountType", System.Windows.Threading.DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync("ProcessorType", System.Windows.Threading.DispatcherPriority.Render);

                }
            }
        }

        public PMSServerInfo SelectedPMSServer
        {
            get
            {
                // Filled on first read by matching the enclosure's ModelInfo.Id against the PMS
                // models. First throws InvalidOperationException when none matches, and
                // FamilyCategoryInfoList must have an entry at index 0.
                if (selectedPMSServer == null)
                {
                    selectedPMSServer = DesktopServerCalculator.Instance.GetPMSModels(Enclosure.ModelInfo.FamilyCategoryInfoList[0].Id, true).
                        First(model => model.ModelInfoId == Enclosure.ModelInfo.Id);
                }
                return selectedPMSServer;
            }
            set
            {
                // Compares against the cached field, not the getter, so a value set before the
                // first read always counts as a change. value must be non-null, because its
                // ModelInfoId is read.
                if (selectedPMSServer != value)
                {
                    // The device model info changes before the field is updated, so if
                    // ChangeModelInfo or the model lookup throws, the cached selection and the
                    // notification are left unchanged.
                    Enclosure.GetEnclosureDevices()[0].ChangeModelInfo(ModelInfoController.GetController().GetModelInfo(value.ModelInfoId));
                    selectedPMSServer = value;
                    RaisePropertyChangedEvent("SelectedPMSServer");
                }
            }
        }

        #endregion

        #region Methods

        public void UpdatePowerPanelModelSolution(PowerPanelPropertyChangeArguments propertyChangedArguments)
        {
            // Passes null as the explicit solution, so Enclosure receives only the changed
            // property.
            UpdatePowerPanelModelSolution(propertyChangedArguments, null);
        }

        public void UpdatePowerPanelModelSolution(PowerPanelPropertyChangeArguments propertyChangedArguments, PowerPanelModelSolution powerPanelModelSolution)
        {
            if (!IsDeleted)
            {
                // Battery power supplies bypass the model solution and set the property by name,
                // using the enum member's text. For example, PowerPanelProperty.TVMModuleCount
                // sets "TVMModuleCount", so the Enclosure property name must equal the enum member
                // name.
                if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.BatteryPowerSupply)
                {
                    Enclosure.SetProperty(propertyChangedArguments.ChangedProperty.ToString(), propertyChangedArguments.NewValueForChangedProperty);
                }
                else
                {
                    Enclosure.UpdatePowerPanelModelSolution(propertyChangedArguments, powerPanelModelSolution);
                }
                // Raised on both branches, before the assignment collection is rebuilt.
                RaisePropertyChangedEvent("PowerPanelModelSolution");

                // Redraw the Power Panel assignment collection
                if (EnclosureType != EnclosureType.PanelExtGateway)
                {
                    EnclosureAssignmentCollection.Clear();
                    BuildEnclosureAssignmentCollection();

                    RaisePropertyChangedEvent("TotalTVMOnPanel");
                    RaisePropertyChangedEvent("UsedTVMOnPanel");
                    RaisePropertyChangedEvent("MaximumTVMCount");
                    RaisePropertyChangedEvent("AssignedSwitchLegsCount");
                }
            }
        }

        public void ChangeModelInfo(ModelInfo newModelInfo)
        {
            // Swaps the enclosure's model info and then refreshes accessors. Unlike the processor
            // setters, nothing here catches PreValidationException, so it reaches the caller.
            this.Enclosure.ChangeModelInfo(newModelInfo);

            this.UpdateAccessors();
        }

        public void ResetPowerPanelCollection()
        {
            // Changes no data. It only tells bindings to read these six filtering lists again from
            // PowerPanelModelSolution.
            RaisePropertyChangedEvent("AvailableCustomBreakerSizes");
            RaisePropertyChangedEvent("AvailableFeedTypes");
            RaisePropertyChangedEvent("AvailableFeeds");
            RaisePropertyChangedEvent("MaximumLoadsSupportedByPowerPanelModels");
            RaisePropertyChangedEvent("AvailablePowerPanelSize");
            RaisePropertyChangedEvent("AvailablePowerPanelModels");
        }

        #endregion

        #region Proc Alone Connection

        /// <summary>
        /// Counts the device views whose enclosure device type is Processor. The next property does
        /// the same for PowerSupply.
        /// </summary>
        public int NumberOfProcessorInLV16 => this.DeviceModelViewCollection.Count(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor);

        public int NumberOfPowerSuppliesInLV16 => this.DeviceModelViewCollection.Count(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerSupply);

        /// <summary>
        /// True only when multi-system support is on and at least one processor view is an Athena
        /// processor whose Processor exists but has no processor system assigned. Views with a null
        /// Processor never count.
        /// </summary>
        public bool AthenaProcWithoutProcessorSystemConnection => ProjectModelView.IsMultiSystemSupported && this.ProcessorModelViewCollection.Any(pmv => pmv.EnclosureType.IsAthenaProcessor() && pmv.Processor != null && pmv.Processor.ProcessorSystemAssignedTo == null);
        #endregion
    }
}
