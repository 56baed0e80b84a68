/*
 * Binds the preset editing panel to the selected tree node. It reads climate, setpoint and keypad
 * intensity values from the node's associated preset assignment and writes edits back through
 * AssignObjectTypeHandler. Nearly every setter follows one order: GetEditingSharedPresetUserAction
 * decides whether the edit may go ahead, AddUpdatePresetAssignmentForAssignableObject ensures an
 * assignment for the node, the handler stores the value, and change notifications refresh
 * dependent properties. When the action comes back as None, nothing is stored and the notification
 * is deferred to Render priority, so the bound control re-reads the unchanged value. The fields
 * currentCmdGroupToCreateNewPresetAssignment and askConfirmationForEditingSharedScenes are shared
 * state that the intensity setters set before an edit and reset after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.QuantumResi.Programming;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Changing the filter raises the notification first and then rebuilds the assignable view
        /// through UpdatePresetAssignableView. Assigning the value already held does nothing.
        /// </summary>
        public AreaFilterType SelectedFilterType
        {
            get
            {
                return this.selectedFilterType;
            }

            set
            {
                if (this.selectedFilterType != value)
                {
                    this.selectedFilterType = value;
                    this.RaisePropertyChangedEvent("SelectedFilterType");
                    UpdatePresetAssignableView();
                }
            }
        }

        public ParameterValueDisplayObject HvacOperatingModeValue
        {
            get
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // Maps the stored operating mode onto the entry of
                    // HvacOperatingModeParameterValueCollection with the same DisplayValue. Single
                    // throws unless exactly one entry matches, so the collection must hold exactly
                    // one entry per stored mode value.
                    this.hvacOperatingModeValue = HvacOperatingModeParameterValueCollection.Single(val => val.DisplayValue == (int)assignableObjectModelView.AssociatedPresetAssignmentModelView.HvacOperatingModeValue);
                }
                else
                {
                    // A node that is not an assignable object, or one with no preset assignment,
                    // reads as null, which leaves the selector empty.
                    this.hvacOperatingModeValue = null;
                }

                return this.hvacOperatingModeValue;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // A None result means the edit must not go ahead. Nothing is stored, and the else
                // branch only refreshes the binding.
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null value stores nothing, but the property and its dependents are still
                    // re-raised below.
                    if (value != null)
                    {
                        // Ensures a preset assignment exists for the node before the handler
                        // writes into it. Every setter in this class keeps this order.
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                        this.AssignObjectTypeHandler.SetHvacOperatingModeValue(assignableObjectModelView, value);
                    }

                    //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                    RaisePropertyChangedEvent("HvacOperatingModeValue");
                }
                else
                {
                    // Raised at Render priority, after the current binding update finishes, so the
                    // control re-reads the stored value instead of keeping the rejected choice.
                    RaisePropertyChangedEventAsync("HvacOperatingModeValue", System.Windows.Threading.DispatcherPriority.Render);
                }

                // The setpoint and delta properties are re-raised whether or not the edit was
                // stored.
                RaisePropertyChangedEvent("AdjustSetPoints");
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
                RaisePropertyChangedEvent("HeatSetPointValue");
                RaisePropertyChangedEvent("CoolSetPointValue");
            }
        }

        public ParameterValueDisplayObject HvacFanSpeedValue
        {
            get
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // Uses the same lookup as the operating mode. Single requires exactly one
                    // entry whose DisplayValue equals the stored fan speed, and throws otherwise.
                    this.hvacFanSpeedValue = HvacFanSpeedParameterValueCollection.Single(val => val.DisplayValue == (int)assignableObjectModelView.AssociatedPresetAssignmentModelView.HvacFanSpeedValue);
                }
                else
                {
                    this.hvacFanSpeedValue = null;
                }

                return this.hvacFanSpeedValue;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);                        
                        this.AssignObjectTypeHandler.SetHvacFanSpeedValue(assignableObjectModelView, value);
                    }

                    //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                    RaisePropertyChangedEvent("HvacFanSpeedValue");
                }
                else
                {
                    RaisePropertyChangedEventAsync("HvacFanSpeedValue", System.Windows.Threading.DispatcherPriority.Render);
                }

                // Raised unconditionally, as in the operating mode setter, including when the edit
                // was declined or the value was null.
                RaisePropertyChangedEvent("AdjustSetPoints");
                RaisePropertyChangedEvent("HeatSetPointValue");
                RaisePropertyChangedEvent("CoolSetPointValue");
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
            }
        }

        public bool? AdjustDeltaValues
        {
            get
            {
                // An area node reports its own aggregate flag rather than an assignment's. Any
                // other node without an assignment reads as false.
                if (this.SelectedNode is AreaModelView)
                {
                    return (this.SelectedNode as AreaModelView).AdjustDeltaValues;
                }

                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    return assignableObjectModelView.AssociatedPresetAssignmentModelView.AdjustDeltaValues;
                }

                return false;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null value stores nothing, and in this branch no notification is raised
                    // for AdjustDeltaValues itself.
                    if (value != null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                        this.AssignObjectTypeHandler.SetAdjustDelta(assignableObjectModelView, value.Value);
                        // On success the notification is deferred to Render priority, unlike the
                        // HVAC mode setters, which raise it at once.
                        RaisePropertyChangedEventAsync("AdjustDeltaValues", System.Windows.Threading.DispatcherPriority.Render);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("AdjustDeltaValues", System.Windows.Threading.DispatcherPriority.Render);
                }
                
                // Both delta values are re-raised in every case, including a declined edit and a
                // null value.
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
            }
        }

        public bool? AdjustTarget
        {
            get
            {
                if (this.SelectedNode is AreaModelView)
                {
                    return (this.SelectedNode as AreaModelView).AdjustTarget;
                }

                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // Same fallback as AdjustDeltaValues: an area's own value, then the
                    // assignment's, otherwise false.
                    return assignableObjectModelView.AssociatedPresetAssignmentModelView.AdjustTarget;
                }

                return false;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                        this.AssignObjectTypeHandler.SetAdjustTarget(assignableObjectModelView, value.Value);
                        RaisePropertyChangedEventAsync("AdjustTarget", System.Windows.Threading.DispatcherPriority.Render);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("AdjustTarget", System.Windows.Threading.DispatcherPriority.Render);
                }

                // TargetSetPoint is re-raised because its getter returns null unless AdjustTarget
                // is exactly true. For example, switching AdjustTarget from false to true turns a
                // blank setpoint into the stored number.
                RaisePropertyChangedEvent("TargetSetPoint");
                RaisePropertyChangedEvent("AdjustDeltaValues");
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
            }
        }

        public int? TargetSetPoint
        {
            get
            {
                if (this.SelectedNode is AreaModelView)
                {
                    var selectedArea = this.SelectedNode as AreaModelView;
                    // For an area, a setpoint is shown only when AdjustTarget is exactly true.
                    // Both false and null give null.
                    if (selectedArea.AdjustTarget == true)
                    {
                        return selectedArea.TargetSetPoint;
                    } 
                    else
                    {
                        return null;
                    }
                }

                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // An assignable node needs an assignment whose AdjustTarget is true; otherwise the
                // setpoint reads as null.
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView.AdjustTarget == true)
                {
                    return assignableObjectModelView.AssociatedPresetAssignmentModelView.TargetSetPoint;
                }

                return null;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // Kept in a local because the catch block below needs the same action type to
                // decide whether to rethrow.
                PresetEditingActionType presetEditingActionType = this.GetEditingSharedPresetUserAction(assignableObjectModelView);
                if (presetEditingActionType != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {
                        try
                        {
                            this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                            // Only a PreValidationException from this call or the one above is
                            // handled. When it is swallowed, no notification is raised for
                            // TargetSetPoint.
                            this.AssignObjectTypeHandler.SetTargetSetPoint(assignableObjectModelView, value.Value);

                            //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                            RaisePropertyChangedEvent("TargetSetPoint");
                        }
                        catch (PreValidationException)
                        {
                            // When a shared preset assignment is modified and the target setpoint is not yet assigned,
                            // the validation failure is expected and swallowed; any other case rethrows.
                            if (presetEditingActionType != PresetEditingActionType.SharedPresetModifyParameterValue)
                            {
                                throw;
                            }
                        }
                    }
                } 
                else
                {
                    RaisePropertyChangedEventAsync("TargetSetPoint", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public bool IsStatusIntensityAuto
        {
            get
            {
                // The flag is computed by the handler only on the first read and then cached in
                // the nullable field. This getter never recomputes it once it is set.
                if (!this.isStatusIntensityAuto.HasValue)
                {
                    this.isStatusIntensityAuto = this.AssignObjectTypeHandler.IsStatusIntensityAuto(SelectedNode);
                }

                return this.isStatusIntensityAuto.Value;
            }

            set
            {
                // Comparing the nullable field with a bool means an assignment made before any
                // read always counts as a change.
                if (this.isStatusIntensityAuto != value)
                {
                    bool? previousIsStatusIntensityAuto = this.isStatusIntensityAuto;
                    this.isStatusIntensityAuto = value;

                    AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                    // Names the status-intensity command group for the length of the edit and sets
                    // it back to None at the end. The other intensity setters use the same
                    // bracket.
                    this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.StatusIntensity;
                    if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                        // Turning auto off only ensures the assignment exists; this setter calls
                        // no handler method to store a manual value.
                        if (value == true)
                        {
                            this.AssignObjectTypeHandler.UpdateStatusIntensityAsAuto(assignableObjectModelView);
                        }

                       //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                       RaisePropertyChangedEvent("IsStatusIntensityAuto");
                    }
                    else
                    {
                        this.isStatusIntensityAuto = previousIsStatusIntensityAuto;
                        RaisePropertyChangedEventAsync("IsStatusIntensityAuto", System.Windows.Threading.DispatcherPriority.Render);
                    }

                    this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
                }
            }
        }

        public ICollection<ParameterValueDisplayObject> BacklightIntensityCollection
        {
            get
            {
                AssignableObjectModelViewBase assignableObject = this.SelectedNode as AssignableObjectModelViewBase;
                ICollection<ParameterValueDisplayObject> backlightIntensities = AssignObjectTypeHandler.GetBacklightIntensityValues(assignableObject);
                // When the stored intensity is a custom level absent from the handler's list, the
                // custom entry is replaced by one that keeps its label and command but carries the
                // stored DisplayValue. Suppose the list holds 25, 50, 75 and a custom entry, and
                // the stored level is 60: the result is 25, 50, 75 and a custom entry carrying 60.
                // The selector can then match the current selection.
                if (SelectedBacklightIntensity != null && !backlightIntensities.Contains(SelectedBacklightIntensity))
                {
                    // Which entry counts as custom depends on the node's ControlType as well as
                    // the value and command.
                    ParameterValueDisplayObject customBacklightStep = backlightIntensities.FirstOrDefault(x => IntensityHelperMethods.IsCustomIntensity(x.DisplayValue, x.DisplayObjectCommand, assignableObject.ControlType));
                    backlightIntensities.Remove(customBacklightStep);
                    backlightIntensities.Add(new ParameterValueDisplayObject(customBacklightStep.DisplayString, SelectedBacklightIntensity.DisplayValue, customBacklightStep.DisplayObjectCommand));
                }

                return backlightIntensities;
            }
        }

        public ICollection<ParameterValueDisplayObject> StatusIntensityCollection
        {
            get
            {
                AssignableObjectModelViewBase assignableObject = this.SelectedNode as AssignableObjectModelViewBase;
                ICollection<ParameterValueDisplayObject> statusIntensities = AssignObjectTypeHandler.GetStatusIntensityValues(assignableObject);

                // Applies the same custom-entry substitution as BacklightIntensityCollection to
                // the status list.
                if (SelectedStatusIntensity != null && !statusIntensities.Contains(SelectedStatusIntensity))
                {
                    ParameterValueDisplayObject customStatusIntensity = statusIntensities.FirstOrDefault(x => IntensityHelperMethods.IsCustomIntensity(x.DisplayValue, x.DisplayObjectCommand, assignableObject.ControlType));
                    statusIntensities.Remove(customStatusIntensity);
                    statusIntensities.Add(new ParameterValueDisplayObject(customStatusIntensity.DisplayString, SelectedStatusIntensity.DisplayValue, customStatusIntensity.DisplayObjectCommand));
                }

                return statusIntensities;
            }
        }

        public ParameterValueDisplayObject SelectedStatusIntensity
        {
            get
            {
                // The handler resolves the selection from SelectedNode directly, so an area or any
                // other node type is passed through as is.
                return AssignObjectTypeHandler.GetSelectedStatusIntensity(SelectedNode);
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.StatusIntensity;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // UpdateStatusIntensity writes the value and raises both status properties
                    // itself, so nothing more is raised here.
                    this.UpdateStatusIntensity(value, assignableObjectModelView);
                }
                else
                {
                    RaisePropertyChangedEventAsync("SelectedStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("CurrentStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                }

                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        public string CurrentBacklightIntensity
        {
            get
            {
                // Returns an empty string when no intensity is selected; otherwise the
                // DisplayValue is formatted as a percent string.
                string value = string.Empty;
                ParameterValueDisplayObject intensityData = this.SelectedBacklightIntensity;
                if (intensityData != null)
                {
                    value = I18NUtilities.ConvertToPercentString(intensityData.DisplayValue);
                }

                return value;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    int intensityValue;
                    // Text that does not convert to an integer is dropped: nothing is stored and
                    // no notification is raised.
                    if (PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out intensityValue))
                    {
                        //// Update Backlight Intensity
                        ParameterValueDisplayObject backlightIntensity = new ParameterValueDisplayObject(this.SelectedBacklightIntensity.DisplayString, intensityValue, AssignmentCommandType.BacklightIntensity);
                        // The label comes from the currently selected entry, so this path requires
                        // a selected backlight intensity. Unlike SelectedBacklightIntensity, this
                        // setter stores the typed level without calling
                        // AddUpdatePresetAssignmentForAssignableObject.
                        this.AssignObjectTypeHandler.UpdateParameterValueOfAssignableObject(assignableObjectModelView, backlightIntensity, AssignmentCommandParameterType.BacklightIntensity);

                        //// Update Status Intensity
                        if (this.IsStatusIntensityAuto)
                        {
                            // With automatic status, the status intensity receives the same typed
                            // level. Unlike SyncStatusIntensity, the level is not mapped through
                            // GetCorrespondingStatusIntensity.
                            ParameterValueDisplayObject statusIntensity = new ParameterValueDisplayObject(backlightIntensity.DisplayString, backlightIntensity.DisplayValue, AssignmentCommandType.StatusIntensity, AssignmentCommandParameterType.BacklightIntensity);
                            this.AssignObjectTypeHandler.UpdateParameterValueOfAssignableObject(assignableObjectModelView, statusIntensity, AssignmentCommandParameterType.BacklightIntensity);
                        }

                        // The status collection is re-raised too, because a typed level can turn
                        // the stored status into a custom value, which the collection getter
                        // substitutes in.
                        this.RaisePropertyChangedEvent("CurrentBacklightIntensity");
                        this.RaisePropertyChangedEvent("StatusIntensityCollection");
                        this.RaisePropertyChangedEvent("SelectedStatusIntensity");
                        this.RaisePropertyChangedEvent("CurrentStatusIntensity");
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("CurrentBacklightIntensity", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("StatusIntensityCollection", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("SelectedStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("CurrentStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public string CurrentStatusIntensity
        {
            get
            {
                string value = string.Empty;
                ParameterValueDisplayObject intensityData = this.SelectedStatusIntensity;
                if (intensityData != null)
                {
                    // Formatted the same way as CurrentBacklightIntensity, with an empty string
                    // when no status intensity is selected.
                    value = I18NUtilities.ConvertToPercentString(intensityData.DisplayValue);
                }

                return value;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    int intensityValue;
                    // Unconvertible text stores nothing. The label comes from the selected status
                    // intensity, which must exist for the conversion to succeed without error.
                    if (PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out intensityValue))
                    {
                        ParameterValueDisplayObject statusIntensity = new ParameterValueDisplayObject(this.SelectedStatusIntensity.DisplayString, intensityValue, AssignmentCommandType.StatusIntensity);
                        // Stored with the BacklightIntensity parameter type, like every intensity
                        // write in this class.
                        this.AssignObjectTypeHandler.UpdateParameterValueOfAssignableObject(assignableObjectModelView, statusIntensity, AssignmentCommandParameterType.BacklightIntensity);
                        this.RaisePropertyChangedEvent("CurrentStatusIntensity");
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("CurrentStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public  ParameterValueDisplayObject SelectedBacklightIntensity
        {
            get
            {
                return AssignObjectTypeHandler.GetSelectedBacklightIntensity(SelectedNode);
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // Names the backlight command group for the edit. SyncStatusIntensity may switch
                // it to StatusIntensity and then to None before the reset at the end.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.BacklightIntensity;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {                        
                        // Captured before AddUpdatePresetAssignmentForAssignableObject runs, so
                        // the sync step can tell whether this edit created the backlight
                        // assignment.
                        bool isBacklightIntensityPresetAssignmentNew = (assignableObjectModelView.AssociatedBacklightIntensityPresetAssignment == null);

                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                        // A custom entry is not written here; only non-custom levels are stored
                        // directly.
                        if (!IntensityHelperMethods.IsCustomIntensity(value.DisplayValue, value.DisplayObjectCommand, assignableObjectModelView.ControlType))
                        {
                            AssignObjectTypeHandler.UpdateParameterValueOfAssignableObject(assignableObjectModelView, value, AssignmentCommandParameterType.BacklightIntensity);
                        }

                        // Sync runs when the assignment existed before the edit or exists after
                        // it. It is skipped only when no backlight assignment was present before
                        // or created by this edit.
                        if (!isBacklightIntensityPresetAssignmentNew || assignableObjectModelView.AssociatedBacklightIntensityPresetAssignment != null)
                        {
                            this.SyncStatusIntensity(value, isBacklightIntensityPresetAssignmentNew, assignableObjectModelView);
                        }
                    }

                    //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                    this.RaisePropertyChangedEvent("SelectedBacklightIntensity");
                    // Status display text is re-raised because the sync step may have changed the
                    // status level.
                    this.RaisePropertyChangedEvent("CurrentBacklightIntensity");
                    this.RaisePropertyChangedEvent("CurrentStatusIntensity");
                }
                else
                {
                    RaisePropertyChangedEventAsync("SelectedBacklightIntensity", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("CurrentBacklightIntensity", System.Windows.Threading.DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("CurrentStatusIntensity", System.Windows.Threading.DispatcherPriority.Render);
                }

                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        /// <summary>
        /// On "BacklightIntensity", the respective "StatusIntensity" will be updated by the system to the predefined values.
        /// Below method will carry out the steps of check box auto update feature though the CheckBox is disabled for these keypads.
        /// </summary>
        /// <param name="backlightIntensity">Backlight Intensity to Update</param>
        /// <param name="isNew">Flag to indicate that whether it is new PresetAssignment for BacklightIntensity command Group or an existing one</param>
        private void SyncStatusIntensity(ParameterValueDisplayObject backlightIntensity, bool isNew, AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Device keypads other than Palladiom return at once. A node that is not a
            // DeviceModelViewBase at all still goes on to the sync.
            DeviceModelViewBase keypad = assignableObjectModelView as DeviceModelViewBase;
            if (keypad != null && !keypad.IsPalladiomKeypad)
            {
                // Other keypads don't have sync status intensity and status intensity is disabled in the property panel UI
                return;
            }

            // Sync happens for a newly created backlight assignment that has no status intensity
            // yet, or whenever status is automatic. For example, an existing assignment with a
            // manual status leaves the status untouched.
            if ((isNew && this.SelectedStatusIntensity == null) || this.IsStatusIntensityAuto == true)
            {
                // A missing status intensity turns automatic mode on by writing the cached field
                // directly, which bypasses the IsStatusIntensityAuto setter and its confirmation
                // step.
                if (this.SelectedStatusIntensity == null)
                {
                    this.isStatusIntensityAuto = true;
                    this.RaisePropertyChangedEvent("IsStatusIntensityAuto");
                }

                // The status level is derived from the backlight level by
                // GetCorrespondingStatusIntensity, while the label is copied from the backlight
                // entry.
                ParameterValueDisplayObject statusIntensity = new ParameterValueDisplayObject(backlightIntensity.DisplayString, IntensityHelperMethods.GetCorrespondingStatusIntensity(backlightIntensity.DisplayValue), AssignmentCommandType.StatusIntensity, AssignmentCommandParameterType.BacklightIntensity);

                // Don't ask for confirmation after pop up warning is shown to the user
                this.askConfirmationForEditingSharedScenes = false;
                try
                {
                    // The group switches from BacklightIntensity to StatusIntensity for this write
                    // and then to Unknown. The caller resets it to Unknown again afterwards.
                    this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.StatusIntensity;
                    this.UpdateStatusIntensity(statusIntensity, assignableObjectModelView);
                    this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
                }
                finally
                {
                    // Revert back the flag to ask for confirmation for editing shared presets.
                    this.askConfirmationForEditingSharedScenes = true;
                }
            }
        }

        private void UpdateStatusIntensity(ParameterValueDisplayObject statusIntensityValue, AssignableObjectModelViewBase assignableObjectModelView)
        {
            // A null value stores nothing, but both status properties are still re-raised.
            if (statusIntensityValue != null)
            {
                this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);
                // Custom levels are skipped here, as in SelectedBacklightIntensity; only
                // non-custom levels are written.
                if (!IntensityHelperMethods.IsCustomIntensity(statusIntensityValue.DisplayValue, statusIntensityValue.DisplayObjectCommand, assignableObjectModelView.ControlType))
                {
                    AssignObjectTypeHandler.UpdateParameterValueOfAssignableObject(assignableObjectModelView, statusIntensityValue, AssignmentCommandParameterType.BacklightIntensity);
                }
            }

            //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
            RaisePropertyChangedEvent("SelectedStatusIntensity");
            RaisePropertyChangedEvent("CurrentStatusIntensity");
        }

        public bool? AdjustSetPoints
        {
            get
            {
                if (this.SelectedNode is AreaModelView)
                {
                    var area = (AreaModelView)this.SelectedNode;

                    // For areas the result has three states. It is false when there are no active
                    // HVAC zones below the area, null when there are active zones and
                    // IsVaryingAdjustSetPoints is true, and otherwise the area's own value. For
                    // example, two active zones with IsVaryingAdjustSetPoints true give null.
                    if (area.DescendantActiveHvacZoneObjectCount == 0)
                    {
                        this.adjustSetpoints = false;
                    }
                    else if (area.DescendantActiveHvacZoneObjectCount > 0 && area.IsVaryingAdjustSetPoints)
                    {
                        this.adjustSetpoints = null;
                    }
                    else
                    {
                        this.adjustSetpoints = area.AdjustSetPoints;
                    }

                    // The area result is also kept in adjustSetpoints, which the setter overwrites
                    // on a stored edit.
                    return this.adjustSetpoints;
                }

                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // Non-area nodes bypass the cached field and read the assignment's value, or
                    // false when there is none.
                    return assignableObjectModelView.AssociatedPresetAssignmentModelView.AdjustSetPoints;
                }

                return false;
            }

            set
            {
                AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (this.GetEditingSharedPresetUserAction(assignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null value, the third state, stores nothing, leaves the field unchanged
                    // and raises no AdjustSetPoints notification.
                    if (value != null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObjectModelView);                        
                        this.adjustSetpoints = value;

                        this.AssignObjectTypeHandler.SetAdjustSetpoints(assignableObjectModelView, value.Value);

                        //The following UI refresh is required if selection is changed from editor (Instead of Presets Panel)
                        RaisePropertyChangedEventAsync("AdjustSetPoints", System.Windows.Threading.DispatcherPriority.Render);
                    }
                }
                else
                {
                    RaisePropertyChangedEventAsync("AdjustSetPoints", System.Windows.Threading.DispatcherPriority.Render);
                }

                // The heat and cool setpoints are re-raised in every case.
                RaisePropertyChangedEvent("HeatSetPointValue");
                RaisePropertyChangedEvent("CoolSetPointValue");
            }
        }

        public AreaModelView SelectedArea
        {
            get
            {
                // The selected area is held in AreaModelView, so the getter and setter share that
                // property.
                return this.AreaModelView;
            }

            set
            {
                // Reassigning the same area does nothing. A new area is notified before
                // SetDefaultAssignableObjectType runs.
                if (this.AreaModelView != value)
                {
                    this.AreaModelView = value;
                    this.RaisePropertyChangedEvent("SelectedArea");
                    this.SetDefaultAssignableObjectType();
                }
            }
        }

        public bool IsCurrentAreaSelected
        {
            get
            {
                return this.isCurrentAreaSelected;
            }

            set
            {
                if (this.isCurrentAreaSelected != value)
                {
                    this.isCurrentAreaSelected = value;
                    // True maps to CurrentArea and false to AllArea. Setting the filter runs
                    // UpdatePresetAssignableView before IsCurrentAreaSelected is notified.
                    this.SelectedFilterType = this.isCurrentAreaSelected ? AreaFilterType.CurrentArea : AreaFilterType.AllArea;
                    this.RaisePropertyChangedEvent("IsCurrentAreaSelected");
                }
            }
        }

        /// <summary>
        /// Fetched on every read. CollectionViewSource.GetDefaultView returns the one default view
        /// shared by that collection, so sorting or filtering through it affects every binding to
        /// the same collection.
        /// </summary>
        public static IEnumerable AllAreaCollection
        {
            get
            {
                // ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection cannot be cached as it changes on architectural change.
                return CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection);
            }
        }

        public bool IsRealTimeModeEnabled
        {
            get
            {
                // False when no project is loaded, and GetInstance is never touched in that case.
                return !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsRealTimeModeEnabled;
            }
        }

        public virtual AreaModelView ParentArea
        {
            get
            {
                // With no programming object selected there is no parent area.
                if (this.SelectedProgrammingModelView == null)
                {
                    return null;
                }

                // When the selection sits under an integration command argument, the area comes
                // from that argument's associated third-party device rather than from the
                // selection's own ancestors.
                var callObjectModelView = this.SelectedProgrammingModelView.GetAncestorObject(ObjectType.IntegrationCommandArgument) as IntegrationCommandArgumentModelView;
                if (callObjectModelView == null)
                {
                    return (AreaModelView)this.SelectedProgrammingModelView.GetAncestorObject(ObjectType.Area);
                }

                return (AreaModelView)callObjectModelView.AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Area);
            }
        }

        public virtual ISharedSceneParentModelView CurrentSharedSceneParent
        {
            get
            {
                // ParentArea may be null here and is passed on unchanged, together with the flag
                // true.
                return ApplicationViewModel.Instance.GetCurrentSharedSceneParent(this.ParentArea, true);
            }
        }
    }
}
