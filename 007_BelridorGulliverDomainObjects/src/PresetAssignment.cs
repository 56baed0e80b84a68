/*
 * Links one assignable load or device to its parent preset, and holds the command type and the
 * parameter list that will be sent to that load. The constructors register the assignment with the
 * load, copy the preset's smart-programming default and pick or accept a command type. They then
 * apply parent overrides, and in time-clock setups add the load to the ancestor time clock or
 * time-clock event before adjusting set points. Setting AssignableObject hooks the load's property
 * changes into AssignableObject_PropertyChanged. That handler re-picks a default command, maps
 * security and flash commands to the load's control type, carries a stop or flash value across, or
 * deletes the assignment. Parameters stay as raw data until first read, when SetDefaultHandlers
 * builds the list.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLoggingAttribute()]
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Constants

        public const int maxDelayForSecurityModeAssignment = 57480;

        /// <summary>
        /// Scale factor of 10 for target set points; DoesSetPointHaveMultiplyFactor tells callers
        /// when the heat/cool set-point command is active, so they know to apply it.
        /// </summary>
        public const int TargetSetPointMultiplyFactor = 10;

        public const int DriftValueMultiplyFactor = 10;

        internal const int FadeAndDelayInQuarterSeconds = 4;

        /// <summary>
        /// Raw parameter data kept until SetDefaultHandlers builds
        /// childAssignmentCommandParameterList from it; it is then set to null, so it is parsed at
        /// most once.
        /// </summary>
        private string assignmentCommandParameterData;
        #endregion Constants

        private bool? isdimmerLocalLoad;

        /// <summary>
        /// Runs once per type before first use and registers the business rules checked against
        /// every PresetAssignment. The two value-validity rules cover the heat/cool set-point
        /// command and the generic set-parameter command, and both report the same localized error
        /// key.
        /// </summary>
        static PresetAssignment()
        {
            // Business Rules
            PresetAssignmentSpanningMultipleSystems.Create();
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(PresetAssignment), typeof(UpdateHeatCoolSetpointsCommand), I18NStringKey.HVAC_TargetSetPoints_TargetValuesError);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(PresetAssignment), typeof(SetAssignmentCommandParameterCommand<PresetAssignment>), I18NStringKey.HVAC_TargetSetPoints_TargetValuesError);
            FadeTimeCompatibleWithLoadType.Create();
        }

        /// <summary>
        /// Sets only the object type, leaving the load, command type and parameters unset; the
        /// other constructors do the full setup.
        /// </summary>
        private PresetAssignment()
        {
            ObjectType = ObjectType.PresetAssignment;
        }

        private PresetAssignment(string name, ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
            : base(ObjectType.PresetAssignment, name, belridorParent)
        {
            // Fails before anything is registered, so a rejected call leaves no back-reference on
            // any load.
            if (assignableObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.AssignableObject_LoadObject_NullParameter);
            }

            AssignableObject = assignableObject;
            // Gives the load a back-reference to this assignment; the AssignableObject setter
            // above has already subscribed to the load's property changes.
            AssignableObject.AddPresetAssignmentToAssociationList(this);

            Preset preset = BelridorParent as Preset;
            if (preset != null)
            {
                // The smart-programming default is copied only when the parent is a Preset; under
                // other parents it keeps its default Guid.
                SmartProgrammingDefaultGUID = preset.SmartProgrammingDefaultGUID;
            }

            // Undefined asks for a default chosen from the load; any other value goes through the
            // AssignmentCommandType setter, which silently ignores values not valid for a preset
            // assignment.
            if (assignmentCommandType == AssignmentCommandType.Undefined)
            {
                SetDefaultCommandType();
            }
            else
            {
                AssignmentCommandType = assignmentCommandType;
            }

            // Runs after the command type is fixed, so overrides apply to the parameters of the
            // final command.
            UpdateParametersWithParentOverridesIfNecessary();

            // For the two time-clock application ids, each load gets at most one time-clock
            // association per command group. When built through the command-group constructor, the
            // group is assigned only after this body returns, so here it still holds its default
            // value.
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.TimeClockCloud1011C ||
                GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.TimeClockCloud1011CSwitch)
            {
                Preset timeClockPreset = BelridorParent as Preset;
                if (timeClockPreset != null && timeClockPreset.IsTimeClockPreset)
                {
                    // The TimeClock cast assumes a time-clock preset always sits under a TimeClock
                    // ancestor.
                    TimeClock timeClock = (TimeClock)GetAncestorObject(ObjectType.TimeClock);
                    if (!timeClock.ObservableChildTimeclockAssignableObjectAssociations.Any(
                        association => association.AssignableObjectAssignedTo == AssignableObject &&
                                       association.AssignmentCommandGroup == AssignmentCommandGroup))
                    {
                        timeClock.AddNewTimeclockAssignableObjectAssociation((ProjectDomainObjectBase)AssignableObject, AssignmentCommandGroup);
                    }
                }
            }

            // For area-based time-clock products, area-based loads are tracked by the ancestor
            // time-clock event. This assignment also subscribes to area association events so it
            // can follow area changes.
            if (GulliverConfiguration.Instance.ProductType.IsOfTypeIAreaTimeClockEventWrapper())
            {
                Preset timeClockPreset = BelridorParent as Preset;
                if (timeClockPreset != null && timeClockPreset.IsTimeClockPreset)
                {
                    TimeClockEvent timeClockEvent = (TimeClockEvent)GetAncestorObject(ObjectType.TimeClockEvent);
                    if (assignableObject is IAreaBasedAssignableObject)
                    {
                        IAreaBasedProgrammingTracker areaBasedProgrammingTracker = timeClockEvent;
                        areaBasedProgrammingTracker.AddAssignableObject((IAreaBasedAssignableObject)assignableObject);
                        RegisterAreaAssociatedAndAreaUnAssociatedEvents();
                    }
                }
            }

            // Set points are adjusted last, once the command type and parameter overrides are
            // final.
            AdjustSetPoints();
        }

        /// <summary>
        /// Chains with NoCommand rather than Undefined, so no default command is picked, then
        /// stores the given command group.
        /// </summary>
        private PresetAssignment(string name, ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
            : this(name, belridorParent, assignableObject, AssignmentCommandType.NoCommand)
        {
            this.assignmentCommandGroup = assignmentCommandGroup;
        }

        /// <summary>
        /// Undefined makes the main constructor choose the default command for the load.
        /// </summary>
        private PresetAssignment(string name, ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject)
            : this(name, belridorParent, assignableObject, AssignmentCommandType.Undefined)
        { }

        /// <summary>
        /// True only for the heat/cool set-point command; every other command, including the single
        /// set-point one, reports false.
        /// </summary>
        public bool DoesSetPointHaveMultiplyFactor
        {
            get
            {
                return AssignmentCommandType == AssignmentCommandType.QSLHeatCoolSetpointsCommand;
            }
        }

        /// <summary>
        /// Looked up by object type on every read; nothing is cached.
        /// </summary>
        public ControlStationDevice ControlStationDevice
        {
            get
            {
                return (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
            }
        }

        /// <summary>
        /// The name always mirrors the assigned load's name, which requires the load to be a
        /// ProjectDomainObjectBase; setting it throws NotSupportedException with a localized
        /// message.
        /// </summary>
        public override string Name
        {
            get
            {
                return ((ProjectDomainObjectBase)AssignableObject).Name;
            }
            set
            {
                throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.PresetAssignment_SetName_NotSupported));
            }
        }

        private IAssignableObject assignableObject;
        /// <summary>
        /// Swapping loads unhooks handlers from the old load before hooking the new one, so the old
        /// load's changes stop reaching this assignment. Assigning the same object again does
        /// nothing and raises no change.
        /// </summary>
        public IAssignableObject AssignableObject
        {
            get
            {
                return assignableObject;
            }
            internal set
            {
                if (assignableObject != value)
                {
                    if (assignableObject != null)
                    {
                        RemoveHandlers();
                    }

                    assignableObject = value;

                    AddHandlers();
                    RaisePropertyChangeAndMarkDirty("AssignableObject");
                }
            }
        }

        private AssignmentCommandType assignmentCommandType;
        /// <summary>
        /// Equal values and values rejected by IsAssignmentCommandTypeValidForPresetAssignment are
        /// dropped without any error, so callers cannot tell a refused change from an applied one.
        /// </summary>
        public AssignmentCommandType AssignmentCommandType
        {
            get
            {
                return assignmentCommandType;
            }
            set
            {
                if (assignmentCommandType != value && IsAssignmentCommandTypeValidForPresetAssignment(value))
                {
                    SetProperty("AssignmentCommandType", value);
                }
            }
        }

        /// <summary>
        /// Recomputed on every read from the current load and command group.
        /// </summary>
        public AssignObjectType AssignableObjectType
        {
            get
            {
                return GetAssignObjectType(AssignableObject, AssignmentCommandGroup);
            }
        }

        private AssignmentCommandParameter levelParameter;
        /// <summary>
        /// Resolved lazily from the parameter list using the level parameter type for the current
        /// command. Once a non-null parameter is found, later reads return that cached object.
        /// </summary>
        public AssignmentCommandParameter LevelParameter
        {
            get
            {
                if (levelParameter == null)
                {
                    levelParameter = GetAssignmentCommandParameter(GetLevelParameterType(assignmentCommandType));
                }

                return levelParameter;
            }
            private set
            {
                if (levelParameter != value)
                {
                    levelParameter = value;
                    RaisePropertyChangeAndMarkDirty("LevelParameter");
                }
            }
        }

        private Guid smartProgrammingDefaultGUID;
        /// <summary>
        /// Changes go through SetProperty, which raises the change notification.
        /// </summary>
        public Guid SmartProgrammingDefaultGUID
        {
            get
            {
                return smartProgrammingDefaultGUID;
            }
            set
            {
                if (smartProgrammingDefaultGUID != value)
                {
                    SetProperty("SmartProgrammingDefaultGUID", value);
                }
            }
        }

        /// <summary>
        /// Helper that casts BelridorParent as <see cref="Preset"/> if safe and gets CuratedContentTemplateId
        /// </summary>
        public int? CuratedContentTemplateId => (BelridorParent as Preset)?.CuratedContentTemplateId;


        /// <summary>
        /// Call this to notify binders that we want to refresh reading CCTI prop from PresetAssignment
        /// </summary>
        internal void RaiseCuratedContentTemplateIdChanged()
        {
            // CuratedContentTemplateId has no backing field, so binders learn about a change in
            // the parent preset only through this explicit notification.
            OnPropertyChanged(nameof(CuratedContentTemplateId));
        }

        /// <summary>
        /// Evaluated by the helper on every read rather than stored.
        /// </summary>
        public bool UsingSmartProgrammingDefault
        {
            get
            {
                return SmartProgrammingDefaultHelper.IsUsingSmartProgrammingDefault(this);
            }
        }

        private AssignmentCommandGroup assignmentCommandGroup;
        /// <summary>
        /// Read-only outside the class; it is changed only by the command-group constructor and the
        /// SequenceType handler.
        /// </summary>
        public AssignmentCommandGroup AssignmentCommandGroup
        {
            get
            {
                return assignmentCommandGroup;
            }
        }


        /// <summary>
        /// Every read goes through SetDefaultHandlers, so the list is built on first access,
        /// whichever member reads it first.
        /// </summary>
        internal AssignmentCommandParameterList<PresetAssignment> ChildAssignmentCommandParameterList
        {
            get
            {
                SetDefaultHandlers();
                return childAssignmentCommandParameterList;
            }
        }

        /// <summary>
        /// Builds the list once from the raw data, passing the add and remove handlers for
        /// parameter value changes. Dimmer local loads also get an entity resolver callback; other
        /// loads get null. Later calls do nothing because the list already exists.
        /// </summary>
        public void SetDefaultHandlers()
        {
            if (childAssignmentCommandParameterList == null)
            {
                if (IsDimmerLocalLoad)
                {
                    childAssignmentCommandParameterList = new AssignmentCommandParameterList<PresetAssignment>(assignmentCommandParameterData, this, RemoveParameterValuePropertyChangedHandler, AddParameterValuePropertyChangedHandler, GetIsDimmerLoadAssignmentCommandParameterEntity);
                }
                else
                {
                    childAssignmentCommandParameterList = new AssignmentCommandParameterList<PresetAssignment>(assignmentCommandParameterData, this, RemoveParameterValuePropertyChangedHandler, AddParameterValuePropertyChangedHandler, null);
                }
                assignmentCommandParameterData = null;
            }
        }

        /// <summary>
        /// Read-only view of the parameters; reading it builds the list if needed.
        /// </summary>
        public ReadOnlyCollection<AssignmentCommandParameter> ObservableAssignmentCommandParameters
        {
            get
            {
                return ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters();
            }
        }

        private AssignmentCommandParameterList<PresetAssignment> childAssignmentCommandParameterList;

        /// <summary>
        /// True when there is no occupancy-group ancestor. Inside a group, two product families
        /// require an area control type other than NoArea (compared as ints). All other products
        /// require a conditional-programming type to be set.
        /// </summary>
        public bool IsPresetAssignmentValidForOccupancyGroup
        {
            get
            {
                bool retVal = true;

                OccupancyGroup occupancyGroup = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;

                if (occupancyGroup != null)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        retVal = (int)occupancyGroup.AssociatedAreasControlType != (int)AreasControlType.NoArea;
                    }
                    else
                    {
                        retVal = occupancyGroup.ProgrammingTypeForConditionalProgramming != null;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Assumes the parent is a Preset, since the cast throws otherwise. A preset with
        /// IsPresetCreatedForACPM also needs at least one associated execution action; for example,
        /// zero actions makes this false even when the occupancy check passes.
        /// </summary>
        public bool IsValidProgrammed
        {
            get
            {
                return IsPresetAssignmentValidForOccupancyGroup && (!((Preset)BelridorParent).IsPresetCreatedForACPM || (((Preset)BelridorParent).GetAssociatedExecutionAction().Count > 0));
            }
        }

        /// <summary>
        /// Daylighting loads never use preference values; every other load follows the parent
        /// preset's setting.
        /// </summary>
        private bool UsePreferenceValues
        {
            get
            {
                bool returnValue = false;
                if (AssignableObject.ControlType != ControlType.DaylightingCode)
                {
                    returnValue = ((Preset)BelridorParent).UsePreferenceValues;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Single handler for all watched load properties; it branches on the property name and
        /// often ends by deleting this assignment.
        /// </summary>
        private void AssignableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ControlType":
                    {
                        // Null when the assignment is not under a single-scene raise/lower model;
                        // two later branches depend on it.
                        SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)GetAncestorObject(ObjectType.SingleSceneRaiseLowerProgrammingModel);

                        if (assignableObject is Zone)
                        {
                            // A zone's assignment is removed when it is a non-lighting zone in a
                            // vacation-mode time clock. It is also removed when a scene model
                            // three levels up (not under a domain mode) no longer allows the new
                            // control type, or a shade scene model no longer allows it. The change
                            // is raised and the method returns, so no later branch runs.
                            if (IsNonLightingZoneInVacationModeTimeClock() ||
                                (BelridorParent.BelridorParent.BelridorParent.ObjectType == ObjectType.SceneProgrammingModel &&
                                BelridorParent.BelridorParent.ObjectType != ObjectType.DomainMode &&
                                !Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes().Contains(assignableObject.ControlType)) ||
                                (BelridorParent.BelridorParent.BelridorParent.ObjectType == ObjectType.ShadeSceneProgrammingModel &&
                                !Singleton<DefaultAssignableObjectValues>.Instance.GetShadeControlTypesForAreaScenes().Contains(assignableObject.ControlType)))
                            {
                                ProgrammingCorruptionsHelper.Log.LogDebug(
                                    "Zone's control type has changed so I am deleting myself. \r\n Zone ID: {ZoneId} \r\n Zone Control Type: {ZoneControlType} \r\n Preset Assignment Deleted. \r\n Preset Assignment ID: {PresetAssignmentId} \r\n Call Stack: {CallStack}",
                                (assignableObject as Zone).Id,
                                assignableObject.ControlType,
                                Id,
                                Environment.StackTrace);
                                Delete();
                                OnPropertyChanged("AssignableObjectControlType");
                                return;
                            }
                        }

                        // The branches below form one chain: only the first matching condition
                        // acts.
                        if (IsShadeTogglePresetAssignmentInvalid())
                        {
                            Delete();
                        }

                        //In the case if this logic is triggered for a System with ShadeSecurityFlashCommand, we should save StopParameterValue before calling SetDefaultCommandType and restore
                        else if (GetAssignmentCommandParameter(AssignmentCommandParameterType.StopParameterValue) != null &&
                            assignableObject is Zone && assignableObject.ControlType == ControlType.Motor &&
                            ((Zone)assignableObject).LoadType == LoadType.Elevator)
                        {
                            // The stop value is read before SetDefaultCommandType, since the new
                            // default command brings its own parameters. For example, a stop value
                            // of 3 becomes the flash value 3 on the new command.
                            int stopParameterValue = GetAssignmentCommandParameter(AssignmentCommandParameterType.StopParameterValue).ParameterValue;

                            SetDefaultCommandType();

                            SetAssignmentCommandParameter(AssignmentCommandParameterType.FlashParameterValue, stopParameterValue);
                        }
                        else if (GetAssignmentCommandParameter(AssignmentCommandParameterType.OccupiedFadeTime) != null &&
                            assignableObject is Zone && BelridorParent.BelridorParent.ObjectType == ObjectType.RaiseLowerButtonProgrammingModel &&
                            assignableObject.ControlType == ControlType.Motor &&
                            ((Zone)assignableObject).LoadType == LoadType.Elevator)
                        {
                            // Under a raise/lower button model, the old OccupiedFadeTime value is
                            // carried over as the flash value only when it is 0.
                            int moveToLevelParameter = GetAssignmentCommandParameter(AssignmentCommandParameterType.OccupiedFadeTime).ParameterValue;

                            SetDefaultCommandType();
                            if (moveToLevelParameter == 0)
                                SetAssignmentCommandParameter(AssignmentCommandParameterType.FlashParameterValue, moveToLevelParameter);
                        }
                        else if (GetAssignmentCommandParameter(AssignmentCommandParameterType.FlashParameterValue) != null &&
                            assignableObject is Zone &&
                            assignableObject.ControlType == ControlType.Shade)
                        {
                            // The reverse of the elevator case: for a shade zone, the old flash
                            // value becomes the stop value of the new default command.
                            int flashParameterValue = GetAssignmentCommandParameter(AssignmentCommandParameterType.FlashParameterValue).ParameterValue;

                            SetDefaultCommandType();

                            SetAssignmentCommandParameter(AssignmentCommandParameterType.StopParameterValue, flashParameterValue);
                        }
                        else if (singleSceneRaiseLowerProgrammingModel != null && !singleSceneRaiseLowerProgrammingModel.IsControlTypeCompatibleWithProgrammingModel(assignableObject.ControlType))
                        {
                            // The new control type is not compatible with the single-scene
                            // raise/lower model, so the assignment is removed rather than adapted.
                            Delete();
                        }
                        else if (assignableObject is Zone && BelridorParent.BelridorParent.ObjectType == ObjectType.LevelZoneProgrammingModel && !assignableObject.ControlType.IsLightingControlType())
                        {
                            // Level zone programming takes only lighting control types, so any
                            // other zone type removes the assignment.
                            Delete();
                        }
                        else if (assignableObject is Zone && !((Zone)assignableObject).IsLockUnlockProgrammingValid && IsPresetAssignmentForSecurityMode() && (AssignmentCommandType != Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(AssignableObject.ControlType)) &&
                            AssignmentCommandType != AssignmentCommandType.SoftMarkLevel && !AssignmentCommandType.IsFlashCommand())
                        {
                            // A zone that cannot take lock/unlock programming, in security mode,
                            // is reset to its default command. This happens unless it already has
                            // the default, a soft mark level or a flash command.
                            SetDefaultCommandType();
                        }
                        else if (AssignmentCommandType != AssignmentCommandType.MasterRaiseLower && !CheckIfDimmerLocalLoadAndSetDefaultValue())
                        {
                            // Reached only when the command is not master raise/lower and the
                            // dimmer local load check returned false; that check may itself have
                            // set defaults. Zones in security mode are left unchanged here.
                            if (!IsPresetAssignmentForSecurityMode() || !(assignableObject is Zone))
                            {
                                var associatedDevice = assignableObject as Zone;
                                // For one configured product type, when the zone's first assigned
                                // device is a switched-leg processor, the last parameter's value
                                // survives the reset. For example, if the old last parameter holds
                                // 2, the new list's last parameter is set to 2.
                                if (GulliverConfiguration.Instance.ProductType == ProductType.RefinementTool && associatedDevice != null &&
                                    associatedDevice.GetDevicesAssignedTo().Any() && associatedDevice.GetDevicesAssignedTo()[0].DeviceClassType == DeviceClassType.SwitchedLegProcessor &&
                                    ChildAssignmentCommandParameterList.Count > 0)
                                {
                                    int stopParameterValue = ChildAssignmentCommandParameterList[ChildAssignmentCommandParameterList.Count - 1].ParameterValue;

                                    SetDefaultCommandType();

                                    SetAssignmentCommandParameter(ChildAssignmentCommandParameterList[ChildAssignmentCommandParameterList.Count - 1].ParameterType, stopParameterValue);
                                }
                                else
                                {
                                    // Security-level commands are switched to the variant that
                                    // fits the new control type. Unsupported types fall back to
                                    // the default command, and the setter still rejects any
                                    // variant not valid for a preset assignment.
                                    if (AssignmentCommandType.IsSecurityLevelCommand())
                                    {
                                        switch (AssignableObject.ControlType)
                                        {
                                            case ControlType.DimmingZone:
                                                AssignmentCommandType = AssignmentCommandType.SetSecurityLevel;
                                                break;
                                            case ControlType.Switch:
                                                AssignmentCommandType = AssignmentCommandType.SetSwitchSecurityLevel;
                                                break;
                                            case ControlType.ShadeGroup:
                                                AssignmentCommandType = AssignmentCommandType.SetShadeGroupSecurityLevel;
                                                break;
                                            case ControlType.Shade:
                                            case ControlType.Venetian:
                                                AssignmentCommandType = AssignmentCommandType.SetShadeSecurityLevel;
                                                break;
                                            default:
                                                HandleInvalidAssignmentCommandType();
                                                break;
                                        }
                                    }
                                    else if (AssignmentCommandType.IsFlashCommand())
                                    {
                                        switch (AssignableObject.ControlType)
                                        {
                                            case ControlType.DimmingZone:
                                                AssignmentCommandType = AssignmentCommandType.SecurityFlash;
                                                break;
                                            case ControlType.Shade:
                                            case ControlType.Venetian:
                                                AssignmentCommandType = AssignmentCommandType.ShadeSecurityFlashCommand;
                                                break;
                                            default:
                                                HandleInvalidAssignmentCommandType();
                                                break;
                                        }
                                    }
                                    else if (singleSceneRaiseLowerProgrammingModel != null && AssignableObject.ControlType.ControlTypeNotSupportedForRaiseLowerButton())
                                    {
                                        // Control types that raise/lower buttons cannot drive get
                                        // the default command.
                                        HandleInvalidAssignmentCommandType();
                                    }
                                    else
                                    {
                                        SetDefaultCommandType();
                                    }
                                }
                            }
                        }
                        // Raised on every path of this case except the early return above, which
                        // raises it itself.
                        OnPropertyChanged("AssignableObjectControlType");
                        break;
                    }
                case "LoadType":
                    {
                        // CanSetDefaultCommandType may itself apply dimmer local load defaults
                        // before deciding.
                        if (CanSetDefaultCommandType())
                        {
                            SetDefaultCommandType();
                        }

                        AdvancedToggleProgrammingModel advancedToggleProgrammingModel = GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel) as AdvancedToggleProgrammingModel;

                        // The cast assumes the load is a Zone. Under a view-toggle advanced toggle
                        // with the motor load type, nothing changes when both max levels equal
                        // 65280. Otherwise an open level that is 65280 or positive is set to 0;
                        // for example, open 65280 and close 100 ends with open 0.
                        if (advancedToggleProgrammingModel != null && ((Zone)assignableObject).LoadType == LoadType.BelridorMotor && advancedToggleProgrammingModel.LightingControlType == LightingControlType.ViewToggle)
                        {
                            if (GetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxCloseLevel).ParameterValue == 65280 &&
                                GetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxOpenLevel).ParameterValue == 65280)
                                return;

                            if (GetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxOpenLevel).ParameterValue == 65280)
                            {
                                SetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxOpenLevel, 0);
                            }

                            if (GetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxOpenLevel).ParameterValue > 0)
                            {
                                SetAssignmentCommandParameter(AssignmentCommandParameterType.ShadeZoneMaxOpenLevel, 0);
                            }
                        }
                        else if (assignableObject is Zone && ((Zone)assignableObject).LoadType == LoadType.BelridorMotor && BelridorParent.Name != "IHA$PRESET" && AssignmentCommandType != AssignmentCommandType.SetShadeGroupSecurityLevel)
                        {
                            Delete();
                        }
                        break;
                    }
                case "IsDeleted":
                    {
                        // Reacts only when the deleted object is this assignment's own load. For
                        // zones, dimmer local load state is set and logged before the assignment
                        // deletes itself.
                        if (AssignableObject != null && AssignableObject.Equals(sender))
                        {
                            Zone zone = assignableObject as Zone;
                            if (zone != null)
                            {
                                SetPresetAssignmentAsDimmerLocalLoad();
                                ProgrammingCorruptionsHelper.Log.LogDebug("Zone ID: {ZoneId} was deleted so I am deleting myself. \r\n Preset Assignment Deleted. \r\n Preset Assignment ID: {PresetAssignmentId} \r\n", zone.Id, Id);
                            }
                            Delete();
                        }
                        break;
                    }
                case "SequenceType":
                    {
                        if (AssignableObject != null && AssignableObject.Equals(sender))
                        {
                            // A command type that the reference map does not list for the current
                            // control type is replaced by Unknown. The command group is then
                            // reset to the control type's default group and marked dirty.
                            if (!ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[AssignableObject.ControlType].ContainsKey(AssignmentCommandType))
                            {
                                AssignmentCommandType = AssignmentCommandType.Unknown;
                            }

                            this.assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(AssignableObject.ControlType);
                            RaisePropertyChangeAndMarkDirty("AssignmentCommandGroup");
                        }
                        break;
                    }
                case "RefCommandSet":
                    {
                        // A change to a third-party device's command set deletes the assignment
                        // rather than trying to re-map the command.
                        if (AssignableObject != null && AssignableObject.Equals(sender) && AssignableObject is ThirdPartyDevice)
                        {
                            Delete();
                        }

                        break;
                    }
                case "AutoSetIntensityValues":
                    {
                        ControlStationDevice controlStationDevice = AssignableObject as ControlStationDevice;

                        // When auto intensity values are switched on, raise/lower step commands
                        // are deleted and the handler is detached from the device directly.
                        if (controlStationDevice != null && controlStationDevice.AutoSetIntensityValues)
                        {
                            if (AssignmentCommandType == AssignmentCommandType.RaiseLowerStepsInButtonPress ||
                                AssignmentCommandType == AssignmentCommandType.RaiseLowerStepsInButtonRelease)
                            {
                                Delete();
                                controlStationDevice.PropertyChanged -= AssignableObject_PropertyChanged;
                            }
                        }
                        break;
                    }
                case "SetpointType":
                    {
                        HVACZone hvacZone = AssignableObject as HVACZone;
                        // Changing the set-point type invalidates both set-point commands, so such
                        // assignments are deleted and stop listening to the zone.
                        if (AssignmentCommandType == AssignmentCommandType.QSLHeatCoolSetpointsCommand || AssignmentCommandType == AssignmentCommandType.HVACSingleSetPointCommand)
                        {
                            Delete();
                            hvacZone.PropertyChanged -= AssignableObject_PropertyChanged;
                        }
                        break;
                    }
                case "AdjustSetpointsToIntegerValue":
                    {
                        // Single and dual set-point commands each round their own set points;
                        // other commands ignore this change.
                        if (AssignmentCommandType == AssignmentCommandType.HVACSingleSetPointCommand)
                        {
                            AdjustSetpointsToSingleSetPointHVACZone();
                        }
                        if (AssignmentCommandType == AssignmentCommandType.QSLHeatCoolSetpointsCommand)
                        {
                            AdjustSetpointsToDualSetPointHVACZone();
                        }
                        break;
                    }
                case "AreAllSwitchLegsAssignedToSwitchLegController":
                    {
                        // Only shade zones whose associated switch leg uses Motor1LWired
                        // communication are removed.
                        if (AssignableObject != null && sender is ShadeZone && ((ShadeZone)sender).AssociatedShadeSwitchLeg.ShadeCommunicationType == ShadeCommunicationType.Motor1LWired)
                        {
                            Delete();
                        }
                        break;
                    }
                case "AssociatedSensor":
                    {
                        DeviceSensorAssociation deviceSensorAssociation = AssignableObject as DeviceSensorAssociation;
                        // A sensor association that has lost its sensor can no longer be
                        // programmed, so the assignment is removed.
                        if (deviceSensorAssociation != null && deviceSensorAssociation.AssociatedSensor == null)
                        {
                            Delete();
                        }
                        break;
                    }
                case "DoesSupportNaturalShowProgramming":
                    {
                        // The comparison with false keeps non-zone loads, where the result is
                        // null, from being deleted.
                        if ((AssignableObject as Zone)?.DoesSupportNaturalShowProgramming == false
                            && this.AssignmentCommandType == AssignmentCommandType.NaturalShowSetting)
                        {
                            this.Delete();
                        }
                        break;
                    }
            }
        }

        internal const uint DefaultValueForDaylightingState = 1u;

        /// <summary>
        /// Inspects the first preset assignment of the ancestor sequence, not necessarily this one.
        /// It is true when that assignment's raise/lower button model is a
        /// SingleActionProgrammingModel with the ShadeButton type; any other model type gives null
        /// from the cast and so false.
        /// </summary>
        private bool IsShadeToggleSequence()
        {
            bool returnValue = false;
            Sequence sequence = GetAncestorObject(ObjectType.Sequence) as Sequence;
            if (sequence != null)
            {
                PresetAssignment presetAssignment = sequence.GetAllAssociatedPresetAssignments().FirstOrDefault();
                if (presetAssignment != null)
                {
                    SingleActionProgrammingModel singleActionProgrammingModel = presetAssignment.GetAncestorObject(ObjectType.RaiseLowerButtonProgrammingModel) as SingleActionProgrammingModel;
                    if (singleActionProgrammingModel != null && singleActionProgrammingModel.LightingControlType == LightingControlType.ShadeButton)
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Maps the step number to a command: 1 opens, 2 stops, 3 closes and 4 jogs. Shade groups
        /// use the group open and close variants; for example, step 3 on a shade group gives
        /// SetShadeGroupCloseLevel. Other step numbers, or a missing step or shade zone, leave the
        /// type unchanged.
        /// </summary>
        private void SetDefaultAssignmentCommandTypeforShadeToggle()
        {
            SequenceStep sequenceStep = GetAncestorObject(ObjectType.SequenceStep) as SequenceStep;
            ShadeZone shadeZone = AssignableObject as ShadeZone;
            if (sequenceStep != null && shadeZone != null)
            {
                switch (sequenceStep.StepNumber)
                {
                    case 1:
                        AssignmentCommandType = shadeZone.ControlType == ControlType.ShadeGroup ? AssignmentCommandType.SetShadeGroupOpenLevel : AssignmentCommandType.SetShadeOpenLevel;
                        break;
                    case 2:
                        AssignmentCommandType = AssignmentCommandType.StopShadeForShadeTogglePreset;
                        break;
                    case 3:
                        AssignmentCommandType = shadeZone.ControlType == ControlType.ShadeGroup ? AssignmentCommandType.SetShadeGroupCloseLevel : AssignmentCommandType.SetShadeCloseLevel;
                        break;
                    case 4:
                        AssignmentCommandType = AssignmentCommandType.JogShadeForShadeTogglePreset;
                        break;
                }
            }
        }

        /// <summary>
        /// Every invalid command type is handled the same way: the assignment falls back to its
        /// default command.
        /// </summary>
        internal void HandleInvalidAssignmentCommandType()
        {
            SetDefaultCommandType();
        }

        private bool CanSetDefaultCommandType()
        {
            // The dimmer local load check runs first and may apply its own defaults, which blocks
            // the reset. For one configured product type, shade-group and switch security-level
            // commands are also kept.
            return !CheckIfDimmerLocalLoadAndSetDefaultValue() && (GulliverConfiguration.Instance.ProductType != ProductType.RefinementTool || (AssignmentCommandType != AssignmentCommandType.SetShadeGroupSecurityLevel && AssignmentCommandType != AssignmentCommandType.SetSwitchSecurityLevel));
        }

        /// <summary>
        /// Same guard as CanSetDefaultCommandType but without the product-type exception for
        /// security-level commands.
        /// </summary>
        internal void VerifyAndSetDefaultCommand()
        {
            if (!CheckIfDimmerLocalLoadAndSetDefaultValue())
            {
                SetDefaultCommandType();
            }
        }

        /// <summary>
        /// Assignments under a domain mode are never transferred, whatever the base class allows.
        /// </summary>
        internal override bool CanTransferToProcessor()
        {
            bool returnValue = base.CanTransferToProcessor();

            if (BelridorParent is DomainMode)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// NoCommand is always unaffected. RaiseLowerCommand is unaffected only when every
        /// parameter equals its database unaffected value, and an empty parameter list also counts
        /// as unaffected. For example, a single parameter differing from its unaffected value gives
        /// false, and every other command gives false.
        /// </summary>
        public bool IsUnaffected()
        {
            bool isUnaffected = AssignmentCommandType == AssignmentCommandType.NoCommand;
            if (!isUnaffected && AssignmentCommandType == AssignmentCommandType.RaiseLowerCommand)
            {
                isUnaffected = true;
                foreach (var parameter in ObservableAssignmentCommandParameters)
                {
                    if (parameter.ParameterType.GetDatabaseUnaffectedValue() != parameter.ParameterValue)
                    {
                        isUnaffected = false;
                        break;
                    }
                }
            }
            return isUnaffected;
        }
    }
}
