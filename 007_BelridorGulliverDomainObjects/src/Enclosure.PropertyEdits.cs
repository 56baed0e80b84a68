/*
 * Applies property edits to a panel enclosure and keeps its power-panel solution, device template,
 * wire-harness options, emergency flags and names in step. It also answers questions about the
 * devices mounted inside it. SetPropertyInternal is the single entry point for edits: each case
 * returns the previous value, and when the enclosure is bound to a device template, several cases
 * fetch a matching template and assign the enclosure to it instead of writing fields. Most
 * power-panel values live on the PowerPanelModelSolution object, so a change of panel type or load
 * count also refreshes its lookup ids and recalculates contained controllers and circuit
 * selectors. The remaining methods walk the child enclosure devices to gather processor ids for
 * transfer, link-owner nodes, link sort orders and the details needed to split link connections.
 */
using Infra = Belridor.Gulliver.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser, ITemplateUser, IAssociationObject<IDeviceTemplateUser, DeviceTemplateReadOnly>, ILinkConnectionOwner, IAutoAssociatedController, IBelridorCloudSyncable, IMyProjectSyncable, IQuotableProduct
    {
        /// <summary>
        /// Runs pre-validation, then dispatches on the property name. Each case returns the value
        /// held before the call, and names with no case fall through to the base class. Most cases
        /// assign and raise notifications only when the new value differs, so setting the same
        /// value again does nothing beyond validation. Values are unboxed with direct casts, so the
        /// boxed type must match exactly: an int case rejects a boxed long.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
             // Validation runs before any case touches state, so whatever it checks sees the
             // enclosure as it was before the edit.
             Infra.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "ModelInfo":
                    object oldModelInfo = ModelInfo;
                    // The model is replaced only when the enclosure holds exactly one device and
                    // that device shares the enclosure's current model. With zero or several
                    // devices, or a device on another model, nothing changes, the old model is
                    // still returned and no notification is raised in this case.
                    if (ModelInfo != propertyValue && ObservableEnclosureDevices.Count == 1 && ObservableEnclosureDevices[0].ModelInfo == ModelInfo)
                    {
                        ModelInfo = ((ModelInfo)propertyValue);
                    }
                    return oldModelInfo;

                case "ColorInfo":
                    object oldColorInfo = ColorInfo;
                    // The comparison and the write use the backing field. When a template is
                    // attached, a template built from its parameters with the new color is fetched
                    // and this enclosure is assigned to it. Listeners on BelridorModelNumber are
                    // notified along with ColorInfo.
                    if (colorInfo != propertyValue)
                    {
                        colorInfo = ((ColorInfo)propertyValue);

                        if (AssociatedTemplate != null)
                        {
                            DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(Parameter.ColorInfo, propertyValue)).AssignTemplateUser(this);
                        }

                        RaisePropertyChangeAndMarkDirty("ColorInfo");
                        RaisePropertyChangeAndMarkDirty("BelridorModelNumber");
                    }
                    return oldColorInfo;

                case "Feeder":
                    object oldFeeder = feeder;
                    if (feeder != (string)propertyValue)
                    {
                        feeder = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Feeder");
                    }
                    return oldFeeder;

                case "MaximumLoadsSupported":
                    object oldMaximumLoadsSupported = PowerPanelModelSolution.MaximumLoadsSupported;
                    if (PowerPanelModelSolution.MaximumLoadsSupported != (int)propertyValue)
                    {
                        // A new load count can change which generic panel fits. The info id and
                        // the contained-model-list id are therefore re-read from
                        // PowerPanelCalculator for the current panel type, the new count and this
                        // enclosure's model. Only after both ids are stored are the contained
                        // controllers and circuit selectors recalculated, and the selectors keep
                        // their current count (first argument false).
                        PowerPanelModelSolution.MaximumLoadsSupported = (int)propertyValue;
                        var powerPanelModelSolutionForGenericPanel = PowerPanelCalculator.Instance.GetPowerPanelModelSolutionForGenericPanel(PowerPanelModelSolution.PanelType, PowerPanelModelSolution.MaximumLoadsSupported, ModelInfo.Id);
                        PowerPanelModelSolution.PowerPanelInfoId = powerPanelModelSolutionForGenericPanel.PowerPanelInfoId;
                        PowerPanelModelSolution.ContainedModelInfoListId = powerPanelModelSolutionForGenericPanel.ContainedModelInfoListId;
                        RecalculateContainedModelAndSwitchLegControllers();
                        RecalculateCircuitSelectors(false, NumberOfCircuitSelectors);
                        RaisePropertyChangeAndMarkDirty("MaximumLoadsSupported");
                    }
                    return oldMaximumLoadsSupported;

                case "ModelNumber":
                    object oldModelNumber = PowerPanelModelSolution.ModelNumber;
                    if (PowerPanelModelSolution.ModelNumber != (string)propertyValue)
                    {
                        PowerPanelModelSolution.ModelNumber = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ModelNumber");
                        RaisePropertyChangeAndMarkDirty("BelridorModelNumber");
                    }
                    return oldModelNumber;

                case "PowerPanelFeedType":
                    object oldPowerPanelFeedType = PowerPanelModelSolution.PowerPanelFeedType;
                    if (PowerPanelModelSolution.PowerPanelFeedType != (PowerPanelFeedType)propertyValue)
                    {
                        PowerPanelModelSolution.PowerPanelFeedType = (PowerPanelFeedType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("PowerPanelFeedType");
                    }
                    return oldPowerPanelFeedType;

                case "PowerPanelFeed":
                    object oldPowerPanelFeed = PowerPanelModelSolution.PowerPanelFeed;
                    if (PowerPanelModelSolution.PowerPanelFeed != (PowerPanelFeed)propertyValue)
                    {
                        PowerPanelModelSolution.PowerPanelFeed = (PowerPanelFeed)propertyValue;
                        // Under a Main feed the feed size follows the custom breaker size. For
                        // example, switching to Main while CustomBreakerSize is 225 sets FeedSize
                        // to 225. Switching to any other feed leaves FeedSize as it was.
                        if (PowerPanelModelSolution.PowerPanelFeed == PowerPanelFeed.Main)
                        {
                            PowerPanelModelSolution.FeedSize = PowerPanelModelSolution.CustomBreakerSize;
                        }
                        RaisePropertyChangeAndMarkDirty("PowerPanelFeed");
                    }
                    return oldPowerPanelFeed;

                case "FeedSize":
                    object oldFeedSize = PowerPanelModelSolution.FeedSize;
                    if (PowerPanelModelSolution.FeedSize != (int)propertyValue)
                    {
                        // FeedSize can be set directly here, but a later CustomBreakerSize change
                        // under a Main feed, or a switch to Main, overwrites it.
                        PowerPanelModelSolution.FeedSize = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("FeedSize");
                    }
                    return oldFeedSize;

                case "CustomBreakerSize":
                    object oldCustomBreakerSize = PowerPanelModelSolution.CustomBreakerSize;
                    if (PowerPanelModelSolution.CustomBreakerSize != (int)propertyValue)
                    {
                        PowerPanelModelSolution.CustomBreakerSize = (int)propertyValue;
                        // Keeps the Main-feed rule from the PowerPanelFeed case. While the feed is
                        // Main, a new breaker size of 100 also makes FeedSize 100. Under any other
                        // feed, FeedSize is left alone.
                        if (PowerPanelModelSolution.PowerPanelFeed == PowerPanelFeed.Main)
                        {
                            PowerPanelModelSolution.FeedSize = PowerPanelModelSolution.CustomBreakerSize;
                        }
                        RaisePropertyChangeAndMarkDirty("CustomBreakerSize");
                    }
                    return oldCustomBreakerSize;

                case "TotalLinksSupported":
                    object oldTotalLinksSupported = PowerPanelModelSolution.TotalLinksSupported;
                    if (PowerPanelModelSolution.TotalLinksSupported != (int)propertyValue)
                    {
                        PowerPanelModelSolution.TotalLinksSupported = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("TotalLinksSupported");
                    }
                    return oldTotalLinksSupported;

                case "AICRating":
                    object oldAICRating = PowerPanelModelSolution.AICRating;
                    if (PowerPanelModelSolution.AICRating != (int)propertyValue)
                    {
                        PowerPanelModelSolution.AICRating = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("AICRating");
                    }
                    return oldAICRating;

                case "SCCR":
                    object oldSCCR = PowerPanelModelSolution.SCCR;
                    if (PowerPanelModelSolution.SCCR != (int)propertyValue)
                    {
                        PowerPanelModelSolution.SCCR = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SCCR");
                    }
                    return oldSCCR;

                case "IsNemaRated":
                    object oldIsNemaRated = PowerPanelModelSolution.IsNemaRated;
                    if (PowerPanelModelSolution.IsNemaRated != (bool)propertyValue)
                    {
                        PowerPanelModelSolution.IsNemaRated = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IsNemaRated");
                    }
                    return oldIsNemaRated;

                case "Comments":
                    object oldComments = PowerPanelModelSolution.Comments;
                    if (PowerPanelModelSolution.Comments != (string)propertyValue)
                    {
                        PowerPanelModelSolution.Comments = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Comments");
                    }
                    return oldComments;

                case "NumberOfCircuitSelectors":
                    object oldNumberOfCircuitSelectors = NumberOfCircuitSelectors;
                    // The count is not assigned in this case. The target count goes to
                    // RecalculateCircuitSelectors with true as its first argument, whereas the
                    // load-count and panel-type cases pass false along with the existing count.
                    int numberOfCircuitSelectorsToSet = (int)propertyValue;
                    if (NumberOfCircuitSelectors != (int)propertyValue)
                    {
                        RecalculateCircuitSelectors(true, numberOfCircuitSelectorsToSet);
                        RaisePropertyChangeAndMarkDirty("NumberOfCircuitSelectors");
                    }
                    return oldNumberOfCircuitSelectors;

                case "PanelType":
                    object oldPanelType = PowerPanelModelSolution.PanelType;
                    var newPanelType = (PanelType)propertyValue;
                    if (PowerPanelModelSolution.PanelType != newPanelType)
                    {
                        // GetMaxLoadsSupported returns zero when the new type sets no cap, and in
                        // that case the load count is left alone. Otherwise a larger current count
                        // is lowered to the cap. For example, a cap of 24 with 48 loads set
                        // reduces the count to 24, while 12 loads stay at 12.
                        var maxLoadsSupported = newPanelType.GetMaxLoadsSupported();
                        if (maxLoadsSupported != 0 && maxLoadsSupported < PowerPanelModelSolution.MaximumLoadsSupported)
                        {
                            PowerPanelModelSolution.MaximumLoadsSupported = maxLoadsSupported;
                        }
                        // The generic-panel lookup uses the new type before PanelType itself is
                        // stored. The two ids and the type are written next, and the controller
                        // and selector recalculations run last, against the updated solution.
                        var powerPanelModelSolutionForGenericPanel = PowerPanelCalculator.Instance.GetPowerPanelModelSolutionForGenericPanel(newPanelType, PowerPanelModelSolution.MaximumLoadsSupported, ModelInfo.Id);
                        PowerPanelModelSolution.PowerPanelInfoId = powerPanelModelSolutionForGenericPanel.PowerPanelInfoId;
                        PowerPanelModelSolution.ContainedModelInfoListId = powerPanelModelSolutionForGenericPanel.ContainedModelInfoListId;
                        PowerPanelModelSolution.PanelType = newPanelType;
                        RecalculateContainedModelAndSwitchLegControllers();
                        RecalculateCircuitSelectors(false, NumberOfCircuitSelectors);
                        RaisePropertyChangeAndMarkDirty("PanelType");
                    }
                    return oldPanelType;

                case "GenericPanelVoltage":
                    object oldGenericPanelVoltage = PowerPanelModelSolution.GenericPanelVoltage;
                    var voltageType = (VoltageTypes)propertyValue;
                    if (PowerPanelModelSolution.GenericPanelVoltage != voltageType)
                    {
                        PowerPanelModelSolution.GenericPanelVoltage = voltageType;
                        RaisePropertyChangeAndMarkDirty("GenericPanelVoltage");
                    }
                    return oldGenericPanelVoltage;

                case "TVMModuleCount":
                    object oldTVMModuleCount = PowerPanelModelSolution.TVMModuleCount;
                    // Convert.ToInt32 accepts any convertible value, such as a boxed long or the
                    // string "4", unlike the direct int casts in the other cases. A value that
                    // cannot be converted throws before anything changes.
                    int intPropertyValue = Convert.ToInt32(propertyValue);
                    if (PowerPanelModelSolution.TVMModuleCount != intPropertyValue)
                    {
                        PowerPanelModelSolution.TVMModuleCount = intPropertyValue;
                        RaisePropertyChangeAndMarkDirty("TVMModuleCount");
                    }
                    return oldTVMModuleCount;

                case "AlternateWiringVoltage":
                    // The old value is read through the property, while the comparison and the
                    // write use the backing field.
                    object oldAlternateWiringVoltage = AlternateWiringVoltage;
                    if (alternateWiringVoltage != (VoltageTypes)propertyValue)
                    {
                        alternateWiringVoltage = (VoltageTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty("AlternateWiringVoltage");
                    }
                    return oldAlternateWiringVoltage;

                case "CommercialQuotePanelId":
                    // The null-conditional read yields null when there are no QuoteProperties, and
                    // that null is what gets compared with the new string and returned.
                    object oldValue = this.QuoteProperties?.GetPropertyValue<string>(QuotePropertyType.PanelId);
                    if (this.QuoteProperties != null && (string)oldValue != (string)propertyValue)
                    {
                        this.QuoteProperties.SetPropertyValue(QuotePropertyType.PanelId, (string)propertyValue);
                        RaisePropertyChangeAndMarkDirty("CommercialQuotePanelId");
                    }
                    return oldValue;

                case nameof(HasModuleWireHarness):
                    object oldHarness_M = HasModuleWireHarness;
                    // The backing field is a nullable bool. While it is unset it compares unequal
                    // to both true and false, so the first assignment always enters this branch
                    // and adds or removes the module wire-harness option.
                    if(hasModuleWireHarness!=(bool)propertyValue)
                    {
                        hasModuleWireHarness = (bool)propertyValue;
                        AddDeleteWireHarnessToModules(hasModuleWireHarness.Value, AvailableOptionalModelType.WireHarnessM);
                        RaisePropertyChangeAndMarkDirty(nameof(HasModuleWireHarness));
                    }
                    return oldHarness_M;

                case nameof(HasDPMWireHarness):
                    object oldHarness_DPM = HasDPMWireHarness;
                    if (hasDPMWireHarness != (bool)propertyValue)
                    {
                        hasDPMWireHarness = (bool)propertyValue;
                        // Same pattern as the module harness, with the DPM harness option type.
                        AddDeleteWireHarnessToModules(hasDPMWireHarness.Value, AvailableOptionalModelType.WireHarnessDPM);
                        RaisePropertyChangeAndMarkDirty(nameof(HasDPMWireHarness));
                    }
                    return oldHarness_DPM;

                case nameof(HasQSWireHarness):
                    object oldHarness_QSM = HasQSWireHarness;
                    if (hasQSWireHarness != (bool)propertyValue)
                    {
                        hasQSWireHarness = (bool)propertyValue;
                        // The QS harness goes through AddDeleteAvailableOption, not
                        // AddDeleteWireHarnessToModules, and with the option type for QS panels.
                        AddDeleteAvailableOption(hasQSWireHarness.Value, AvailableOptionalModelType.WireHarnessForQSPanels);
                        RaisePropertyChangeAndMarkDirty(nameof(HasQSWireHarness));
                    }
                    return oldHarness_QSM;

                case "PowerPanelModelSolution":
                    PowerPanelModelSolution panelModelSolution = (PowerPanelModelSolution)propertyValue;
                    object oldPowerPanelModelSolution = this.PowerPanelModelSolution;

                    // Template reassignment needs an attached template, a panel that is neither
                    // generic nor QS DIN-rail, and a different instance. In every other case the
                    // solution is stored directly. The notification fires on both paths, even when
                    // nothing changed.
                    if (AssociatedTemplate != null && !IsGenericPanel && !IsQSDinRailPanel && oldPowerPanelModelSolution != panelModelSolution)
                    {
                        DeviceTemplateFactory.Instance.GetTemplate(GetAssociatedTemplate().GetParameters(Parameter.PowerPanelModelSolution, panelModelSolution)).AssignTemplateUser(this);
                    }
                    else
                    {
                        powerPanelModelSolution = panelModelSolution;
                    }

                    RaisePropertyChangeAndMarkDirty("PowerPanelModelSolution");
                    return oldPowerPanelModelSolution;
                case "HardwareModelSolution":
                    HardwareModelSolution hardwareModelSolutionToSet = (HardwareModelSolution)propertyValue;
                    object oldHardwareModelSolution = this.HardwareModelSolution;

                    // Same template rule as the power-panel solution, but without the generic and
                    // DIN-rail exclusions. The notification again fires unconditionally.
                    if (AssociatedTemplate != null && oldHardwareModelSolution != hardwareModelSolutionToSet)
                    {
                        DeviceTemplateFactory.Instance.GetTemplate(GetAssociatedTemplate().GetParameters(Parameter.HardwareModelSolution, hardwareModelSolutionToSet)).AssignTemplateUser(this);
                    }
                    else
                    {
                        hardwareModelSolution = hardwareModelSolutionToSet;
                    }

                    RaisePropertyChangeAndMarkDirty("HardwareModelSolution");
                    return oldHardwareModelSolution;

                case "QSPanelSolution":
                    QSPanelSolution qsPanelSolutionToSet = (QSPanelSolution)propertyValue;
                    object oldQSPanelSolution = QSPanelSolution;

                    if (AssociatedTemplate != null && oldQSPanelSolution != qsPanelSolutionToSet)
                    {
                        // The template parameters carry the full model number computed for the new
                        // solution and the model ids of the panel components, highest position
                        // first. The fetched template therefore matches both the new solution and
                        // the current component layout.
                        var parameter = GetAssociatedTemplate().GetParameters(Parameter.QSPanelSolution, qsPanelSolutionToSet);
                        parameter.SetProperty("ModelNumber", FullBelridorModelNumber.GetFullBelridorModelNumber(this, qsPanelSolutionToSet));
                        parameter.SetProperty(Parameter.CustomControlData,ObservablePanelComponents.OrderByDescending(component => component.Position).Select(component => component.ComponentModelInfo.Id).ToList());
                        DeviceTemplateFactory.Instance.GetTemplate(parameter).AssignTemplateUser(this);
                    }
                    else
                    {
                        qsPanelSolution = qsPanelSolutionToSet;
                    }

                    RaisePropertyChangeAndMarkDirty("QSPanelSolution");
                    return oldQSPanelSolution;

                case "ResiPanelSolution":
                    object oldResiPanelSolution = ResiPanelSolution;

                    // Equals is used rather than reference comparison, so an equal-valued solution
                    // keeps the existing instance. The notification still fires either way.
                    if (!oldResiPanelSolution.Equals(propertyValue))
                    {
                        resiPanelSolution = (ResiPanelSolution)propertyValue;
                    }
                    RaisePropertyChangeAndMarkDirty("ResiPanelSolution");
                    return oldResiPanelSolution;

                case "ThirdPartyPanelModelNumber":
                    // Returns the template's current model number, or an empty string when no
                    // template is attached, in which case the new value is ignored. No
                    // notification is raised here; reassigning the template is the only effect.
                    var modelNumber = string.Empty;
                    if (AssociatedTemplate != null)
                    {
                        modelNumber = AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber);
                        string newModelNumber = (string)propertyValue;
                        if (modelNumber != newModelNumber)
                        {
                            ITemplateParameters param = GetAssociatedTemplate().GetParameters(Parameter.ModelNumber, newModelNumber);
                            DeviceTemplateFactory.Instance.GetTemplate(param).AssignTemplateUser(this);
                        }
                    }
                    return modelNumber;

                case "ThirdPartyPanelDescription":
                    var description = string.Empty;
                    if (AssociatedTemplate != null)
                    {
                        description = AssociatedTemplate.GetProperty<string>(Parameter.Description);
                        string newDescription = (string)propertyValue;

                        // The description is written into the parameters of the shared template
                        // instead of fetching a new template. Every enclosure assigned to that
                        // template sees the change, so each template user is notified, not only
                        // this one.
                        if (description != newDescription)
                        {
                            (AssociatedTemplate as ThirdPartyPanelDeviceTemplate).DeviceTemplateParameters.SetProperty(Parameter.Description, newDescription);

                            AssociatedTemplate.RaiseDescriptionPropertyChangedEvent();
                            var associatedEnclosures = AssociatedTemplate.GetTemplateUsers();
                            foreach (var enclosure in associatedEnclosures)
                            {
                                ((enclosure as Enclosure)).OnPropertyChanged("ThirdPartyPanelDescription");
                            }
                        }
                    }
                    return description;

                case "IsEmergencyController":
                    // Emergency status is pushed down to the child devices and not stored on the
                    // enclosure, and null is returned as the previous value.
                    object oldEmergencyStatus = null;
                    SetEmergencyStatus((bool)propertyValue);
                    return oldEmergencyStatus;

                case "Name":
                    // The base call stores the new name first, so the loops below see it. Sensor
                    // display names are refreshed, and every device whose enclosure info takes the
                    // enclosure's name copies it. For example, renaming to "Panel B" sets each
                    // such device's Name to "Panel B".
                    object oldName = base.SetPropertyInternal(propertyName, propertyValue);
                    foreach (var enclosureDevice in GetEnclosureDevices())
                    {
                        foreach (var sensor in enclosureDevice.ObservableSensors)
                        {
                            sensor.RaiseDisplayNamePropertyChange();
                        }
                    }
                    var panelNameAsEnclosures = GetEnclosureDevices().Where(device => DomainObjectUtilities.HasNameAsEnclosure(device.ModelInfo.EnclosureDeviceInfo));
                    foreach (var panelNameAsEnclosure in panelNameAsEnclosures)
                    {
                        panelNameAsEnclosure.Name = Name;
                    }
                    return oldName;

                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Devices marked always-emergency are forced to true whatever the argument. Devices that
        /// allow it take the enclosure's status, and all other devices are left unchanged.
        /// </summary>
        private void UpdateEmergencyStatusOfNewlyAddedDevice(bool isEmergency, EnclosureDevice device)
        {
            if (device.IsAlwaysEmergency())
                device.IsEmergencyController = true;
            else if(device.CanSetAsEmergency())
                device.IsEmergencyController = isEmergency;
        }

        /// <summary>
        /// Applies the status to every child device that allows it. Always-emergency devices are
        /// skipped so they are never cleared, and devices already at the target value are skipped
        /// so no redundant assignment is made.
        /// </summary>
        internal void SetEmergencyStatus(bool isEmergency)
        {
            ObservableEnclosureDevices.ForEach(device =>{
                if (device.CanSetAsEmergency()&&
                    !device.IsAlwaysEmergency() &&
                    device.IsEmergencyController != isEmergency)
                {
                    device.IsEmergencyController = isEmergency;
                }});
        }

        /// <summary>
        /// Raises the change notification first, then asks the assigned graphical object, if there
        /// is one, to refresh. With no graphical object, only the notification happens.
        /// </summary>
        internal void RefreshGraphicalDataIfRequired(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
            DefaultAssignedGraphicalObject?.UpdateGraphicalData(true);
        }

        /// <summary>
        /// Merges the transfer processor ids of all child devices, dropping duplicates and keeping
        /// first-seen order. For example, devices with ids {5,7} and {7,9} give {5,7,9}. If any ids
        /// were found, the enclosure is mapped to that list with the first id, 5 here, as the third
        /// argument; if none were found, only the enclosure's Id is registered.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override void CompileProcessorsToTransferTo()
        {
            var childEnclosureDevices = GetEnclosureDevices();
            var processorIds = new Collection<uint>();
            foreach (EnclosureDevice enclosureDevice in childEnclosureDevices)
            {
                foreach (var processorId in enclosureDevice.ProcessorsToTransferToIds)
                {
                    if (!processorIds.Contains(processorId))
                    {
                        processorIds.Add(processorId);
                    }
                }
            }

            if (processorIds.Count > 0)
            {
                Infra.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorIds, processorIds[0]);
            }
            else
            {
                Infra.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }

        }

        /// <summary>
        /// Hands the enclosure and its model to the parent, cast to Area, which creates the
        /// graphical device.
        /// </summary>
        internal override void AddGraphicalItem()
        {
            //Battery Ballast Enclosure doesn't have graphical data, hence skipping it.
            if (!IsAutoGeneratedBallast)
            {
                ((Area)BelridorParent).AddGraphicalDevice(this, ModelInfo);
            }
        }

        #region IConnectableOwner Implementation

        /// <summary>
        /// Collects only the link nodes marked as link owner from each child enclosure device,
        /// taken from ChildEnclosureDevices. An enclosure with no devices yields an empty list.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public List<LinkNode> GetOwnerLinkNodes()
        {
            List<LinkNode> ownerLinkNodes = new List<LinkNode>();
            foreach (EnclosureDevice device in ChildEnclosureDevices)
            {
                ownerLinkNodes.AddRange(device.GetLinkNodes().Where(node => node.LinkNodeInfo.IsLinkOwner));
            }
            return ownerLinkNodes;
        }

        #endregion IConnectableOwner Implementation

        /// <summary>
        /// Combines, with bitwise OR, the distinct voltages of switch legs assigned to every device
        /// except DIN-rail power supplies. Legs on two different voltages therefore yield one flag
        /// value holding both. If no leg contributes, the first voltage available for a generic
        /// panel is returned, which needs that list to be non-empty.
        /// </summary>
        public VoltageTypes GetGenericPanelVoltage()
        {
            var voltageTypes = VoltageTypes.None;
            var switchLegs = new List<SwitchLeg>();
            switchLegs.AddRange(
                GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.DINRailPowerSupply).SelectMany(device => device.GetAssignedSwitchLegs()));
            var switchLegVoltages = switchLegs.Select(switchLeg => switchLeg.Voltage).Distinct().ToList();
            switchLegVoltages.ForEach(voltage => { voltageTypes |= voltage; });
            if (voltageTypes == VoltageTypes.None)
            {
                voltageTypes = PowerPanelModelSolution.AvailableVoltagesForGenericPanel.First();
            }
            return voltageTypes;
        }

        /// <summary>
        /// Gets the assignment groups.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<EnclosureAssignmentGroup> GetAssignmentGroups()
        {
            // Grouping is delegated entirely to AssignmentGroupGenerator, which is given this
            // enclosure.
            return AssignmentGroupGenerator.GenerateAssignmentGroups(this);
        }

        /// <summary>
        /// Returns the first device whose Position equals the argument, or null when none matches.
        /// </summary>
        public EnclosureDevice GetEnclosureDeviceAtPosition(uint position)
        {
            var enclosureDevices = GetEnclosureDevices();
            foreach (var enclosureDevice in enclosureDevices)
            {
                if (enclosureDevice.Position == position)
                {
                    return enclosureDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Rename the Enclosure
        /// </summary>
        /// <param name="newName">New name for the enclosure</param>
        public void RenameEnclosure(string newName)
        {
            // Uses the generic SetProperty path with the Name key rather than writing the name
            // field directly.
            SetProperty("Name", newName);
        }

        /// <summary>
        /// Gets sort order of child devices that are on link given.
        /// </summary>
        /// <param name="connection">Connection.</param>
        public IEnumerable<int> GetSortOrderOfChildDeviceOnLink(IConnection connection)
        {
            // Takes each connectable of the child devices that is connected to the given
            // connection, once each. The device is the connectable itself or its owner. Its link
            // order, followed by its shades' link orders, is added when the connection's first
            // type is a power-supply output, when the device has no assigned power-supply output,
            // or when that output needs no T-tap link. A device with no link order adds nothing.
            // The result is sorted ascending, so orders 3, 1 and 2 return 1, 2, 3.
            var sortOrders = new List<int>();
            ObservableEnclosureDevices.SelectMany(ed => ed.GetConnectables())
                .Where(connectable => connectable.ConnectedTo().Any(conn => conn == connection))
                .Distinct()
                .ToList()
                .ForEach(connectable =>
                    {                        
                        var device = connectable is EnclosureDevice? (EnclosureDevice) connectable: connectable.ConnectableOwner as EnclosureDevice;
                        if(connection.ConnectionTypes.First() == OutputConnection.PowerSupplyOutput
                        || device.PowerSupplyOutputAssignedTo == null
                        || !device.PowerSupplyOutputAssignedTo.RequiresTTapLink)
                        {
                            var linkorder = device.GetLinkOrder();
                            if (linkorder != null)
                            {
                                sortOrders.Add(linkorder.Value);
                                sortOrders.AddRange(device.GetAssignedShadesLinkOrder());
                            }
                        }
                    }
                    );
            sortOrders.Sort();
            return sortOrders;
        }

        /// <summary>
        /// To check if component is deletable
        /// </summary>
        /// <param name="componentToDelete">PanelComponent</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments")]
        public bool CanDeleteComponent(IPanelComponent componentToDelete)
        {
            // The QS power-supply check runs before the wire-landing-board check, so a model that
            // matches both is decided by CanDeleteDinRailPowerSupply. Any other component is
            // always deletable.
            if (componentToDelete.ComponentModelInfo.IsPowerSupplyForQSPanel())
            {
                return CanDeleteDinRailPowerSupply();
            }
            if (componentToDelete.ComponentModelInfo.IsWireLandingBoard())
            {
                return CanDeleteWireLandingBoard();
            }
            return true;
        }

        public IList<SplitConnectionInformation> GetConnectionInformationForSplittingConnections()
        {
            // Builds one entry per link or power-supply output that can be split. When the
            // enclosure has processor-wired link connections, each qualifying link is examined;
            // otherwise the shade power-supply outputs on the link are used directly.
            var splitConnectionInformation = new List<SplitConnectionInformation>();

            var connectionInfo = new ConnectionInfo(this);

            var processorWiredLinkConnections = connectionInfo.GetProcessorWiredLinkConnections();

            if(processorWiredLinkConnections.Any())
            {
                //For DinRail enclosures with multiple boards on link, the last device of the TLink might not be from the same dinRail enclosure.
                //Hence we get the processor on the link and find the link node of the processor
                foreach(Link linkConnection in processorWiredLinkConnections)
                {
                    // A link qualifies only if its type supports splitting, it passes CanSplitLink
                    // and it has a TLink. Other links add nothing.
                    if(linkConnection.LinkInfo.LinkType.IsLinkSplittingSupported() && CanSplitLink(linkConnection,this) && linkConnection.TLink != null)
                    {
                        // In a QS DIN-rail panel, the first processor device node on the TLink is
                        // chosen. In other panels, the last device node belonging to this
                        // enclosure is chosen. Both fall back to the first device node when
                        // nothing matches, and a TLink with no device node adds nothing.
                        var connectedProcessorLinkNode = ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel() ?
                            linkConnection.TLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device && node.Device.IsProcessor) :
                            linkConnection.TLink.ObservableChildTLinkNodes.LastOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device && node.Device.GetAncestorObject(ObjectType.Enclosure) == this);
                            
                        if(connectedProcessorLinkNode == null)
                        {
                            connectedProcessorLinkNode = linkConnection.TLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device);
                        }
                            
                        if(connectedProcessorLinkNode != null)
                        {
                            // Each output of the chosen device on this link that needs a T-tap
                            // link produces its own entry. The entry points at the first device
                            // node on that output's TLink and is flagged true when the output
                            // powers exactly one device. When there are no such outputs, the link
                            // itself becomes the entry, with the flag false.
                            var dColonUnits = connectedProcessorLinkNode.Device.GetChildPowerSupplyOutput(linkConnection).Where(pso => pso.RequiresTTapLink);
                            if(dColonUnits.Count() > 0)
                            {
                                foreach(var powerSupplyOutput in dColonUnits)
                                {
                                    var processorTLinkNode = powerSupplyOutput.GetPowerSupplyTLink().ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device);
                                    if(processorTLinkNode!=null)
                                    {
                                        splitConnectionInformation.Add(new SplitConnectionInformation(powerSupplyOutput, processorTLinkNode.Device,powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Count==1));
                                    }
                                }
                            }
                            else
                            {
                                splitConnectionInformation.Add(new SplitConnectionInformation(linkConnection, connectedProcessorLinkNode.Device, false));
                            }
                        }
                    }
                }
            }
            //For EQ processors and Third party Panels where the output is not directly connected to controller
            else
            {
                // Each shade power-supply output is paired with the first device on its own TLink.
                // The flag is true only when exactly one device draws power from that output, and
                // outputs whose TLink has no device node are skipped.
                foreach(PowerSupplyOutput pso in connectionInfo.GetAllShadePowerSupplyOutputOnLink().OfType<PowerSupplyOutput>())
                {
                    var processorTLinkNode = pso.GetPowerSupplyTLink().ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device);
                    if(processorTLinkNode != null)
                    {
                        splitConnectionInformation.Add(new SplitConnectionInformation(pso,processorTLinkNode.Device,pso.ObservableAssignedPowerDrawnDevices.Count==1));
                    }
                }
            }

            return splitConnectionInformation;
        }

        /// <summary>
        /// Allows a split when the link has more than two devices. A link with more than one device
        /// also qualifies for a QS DIN-rail processor enclosure that holds a DIN-rail power supply.
        /// For example, two devices on the link pass only in that DIN-rail processor case, and a
        /// single device never passes.
        /// </summary>
        private static bool CanSplitLink(Link linkConnection, Enclosure enclosure)
        {
            return linkConnection.DevicesOnLink.Count > 2 || (  enclosure.IsQSDinRailPanel
                                                                &&  enclosure.IsProcessor
                                                                && enclosure.ObservableEnclosureDevices.Any(ed=>  ed.EnclosureDeviceType.IsDinRailPowerSupply() 
                                                                                                                  && linkConnection.DevicesOnLink.Count > 1));
        }
    }
}
