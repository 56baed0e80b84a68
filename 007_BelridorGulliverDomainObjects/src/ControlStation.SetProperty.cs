/*
 * Handles edits to a control station's own properties and passes them on to its child devices.
 * When the first device has a template, appearance settings reach every templated device as a
 * replacement template that differs in one parameter; otherwise the station's field is written
 * directly. The station keeps two engraving tallies, isChildDevicesEngravedCompletely and
 * isFaceplateEngravedCompletely. Device list changes, removals, colour changes and personalization
 * changes recompute them, always after the engraving positions in EngravingMembers have been
 * rebuilt or shifted. The remaining members gather report rows, faceplate descriptions, processor
 * transfer targets, model-number inputs and presence-detection links for thermostat and RF Occ/Vac
 * sensor devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that represents Control Station in C# model.
    /// </summary>
    public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood
    {
        #region Public Members
        /// <summary>
        /// Set the property. In the derived classes set the properties which are specific to the derived class.
        /// </summary>
        /// <param name="propertyName">Name of the property to set</param>
        /// <param name="propertyValue">Value of the property to be set</param>
        /// <returns>Returns old value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            #region PreValidation
            // Pre-validation runs before any branch, so a rule registered for this type and
            // property sees the incoming value while every field still holds its old state.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this,
                propertyName, propertyValue);
            #endregion

            // Every branch assigns oldValue before break. The value returned is the property as
            // read before the change, or whatever the base class returns for Name and for unknown
            // properties.
            object oldValue;

            switch (propertyName)
            {
                case "BoxNumber":
                    oldValue = BoxNumber;
                    // The change event fires only when the string differs; setting the same value
                    // returns the old value and marks nothing dirty.
                    if (boxNumber != (string)propertyValue)
                    {
                        boxNumber = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("BoxNumber");
                    }
                    break;

                case "ColorInfo":
                    oldValue = ColorInfo;
                    // templateUpdated lets the notification block below run even when the
                    // station's own colour already equals the new value, as long as some device
                    // template still carried a different one.
                    bool templateUpdated = false;
                    // Templates are reassigned only when the first device has a template, and
                    // inside the loop any device without one is skipped. Example: of two templated
                    // devices, one already on the new colour, only the other is given a new
                    // template. The comparison is between a ColorInfo and an object, so it
                    // compares references.
                    if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate != null)
                    {
                        foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                        {
                            if (controlStationDevice.AssociatedTemplate != null
                                && controlStationDevice.AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) != propertyValue)
                            {
                                AssignUpdatedTemplate(controlStationDevice, Parameter.ColorInfo, propertyValue);
                                templateUpdated = true;
                            }
                        }
                    }
                    // This comparison is also between a ColorInfo and an object, so a different
                    // instance describing the same colour still counts as a change.
                    if (ColorInfo != propertyValue || templateUpdated)
                    {
                        colorInfo = (ColorInfo)propertyValue;
                        // The properties raised after ColorInfo depend on the colour, so bindings
                        // for finish, text colours, custom faceplate model number and faceplate
                        // system refresh together.
                        RaisePropertyChangeAndMarkDirty("ColorInfo");
                        RaisePropertyChangeAndMarkDirty("ColorFinish");
                        RaisePropertyChangeAndMarkDirty("EngravingTextColor");
                        RaisePropertyChangeAndMarkDirty("FaceplateEngravingTextColor");
                        RaisePropertyChangeAndMarkDirty("CustomFaceplateModelNumber");
                        RaisePropertyChangeAndMarkDirty("FaceplateSystem");

                        //All the CSDevices on this CS need to be notified about the Change because of a potential change in CanBeFaceplateEngraved.
                        foreach (ControlStationDevice controlStationDevice in this.ChildControlStationDevices)
                        {
                            // This runs after colorInfo is assigned, so each device reads the new
                            // colour when it re-evaluates.
                            controlStationDevice.OnFaceplateColorChange();
                        }

                        // Engraving is rebuilt only when the old or the new colour is an
                        // architectural glass colour, and both must be non-null. The first
                        // assignment from a null colour never takes this path. Example: moving
                        // from a glass colour to a non-glass colour qualifies, because the old
                        // colour matches.
                        if (colorInfo != null && oldValue != null &&
                            (((BelridorColors)colorInfo.Id).IsArchitecturalGlassColor() ||
                             ((BelridorColors)((ColorInfo)oldValue).Id).IsArchitecturalGlassColor()))
                        {
                            // Positions are rebuilt before the faceplate tally because that tally
                            // counts each device's EngravingPositionList entries.
                            UpdateFaceplateEngravingMembers();
                            ReCalculateChildDevicesFaceplateEngravedState();
                            OnPropertyChanged("IsArchitecturalGlassColorChanged");

                        }
                    }
                    break;

                case "ShadeGroupCount":
                    oldValue = ShadeGroupCount;
                    // This snapshot is taken before any template swap. The final change event is
                    // keyed on it, not on what the getter returns afterwards.
                    int oldShadeGroupCount = ShadeGroupCount;
                    if (oldShadeGroupCount != (int)propertyValue)
                    {
                        // With templates, the new count travels in the reassigned templates and
                        // the shadeGroupCount field is left as it is. Without templates, the field
                        // is written directly.
                        if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate != null)
                        {
                            foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                            {
                                AssignUpdatedTemplate(controlStationDevice, Parameter.ShadeGroupCount, propertyValue);
                            }
                        }
                        else
                        {
                            shadeGroupCount = (int)propertyValue;
                        }
                    }

                    // This pass runs even when the count is unchanged, so setting the same count
                    // again still revalidates the shade columns and refreshes the engraving state.
                    foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                    {
                        //Below logic is used to mark Shade Group buttons as Invalid or Pseudo= depending upon the Shade Group Count
                        foreach (ButtonGroup buttonGroup in controlStationDevice.GetChildButtonGroups())
                        {
                            if (buttonGroup.IsShadeColumn)
                            {
                                // Example: with ShadeGroupCount 2, shade columns numbered 2 or
                                // lower stay valid and column 3 becomes invalid. Groups that are
                                // not shade columns keep their validity.
                                buttonGroup.IsValid = (buttonGroup.ButtonGroupNumber <= ShadeGroupCount) ? true : false;
                            }

                            // Only a device whose ordered-for-engraving flag is already
                            // initialized has that flag reset to its current IsEngraved value and
                            // its applied engraving refreshed.
                            if (controlStationDevice.IsDeviceOrderedForEngravingInitialized)
                            {
                                controlStationDevice.IsDeviceOrderedForEngraving = controlStationDevice.IsEngraved;
                                controlStationDevice.UpdateAppliedEngraving();
                            }
                            ReCalculateChildDevicesEngravedState();
                        }
                        // Area-function validation is limited to shade columns, the only groups
                        // whose validity this branch changes.
                        controlStationDevice.ValidateAreaFunctionForButtonGroups(false, controlStationDevice.GetChildButtonGroups().Where(buttonGroup => buttonGroup.IsShadeColumn));
                    }

                    if (oldShadeGroupCount != (int)propertyValue)
                    {
                        RaisePropertyChangeAndMarkDirty("ShadeGroupCount");
                    }
                    break;

                case "HasTranslucentCover":
                    oldValue = HasTranslucentCover;
                    bool hasTranslucentCover = (bool)propertyValue;
                    if (HasTranslucentCover != hasTranslucentCover)
                    {
                        // This follows the same template-or-field rule as ShadeGroupCount. The
                        // change event is raised below whichever path carried the new value.
                        if (ChildControlStationDevices.Count > 0
                            && ChildControlStationDevices[0].AssociatedTemplate != null)
                        {
                            foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                            {
                                AssignUpdatedTemplate(controlStationDevice, Parameter.HasTranslucentCover, propertyValue);
                            }
                        }
                        else
                        {
                            this.hasTranslucentCover = hasTranslucentCover;
                        }
                        RaisePropertyChangeAndMarkDirty("HasTranslucentCover");
                    }
                    break;
                case "Name":
                    // Name is stored by the base class, which also supplies oldValue. The loop
                    // below only refreshes values that are derived from the station name.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    // The loop bound comes from GetControlStationDevices() but items are read from
                    // childControlStationDevices by the same index, so both must hold the same
                    // devices in the same order.
                    for (int deviceIndex = 0; deviceIndex < GetControlStationDevices().Count; deviceIndex++)
                    {
                        ControlStationDevice controlStationDevice = childControlStationDevices[deviceIndex];
                        if (controlStationDevice.Sensor != null)
                        {
                            //Below code is to update converter property in binding path of RfReceiver Rooms name column in root list when C5 name changed in HE.
                            controlStationDevice.Sensor.RaisePropertyChangeAndMarkDirty("DisplayName");
                        }
                        if (controlStationDevice.ObjectType == ObjectType.SliderControlStationDevice)
                        {
                            SliderControlStationDevice scd = (SliderControlStationDevice)controlStationDevice;
                            // The slider's scene is renamed from a localized string that takes the
                            // new station name, so the scene name follows the station.
                            scd.SliderScene.Name = stringManager.GetString(I18NStringKey.CS_DEVICE_SLIDER_NAME, propertyValue);
                        }
                        if (controlStationDevice.ObjectType == ObjectType.LoadControlStationDevice)
                        {
                            var lcsd = (LoadControlStationDevice)controlStationDevice;
                            // Zones and switch legs of a load device raise Name without any value
                            // changing, so their bindings re-read the name after the station is
                            // renamed.
                            lcsd.GetDeviceZones().ToList().ForEach(zone =>
                            {
                                zone.RaisePropertyChangeAndMarkDirty("Name");
                            });
                            lcsd.GetDeviceSwitchLegs().ToList().ForEach(swl =>
                            {
                                swl.RaisePropertyChangeAndMarkDirty("Name");
                            });
                        }
                    }
                    break;
                case "CustomSortOrder":
                    oldValue = CustomSortOrder;
                    // The value is compared through Convert.ToInt32 but stored with a direct
                    // unboxing cast, so it must be a boxed int when it differs.
                    if (customSortOrder != Convert.ToInt32(propertyValue))
                    {
                        customSortOrder = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("CustomSortOrder");
                    }
                    break;

                case "ButtonKitStyle":
                    oldValue = ButtonKitStyle;
                    // The ButtonKitStyle setter does all the change handling; this branch raises
                    // no event itself.
                    ButtonKitStyle = (OpeningType)propertyValue;
                    break;

                case "UsePicoPedestal":
                    oldValue = UsePicoPedestal;
                    bool usePicoPedestal = (bool)propertyValue;
                    var csdTemplateUpdated = false;
                    // Devices whose template already carries the requested pedestal value are
                    // skipped. csdTemplateUpdated still forces the notification when only
                    // templates changed.
                    if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate != null)
                    {
                        foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                        {
                            if (controlStationDevice.AssociatedTemplate != null
                                && controlStationDevice.AssociatedTemplate.GetProperty<bool>(Parameter.UsePicoPedestal) != usePicoPedestal)
                            {
                                AssignUpdatedTemplate(controlStationDevice, Parameter.UsePicoPedestal, propertyValue);
                                csdTemplateUpdated = true;
                            }
                        }
                    }
                    if (UsePicoPedestal != usePicoPedestal || csdTemplateUpdated)
                    {
                        this.usePicoPedestal = usePicoPedestal;
                        RaisePropertyChangeAndMarkDirty("UsePicoPedestal");
                        // The property is read after the field is written. When it is true, the
                        // cord-mount option is switched off through its property, and the
                        // cord-mount branch switches the pedestal off the same way.
                        if (UsePicoPedestal)
                        {
                            UsePicoCordMount = false;
                        }
                    }
                    break;

                case "UsePicoCordMount":
                    oldValue = UsePicoCordMount;
                    usePicoPedestal = (bool)propertyValue;
                    csdTemplateUpdated = false;
                    if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate != null)
                    {
                        foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
                        {
                            if (controlStationDevice.AssociatedTemplate != null
                                && controlStationDevice.AssociatedTemplate.GetProperty<bool>(Parameter.UsePicoCordMount) != usePicoPedestal)
                            {
                                AssignUpdatedTemplate(controlStationDevice, Parameter.UsePicoCordMount, propertyValue);
                                csdTemplateUpdated = true;
                            }
                        }
                    }
                    if (UsePicoCordMount != usePicoPedestal || csdTemplateUpdated)
                    {
                        RaisePropertyChangeAndMarkDirty("UsePicoCordMount");
                        // This mirrors the pedestal branch: when the property reads true,
                        // UsePicoPedestal is set false through its property.
                        if (UsePicoCordMount)
                        {
                            UsePicoPedestal = false;
                        }
                    }
                    break;

                case "PicoAdapterKitRequired":
                    oldValue = PicoAdapterKitRequired;
                    if (picoAdapterKitRequired != (bool)propertyValue)
                    {
                        picoAdapterKitRequired = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("PicoAdapterKitRequired");
                    }
                    break;

                case "CustomFaceplateModelNumber":
                    oldValue = CustomFaceplateModelNumber;
                    if (customFaceplateModelNumber != (string)propertyValue)
                    {
                        customFaceplateModelNumber = (string)propertyValue;
                        //If the user updates the customFaceplateModelNumber Manually, its set to true.
                        //This is needed since the customFaceplateModelNumber is getting updated for Duplex CS Devices.
                        if (!string.IsNullOrEmpty(customFaceplateModelNumber))
                        {
                            // Once a non-empty number is set, the user-defined flag stays true.
                            // Clearing the number to empty does not reset it here.
                            IsCustomFaceplateModelNumberUserDefined = true;
                        }

                        RaisePropertyChangeAndMarkDirty("CustomFaceplateModelNumber");
                    }
                    break;
                case "PersonalizationId":
                    oldValue = PersonalizationId;
                    // The comparison is between nullable Guids, so null and any Guid count as
                    // different. Clearing a personalization therefore also triggers the
                    // recalculation.
                    Guid? newPersonalizationId = (Guid?)propertyValue;
                    if (PersonalizationId != newPersonalizationId)
                    {
                        personalizationId = newPersonalizationId;
                        // Child engraved state is recomputed before PersonalizationId is raised,
                        // so listeners reacting to it see the updated tallies.
                        ReCalculateChildDevicesEngravedState();
                        RaisePropertyChangeAndMarkDirty("PersonalizationId");
                    }
                    break;
                default:
                    // Any other property is handled by the base class, which also returns its old
                    // value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Compiles the processors to which this control station is transferred.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Processor ids are deduplicated in first-seen order across all devices, and the first
            // id becomes the primary entry passed to the map. Example: devices with [3,5] and
            // [5,7] give [3,5,7], with 3 first.
            List<uint> processors = new List<uint>();
            foreach (ControlStationDevice csd in GetControlStationDevices())
            {
                foreach (uint id in csd.ProcessorsToTransferToIds)
                {
                    if (!processors.Contains(id))
                    {
                        processors.Add(id);
                    }
                }
            }
            if (processors.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processors, processors[0]);
            }
            else
            {
                // With no processors, the station is registered by its Id alone.
                ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Returns the list of all the ComponentLinks on the nestedChildren of this ControlStation.
        /// </summary>
        /// <returns></returns>
        public List<LinkNode> GetOwnerLinkNodes()
        {
            // Only link nodes flagged IsLinkOwner are collected, in device order. A new list is
            // built on each call.
            List<LinkNode> ownerLinkNodesList = new List<LinkNode>();
            foreach (ControlStationDevice controlStationDevice in this.ChildControlStationDevices)
            {
                ownerLinkNodesList.AddRange(controlStationDevice.GetLinkNodes().Where(node => node.LinkNodeInfo.IsLinkOwner));
            }
            return ownerLinkNodesList;
        }
        /// <summary>
        /// This method will be called from application layer to get the parameter's below to get
        /// consolidated sign out report for Engraving
        /// </summary>
        public List<object> GetConsolidatedEngravingReportParameters()
        {
            #region Report Parameters as List<Object>
            if (IsSupportedInEngravingReport)
            {
                // The list is positional: six station values, then one engraved text per engraving
                // position, then one nested list per device. A station not supported in the report
                // gets an empty list, never null.
                List<object> reportParameterList = new List<object>();

                //Control Station Parameters
                reportParameterList.Add(FaceplateSystemInfo?.Id);
                // The null-conditional access adds a null entry when an info is missing, so every
                // slot keeps its fixed position.
                reportParameterList.Add(ColorInfo?.Id);
                reportParameterList.Add(FaceplateModelInfo?.Id);
                reportParameterList.Add(FaceplateEngravingTextColor?.Id);
                reportParameterList.Add(this.GetControlStationDevices().Count);
                reportParameterList.Add(this.BelridorModelNumber);

                // The number of text entries varies with EngravingMembers, and they are added in
                // that collection's order.
                foreach (var engravingPosition in this.EngravingMembers)
                {
                    reportParameterList.Add(engravingPosition.CompleteUserEngravedText);
                }

                //Control Sattion Device Collection
                foreach (ControlStationDevice csd in this.ObservableControlStationDevices)
                {
                    reportParameterList.Add(csd.GetConsolidatedEngravingReportParameters());
                }

                return reportParameterList;
            }
            else
            {
                return new List<object>();
            }
            #endregion
        }

        /// <summary>
        /// Gets the description corresponding to a custom faceplate.  Returns a localized <see cref="string"/> representing
        /// an itemized list of all control station devices contained in this control station.
        /// </summary>
        /// <param name="culture">The specified culture to localize the string.
        /// If culture is null, it's localized to the current culture.</param>
        /// <returns>An itemized list of descriptions for each control station device contained in this control station.
        /// </returns>
        public string GetDescriptionForCustomFaceplate(CultureInfo culture = null)
        {
            // The text is built as: gang box size label, box size, two labels, then one localized
            // card entry per device. Each entry is filled with a superscripted ordinal and the
            // device's own description.
            StringBuilder descriptionForCustomFaceplate = new StringBuilder();
            string spacingString = " ";

            IBelridorI18NReaderInstance i18nInstance = BelridorI18NReader.GetReader().GetInstance();

            descriptionForCustomFaceplate.Append(i18nInstance.GetString(I18NStringKey.CS_GANG_BOX_SIZE, culture)).Append(spacingString);
            descriptionForCustomFaceplate.Append(this.BoxSize).Append(spacingString);
            descriptionForCustomFaceplate.Append(i18nInstance.GetString(I18NStringKey.CS_CONTROL_STATION, culture)).Append(spacingString);
            descriptionForCustomFaceplate.Append(i18nInstance.GetString(I18NStringKey.CS_CONTROL_STATION_DEVICES, culture)).Append(spacingString);

            // The ordinal starts at 1 and follows GetControlStationDevices order. Example: two
            // devices give entries for 1 and 2. No spacing is appended between entries, so any
            // separator comes from the localized format.
            int deviceIndex = 1;
            foreach (ControlStationDevice controlStationDevice in this.GetControlStationDevices())
            {
                descriptionForCustomFaceplate.Append(i18nInstance.GetString(I18NStringKey.CS_SPECIFIC_CARD, culture,
                    AppendNumericalSuperscript(deviceIndex), controlStationDevice.GetDeviceDescription(culture)));
                deviceIndex++;
            }

            return descriptionForCustomFaceplate.ToString();
        }

        internal static void SortControlStationsBySortOrder(List<ControlStation> controlStations)
        {
             // The caller's list is sorted in place with ControlStationSortOrderComparer, and no
             // copy is made.
             controlStations.Sort(new ControlStationSortOrderComparer());
        }
        /// <summary>
        /// Check if this ControlStation DoesSupport This Color
        /// </summary>
        /// <param name="colorInfo"></param>
        public bool DoesSupportColor(ColorInfo colorInfo)
        {
            // This first pass only checks whether any device class supports PICO, and it stops at
            // the first match.
            var isPicoPresent = false;
            foreach (ControlStationDevice controlStationDevide in this.ChildControlStationDevices)
            {
                if (controlStationDevide.DeviceClassType.IsDeviceClassSupportedForPICO())
                {
                    isPicoPresent = true;
                    break;
                }
            }

            foreach (ControlStationDevice controlStationDevide in this.ChildControlStationDevices)
            {
                // A device that lacks the colour gives false only when no PICO-capable device is
                // present and the station's current colour, not the argument, is other than
                // Mother_Of_Pearl. A station with no devices returns true.
                if (!controlStationDevide.ModelInfo.DoesSupportColor(colorInfo.Id)
                    && !isPicoPresent
                    && this.ColorInfo.Id != (uint)BelridorColors.Mother_Of_Pearl)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a ControlStationDevice of a specified type is present in the ControlStation.
        /// </summary>
        /// <param name="csdType">Type of the ControlStationDevice to be searched in this ControlStation.</param>
        /// <returns>True if a ControlStationDevice of a specified type is found in this ControlStation.</returns>
        public bool HasControlStationDeviceOfType(ControlStationDeviceType csdType)
        {
            var controlStationDevices = this.GetControlStationDevices();

            // Any stops at the first match. ModelInfo.ControlStationDeviceInfo is read without a
            // null check, so every device must have one.
            var csdExists = controlStationDevices.Any(
                controlStationDevice => controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == csdType);

            return csdExists;
        }

        /// <summary>
        /// Gets first ControlStationDevice of a specified type that's present in the ControlStation.
        /// </summary>
        /// <param name="csdType">Type of the ControlStationDevice to be searched in this ControlStation.</param>
        /// <returns>ControlStationDevice of a specified type that's present in the ControlStation.</returns>
        public ControlStationDevice GetFirstControlStationDeviceOfType(ControlStationDeviceType csdType)
        {
            var controlStationDevices = this.GetControlStationDevices();

            // The match is the first in GetControlStationDevices order; null is returned when no
            // device matches.
            var firstCsdOfSpecifiedType = controlStationDevices.FirstOrDefault(
                controlStationDevice => controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == csdType);

            return firstCsdOfSpecifiedType;
        }

        #endregion

        #region Internal Members

        private void UpdateLoadInterfaceForAllControlStationDevice()
        {
            var controlStationDevices = this.GetControlStationDevices();
            foreach (ControlStationDevice controlStationDevice in controlStationDevices)
            {
                // Only devices with at least one child switch-leg controller have their load
                // interface updated.
                if (controlStationDevice.ChildSwitchLegControllers.Count > 0)
                {
                    controlStationDevice.UpdateLoadInterface();
                }
            }
        }

        /// <summary>
        /// Validate and fix the database integrity issues related to the domain object and its direct children.
        /// </summary>
        /// <returns>List of database integrity issues detected</returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Integrity checking and fixing are handed entirely to the association resolver, whose
            // list of issues is returned as it is.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Gets the Zones assigned from an outside Control Station/Step Dimmer.
        /// </summary>
        /// <returns>Enumerable of zones that are assigned from an outside Control Station/Step Dimmer.</returns>
        public IEnumerable<GraphicalDomainObjectBase> GetRemotelyAssignedZones()
        {
            // The query walks devices to their remotely assigned zones, each zone's switch legs
            // and each leg's fixture assignments, and yields every assignment's default graphical
            // object. It is deferred, so it reflects the model when enumerated, and duplicates are
            // not removed.
            return this.ObservableControlStationDevices.SelectMany(csd => csd.GetRemotelyAssignedZones())
                .SelectMany(zone => zone.GetAssignedSwitchLegs()
                    .SelectMany(swl => swl.GetFixtureAssignments().Select(fa => fa.DefaultAssignedGraphicalObject)));
        }

        private void AssignUpdatedTemplate(ControlStationDevice device, string propertyName, object propertyValue)
        {
            // A device without a template is left unchanged. Otherwise the current template
            // supplies its parameters with one value replaced, the factory returns the matching
            // template and the device becomes its user.
            if (device.AssociatedTemplate != null)
            {
                ITemplateParameters tp = device.AssociatedTemplate.GetParameters(propertyName, propertyValue);
                DeviceTemplateReadOnly newTemplate = DeviceTemplateFactory.Instance.GetTemplate(tp);
                newTemplate.AssignTemplateUser(device);
            }
        }

        private void AssignUpdatedTemplateAfterMove(ControlStationDevice device)
        {
            // Used after a device has moved. The parameters keep the old template's values except
            // colour, pedestal and cord mount, which come from the new context. Casting
            // BelridorParent to ControlStation means the device must already sit under a control
            // station.
            if (device.AssociatedTemplate != null)
            {
                ITemplateParameters tp = device.AssociatedTemplate.GetParameters();
                tp.SetProperty(Parameter.ColorInfo, GetColorInfoForUpdatedTemplate(device));
                tp.SetProperty(Parameter.UsePicoPedestal, UsePicoPedestalForUpdatedTemplate(device));
                tp.SetProperty(Parameter.UsePicoCordMount, ((ControlStation)device.BelridorParent).UsePicoCordMount);

                DeviceTemplateReadOnly newTemplate = DeviceTemplateFactory.Instance.GetTemplate(tp);
                newTemplate.AssignTemplateUser(device);
            }
        }

        /// <summary>
        /// Load interfaces are updated first, then engraving positions are rebuilt, then the two
        /// tallies that read those positions run. Last, bindings for the custom faceplate number
        /// and custom-faceplate flag are refreshed.
        /// </summary>
        internal void OnControlStationDeviceListChanged()
        {
            UpdateLoadInterfaceForAllControlStationDevice();
            UpdateFaceplateEngravingMembers();
            ReCalculateChildDevicesEngravedState();
            ReCalculateChildDevicesFaceplateEngravedState();
            OnPropertyChanged("CustomFaceplateModelNumber");
            OnPropertyChanged("IsControlStationHavingCustomFaceplate");
        }

        internal void MoveForwardChildrenProperties(ControlStationDevice controlStationDevice, int startIndex)
        {
            // Nothing moves when no device sits at or beyond startIndex. Otherwise positions shift
            // from the device's GangPosition by its position count. Example: a device with 3
            // positions at gang position 1 shifts the positions from 1 onward by 3.
            if (this.ChildControlStationDevices.Count > startIndex)
            {
                this.EngravingMembers.MoveForwardChildrenProperties(
                    controlStationDevice.GangPosition, controlStationDevice.EngravingPositionList.Count);
            }
        }

        internal void MoveBackwardChildrenProperties(ControlStationDevice controlStationDevice, int startIndex)
        {
            // Unlike the forward variant, startIndex here is both the guard and the index the
            // backward shift starts from.
            if (this.ChildControlStationDevices.Count > startIndex)
            {
                this.EngravingMembers.MoveBackwardChildrenProperties(startIndex, controlStationDevice.EngravingPositionList.Count);
            }
        }

        internal void MoveForwardChildrenPropertiesWithInSameControlStation(
            ControlStationDevice controlStationDevice, int startIndex, int targetIndex)
        {
            // For a reorder within one station, the device's positions move from startIndex to
            // targetIndex, with no device-count check.
            this.EngravingMembers.MoveForwardChildrenProperties(startIndex,
                controlStationDevice.EngravingPositionList.Count, targetIndex);
        }

        internal void MoveBackwardChildrenPropertiesWithInSameControlStation(
            ControlStationDevice controlStationDevice, int startIndex,
            int targetIndex)
        {
            this.EngravingMembers.MoveBackwardChildrenProperties(startIndex, controlStationDevice.EngravingPositionList.Count, targetIndex);
        }

        /// <summary>
        /// After a device moved within this station from oldPosition to newPosition, shifts the
        /// engraving properties of the devices it passed by one gang: down the list (the list's
        /// backward copy, each group taking the next one's) when it moved later, up the list (the
        /// forward copy) when it moved earlier.
        /// </summary>
        internal void CopyEngravingPropertiesWithInSameControlStation(ControlStationDevice controlStationDevice, int oldPosition, int newPosition)
        {
            if (newPosition > oldPosition)
            {
                this.MoveBackwardChildrenPropertiesWithInSameControlStation(controlStationDevice, oldPosition, newPosition);
            }
            else if (newPosition < oldPosition)
            {
                this.MoveForwardChildrenPropertiesWithInSameControlStation(controlStationDevice, newPosition, oldPosition);
            }
        }

        /// <summary>
        /// The faceplate engraving positions that CopyEngravingPropertiesFromOldControlStation took
        /// from a pasted device, with the gang index of the device they are pasted onto; the next
        /// PasteEngravingPropertiesToNewControlStation applies them and clears this.
        /// </summary>
        private static (int GangIndex, List<EngravingPosition> Positions)? copiedFaceplateEngraving;

        /// <summary>
        /// Takes the faceplate engraving of a device that is pasted to gang index index of another
        /// station, and returns the faceplate engraving style of the station it comes from.
        /// </summary>
        internal static EngravingStyle CopyEngravingPropertiesFromOldControlStation(int index, ControlStationDevice sourceControlStationDevice)
        {
            copiedFaceplateEngraving = (index, sourceControlStationDevice.EngravingPositionList);
            return ((ControlStation)sourceControlStationDevice.BelridorParent).FaceplateEngravingStyle;
        }

        /// <summary>
        /// Gives this station the copied faceplate engraving style, and the positions of the
        /// pasted device's column the copied texts, slot by slot as far as both have slots.
        /// </summary>
        internal void PasteEngravingPropertiesToNewControlStation(EngravingStyle oldFaceplate)
        {
            oldFaceplate.CopySingleChildProperty(this.FaceplateEngravingStyle);
            if (copiedFaceplateEngraving is { } copied)
            {
                List<EngravingPosition> targetPositions = this.EngravingMembers
                    .Where(engravingPosition => (engravingPosition.PositionInfo as FaceplateEngravingPositionInfo)?.StartColumn == copied.GangIndex + 1)
                    .OrderBy(engravingPosition => engravingPosition.EngravingSlotNumber).ToList();
                for (int i = 0; i < Math.Min(targetPositions.Count, copied.Positions.Count); i++)
                {
                    copied.Positions[i].CopySingleChildProperty(targetPositions[i]);
                }
                copiedFaceplateEngraving = null;
            }
        }

        /// <summary>
        /// The station's colour as the device's model offers it, for a device whose template is
        /// updated; without a station colour, the device's faceplate system default.
        /// </summary>
        private ColorInfo GetColorInfoForUpdatedTemplate(ControlStationDevice device)
        {
            ColorInfo stationColor = this.ColorInfo ?? device.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo?.DefaultColor;
            return stationColor == null ? null : DomainObjectUtilities.GetUpdatedColorInfoFromAvailableColors(stationColor, device.ModelInfo);
        }

        /// <summary>
        /// A pedestal applies only to a Pico, and only when the station uses one.
        /// </summary>
        private bool UsePicoPedestalForUpdatedTemplate(ControlStationDevice device)
        {
            return device.ModelInfo.ControlStationDeviceInfo.IsPico && this.UsePicoPedestal;
        }

        internal void OnChildControlStationDeviceRemoved(ControlStationDevice controlStationDevice)
        {
            // The removed device's positions are shifted back first, then the presence-detection
            // links are released. Engraving state is recomputed on the shifted positions, and the
            // graphical item is updated last with false.
            this.MoveBackwardChildrenProperties(controlStationDevice, controlStationDevice.GangPosition);
            RemovePDGroupPDIndicatorAssociationForRFOccVacSensor(controlStationDevice);
            this.OnControlStationDeviceListChanged();
            this.AddOrUpdateGraphicalItem(controlStationDevice, false);
        }

        internal void RaiseInlcudedFaceplatePropertyChange()
        {
            // Only notifies; no state is changed here.
            OnPropertyChanged("IsFaceplateIncludedWithBaseKit");
            OnPropertyChanged("IsFaceplateOrderedForEngraving");
        }


        /// <summary>
        /// Recalculates the faceplate engraved state by checking the engraved state of child control station devices.
        /// </summary>
        public void ReCalculateChildDevicesFaceplateEngravedState()
        {
            // Devices with engraving positions count as one unit each. A GRAFIK T hybrid keypad
            // without such positions counts once per button instead.
            int totalEngraved = 0;
            int totalEngravable = 0;
            foreach (var controlStationDevice in this.ChildControlStationDevices)
            {
                //if EngravingPostionList is not empty, it can be a 5-Gang Keypad,
                //which does not have engraving below buttons
                if (controlStationDevice.EngravingPositionList.Count > 0)
                {
                    totalEngravable++;
                    if (controlStationDevice.EngravingPositionList.Any(engravingPosition => engravingPosition.IsEngraved))
                    {
                        totalEngraved++;
                    }
                }
                //2D Kepad (GRAFIK T Hybrid Keypad)
                else if (controlStationDevice.IsGrafikTHybridKeypad)
                {
                    foreach (KeypadButton keypadButton in controlStationDevice.ChildButtons)
                    {
                        totalEngravable++;
                        if (keypadButton.ObservableEngravingPositions.Any(engravingPosition => engravingPosition.IsEngraved))
                        {
                            totalEngraved++;
                        }
                    }
                }
            }

            // The faceplate counts as complete when nothing is engravable, nothing is engraved, or
            // everything is; only a partial mix gives false. Example: 3 engravable with 1 engraved
            // gives false, while 0 or 3 engraved gives true.
            if (totalEngravable == 0 || totalEngraved == 0 || totalEngravable == totalEngraved)
            {
                this.isFaceplateEngravedCompletely = true;
            }
            else
            {
                this.isFaceplateEngravedCompletely = false;
            }
            this.OnPropertyChanged("IsFaceplateEngravedCompletely");
            this.OnPropertyChanged("IsFaceplateOrderedForEngraving");
        }

        /// <summary>
        /// Creates PDGroupPDIndicatorAssociations For can_contribute_to_presence_detection Control Station Device
        /// </summary>
        public void CreatePDGroupPDIndicatorAssociationsForCSD(ControlStationDevice controlStationDevice)
        {
            // Nothing happens unless the project has a presence-detection group. The device is
            // offered for contribution only when it has no associations yet, so repeated calls add
            // none.
            if (Project.Fetch().PresenceDetectionGroupExists() == true)
            {
                if (!controlStationDevice.AssignedPDGroupPDIndicatorAssociations.Any())
                {
                    DomainObjectUtilities.ContributeToPresenceDetectionIfApplicable(controlStationDevice);
                }
                //Checking for myRoom Palladiom thermostat and RF Occ/Vac Sensor McM.
                if (controlStationDevice.IsMyRoomPalladiomThermostat || controlStationDevice.IsRFOccVacSensor)
                {
                    // For thermostat and RF Occ/Vac devices, the enclosing Area's occupancy group
                    // is offered as well when it has no associations. The as-cast result is used
                    // without a null check, so the station must sit under an Area.
                    Area area = this.GetAncestorObject(ObjectType.Area) as Area;
                    if (!area.OccupancyGroupAssignedTo.AssignedPDGroupPDIndicatorAssociations.Any())
                    {
                        DomainObjectUtilities.ContributeToPresenceDetectionIfApplicable(area.OccupancyGroupAssignedTo);
                    }
                }
            }
        }

        /// <summary>
        /// Removes PDGroupPDIndicatorAssociations For RF Occ/Vac Sensor Mcm.
        /// </summary>
        public void RemovePDGroupPDIndicatorAssociationForRFOccVacSensor(ControlStationDevice controlStationDevice)
        {
            // The Area lookup runs before the device-type check, so the station must sit under an
            // Area even for devices this method ignores.
            Area area = this.GetAncestorObject(ObjectType.Area) as Area;
            if (controlStationDevice.IsMyRoomPalladiomThermostat || controlStationDevice.IsRFOccVacSensor)
            {
                // The occupancy group stops contributing only when all of these hold: a
                // presence-detection group exists, no occupancy sensor participates, no vacancy
                // sensor is present, and the group still has associations.
                if (Project.Fetch().PresenceDetectionGroupExists() == true
                           && !area.HasOccupancySensorParticipatingInAreaOccupancy()
                           && !area.HasVacancySensor()
                           && area.OccupancyGroupAssignedTo.AssignedPDGroupPDIndicatorAssociations.Any())
                {
                    DomainObjectUtilities.StopContributingToPresenceDetection(area.OccupancyGroupAssignedTo);
                }
            }
        }

        /// <summary>
        /// Recalculates the engraved state by checking the engraved state of child control station devices.
        /// </summary>
        public void ReCalculateChildDevicesEngravedState()
        {
            int totalEngraved = 0;
            int totalEngravable = 0;
            foreach (var controlStationDevice in this.ChildControlStationDevices)
            {
                // Only devices that support engraving and are neither HWI keypads nor GRAFIK T
                // hybrid keypads are counted.
                if (controlStationDevice.IsEngravingSupported
                    && !(controlStationDevice.ModelInfo.IsHWIKeypad())
                    && !controlStationDevice.IsGrafikTHybridKeypad)
                {
                    totalEngravable++;
                    if (controlStationDevice.IsEngravedCompletely)
                    {
                        totalEngraved++;
                    }
                }
            }

            // Unlike the faceplate tally, zero engraved among counted devices gives false.
            // Example: 2 counted with 1 complete gives false, and 0 counted gives true.
            if (totalEngravable == 0 || totalEngravable == totalEngraved)
            {
                this.isChildDevicesEngravedCompletely = true;
            }
            else
            {
                this.isChildDevicesEngravedCompletely = false;
            }
            // The faceplate properties are re-raised here only when below-button faceplate
            // engraving is supported. The faceplate flag itself is not recomputed by this method.
            if (IsFaceplateEngravingBelowButtonSupported)
            {
                this.OnPropertyChanged("IsFaceplateEngravedCompletely");
                this.OnPropertyChanged("IsFaceplateOrderedForEngraving");
            }
            this.OnPropertyChanged("IsChildDevicesEngravedCompletely");
        }

        /// <summary>
        /// Checks, if we want to shows the control station devices
        /// within control station in Installation report
        /// </summary>
        /// <param></param>
        /// <returns>true or false</returns>
        public bool ShouldAddInInstallationReport()
        {
            // The result is true when any device has ControlStationDeviceInfo and matches one of
            // the listed types, classes, legacy GRX models or a Pico wall mount. Devices without
            // the info are skipped, and a station with no devices returns false.
            if (this.ObservableControlStationDevices.Any(d => d.ModelInfo.ControlStationDeviceInfo != null &&
                (d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.ShouldAddInInstallationReport() ||
                 d.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.Keyed_Input ||
                 d.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.GRX_Passive ||
                 d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EclipseControlStationDevice ||
                 d.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassType.ControlStationPicoModularSingleGang ||
                 d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTouchscreenDeviceType ||
                 d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikPushbuttonKeypadDeviceType ||
                 d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikKeypadDeviceType ||
                 d.ModelInfo.IsGRXLegacyDevice() ||
                 this.IsPicoWallMount(d))))
            {
                return true;
            }
            return false;
        }

        private ControlStationParameters GetDeviceParameters(ReadOnlyCollection<ControlStationDevice> controlStationDevices)
        {
            // The device infos keep the order of the given collection, and the station settings
            // are copied alongside them for FaceplateCalculator.
            List<ControlStationDeviceInfo> controlStationDeviceInfoList = new List<ControlStationDeviceInfo>();
            foreach (ControlStationDevice controlStationDevice in controlStationDevices)
            {
                controlStationDeviceInfoList.Add(controlStationDevice.ModelInfo.ControlStationDeviceInfo);
            }
            ControlStationParameters deviceParameters = new ControlStationParameters();
            deviceParameters.ColorInfo = this.ColorInfo;
            deviceParameters.BoxSize = this.BoxSize;
            // AdapterColor is the first non-null adapter colour among the devices, or null when
            // none has one.
            deviceParameters.AdapterColor = controlStationDevices.Select(csd => csd.AdapterColor).FirstOrDefault(adapterColor => adapterColor != null);
            // For product types not matched by IsQuantumResiOrRadioRa3, the engraving code is read
            // from the first device, so the collection must not be empty there; matched types
            // always use Default.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                deviceParameters.AppliedEngravingCode = controlStationDevices[0].AppliedEngravingCode;
            }
            else
            {
                deviceParameters.AppliedEngravingCode = EngravingCodeType.Default;
            }
            deviceParameters.HasTranslucentCover = this.HasTranslucentCover;
            deviceParameters.IsEngraved = CheckIfControlStaionIsEngraved(true);
            deviceParameters.ShadeGroupCount = this.ShadeGroupCount;
            deviceParameters.ControlStationDeviceInfoList = controlStationDeviceInfoList.AsReadOnly();
            deviceParameters.UsePicoPedestal = UsePicoPedestal;
            deviceParameters.UsePicoCordMount = UsePicoCordMount;
            deviceParameters.IsFaceplateEngraved = IsFaceplateEngraved;
            return deviceParameters;
        }

        /// <summary>
        /// Checks the focus tree & returns the belridor model number for a control station if it is a grafikeye.
        /// </summary>
        /// <returns></returns>
        public string FetchBelridorModelNumber()
        {
            string modelNumber = String.Empty;
            ReadOnlyCollection<ControlStationDevice> focussedControlStationDevices = this.GetControlStationDevices();
            // The calculator path needs a matched product type, at least one device and a first
            // child in the Sunnata family. Every other case returns BelridorModelNumber unchanged.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && focussedControlStationDevices.Count > 0 &&
                    this.ChildControlStationDevices[0].DeviceFamilyType == DeviceFamily.Sunnata)
            {
                modelNumber = FaceplateCalculator.GetBelridorModelNumberForGrafikEyeFamilyIrrespectiveOfColorAndEngraving(GetDeviceParameters(focussedControlStationDevices));
            }
            else
            {
                modelNumber = this.BelridorModelNumber;
            }

            return modelNumber;
        }
        #endregion
    }
}
