/*
 * Links keypad-type devices to a preset's assignments and reads or writes their level, locked
 * level, delay, backlight and status-intensity values for the scene editor. Each device holds
 * three separate association slots: the main level assignment, a backlight-intensity assignment
 * and a status-intensity assignment, and most methods first pick a slot by command group or
 * command type. Area-level methods reach their devices through the area's device collection,
 * filtered by the control types mapped to the current assign type. When a preset is selected, its
 * assignments are first linked into the device slots and the area's shown level is refreshed. Only
 * then is each area's active-object count raised, once per distinct device.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Base-class hook implementations for the QSDevices assign type; every override works on
    /// device model views and their parent area, never on the preset data directly except through
    /// its assignment collection.
    /// </summary>
    public class QSDevicesAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        /// <summary>
        /// Fixes the handler's assign type to QSDevices, which selects the control-type mapping
        /// used by the leaf-area filters below.
        /// </summary>
        public QSDevicesAssignableObjectHandler()
            : base(AssignObjectType.QSDevices)
        {
        }

        #region Protected Methods

        #region Methods for remove preset assignment

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            // Dictionary indexer, so a missing entry for the current assign type throws
            // KeyNotFoundException instead of yielding an empty list.
            IList<ControlType> controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[CurrentAssignObjectType];
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            if (areaModelView != null)
            {
                foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
                {
                    // Each device of a mapped control type loses its assignments and lowers its
                    // area's QSDevices count by one, whether or not it had an assignment in this
                    // preset; a non-area argument does nothing.
                    if (controlTypes.Contains(deviceModelView.ControlType))
                    {
                        presetModelView.RemoveAllPresetAssignmentsOfAssignableObject(deviceModelView);
                        areaModelView.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.QSDevices);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the leaf-area variant above, this removes only the given object's assignments and
        /// leaves the area's active-object count untouched.
        /// </summary>
        protected override void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset)
        {
           preset.RemoveAllPresetAssignmentsOfAssignableObject(assignableObject);
        }

        #endregion

        #region Methods for get level value

        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            // The area's own stored level is trusted only when it has at least one active control
            // device and all of them agree; otherwise the generic per-object lookup below decides.
            if (assignableObjectModelView.DescendantActiveControlDeviceCount != 0 && !assignableObjectModelView.IsVaryingLevelValue)
            {
                return assignableObjectModelView.LevelValue;
            }
            return GetSelectedLevelValueInternal(assignableObjectModelView);
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject levelValue = null;
            // The match needs both the level and the command type to be equal, so two entries with
            // the same number but different commands stay distinct; the result is null when
            // nothing is associated or no entry matches.
            PresetAssignmentModelView presetAssignemntMV = assignableObjectModelView.AssociatedPresetAssignmentModelView;
            if (presetAssignemntMV != null)
            {
                levelValue = GetLevelValueCollectionInternal(assignableObjectModelView)
                    .FirstOrDefault(i => i.DisplayValue == presetAssignemntMV.Level
                            && i.DisplayObjectCommand == presetAssignemntMV.AssignmentCommandType);
            }

            return levelValue;
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView assignableObjectModelView)
        {
            // Areas always offer the default parameter list of the Dimmer
            // control type, whatever devices the area actually holds.
            List<ParameterValueDisplayObject> areaDevicesCollection = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmer);
            return areaDevicesCollection;
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObject = null;
            // Only device model views get a list; any other assignable object gets null.
            if (assignableObjectModelView is DeviceModelViewBase)
            {
				// Outlets are restricted to the ReceptacleSwitch command group, while every other
				// device gets the object's full default list.
				if ( assignableObjectModelView.ControlType == ControlType.ReceptacleSwitch )
				{
                    parameterValueDisplayObject = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.ReceptacleSwitch));
				}
				else
				{
                    parameterValueDisplayObject = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
				}

				// A fresh List is built before reversing, so the order shown is the reverse of
				// what the assignable object returns and its own list is left unchanged.
				parameterValueDisplayObject.Reverse();
			}

			return parameterValueDisplayObject;
		}

        protected override ParameterValueDisplayObject GetSelectedLockedLevelValueForAreaInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            // Null is returned for non-areas, for areas with no active control devices and for
            // areas whose devices disagree on the locked level.
            if (areaModelView != null && areaModelView.DescendantActiveControlDeviceCount != 0 && !areaModelView.IsVaryingLockedLevelValue)
            {
                return areaModelView.LockedLevelValue;
            }
            return null;
        }

        #endregion

        internal override ParameterValueDisplayObject GetSelectedStatusIntensity(object selectedNode)
        {
            // Reads from the status-intensity slot, not the main level slot, so a device's level
            // and status choices are tracked independently.
            return GetSelectedLevelValueFromPresetAssignment(GetAssignableObjectForSelectedNode(selectedNode).AssociatedStatusIntensityPresetAssignment);
        }

        internal override ParameterValueDisplayObject GetSelectedBacklightIntensity(object selectedNode)
        {
            // Same as the status lookup but against the backlight-intensity slot.
            return GetSelectedLevelValueFromPresetAssignment(GetAssignableObjectForSelectedNode(selectedNode).AssociatedBacklightIntensityPresetAssignment);
        }

        internal override ICollection<ParameterValueDisplayObject> GetStatusIntensityValues(AssignableObjectModelViewBase assignableObject)
        {
            // Lists come only from the StatusIntensity command group, so level commands
            // never appear among status choices.
            return new List<ParameterValueDisplayObject>(assignableObject.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.StatusIntensity));
        }

        internal override ICollection<ParameterValueDisplayObject> GetBacklightIntensityValues(AssignableObjectModelViewBase assignableObject)
        {
            return new List<ParameterValueDisplayObject>(assignableObject.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.BacklightIntensity));
        }

        internal override bool IsStatusIntensityAuto(object selectedNode)
        {
            bool isAuto = false;
            // Selected nodes that do not resolve to a device, such as areas, always report false.
            DeviceModelViewBase deviceModelView = GetAssignableObjectForSelectedNode(selectedNode) as DeviceModelViewBase;
            if (deviceModelView != null)
            {
                isAuto = deviceModelView.IsStatusIntensityAuto;
            }

            return isAuto;
        }

        internal override void UpdateStatusIntensityAsAuto(object selectedNode)
        {
            // A non-device selection makes this a no-op.
            DeviceModelViewBase deviceModelView = GetAssignableObjectForSelectedNode(selectedNode) as DeviceModelViewBase;
            if (deviceModelView != null)
            {
                deviceModelView.UpdateStatusIntensityAsAuto();
            }
        }

        
        internal override void UpdateParameterValueOfAssignableObject(AssignableObjectModelViewBase assignableObject, object value, AssignmentCommandParameterType assignmentCommandParameter)
        {
            ParameterValueDisplayObject parameterDisplayValue = value as ParameterValueDisplayObject;
            // Under StatusIntensityEnabled, the chosen value's command decides the slot:
            // EnableStatusIntensity writes the status assignment, any other command writes the
            // backlight one, and an empty slot is skipped without creating an assignment.
            if (assignmentCommandParameter == AssignmentCommandParameterType.StatusIntensityEnabled)
            {
                if (parameterDisplayValue.DisplayObjectCommand == AssignmentCommandType.EnableStatusIntensity)
                {
                    if (assignableObject.AssociatedStatusIntensityPresetAssignment != null)
                    {
                        assignableObject.AssociatedStatusIntensityPresetAssignment.Level = parameterDisplayValue.DisplayValue;
                    }
                }
                else
                {
                    if (assignableObject.AssociatedBacklightIntensityPresetAssignment != null)
                    {
                        assignableObject.AssociatedBacklightIntensityPresetAssignment.Level = parameterDisplayValue.DisplayValue;
                    }
                }
            }
            else
            {
                // Every other parameter type, such as level or delay, falls through to the base
                // handler.
                base.UpdateParameterValueOfAssignableObject(assignableObject, value, assignmentCommandParameter);
            }
        }

        protected override void AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, PresetAssignmentModelView presetAssignment)
        {
            // A null assignment clears only the main slot; existing backlight and status
            // associations are kept.
            if (presetAssignment == null)
            {
                assignableObject.AssociatedPresetAssignmentModelView = presetAssignment;
            }
            else
            {
                // Routing by command group means a later assignment of the same group replaces the
                // earlier one in its slot rather than accumulating.
                switch (presetAssignment.AssignmentCommandGroup)
                {
                    case AssignmentCommandGroup.BacklightIntensity:
                        assignableObject.AssociatedBacklightIntensityPresetAssignment = presetAssignment;
                        break;
                    case AssignmentCommandGroup.StatusIntensity:
                        assignableObject.AssociatedStatusIntensityPresetAssignment = presetAssignment;
                        break;
                    default:
                        assignableObject.AssociatedPresetAssignmentModelView = presetAssignment;
                        break;
                }
            }
        }

        protected override bool IsPresetAssignmentAssociatedWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            bool isAssociated = false;
            switch (commandGroup)
            {
                case AssignmentCommandGroup.BacklightIntensity:
                    isAssociated = assignableObject.AssociatedBacklightIntensityPresetAssignment != null;
                    break;
                case AssignmentCommandGroup.StatusIntensity:
                    isAssociated = assignableObject.AssociatedStatusIntensityPresetAssignment != null;
                    break;
                // KeyPadLockState checks only the main slot, while any group not listed counts
                // as associated if any of the three slots is filled.
                case AssignmentCommandGroup.KeyPadLockState:
                    isAssociated = assignableObject.AssociatedPresetAssignmentModelView != null;
                    break;
                default:
                    isAssociated = assignableObject.AssociatedBacklightIntensityPresetAssignment != null ||
                        assignableObject.AssociatedStatusIntensityPresetAssignment != null ||
                        assignableObject.AssociatedPresetAssignmentModelView != null;
                    break;
            }

            return isAssociated;
        }

        protected override PresetAssignmentModelView GetAssociatedPresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            PresetAssignmentModelView presetAssignmenetModelView = null;
            switch (commandGroup)
            {
                case AssignmentCommandGroup.BacklightIntensity:
                    presetAssignmenetModelView = assignableObject.AssociatedBacklightIntensityPresetAssignment;
                    break;
                case AssignmentCommandGroup.StatusIntensity:
                    presetAssignmenetModelView = assignableObject.AssociatedStatusIntensityPresetAssignment;
                    break;
                // Every group other than the two intensity groups, including KeyPadLockState,
                // reads the main slot.
                default:
                    presetAssignmenetModelView = assignableObject.AssociatedPresetAssignmentModelView;
                    break;
            }

            return presetAssignmenetModelView;

        }

        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            // Uses the same control-type filter as the leaf-area removal above, so the set listed
            // here matches the set whose counts that removal lowers.
            IList<ControlType> controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[CurrentAssignObjectType];
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            if (areaModelView != null)
            {
                foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
                {
                    if (controlTypes.Contains(deviceModelView.ControlType))
                    {
                        listOfAssignableObject.Add(deviceModelView);
                    }
                }
            }
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // A deferred query that runs again for the Count check and for each branch below; it
            // keeps only devices with a main-slot assignment, and control type is filtered later.
            var filteredDevices = areaModelView.DeviceModelViewCollection.Where(device => device.AssociatedPresetAssignmentModelView != null);

            // An area with no associated devices is left fully unchanged, including its own
            // displayed level.
            if (filteredDevices.Count() > 0)
            {
                ParameterValueDisplayObject parameterDisplayValue = value as ParameterValueDisplayObject;

                switch (assignmentCommandParameterType)
                {
                    case AssignmentCommandParameterType.PresetLevelValue:
                        if (parameterDisplayValue != null)
                        {
                            // Select is used only for its side effects; the ToList call forces the
                            // query to run, and without it no device would be written.
                            filteredDevices.Where(device => device.ControlType.IsControlTypeCanBeAssignable())
                            .Select(device =>
                            {
                                // The command is written before the level so each assignment holds
                                // the matching pair that the selected-level lookup later compares
                                // on.
                                device.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                device.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                                return device;
                            }
                            ).ToList();
                            // The area's shown level is set after its devices, and only when the
                            // value is a ParameterValueDisplayObject.
                            areaModelView.UpdateLevelValue(parameterDisplayValue);
                        }
                        break;
                    case AssignmentCommandParameterType.PresetLockLevelValue:
                        if (parameterDisplayValue != null)
                        {
                            filteredDevices.Where(device => device.ControlType.IsControlTypeCanBeAssignable())
                            .Select(device =>
                            {
                                device.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                // The locked choice is stored in LevelOptions, while the main
                                // level is left as it was.
                                device.AssociatedPresetAssignmentModelView.LevelOptions = parameterDisplayValue.DisplayValue;
                                return device;
                            }
                            ).ToList();

                            areaModelView.UpdateLockedLevelValue(parameterDisplayValue, false);
                        }
                        break;
                    case AssignmentCommandParameterType.Delay:
                        // Delay expects the value to be a boxed int, because the unboxing cast
                        // throws for any other type.
                        filteredDevices.Where(device => device.ControlType.IsControlTypeCanBeAssignable())
                            .ToList()
                            .ForEach(device =>
                            {
                                // If the setter rejects the value with PreValidationException, the
                                // old delay is written back and the loop goes on to the next
                                // device, so one bad device does not stop the rest.
                                int previousDelayValue = device.AssociatedPresetAssignmentModelView.Delay;
                                try
                                {
                                    device.AssociatedPresetAssignmentModelView.Delay = (int)value;
                                }
                                catch (PreValidationException)
                                {
                                    device.AssociatedPresetAssignmentModelView.Delay = previousDelayValue;
                                }
                            });
                        break;
                }
            }
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignmentModelView in presetModelView.PresetAssignmentModelViewCollection)
            {
                // Assignments for non-devices or for devices that cannot be assigned are skipped,
                // and they also add nothing to the counts below.
                DeviceModelViewBase deviceModelView = presetAssignmentModelView.AssignableObjectModelView as DeviceModelViewBase;
                if (deviceModelView != null && deviceModelView.ControlType.IsControlTypeCanBeAssignable())
                {
                    // Here the slot is chosen by command type rather than by command group as in
                    // the association method above.
                    if (presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.EnableBacklightIntensity)
                    {
                        deviceModelView.AssociatedBacklightIntensityPresetAssignment = presetAssignmentModelView;
                    }
                    else if (presetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.EnableStatusIntensity)
                    {
                        deviceModelView.AssociatedStatusIntensityPresetAssignment = presetAssignmentModelView;
                    }
                    else
                    {
                        // The area is reached through the device's group; each main-level
                        // assignment refreshes that area once, in collection order.
                        AreaModelView currentAreaModelView = deviceModelView.DeviceGroupModelView.AreaModelView;

                        deviceModelView.AssociatedPresetAssignmentModelView = presetAssignmentModelView;

                        ParameterValueDisplayObject lResuLevel = null;

                        // The configured product type decides whether the area shows the locked
                        // level or the plain level for this assignment.
                        if(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            // Single throws unless exactly one offered entry matches both the
                            // assignment's LockedLevel and its command, so a stored value missing
                            // from the device's list stops the whole preset update.
                            lResuLevel = GetLevelValueCollectionInternal(deviceModelView)
                            .Single(parameter => parameter.DisplayValue == presetAssignmentModelView.LockedLevel
                                                    && parameter.DisplayObjectCommand == presetAssignmentModelView.AssignmentCommandType);

                            currentAreaModelView.UpdateLockedLevelValue(lResuLevel, false);


                        }else{

                           // Same lookup, but matching the assignment's Level instead of its
                           // LockedLevel.
                           lResuLevel = GetLevelValueCollectionInternal(deviceModelView)
                                                .Single(parameter => parameter.DisplayValue == presetAssignmentModelView.Level
                                                                        && parameter.DisplayObjectCommand == presetAssignmentModelView.AssignmentCommandType);
                            
                            currentAreaModelView.UpdateLevelValue(lResuLevel);

                        }
                            
                    }
                }
            }

            // Counts are raised only after every assignment has been linked, one increment per
            // distinct device.
            UpdateActiveAssignableObjectCount(presetModelView);
        }

        private void UpdateActiveAssignableObjectCount(PresetModelView presetModelView)
        {
            // Distinct makes a device with several assignments count once. For example, three
            // assignments for device A (level, backlight, status) and one for device B add 1 to
            // A's area and 1 to B's.
            foreach (AssignableObjectModelViewBase assignableObject in presetModelView.PresetAssignmentModelViewCollection.Select(x => x.AssignableObjectModelView).Distinct())
            {
                DeviceModelViewBase deviceModelView = assignableObject as DeviceModelViewBase;
                if (deviceModelView != null && deviceModelView.ControlType.IsControlTypeCanBeAssignable())
                {
                    // The count is raised by exactly one per device, mirroring the single
                    // decrement per device in the leaf-area removal.
                    deviceModelView.DeviceGroupModelView.AreaModelView.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.QSDevices);
                }
            }
        }

        protected override void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            // Objects with no area are skipped silently; otherwise the area decides, using the
            // preset and the command group, whether to apply the count change.
            if (assignableObject.AreaModelView != null)
            {
                assignableObject.AreaModelView.CheckAndUpdateTheActiveAssignableObjectCount(preset,
                        assignableObject, commandGroup, CurrentAssignObjectType, count);
            }
        }

        #endregion
    }
}
