/*
 * Holds the behaviour of an assignment that links a preset, scene or area/group mode to one
 * controllable object, and stores its command as typed integer parameters. Static helpers turn
 * stored tenth-degree values into display temperatures and sort an assignable object into an
 * assign-object category. For dimmer local loads, level, fade and click values are kept in step
 * with the device's zone control UI: reads pull values from the UI, and writes push them back
 * before they reach the parameter list. Every parameter write goes through
 * SetAssignmentCommandParameter, which records the level-like parameter and then tells the owning
 * programming model. Shade defaults for natural light optimizer stages go through the same write
 * path, but only touch parameters that already exist.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        #region Methods & Functions

        /// <summary>
        /// Gets the target temperature in the temperature unit specified for the project
        /// </summary>
        /// <param name="value">Stored temperature value in tenths of a degree</param>
        /// <returns>Temperature in the project's temperature unit</returns>
        public static double GetTargetSetPointInTemperatureUnit(object value) 
        {
            // The unit is read from the current project on every call, so the result follows the
            // project setting at call time rather than at load time.
            TemperatureUnitType tempUnit = Project.Fetch().TemperatureUnits;
            // Celsius values go through the absolute converter and are snapped to the nearest half
            // degree by doubling, rounding and halving; a converter result of 22.6 gives 45.2,
            // then 45, then 22.5. In any other unit the stored value is only scaled and rounded to
            // a whole degree. Math.Round rounds midpoints to even by default, so a stored 725
            // (72.5) gives 72 and 735 gives 74.
            return tempUnit == TemperatureUnitType.Celsius ? 
                Math.Round((double)Belridor.Gulliver.Infrastructure.Utilities.TemperatureConverter.GetAbsoluteCelsius(Convert.ToInt32(value) / 10.0) * 2) / 2
                : Math.Round((Convert.ToInt32(value) / 10.0));
        }

        /// <summary>
        /// Gets the value of drift in the temperature unit specified for the project
        /// </summary>
        /// <param name="value">Stored temperature value in tenths of a degree</param>
        /// <returns>Temperature in the project's temperature unit</returns>
        public static double GetDriftValueInTemperatureUnit(object value)
        {
            // Same half-degree snapping as the set point, but through the relative converter,
            // because a drift is a difference and not an absolute temperature. The unboxing cast
            // (int)value requires a boxed int; a boxed long, short or string throws
            // InvalidCastException here, while the set point method's Convert.ToInt32 accepts
            // them.
            TemperatureUnitType tempUnit = Project.Fetch().TemperatureUnits;
            return tempUnit == TemperatureUnitType.Celsius ? 
                Math.Round(((double)Belridor.Gulliver.Infrastructure.Utilities.TemperatureConverter.GetRelativeCelsius((int)value / 10.0)) * 2) / 2
                : Math.Round((int)value / 10.0);
        }

        /// <summary>
        /// Gets the type of the assign object
        /// </summary>
        /// <param name="AssignableObject">The assignable object.</param>
        /// <param name="assignmentCommandGroup">The type of the assignment command group.</param>
        /// <returns></returns>
        public static AssignObjectType GetAssignObjectType(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The checks run in a fixed order and the first match wins. A security mode sequence
            // or a vacation-mode time clock is classified by its own type before the command group
            // is looked at.
            AssignObjectType retValue;
            ControlType controlType = assignableObject.ControlType;

            if (assignableObject is SecurityModeSequence)
            {
                retValue = AssignObjectType.SecurityMode;
            }
            else if ((assignableObject is TimeClock) && (((TimeClock)assignableObject).TimeClockType == TimeClockType.VacationMode))
            {
                retValue = AssignObjectType.VacationControl;
            }
            else
            {
                // A control type counts as a plain Zone only together with the matching command
                // group: lighting loads under binary output, the listed AV control types under
                // audio/video, and thermostats or schedulers under HVAC. The same control type
                // under another group falls through to the checks below.
                if ((assignmentCommandGroup == AssignmentCommandGroup.EqBinaryOutput && controlType == ControlType.LightingLoad) ||
                    (assignmentCommandGroup == AssignmentCommandGroup.EqAudioVideo &&
                    (controlType == ControlType.AudioZone || controlType == ControlType.VideoZone || controlType == ControlType.GroupOfAVZones ||
                    controlType == ControlType.AVControlStation || controlType == ControlType.ControlProcessor || controlType == ControlType.AmpControlZone ||
                    controlType == ControlType.SourceOnlyControl || controlType == ControlType.Matrix ||
                    controlType == ControlType.AVDevice || controlType == ControlType.ProSysIntegratedAmp)) ||
                    (assignmentCommandGroup == AssignmentCommandGroup.EqHvac && (controlType == ControlType.Thermostat || controlType == ControlType.QSUwScheduler))) // Added this line for thermostat issue - (Assigning Thermostat to Area using Equipment Programming NOT Scene Programming
                {
                    retValue = AssignObjectType.Zone;
                }
                else if (controlType.IsChromaZoneControlType())
                {
                    retValue = AssignObjectType.ChromaZoneControl;
                }
                else
                {
                    // The fallback maps by object type and command group, so it needs the
                    // assignable object to derive from DomainObjectBase; otherwise the cast throws
                    // InvalidCastException.
                    ObjectType objectType = ((DomainObjectBase)assignableObject).ObjectType;
                    retValue = AssignObjectTypeExtended.GetAssignObjectType(assignmentCommandGroup, objectType);
                }
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Builds the parent reference from a fetch delegate chosen by the parent's object type.
        /// Presets, scenes and both area and group modes are accepted; group modes resolve through
        /// AreaMode.Fetch as well. Any other parent type throws NotSupportedException, whose
        /// message carries both the rejected parent type and this object's type.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Preset:
                    base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                                                                             Preset.Fetch));
                    break;
                case ObjectType.Scene:
                    base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                                                                             Scene.FetchScene));
                    break;
                case ObjectType.AreaMode:
                case ObjectType.GroupMode:
                    base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                                                                           AreaMode.Fetch));
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(ExceptionStrings.DBCouldNotSetUnknownParentType, parentObjectType, ObjectType.ToString()));
            }
        }

        #region IPresetAssignment Members

        #region IPresetAssignment Members

        public bool IsDimmerLocalLoad 
        {
            get
            {                
                // A null backing value means the flag has never been worked out. The getter fills
                // it through the private setter, so the first read itself raises a property change
                // and marks the object dirty.
                if (isdimmerLocalLoad == null)
                {
                    // Here lazyloading to avoid the initial presetassignment properties initialization during the
                    // project load. As if this is set, it is evaluating expensive methods with other domain objects
                    // such as control station.
                    SetPresetAssignmentAsDimmerLocalLoad();
                }
                return isdimmerLocalLoad.Value;
            }

            private set
            {
                // Comparing the nullable backing field with a bool is false when it is null, so
                // the first assignment always gets through, even when it is false.
                if (isdimmerLocalLoad != value)
                {
                    bool hasUninitializedValue = !(isdimmerLocalLoad.HasValue);
                    isdimmerLocalLoad = value;
                    RaisePropertyChangeAndMarkDirty("IsDimmerLocalLoad");

                    // The first assignment only records the flag. Re-reading parameters from the
                    // zone control UI and swapping the fetch delegate happen only when an already
                    // known value flips, so lazy evaluation during load never rewrites parameters.
                    if (hasUninitializedValue == false)
                    {
                        UpdatePresetAssignmentForDimmerLocalLoad();

                        // UI launches the temporary draft state for update the changes. If the child list
                        // is not set for DI local presets, the parameter becomes value zero when tried
                        // to updating from the draft state.

                        if (isdimmerLocalLoad == true)
                        {
                            ChildAssignmentCommandParameterList.UpdateAssignmentCommandParameterFetchDelegate(
                                                                    GetIsDimmerLoadAssignmentCommandParameterEntity);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Updates the preset assignment value for local load. 
        /// <para type="element">
        /// The values in ZoneControlUI will not be saved, but this projected to see the changes from the UI
        /// </para>
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="newValue">The new value.</param>
        public void UpdatePresetAssignmentValueForLocalLoad(AssignmentCommandParameter parameter, int newValue)
        {
            // The assignable object must be a Zone that has an assigned zone control UI on a
            // dimming or Diva button dimmer zero device, and that device must be this assignment's
            // own control station ancestor. First throws InvalidOperationException when none
            // matches, and a non-Zone gives a null reference.
            ZoneControlUI zcUI = (AssignableObject as Zone).ObservableAssignedZoneControlUIs
                                            .First(p => ((((ControlStationDevice)p.BelridorParent).DeviceFamilyType == DeviceFamily.Dimming) ||
                                                         ((ControlStationDevice)p.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType
                                                                               == ControlStationDeviceType.DivaButtonDimmerZero) &&
                                                         ((ControlStationDevice)p.BelridorParent == GetAncestorObject(ObjectType.ControlStationDevice)));

            // The preset's role in the ancestor role-based control decides which zone control UI
            // field mirrors the value. A preset that is neither on-level nor off-level leaves the
            // UI untouched.
            AdvancedToggleProgrammingModel roleBasedControl = (AdvancedToggleProgrammingModel)GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel);
            Preset preset = BelridorParent as Preset;
            
            switch (parameter.ParameterType)
            {
                case AssignmentCommandParameterType.Level:
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        zcUI.OnPresetLevelValue = newValue;
                    }
                    break;
                case AssignmentCommandParameterType.FavoritesChipLevel:
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        // The byte cast keeps only the low eight bits, so favorites chip levels
                        // are expected to fit in 0–255. The ushort casts below likewise expect
                        // fade values in 0–65535.
                        zcUI.LocalButtonPresetLevel = (byte)newValue;
                    }
                    break;
                case AssignmentCommandParameterType.Time:
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        zcUI.PressFadeOnTimeOrRateValue = (ushort)newValue;
                    }
                    else if (roleBasedControl.OffLevelPreset == preset)
                    {
                        zcUI.PressFadeOffTimeOrRateValue = (ushort)newValue;
                    }
                    break;
                
            }

            // The parameter list is written whatever the preset's role, so the assignment always
            // keeps the new value even when no UI field was mirrored.
            ChildAssignmentCommandParameterList.SetAssignmentCommandParameter(parameter.ParameterType, newValue);
        }

        /// <summary>
        /// Gets the preset assignment value for local load.
        /// <para type="element">
        /// API to query the values from the ZoneControlUI, EXCEPT for click time (which is stored in advanced toggle
        /// settings)
        /// </para>
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns></returns>
        public int GetPresetAssignmentValueForLocalLoad(AssignmentCommandParameterType parameterType)
        {
            // Returns 0 when the assignable object is not a Zone or when no matching zone control
            // UI is on this assignment's own dimming device; callers cannot tell that apart from a
            // stored 0.
            Zone zone = AssignableObject as Zone;
            int valueToReturn = 0;

            if (zone != null)
            {
                ZoneControlUI zcUI = zone.ObservableAssignedZoneControlUIs.FirstOrDefault(p => 
                                (((DomainDeviceBase)p.BelridorParent).DeviceFamilyType == DeviceFamily.Dimming ||
                                    ((DomainDeviceBase)p.BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType
                                        == ControlStationDeviceType.DivaButtonDimmerZero) &&
                                        (DomainDeviceBase)p.BelridorParent == GetAncestorObject(ObjectType.ControlStationDevice));

                // Values come from the same lookup the update loop uses, but the update flag it
                // sets is thrown away, because this path only reads.
                if (zcUI != null)
                {
                    // The update flag is not needed here.
                    bool shouldUpdateParameter = false;
                    valueToReturn = GetPresetAssignmentValueFromZoneControlUI(parameterType, zcUI, ref shouldUpdateParameter);
                }
            }
            return valueToReturn;
        }

        internal bool IsPresetAssignmentCreatedForHoldPreset(AssignmentCommandParameterType parameterType)
        {
            // True only when three things hold: a role-based control ancestor exists, the
            // parameter is one of the four level-like types, and the parent preset is that
            // control's hold preset. Time and fade parameters always give false.
            bool isPresetAssignmentForHoldPreset = false;

            AdvancedToggleProgrammingModel roleBasedControl = (AdvancedToggleProgrammingModel)GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel);

            if (roleBasedControl != null)
            {
                Preset preset = BelridorParent as Preset;

                // Since this is used to create special fade off time for Chroma zone control, 
                // checking with all the assignable object control type
                if (parameterType == AssignmentCommandParameterType.Level || 
                    parameterType == AssignmentCommandParameterType.OffLevelIsOnLevelForScene ||
                    parameterType == AssignmentCommandParameterType.OffLevelIsOnLevelOrCurrentLevelForScene ||
                    parameterType == AssignmentCommandParameterType.FavoritesChipLevel)
                {
                    if (roleBasedControl.HoldPreset == preset)
                    {
                        isPresetAssignmentForHoldPreset = true;
                    }
                }
            }
            return isPresetAssignmentForHoldPreset;
        }

        /// <summary>
        /// Works out what a parameter should hold from the preset's role, which is on-level,
        /// off-level, double-tap or hold. The role-based control ancestor must exist for the listed
        /// parameter types, or the role lookup dereferences null. Parameter types without a case
        /// return 0 and leave the flag as the caller set it, so the update loop skips them. Listed
        /// types set the flag even when no role matched, so a 0 result is also written back.
        /// </summary>
        private int GetPresetAssignmentValueFromZoneControlUI(AssignmentCommandParameterType parameterType, ZoneControlUI zcui, ref bool shouldUpdateParameter)
        {
            // FYI: Default value will be zero, as the ZoneControlUI in a DI/QSE4 automatically takes the preset assignment
            int valueToReturn = 0;

            AdvancedToggleProgrammingModel roleBasedControl = (AdvancedToggleProgrammingModel)GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel);
            Preset preset = BelridorParent as Preset;
            
            switch (parameterType)
            {
                case AssignmentCommandParameterType.Level:
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        valueToReturn = zcui.OnPresetLevelValue;
                    }
                    else if (roleBasedControl.DoubleTapPreset == preset)
                    {
                        // A double-tap preset always asks for full level, 100, whatever the zone
                        // control UI holds.
                        valueToReturn = 100;
                    }
                    // The tunable white conversion runs on every Level result, including 100 and
                    // the 0 a non-matching preset gets, before the flag is set.
                    GetColorTempLevelValue(ref valueToReturn);
                    shouldUpdateParameter = true;
                    break;
                case AssignmentCommandParameterType.FavoritesChipLevel:
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        valueToReturn = zcui.LocalButtonPresetLevel;
                    }
                    else if (roleBasedControl.DoubleTapPreset == preset)
                    {
                        valueToReturn = 100;
                    }
                    shouldUpdateParameter = true;
                    break;
                case AssignmentCommandParameterType.OffLevelIsOnLevelForScene:
                case AssignmentCommandParameterType.OffLevelIsOnLevelOrCurrentLevelForScene:
                    // Both off-level-is-on-level variants give 100 for on-level and double-tap
                    // presets and 0 for every other preset.
                    if (roleBasedControl.OnLevelPreset == preset || roleBasedControl.DoubleTapPreset == preset)
                    {
                        valueToReturn = 100;
                    }
                    
                    shouldUpdateParameter = true;
                    break;
                case AssignmentCommandParameterType.Time:
                    // NOTE: On transition processor is storing this value before/after the Toggle Model push
                    //       (The value is in the TransitionTimeOrRate). So the assignment models strictly
                    //       use it, or else it will not push the settings to the processor.
                    //       But to maintain the UI, we need to use the ZCUI.
                    //       (i.e) When creating the preset assignment for 
                    //             on/off style button, please do not use Zone Control UI)

                    // Special case - There could be 3 cases here to identify
                    // 1) Time From the On Level
                    if (roleBasedControl.OnLevelPreset == preset)
                    {
                        valueToReturn = zcui.PressFadeOnTimeOrRateValue;
                    }
                    // 2) Time From the Off Level
                    else if (roleBasedControl.OffLevelPreset == preset)
                    {
                        valueToReturn = zcui.PressFadeOffTimeOrRateValue;
                    }
                    // LAP - to exist with default'ie 0.25 for 'Press' time but for 'Hold'- It needs updating press time to 0.4 sec
                    // 3) Special Preset for Hold Assignment
                    else if (roleBasedControl.HoldPreset == preset)
                    {
                        valueToReturn = 40;  // 0.4 sec
                    }
                    shouldUpdateParameter = true;
                    break;
                // Only the hold preset gets the UI's long fade-to-off prefade time. Fade Fighter
                // objects and the named Seetouch design pro device class are excluded and get 0,
                // which is still flagged for writing.
                case AssignmentCommandParameterType.FadeOffTime:
                    // Special case - This will be used only for the Special Preset for Hold Assignment
                    // There could be 3 cases here to identify
                    // 1) Time From the On Level
                    // 2) Time From the Off Level
                    // 3) Special Preset for Hold Assignment
                    if ((roleBasedControl.HoldPreset == preset) &&
                        (AssignableObject.ControlType != ControlType.FadeFighter) &&
                        (((zcui.ZoneControlUIInfo).ModelInfo.ControlStationDeviceInfo).DeviceClassType !=
                            DeviceClassType.ControlSeetouchWallControlDesignPro))
                    {
                        // Since we are updating this to GULL in DB, processor value gets no need to change
                        // Processor value(==GULL value) + 2 == Assignment command value which gets updated to DB
                        // NOTE: For Fade Fighters, please don't set it from the Special Preset for Hold assignment
                        valueToReturn = zcui.LongFadeToOffPrefadeTime;
                    }
                    shouldUpdateParameter = true;
                    break;
            }

            return valueToReturn;
        }

        /// <summary>
        /// Sets the preset assignment as dimmer local load.
        /// </summary>
        internal void SetPresetAssignmentAsDimmerLocalLoad()
        {
            // The flag needs all of these together: a control station ancestor in the dimming
            // family or of Diva button dimmer zero type, not a Dart dimmer or switch, at least one
            // child zone control UI, and this assignment's object being the zone assigned to the
            // first of those UIs. A missing ancestor makes it false.
            ControlStationDevice controlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);

            // Assigning through the property rather than the backing field means a real change
            // re-pulls parameter values and may swap the fetch delegate.
            IsDimmerLocalLoad = controlStationDevice != null &&
                                        ((controlStationDevice.DeviceFamilyType == DeviceFamily.Dimming
                                              || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaButtonDimmerZero)
                                         && controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDartDimmerOrSwitch() == false
                                         && controlStationDevice.ChildZoneControlUIs.Count > 0 &&
                                         // Connecting 0-10v to the switches will have 4 ZoneControlUIs in ChildZoneControlUIs.
                                         // The Assigned Zone may not be the first ZoneControlUI in the childlist.
                                         AssignableObject == controlStationDevice.ChildZoneControlUIs[0].AssignedZone);
        }

        private void UpdatePresetAssignmentForDimmerLocalLoad()
        {
            // Unlike the flag computation, this path does not exclude Dart dimmers or switches; it
            // only needs the device family or type check and a non-empty child UI list.
            ControlStationDevice controlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);

            if (controlStationDevice != null)
            {
                if (controlStationDevice.DeviceFamilyType == DeviceFamily.Dimming
                    || controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaButtonDimmerZero)
                {
                    if (controlStationDevice.ChildZoneControlUIs.Count > 0)
                    {
                        // Since we can have multiple zoneControlUIs referring the same zone,
                        // just use the first one since its same for all ZCUIs (the updating is happening inside the foreach loop).

                        ZoneControlUI firstZCUI = controlStationDevice.ChildZoneControlUIs[0];

                        // The loop runs over a snapshot copy, so UpdateParameter may change the
                        // parameter collection without breaking the enumeration.
                        foreach (AssignmentCommandParameter parameterToUpdate in ObservableAssignmentCommandParameters.ToList())
                        {
                            bool shouldUpdateParameter = false;
                            int newParameterValue = GetPresetAssignmentValueFromZoneControlUI(parameterToUpdate.ParameterType, 
                                                                                        firstZCUI, 
                                                                                        ref shouldUpdateParameter);

                            if (shouldUpdateParameter)
                            {
                                // Only parameter types that the lookup flagged are rewritten. On
                                // an off-level preset, for example, Level is flagged with 0, so
                                // its stored level becomes 0.
                                UpdateParameter(parameterToUpdate.ParameterType, newParameterValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For an Fc1 lighting load, whether a Zone or a SwitchLeg, the level is run through that
        /// object's own colour temperature conversion after a ushort cast. Other objects keep the
        /// value as it was.
        /// </summary>
        private void GetColorTempLevelValue(ref int valueToReturn)
        {
            Zone zone = AssignableObject as Zone;

            if (zone != null && zone.ControlType == ControlType.Fc1LightingLoad)
            {
                valueToReturn = zone.GetColorTempLevelValue((ushort)valueToReturn);
                return;
            }

            SwitchLeg switchLeg = AssignableObject as SwitchLeg;

            if(switchLeg != null && switchLeg.ControlType == ControlType.Fc1LightingLoad)
            {
                valueToReturn = switchLeg.GetColorTempLevelValue((ushort)valueToReturn);
                return;
            }
        }

        private void ObservableAssignedZoneControlUIs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Adding, removing or resetting assigned zone control UIs can change which zone the
            // device's first UI points at, so the local-load flag is worked out again. Move and
            // Replace actions are ignored.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    SetPresetAssignmentAsDimmerLocalLoad();
                    break;
            }
        }

        /// <summary>
        /// Syncs the preset assignment to zone control UI.
        /// </summary>
        private void SyncPresetAssignmentToZoneControlUI()
        {
            // Only an assignment under the role-based control's on-level preset, on a dimmer local
            // load, touches the UI; reading IsDimmerLocalLoad here may itself start the lazy flag
            // evaluation.
            if (IsDimmerLocalLoad &&
                ((AdvancedToggleProgrammingModel)GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel)).OnLevelPreset == BelridorParent)
            {
                Zone assignableZone = (AssignableObject as Zone);

                // Special case - Setting the SaveAlways for CCO zones - which is used by applications to save values in EA2 XML'S
                if (assignableZone.ControlType == ControlType.Dimming || assignableZone.ControlType == ControlType.BallastDimming)
                {
                    ControlStationDevice csDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
                    ZoneControlUI zcUI;

                    // Since diva button dimmer zero sliders 2 and 3 zone control UIs have their save always property enabled, here we need to check the device type and set the appropriate zone control for dimmer local loads.
                    if (csDevice != null && csDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaButtonDimmerZero)
                    {
                        // For a Diva button dimmer zero, the device's first child UI is chosen
                        // directly, because its other slider UIs already have SaveAlways on. Other
                        // devices use the zone's first non-remote assigned UI.
                        zcUI = csDevice.ChildZoneControlUIs[0];
                    }
                    else
                    {
                        zcUI = assignableZone.ObservableAssignedZoneControlUIs.FirstOrDefault(zoneCtrlUI => zoneCtrlUI.IsRemoteZone == false);
                    }

                    // SaveAlways follows the command type: a Raise command turns it on, and any
                    // other command turns it off.
                    if (assignmentCommandType == AssignmentCommandType.Raise)
                    {
                        zcUI.SaveAlways = true;
                    }
                    else
                    {
                        zcUI.SaveAlways = false;
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Attributes used in Setting Assignment Command Value

        /// <summary>
        /// Sets the assignment command parameter value if the first parameter value exists, i.e. if
        /// the parameter list that matches the given parameter type is found, the function sets its value
        /// with the given parameter value. When not, add a new assignment comamnd parameter and sets it
        /// with the given parameter value.
        /// </summary>
        /// <param name="parameterType">Command</param>
        /// <param name="parameterValue">Value of the parameter</param>
        
        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            // Passing false means a missing parameter is created rather than skipped.
            SetAssignmentCommandParameter(parameterType, parameterValue, false);
        }

        /// <summary>
        /// Updates NLO default setting for each NLO entity
        /// </summary>
        /// <param name="naturalLightOptimizerStage">Naturallightoptimizer stage entity </param> 
        /// <param name="shadeGroup"> Shadegroup associated entity </param>
        private void UpdateNLODefaultSetting(NaturalLightOptimizerStage naturalLightOptimizerStage, ShadeGroup shadeGroup)
        {
            Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultInfo = new Dictionary<AssignmentCommandGroup, DefaultOffInformation>();
            // The optimizer is looked up from the shade group's parent, which must be an Area for
            // the cast to succeed. When none is found, no defaults are applied.
            NaturalLightOptimizer nlo = Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer((Area)shadeGroup.BelridorParent, false);
            if (nlo != null)
            {
                // The stage is matched by id against the views, then privacy, then fade fighter
                // stages of the optimizer's programming entries; the first matching kind picks the
                // default set, and an unmatched stage changes nothing.
                if (nlo.ChildNaturalLightOptimizerFadeFighterProgramming.Any(nloProgramming => nloProgramming.ViewStage.Id == naturalLightOptimizerStage.Id))
                {
                    defaultInfo = Singleton<DefaultAssignableObjectValues>.Instance.SetCommandParameterValuesInDefaultInformationforNLO(AssignmentCommandGroup, NaturalLightOptimizerStageType.View, shadeGroup.ShadeType);
                    SetDefaultPresetValueForStage(defaultInfo);
                }
                else if (nlo.ChildNaturalLightOptimizerFadeFighterProgramming.Any(nloProgramming => nloProgramming.PrivacyStage.Id == naturalLightOptimizerStage.Id))
                {
                    defaultInfo = Singleton<DefaultAssignableObjectValues>.Instance.SetCommandParameterValuesInDefaultInformationforNLO(assignmentCommandGroup, NaturalLightOptimizerStageType.Privacy, shadeGroup.ShadeType);
                    SetDefaultPresetValueForStage(defaultInfo);
                }
                else if (nlo.ChildNaturalLightOptimizerFadeFighterProgramming.Any(nloProgramming => nloProgramming.FadeFighterStage.Id == naturalLightOptimizerStage.Id))
                {
                    defaultInfo = Singleton<DefaultAssignableObjectValues>.Instance.SetCommandParameterValuesInDefaultInformationforNLO(assignmentCommandGroup, NaturalLightOptimizerStageType.FadeFighter, shadeGroup.ShadeType);
                    SetDefaultPresetValueForStage(defaultInfo);
                }
            }
        }

        /// <summary>
        /// Sets id of Assignment Command Group
        /// </summary>
        /// <param name="value">Id of Assignment Command Group</param>
        /// <param name="defaultOffValues">contains defaults parameter value and type</param>
        private void SetDefaultPresetValueForStage(Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultOffValues)
        {
            // The indexer throws KeyNotFoundException when the default information has no entry
            // for this assignment's command group.
            DefaultOffInformation nlo = defaultOffValues[assignmentCommandGroup];
            // The command type comes from the default information before any parameter is written.
            // Each value then goes through with setOnlyIfExists true, so parameters missing under
            // that command are skipped rather than created.
            AssignmentCommandType = Preset.GetAssignmentCommandTypeForDefaultOffPresetAssignment(assignableObject, nlo);
            foreach (ControlCommandParameterValue value in nlo.ControlCommandParameterValues)
            {
                SetAssignmentCommandParameter(value.ParameterType, Preset.GetParameterValueForAssignableObject(assignableObject, value), true);
            }
        }


        /// <summary>
        /// Sets the Assignment Command Parameter Value 
        /// </summary>
        /// <param name="parameterType">parameter type</param>
        /// <param name="parameterValue">parameter value</param>
        /// <param name="setOnlyIfExists">true/false</param>
        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue, bool setOnlyIfExists)
        {
            // The existing parameter is looked up before anything else, both to skip missing ones
            // and to detect an unchanged value.
            AssignmentCommandParameter assignmentCommandParameter = GetAssignmentCommandParameter(parameterType);

            // A variable state whose parent is not the assigned variable is only logged, together
            // with the stack trace; the write still goes ahead.
            if (parameterType == AssignmentCommandParameterType.VariableState)
            {
                VariableState variableState = VariableState.Fetch((uint)parameterValue);
                if (AssignableObject is Variable && variableState.BelridorParent.Id != ((Variable)AssignableObject).Id)
                {
                    Log.LogInformation("Assigned variable State Id: {StateId} is not a child of the assignable variable Id: {VariableId}", parameterValue, ((Variable)AssignableObject).Id);
                    Log.LogInformation("StackTrace: '{StackTrace}'", Environment.StackTrace);
                }
            }

            if ((assignmentCommandParameter == null) && setOnlyIfExists)
            {
                return;
            }

            // Writing the value it already holds is a no-op: no UI mirroring, no level-parameter
            // update and no programming model notification.
            if ((assignmentCommandParameter == null) || ((assignmentCommandParameter != null) && (assignmentCommandParameter.ParameterValue != parameterValue)))
            {
                // Mirroring into the zone control UI happens only for a parameter that already
                // exists. That call also writes the parameter list, so the write just below
                // repeats it with the same value.
                if (IsDimmerLocalLoad == true && assignmentCommandParameter != null)
                {
                    UpdatePresetAssignmentValueForLocalLoad(assignmentCommandParameter, parameterValue);
                }

                ChildAssignmentCommandParameterList.SetAssignmentCommandParameter(parameterType, parameterValue);
                // The parameter is fetched again because the list write may have created it; the
                // earlier reference is null in that case.
                assignmentCommandParameter = GetAssignmentCommandParameter(parameterType);

                switch (assignmentCommandParameter.ParameterType)
                {
                    case AssignmentCommandParameterType.Level:
                    case AssignmentCommandParameterType.FadeOnTime:
                    case AssignmentCommandParameterType.FadeStopTime:
                    case AssignmentCommandParameterType.FavoritesChipLevel:
                    case AssignmentCommandParameterType.ClickTime:
                    case AssignmentCommandParameterType.HoldThreshold:
                    case AssignmentCommandParameterType.RepeatRateForRaiseLower:
                    case AssignmentCommandParameterType.FavoritesChipUserSetting:
                    case AssignmentCommandParameterType.VariableState:
                    case AssignmentCommandParameterType.VariableStateList:
                    case AssignmentCommandParameterType.CancelDelay:
                    case AssignmentCommandParameterType.TriggerLogicOperator:
                    case AssignmentCommandParameterType.OffLevelIsOnLevelForScene:
                    case AssignmentCommandParameterType.OtionActive:
                    case AssignmentCommandParameterType.BlindsTuningTestMake:
                    case  AssignmentCommandParameterType.BlindsAdvancedSetting:
                    case AssignmentCommandParameterType.OffLevelIsOnLevelOrCurrentLevelForScene:
                    case AssignmentCommandParameterType.FadeSpeed:
                    case AssignmentCommandParameterType.OperationTime:
                        // Any of the listed types becomes the level parameter, so the last such
                        // parameter written wins. For example, writing Level and then FadeOnTime
                        // leaves FadeOnTime as LevelParameter.
                        this.LevelParameter = assignmentCommandParameter;
                        break;
                }

                // The grandparent is told only when it is a ProgrammingModel; assignments with
                // another kind of grandparent, or none, are updated silently.
                if ((BelridorParent != null) && (BelridorParent.BelridorParent != null))
                {
                    ProgrammingModel programmingModel = BelridorParent.BelridorParent as ProgrammingModel;
                    if (programmingModel != null)
                    {
                        programmingModel.PresetAssignmentCommandParameterUpdated(assignmentCommandParameter, this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the parameter value after checking whether tunable white value exceeds GUI value of low end and highend
        /// </summary>
        /// <returns>The level clamped to the load's low end and high end for a tunable white level, otherwise the value unchanged</returns>
        internal int GetUpdatedAssignmentCommandParameterForWhiteTunableLoad(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            // Only Level values on Fc1 lighting loads are clamped; every other case returns the
            // input unchanged.
            if (this.AssignableObject.ControlType == ControlType.Fc1LightingLoad && parameterType == AssignmentCommandParameterType.Level)
            {
                ushort lowerLevelRange, upperLevelRange;
                // A Zone takes its range from MaxValueOfLowEnd and MinValueOfHighEnd, and any
                // other assignable object is cast to SwitchLeg and uses its own ends. An object
                // that is neither throws InvalidCastException.
                if (this.AssignableObject is Zone)
                {
                    lowerLevelRange = ((Zone)AssignableObject).MaxValueOfLowEnd();
                    upperLevelRange = ((Zone)AssignableObject).MinValueOfHighEnd();
                }
                else
                {
                    lowerLevelRange = ((SwitchLeg)AssignableObject).LowEnd;
                    upperLevelRange = ((SwitchLeg)AssignableObject).HighEnd;
                }

                // With a range of 10 to 90, 5 becomes 10, 95 becomes 90 and 50 is returned
                // unchanged.
                if (parameterValue < lowerLevelRange)
                {
                    parameterValue = lowerLevelRange;
                }
                else if (parameterValue > upperLevelRange)
                {
                    parameterValue = upperLevelRange;
                }
            }
            return parameterValue;
        }


        #endregion

        #region Methods That Get the Assignment Value, Property and Parameter Based on Assignment Command Type

        #region Get Property

        internal ushort GetProcessorValueOfSecondAssignmentCommandParameter()
        {
            // Index 1 is the second parameter in the order defined by the command info for the
            // current command type, and the value returned is the processor value.
            return ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, 
                AssignmentCommandParameterInfo.GetAssignmentCommandInfo(AssignmentCommandType));
        }

        internal ushort GetProcessorValueOfDelayForGoToSequenceStep()
        {
            // The same second parameter, but read as a raw parameter value instead of a processor
            // value. The result is 0 when the command has no second parameter.
            AssignmentCommandParameter assignmentCommand1 = 
                ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(1, 
                    AssignmentCommandParameterInfo.GetAssignmentCommandInfo(AssignmentCommandType));

            ushort parameterValue = 0;
            if (assignmentCommand1 != null)
            {
                parameterValue = ((ushort)assignmentCommand1.ParameterValue);

                if (((ProjectDomainObjectBase)AssignableObject).ObjectType == ObjectType.OblaniaRule)
                {
                    // For a Oblania rule the raw delay is raised by 4, so a stored 10 gives 14;
                    // other object types return the stored value unchanged.
                    parameterValue += 4;
                }
            }
            return parameterValue;
        }

        /// <summary>
        /// Returns Assignment Command Parameter value based on type
        /// </summary>
        /// <param name="parameterType">parameter type</param>
        /// <returns>Returns Assignment Command Parameter value based on type</returns>
        internal int? GetAssignmentCommandParameterValue(AssignmentCommandParameterType parameterType)
        {
            AssignmentCommandParameter assignment = this.GetAssignmentCommandParameter(parameterType);
            int? retValue = null;
            if (assignment != null)
            {
                // Returns the processor-level form of the value, converted by the parameter from
                // its own value and type, or null when the parameter does not exist.
                retValue = (int)assignment.CalculateProcessorLevelForParameterValueAndType();
            }
            return retValue;
        }

        /// <summary>
        /// Returns Assignment Command Parameter value based on type
        /// </summary>
        /// <param name="parameterType">parameter type</param>
        /// <returns>Returns Assignment Command Parameter value based on type</returns>
        public int? GetAssignmentCommandParameterActualValue(AssignmentCommandParameterType parameterType)
        {
            AssignmentCommandParameter assignment = this.GetAssignmentCommandParameter(parameterType);
            int? retValue = null;
            if (assignment != null)
            {
                // Unlike GetAssignmentCommandParameterValue, this returns the stored value without
                // processor conversion, and null when the parameter is absent.
                retValue = assignment.ParameterValue;
            }
            return retValue;
        }
        #endregion

        #endregion
    }
}
