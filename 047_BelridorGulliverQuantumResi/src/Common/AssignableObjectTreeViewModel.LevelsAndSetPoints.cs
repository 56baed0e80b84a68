/*
 * Exposes how the selected tree node responds to the current preset as bindable properties: light,
 * color and color-temperature levels, fade, shade direction, HVAC set points, deltas and schedule
 * state. Getters read through AssignObjectTypeHandler, or through an area's aggregate values, and
 * return null or None when the node has no assignment or its children disagree. Setters follow one
 * order: ask GetEditingSharedPresetUserAction, validate, call
 * AddUpdatePresetAssignmentForAssignableObject so an assignment exists, hand the value to
 * AssignObjectTypeHandler, then raise a change notification. When the user answers SharedPresetEditingCancelledAction, a
 * SystemIdle-priority notification is queued instead, so the bound control re-reads and shows the
 * stored value again. The setters share the lazily built lists hvacScheduleStates and motorStates,
 * the fields motorDirectionValue and hvacScheduleStateValue, and
 * currentCmdGroupToCreateNewPresetAssignment.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Programming;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;


namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// The getter returns null unless the selected node is an assignable object. The setter
        /// acts only for areas, or for control types whose DoesSupportLockingOptions is true; any
        /// other node is ignored without a notification.
        /// </summary>
        public virtual ParameterValueDisplayObject SelectedLockedLevelValue
        {
            get
            {
                if (SelectedNode as AssignableObjectModelViewBase != null)
                    return AssignObjectTypeHandler.GetSelectedLockedLevelValue(SelectedNode as AssignableObjectModelViewBase);

                return null;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;

                // Areas pass this check whatever their control type; every other node needs its
                // control type to support locking options.
                if ((selectedAssignableObjectModelView is AreaModelView) || selectedAssignableObjectModelView.ControlType.DoesSupportLockingOptions() ==true)
                {
                    // The command group is set before AddUpdatePresetAssignmentForAssignableObject
                    // runs, so an assignment created for a control station with active/inactive
                    // intensity is created in the SwitchedZoneIntensity group.
                    SetCurrentCommandGroup(selectedAssignableObjectModelView);
                    if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                    {
                        // The chosen level's DisplayValue is checked against the lock options with
                        // LockUnlockZonesValidation.Both; when the check fails, only the message
                        // is shown and no assignment is created or changed.
                        if (!IsLockOptionValidWithLevelValue(value.DisplayValue, LockUnlockZonesValidation.Both))
                        {
                            DisplayInvalidLockUnlockProgrammingMessage();
                        }
                        else
                        {
                            // The assignment is created or updated first, so the handler has an
                            // assignment to write the locked level into.
                            AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                            AssignObjectTypeHandler.SetSelectedLockedLevelValue(selectedAssignableObjectModelView, value);
                            // IsAllOptionsDisplayed is nullable, and the level list is rebuilt
                            // only when it holds a value.
                            if (IsAllOptionsDisplayed.HasValue)
                                ReInitailizeSelectedLevelValue();
                            RaisePropertyChangedEvent("SelectedLockedLevelValue");
                        }
                    }
                    // Reset on every path inside this branch, including SharedPresetEditingCancelledAction and a failed
                    // validation, so the KeyPadLockState group never carries over into the
                    // next assignment that gets created.
                    currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
                }
            }
        }

        /// <summary>
        /// Changes the shared field only for control stations that support active/inactive
        /// intensity. For every other node it leaves the field as it is, which is Unknown after the
        /// reset in SelectedLockedLevelValue.
        /// </summary>
        private void SetCurrentCommandGroup(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ControlStationDeviceModelView controlStation = assignableObjectModelView as ControlStationDeviceModelView;

            if (controlStation != null && controlStation.SupportsActiveInactiveIntensity)
            {
                currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.KeyPadLockState;
            }
        }

        /// <summary>
        /// An area in LevelAssignment mode yields its own ColorLevelValue, or null when its
        /// children hold different color levels. Any other node yields the entry of
        /// LevelParameterValueCollection whose DisplayValue equals the assignment's Level.
        /// </summary>
        public ParameterValueDisplayObject SelectedColorLevelValue
        {
            get
            {
                ParameterValueDisplayObject selectedPresetObject = null;
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView is AreaModelView && selectedAssignObjectType == AssignObjectType.LevelAssignment)
                {
                    if (!(selectedAssignableObjectModelView as AreaModelView).IsVaryingColorLevelValue)
                        selectedPresetObject = (selectedAssignableObjectModelView as AreaModelView).ColorLevelValue;
                }
                else
                {
                    PresetAssignmentModelView presetAssignemntMV = selectedAssignableObjectModelView.AssociatedPresetAssignmentModelView;
                    if (presetAssignemntMV != null)
                        selectedPresetObject = LevelParameterValueCollection.Where(val => val.DisplayValue == presetAssignemntMV.Level).FirstOrDefault();
                }
                return selectedPresetObject;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // Unlike the other setters, this one creates an assignment only when none
                    // exists and leaves an existing assignment untouched before the color write.
                    if (selectedAssignableObjectModelView.AssociatedPresetAssignmentModelView == null)
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                    AssignObjectTypeHandler.SetSelectedColorLevelValue(selectedAssignableObjectModelView, value);
                    RaisePropertyChangedEvent("SelectedColorLevelValue");
                    // CurrentLevelValue and CurrentColorLevelValue are raised as well, because
                    // their text getters read the same stored level.
                    RaisePropertyChangedEvent("CurrentLevelValue");
                    RaisePropertyChangedEvent("CurrentColorLevelValue");
                }
            }
        }

        /// <summary>
        /// The node is resolved through GetAssignableObjectForSelectedNode rather than a plain
        /// cast. The getter returns the level's DisplayString. When there is no level and the mode
        /// is HYPLevelAssignment, it falls back to GetSelectedLevelValueOfHyperion, and otherwise
        /// it returns null.
        /// </summary>
        public virtual string CurrentLevelValue
        {
            get
            {
                string currentLevelValue = null;
                AssignableObjectModelViewBase selectedAssignableObjectModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                if (selectedAssignableObjectModelView != null)
                {
                    ParameterValueDisplayObject levelValue = AssignObjectTypeHandler.GetSelectedLevelValue(selectedAssignableObjectModelView);
                    if (levelValue != null)
                        return currentLevelValue = levelValue.DisplayString;
                    
                    else if (SelectedAssignObjectType == AssignObjectType.HYPLevelAssignment)
                        currentLevelValue = GetSelectedLevelValueOfHyperion(selectedAssignableObjectModelView);
                }
                return currentLevelValue;
            }
            set
            {
                int levelValueInInt32;
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // The else branch covers a refused shared-preset edit: the SystemIdle notification
                // makes the text box show the old value again once the current input has been
                // handled.
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // Text that does not convert to an Int32 is dropped without any notification,
                    // so the typed text stays on screen unchanged.
                    if (PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out levelValueInInt32))
                    {
                        // The parsed value is checked against the lock options with
                        // LockUnlockZonesValidation.Dimmed. On failure the method returns before
                        // any assignment is created.
                        if (!IsLevelValueValidWithLockOption(levelValueInInt32.ToString(), LockUnlockZonesValidation.Dimmed))
                        {
                            DisplayInvalidLockUnlockProgrammingMessage();
                            return;
                        }
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        
                        // The order of these branches decides the update path.
                        // ColorLevelAssignment mode comes first, then zone layers, then DMX nodes,
                        // then Chroma control types, and finally the dimmed default. DMX covers a
                        // DMX control type, DMX load types, or an area with active DMX integration
                        // zones. Because zone layers are handled earlier, the ZoneLayerModelView
                        // test in the Chroma branch is always true when it is reached.
                        if (SelectedAssignObjectType == AssignObjectType.ColorLevelAssignment)
                            AssignObjectTypeHandler.SetSelectedLevelValue(SelectedNode as AssignableObjectModelViewBase, GetParameterValueDisplayObjectForAssignmentCommandType(levelValueInInt32, AssignmentCommandType.ColorLevel, ControlType.DMXUniverse));
                        else if (selectedAssignableObjectModelView is ZoneLayerModelView)
                            UpdateLevelValueForDimmedZone(levelValueInInt32);
                        else if (selectedAssignableObjectModelView.ControlType == ControlType.DMXZone || selectedAssignableObjectModelView.AssignedLoadType == AssignLoadType.DMXBulbDaliPlug || selectedAssignableObjectModelView.AssignedLoadType == AssignLoadType.DmxReceptacles || selectedAssignableObjectModelView.AreaModelView.DescendantActiveDMXIntegrationZoneObjectCount > 0)
                            UpdateColorLevelValueForDMXZone(levelValueInInt32);
                        else if (!(selectedAssignableObjectModelView is ZoneLayerModelView) && selectedAssignableObjectModelView.ControlType.IsChromaZoneControlType())
                            UpdateIntensityValueForChromaZone(levelValueInInt32, selectedAssignableObjectModelView.ControlType);
                        else
                            UpdateLevelValueForDimmedZone(levelValueInInt32);
                        // Raised only after a successful write, so the getter re-reads the stored
                        // level into the text box.
                        RaisePropertyChangedEvent("CurrentLevelValue");
                    }
                }
                else
                    RaisePropertyChangedEventAsync("CurrentLevelValue", DispatcherPriority.SystemIdle);
            }
        }
        /// <summary>
        /// The getter returns text only for area nodes and null for everything else. The setter
        /// sends every parsed value through the DMX color path, whatever the node type.
        /// </summary>
        public string CurrentColorLevelValue
        {
            get
            {
                if (SelectedNode as AreaModelView != null)
                    return GetColorLevelValueForAreaNode();
                return null;
            }
            set
            {
                int levelValueInInt32;
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                // A refused shared-preset edit queues a SystemIdle refresh, and unparseable text
                // is dropped without any notification.
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out levelValueInInt32))
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        UpdateColorLevelValueForDMXZone(levelValueInInt32);
                        RaisePropertyChangedEvent("CurrentColorLevelValue");
                    }
                }
                else
                    RaisePropertyChangedEventAsync("CurrentColorLevelValue", DispatcherPriority.SystemIdle);
            }
        }

        /// <summary>
        /// The getter always delegates to GetColorTempLevelValueForAreaNode, for every node type.
        /// The setter stores the parsed value through the white-tune color path.
        /// </summary>
        public string CurrentColorTempLevelValue
        {
            get
            {
                return GetColorTempLevelValueForAreaNode();
            }
            set
            {
                int levelValueInInt32;
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (PresetAssignmentDisplayParameterConverter.ConvertLevelValueFromStringToInt32(value, out levelValueInInt32))
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        UpdateColorLevelValueForWhiteTuneZone(levelValueInInt32);
                        RaisePropertyChangedEvent("CurrentColorTempLevelValue");
                    }
                }
                else
                    RaisePropertyChangedEventAsync("CurrentColorTempLevelValue", DispatcherPriority.SystemIdle);
            }
        }

        /// <summary>
        /// Preference values are used only when a preset is selected and its UsePreferenceValues is
        /// true. The DefineLoadShed action reads the load-shed fade (the GoToGreenTrim default) instead of the
        /// normal fade.
        /// </summary>
        public int? FadeValue
        {
            get
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView != null)
                {
                    // With no selected preset, usePreference is false.
                    bool usePreference = SelectedPresetModelView != null ? SelectedPresetModelView.UsePreferenceValues : false;
                    if (SelectedProgramAction == ProgramAction.DefineLoadShed)
                        return AssignObjectTypeHandler.GetFadeValueForLoadShed(selectedAssignableObjectModelView, AssignmentCommandType.GoToGreenTrim, usePreference);
                    else
                        return AssignObjectTypeHandler.GetFadeValue(selectedAssignableObjectModelView, usePreference);
                }
                return null;
        }
            set
            {
                AssignableObjectModelViewBase selectedNode = SelectedNode as AssignableObjectModelViewBase;
                if (GetEditingSharedPresetUserAction(selectedNode) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null value here means the binding had nothing to write, for example a
                    // cleared field.
                    if (!value.HasValue)
                    {
                        //Do not set Null to the internal model
                    }
                    else //event invoked and value is valid
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedNode);
                        AssignObjectTypeHandler.SetFadeValue(selectedNode, value.Value);
                        // The change is logged only after the handler has stored the value.
                        LogPresetAssignmentChange("FadeValue", SelectedNode);
                    }
                    // Raised on both the null and the non-null path, so a cleared field re-reads
                    // and shows the stored fade again.
                    RaisePropertyChangedEvent("FadeValue");
                }
                else
                {
                    RaisePropertyChangedEventAsync("FadeValue", DispatcherPriority.SystemIdle);
                }
            }
        }

        /// <summary>
        /// Built once from the HVAC defaults for UpdateHVACData and cached in
        /// hvacScheduleStates. The read-only wrapper keeps callers from changing the cached list.
        /// HvacScheduleStateValue looks its values up in this list.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> HvacScheduleStates
        {
            get
            {
                if (hvacScheduleStates == null)
                {
                    hvacScheduleStates = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.UpdateHVACData));
                }
                return hvacScheduleStates.AsReadOnly();
            }
        }

        public bool IsSelectedProgrammingModelForDimmer { get; protected set; }
        /// <summary>
        /// Cached on first use from the reference list of OpenCloseStop commands in the MotorLimit group.
        /// MotorDirectionValue picks its value from this list.
        /// </summary>
        public ReadOnlyCollection<AssignmentCommandType> MotorStates
        {
            get
            {
                if (motorStates == null)
                {
                    motorStates = new List<AssignmentCommandType>(ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandTypeList(ControlType.OpenCloseStop, AssignmentCommandGroup.MotorLimit));
                }
                return motorStates.AsReadOnly();
            }
        }

        /// <summary>
        /// Single throws unless exactly one entry of MotorStates equals the area's or assignment's
        /// command type, so those values must come from this list. AssignmentCommandType.None
        /// stands for no single direction.
        /// </summary>
        public AssignmentCommandType MotorDirectionValue
        {
            get
            {
                if (SelectedNode as AreaModelView != null)
                {
                    AreaModelView selectedAreaModelView = SelectedNode as AreaModelView;
                    // When an area's shades hold different directions, None is returned so the
                    // selector shows no choice.
                    if (selectedAreaModelView.IsVaryingMotorDirectionValue)
                    {
                        motorDirectionValue = AssignmentCommandType.None;
                    }
                    else
                    {
                        motorDirectionValue = MotorStates.Single(val => val == selectedAreaModelView.MotorDirectionValue);
                    }
                }
                else
                {
                    AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                    if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                    {
                        motorDirectionValue = MotorStates.Single(val => val == assignableObjectModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
                    }
                    else
                    {
                        motorDirectionValue = AssignmentCommandType.None;
                    }
                }
                return motorDirectionValue;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // The None marker is never written; the notification is still raised so the
                    // selector re-reads the stored direction.
                    if (value != AssignmentCommandType.None)
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        AssignObjectTypeHandler.SetMotorDirectionValue(selectedAssignableObjectModelView, value);
                    }
                    RaisePropertyChangedEvent("MotorDirectionValue");
                }
                else
                    RaisePropertyChangedEventAsync("MotorDirectionValue", DispatcherPriority.SystemIdle);
            }
        }

        /// <summary>
        /// Returns null unless the node is assignable and AdjustSetPoints is true, so the bound
        /// field is empty while set-point adjustment is off.
        /// </summary>
        public int? HeatSetPointValue
        {
            get
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView != null)
                {
                    if (AdjustSetPoints == true)
                    {
                        return AssignObjectTypeHandler.GetHeatPointSetValue(selectedAssignableObjectModelView);
                    }
                }
                return null;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                PresetEditingActionType editingSharedPresetUserAction;
                // The user's answer is kept in a variable because the catch block below needs it
                // to decide whether to rethrow.
                if ((editingSharedPresetUserAction = GetEditingSharedPresetUserAction(selectedAssignableObjectModelView)) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {
                        // This runs before the try, so the assignment exists whether or not the
                        // set point is accepted.
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        try
                        {
                            AssignObjectTypeHandler.SetHeatPointSetValue(selectedAssignableObjectModelView, (int)value);
                        }
                        catch (PreValidationException preValidationException)
                        {
                            // HVAC temperature is ignored in the case of Preset, so we want this exception to be ignored as well
                            ExceptionProcessor.ProcessException(preValidationException, ExceptionSeverity.Printed);
                            // The exception is always reported as Printed. It is swallowed only
                            // for SharedPresetModifyParameterValue, and for every other action it
                            // is rethrown to the caller after the report.
                            if (editingSharedPresetUserAction != PresetEditingActionType.SharedPresetModifyParameterValue)
                                throw;
                        }
                    }
                    // Both set points are announced, so the heat and cool fields each re-read
                    // their values after this write.
                    RaisePropertyChangedEvent("HeatSetPointValue");
                    RaisePropertyChangedEvent("CoolSetPointValue");
                }
                else
                    RaisePropertyChangedEventAsync("HeatSetPointValue", DispatcherPriority.SystemIdle);
            }
        }
        
        /// <summary>
        /// Mirrors HeatSetPointValue for the cooling set point, with the same AdjustSetPoints gate,
        /// the same rethrow rule for a PreValidationException, and the same paired notifications.
        /// </summary>
        public int? CoolSetPointValue
        {
            get
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView != null)
                {
                    if (AdjustSetPoints == true)
                    {
                        return AssignObjectTypeHandler.GetCoolPointSetValue(selectedAssignableObjectModelView);
                    }
                }
                return null;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                PresetEditingActionType editingSharedPresetUserAction;
                if ((editingSharedPresetUserAction = GetEditingSharedPresetUserAction(selectedAssignableObjectModelView)) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (value != null)
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        try
                        {
                            AssignObjectTypeHandler.SetCoolPointSetValue(selectedAssignableObjectModelView, (int)value);
                        }
                        catch (PreValidationException preValidationException)
                        {
                            // HVAC temperature is ignored in the case of Preset, so we want this exception to be ignored as well
                            ExceptionProcessor.ProcessException(preValidationException, ExceptionSeverity.Printed);
                            // As for heat, the exception is reported first, and it escapes unless
                            // the user chose SharedPresetModifyParameterValue.
                            if (editingSharedPresetUserAction != PresetEditingActionType.SharedPresetModifyParameterValue)
                                throw;
                        }
                    }
                    RaisePropertyChangedEvent("CoolSetPointValue");
                    RaisePropertyChangedEvent("HeatSetPointValue");
                }
                else
                    RaisePropertyChangedEventAsync("CoolSetPointValue", DispatcherPriority.SystemIdle);
            }
        }

        /// <summary>
        /// Always false when the project uses Fahrenheit. For an area, every descendant HVAC zone
        /// must support half degrees; All is true on an empty sequence, so an area with no HVAC
        /// zones yields true. A zone node uses its own flag, and any other node yields false.
        /// </summary>
        public bool DoesSupportHalfDegreeCelsius
        {
            get
            {
                bool supportHalfDegreesCelsius = false;
                if (ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius)
                {
                    AreaModelView areaMV = SelectedNode as AreaModelView;

                    if (areaMV != null)
                    {
                        supportHalfDegreesCelsius = areaMV.DescendantAllHvacZones.OfType<HVACZoneModelView>().All(zone => zone.DoesSupportHalfDegreeCelsius);
                    }
                    else if (SelectedNode is HVACZoneModelView)
                    {
                        supportHalfDegreesCelsius = (SelectedNode as HVACZoneModelView).DoesSupportHalfDegreeCelsius;
                    }
                }
                return supportHalfDegreesCelsius;
            }
        }

        /// <summary>
        /// Same rule as DoesSupportHalfDegreeCelsius but without the temperature-unit condition:
        /// true for an area only when all its descendant HVAC zones support drift, including when
        /// it has none.
        /// </summary>
        public bool DoesSupportDrift
        {
            get
            {
                bool supportDrift = false;
                AreaModelView areaMV = SelectedNode as AreaModelView;

                if (areaMV != null)
                {
                    supportDrift = areaMV.DescendantAllHvacZones.OfType<HVACZoneModelView>().All(zone => zone.DoesSupportDrift);
                }
                else if (SelectedNode is HVACZoneModelView)
                {
                    supportDrift = (SelectedNode as HVACZoneModelView).DoesSupportDrift;
                }

                return supportDrift;
            }
        }

        /// <summary>
        /// Returns null unless the node is assignable and AdjustDeltaValues is true. The setter
        /// stores this delta only as zero or a negative number.
        /// </summary>
        public int? NegativeDeltaValue
        {
            get
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView != null)
                {
                    if (AdjustDeltaValues == true)
                    {
                        return AssignObjectTypeHandler.GetNegativeDeltaValue(selectedAssignableObjectModelView);
                    }
                }
                return null;
            }
            set
            {
                // A positive entry is negated, so typing 3 gives -3. Null and 0 fail the lifted
                // comparison and pass through unchanged.
                if (value > 0)
                {
                    value = -value;
                }
                // Compared with the current getter value. If the user types 3 while -3 is stored,
                // the values match, nothing is written, and the notification alone makes the field
                // show -3.
                if (NegativeDeltaValue != value)
                {
                    AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                    PresetEditingActionType editingSharedPresetUserAction;
                    if ((editingSharedPresetUserAction = GetEditingSharedPresetUserAction(selectedAssignableObjectModelView)) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                    {
                        if (value != null)
                        {
                            try
                            {
                                // Here the assignment call is inside the try. The exception is
                                // rethrown without being reported, unless the user chose
                                // SharedPresetModifyParameterValue, in which case it is swallowed
                                // silently.
                                AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                                AssignObjectTypeHandler.SetNegativeDeltaValue(selectedAssignableObjectModelView, (int)value);
                            }
                            catch (PreValidationException)
                            {
                                if (editingSharedPresetUserAction != PresetEditingActionType.SharedPresetModifyParameterValue)
                                    throw;
                            }
                        }
                        RaisePropertyChangedEvent("NegativeDeltaValue");
                    }
                    else
                        RaisePropertyChangedEventAsync("NegativeDeltaValue", DispatcherPriority.SystemIdle);
                }
                else
                    RaisePropertyChangedEvent("NegativeDeltaValue");
            }
        }

        /// <summary>
        /// The positive counterpart of NegativeDeltaValue: it is gated by AdjustDeltaValues, and
        /// the setter keeps the stored delta at zero or above.
        /// </summary>
        public int? PositiveDeltaValue
        {
            get
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                if (selectedAssignableObjectModelView != null)
                {
                    if (AdjustDeltaValues == true)
                    {
                        return AssignObjectTypeHandler.GetPositiveDeltaValue(selectedAssignableObjectModelView);
                    }
                }
                return null;
            }
            set
            {
                // A negative entry is made positive, so -2 becomes 2, and null passes through
                // unchanged.
                if (value < 0)
                {
                    value = -value;
                }
                // When the value after the sign change equals the stored one, for example -2 typed
                // while 2 is stored, nothing is written and only a SystemIdle refresh is queued.
                if (PositiveDeltaValue != value)
                {
                    AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                    PresetEditingActionType editingSharedPresetUserAction;
                    if ((editingSharedPresetUserAction = GetEditingSharedPresetUserAction(selectedAssignableObjectModelView)) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                    {
                        if (value != null)
                        {
                            try
                            {
                                AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                                AssignObjectTypeHandler.SetPositiveDeltaValue(selectedAssignableObjectModelView, (int)value);
                            }
                            catch (PreValidationException)
                            {
                                if (editingSharedPresetUserAction != PresetEditingActionType.SharedPresetModifyParameterValue)
                                    throw;
                            }
                        }
                        RaisePropertyChangedEvent("PositiveDeltaValue");
                    }
                    else
                        RaisePropertyChangedEventAsync("PositiveDeltaValue", DispatcherPriority.SystemIdle);
                }
                else
                    RaisePropertyChangedEventAsync("PositiveDeltaValue", DispatcherPriority.SystemIdle);
            }
        }

        /// <summary>
        /// Looks up the state in HvacScheduleStates by DisplayValue, and Single requires exactly
        /// one match. An area gives null when its children hold different states. Any other node
        /// uses its assignment's state cast to int, or null when it has no assignment. The
        /// hvacScheduleStateValue field is overwritten on every read.
        /// </summary>
        public ParameterValueDisplayObject HvacScheduleStateValue
        {
            get
            {
                if (SelectedNode as AreaModelView != null)
                {
                    AreaModelView selectedAreaModelView = SelectedNode as AreaModelView;

                    if (selectedAreaModelView.IsVaryingHvacScheduleStateValue)
                    {
                        hvacScheduleStateValue = null;
                    }
                    else
                    {
                        hvacScheduleStateValue = HvacScheduleStates.Single(val => val.DisplayValue == selectedAreaModelView.HvacScheduleStateValue.DisplayValue);
                    }
                }
                else
                {
                    AssignableObjectModelViewBase assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                    if (assignableObjectModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                    {
                        hvacScheduleStateValue = HvacScheduleStates.Single(val => val.DisplayValue == (int)assignableObjectModelView.AssociatedPresetAssignmentModelView.HvacScheduleStateValue);
                    }
                    else
                    {
                        hvacScheduleStateValue = null;
                        return hvacScheduleStateValue;
                    }
                }
                return hvacScheduleStateValue;
            }
            set
            {
                AssignableObjectModelViewBase selectedAssignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
                
                if (GetEditingSharedPresetUserAction(selectedAssignableObjectModelView) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // A null selection is not written, but the notification below still makes the
                    // selector re-read the stored state.
                    if (value != null)
                    {
                        AddUpdatePresetAssignmentForAssignableObject(selectedAssignableObjectModelView);
                        AssignObjectTypeHandler.SetHvacScheduleStateValue(selectedAssignableObjectModelView, value);
                    }
                    RaisePropertyChangedEvent("HvacScheduleStateValue");
                }
                else
                    RaisePropertyChangedEventAsync("HvacScheduleStateValue", DispatcherPriority.SystemIdle);

                //Unexpected thread race noted between Deltas and heat/cool set points so updating all the values again after schedule state is changed for a new preset assignment.
                RaisePropertyChangedEvent("AdjustSetPoints");
                // These notifications run on both branches, including SharedPresetEditingCancelledAction, so the
                // set-point and delta fields refresh even when nothing was written.
                RaisePropertyChangedEvent("NegativeDeltaValue");
                RaisePropertyChangedEvent("PositiveDeltaValue");
                RaisePropertyChangedEvent("HeatSetPointValue");
                RaisePropertyChangedEvent("CoolSetPointValue");
            }
        }
    }
}
