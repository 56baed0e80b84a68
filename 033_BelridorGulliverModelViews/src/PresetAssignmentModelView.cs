/*
 * Wraps one PresetAssignment domain object for the screen. It reads level, fade, delay, level
 * options and occupancy-evaluate state from the object's command type and command parameters, and
 * it writes edits back through UpdateParameter or by changing the command type. Several values
 * have two sources: for dimmer-local loads they are read straight from the parameter collection,
 * and otherwise from fields cached here on the last set. Setting Level first picks a command type
 * from the value, which can reset the evaluate flags on the first associated area of an occupancy
 * group, and then pushes the new level live through the assignable object's model view.
 * Property-change notifications are raised by name, so bindings on dependent values such as
 * LockedLevel and LevelOptions refresh together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view class for Preset Assignment
    /// </summary>
    [BelridorLogging]
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Preset>, IParentModelViewType<SceneModelView, Scene>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Declared as variable to support the changes in the Level parameter collections
        /// </summary>
        List<ParameterValueDisplayObject> levelParameterCollection;

        /// <summary>
        /// Declared as variable to support the changes in the Level lock bit
        /// </summary>
        List<ParameterValueDisplayObject> lockedLevelParameterValueCollection;

        /// <summary>
        ///  Collection of tilt values
        /// </summary>
        private List<ParameterValueDisplayObject> tiltLevelParameterCollection;

        /// <summary>
        /// Fallback that LevelOptions returns when the assignment holds no level-option parameter.
        /// The LevelOptions setter also always writes while the cached options still equal this
        /// value.
        /// </summary>
        private const int DEFAULT_OPTION_FOR_LEVEL = 0x0;

        /// <summary>
        /// Minimum value for Level slider control
        /// </summary>
        private const int MIN_LEVEL = 0x0;

        /// <summary>
        /// Maximum value for Level slider control
        /// </summary>
        private const int MAX_LEVEL = 100;

        /// <summary>
        /// Minimum value for Eco offset
        /// </summary>
        private const int MIN_ECO_OFFSET = 0x0;

        /// <summary>
        /// Maximum value for Eco offset
        /// </summary>
        private const int MAX_ECO_OFFSET = 11;

        /// <summary>
        /// Minimum value for trim
        /// </summary>
        private const int MIN_TRIM = 0x0;

        /// <summary>
        /// Maximum value for trim
        /// </summary>
        private const int MAX_TRIM = 80;

        private const int SHADE_MIN_SCENEVALUE = 0x0000;

        private const int SHADE_MAX_SCENEVALUE = 0x0010;

        private const int QUARTER_SECONDS_PER_SECOND = 4;

        private const int SECONDS_PER_MINUTE = 60;

        private const int MINUTES_PER_HOUR = 60;

        private const int HOURS_PER_DAY = 24;

        private const int FADE_SECONDS_MAX = 14400;

        /// <summary>
        /// 4 × 60 = 240 quarter seconds in one minute.
        /// </summary>
        private const int QUARTER_SECONDS_PER_MINUTE = QUARTER_SECONDS_PER_SECOND * SECONDS_PER_MINUTE;

        /// <summary>
        /// 240 × 60 = 14400 quarter seconds in one hour.
        /// </summary>
        private const int QUARTER_SECONDS_PER_HOUR = QUARTER_SECONDS_PER_MINUTE * MINUTES_PER_HOUR;

        /// <summary>
        /// 4 × 0.001 = 0.004 quarter seconds per millisecond, so 1500 ms converts to 6 quarter
        /// seconds.
        /// </summary>
        private const double QUARTER_SECONDS_PER_MILLISECOND = QUARTER_SECONDS_PER_SECOND * 0.001;

        public const int SHADE_LEVEL_UNITS_PER_ONE_PERCENT = 0x64; // = 100.

        /// <summary>
        /// Currently recognized percent symbol character.
        /// </summary>
        private const char PERCENT_SIGN = '%';

        /// <summary>
        /// Currently recognized degree symbol character.
        /// </summary>
        private const char DEGREE_SYMBOL = '°';

        /// <summary>
        /// The max soft sheer tilt level
        /// </summary>
        public const int MaxSoftSheerTiltLevel = 0x1388;
        

        public const int ViewToggleOffTiltLevel = 0x0000;
        /// <summary>
        /// Lift level of 0 to 255 for Soft sheer shades.
        /// </summary>
        public const int SoftSheerTiltableLiftLevel = 0x00;

        /// <summary>
        /// Level of 0 to 255 for raise/lower level of tilt/lift shades
        /// </summary>
        public const int TiltAndLiftRaiseLowerAssignmentLevel = 0x00;

        public const int MAX_FADE_VALUE = 0xE100;

        public const int MAX_DELAY_VALUE = 0xE100;

        /// <summary>
        /// Level value that marks the lift as left untouched; VenetianBlindAction compares Level
        /// against it.
        /// </summary>
        public const int UNAFFECTED_SHADE_LEVEL_VALUE = 0xFF00;

        /// <summary>
        /// Tilt value that marks the tilt as left untouched; VenetianBlindAction compares
        /// BlindsTilt against it.
        /// </summary>
        public const int UNAFFECTED_BLIND_TILT_VALUE = 0xFF00;

        /// <summary>
        /// Last value written through LevelOptions. The getter still reports the default when no
        /// parameter of the current LevelOptionType is present.
        /// </summary>
        private int levelOptions;

        /// <summary>
        /// Cached delay that Delay returns for loads that are not dimmer-local. It takes every new
        /// value even when the command type gets no delay parameter write.
        /// </summary>
        private int delay;

        /// <summary>
        /// Cached fade that Fade returns when the load is not dimmer-local or fade is disabled.
        /// Like delay, it is updated even when the domain write is skipped.
        /// </summary>
        private int fade;

        private int trim;

        /// <summary>
        /// The positive delta value
        /// </summary>
        private int positiveDeltaValue;

        /// <summary>
        /// The negative delta value
        /// </summary>
        private int negativeDeltaValue;

        /// <summary>
        /// The cool set point
        /// </summary>
        private int coolSetPoint;

        /// <summary>
        /// The heat set point
        /// </summary>
        private int heatSetPoint;

        /// <summary>
        /// Green offset value
        /// </summary>
        private int greenOffset;

        /// <summary>
        /// The blind tilt
        /// </summary>
        private int blindsTilt;

         /// <summary>
        /// The target set point
        /// </summary>
        private int targetSetPoint;

        private int cie1931X;

        private int cie1931Y;

        private int vibrancy;

        private int colorSwatchTemplateId;

        private int warmDimCurveId;

        private int naturalShowObjectId;

        private int cctValue;

        private int kaleidoDisplayID;

        /// <summary>
        /// The view privacy
        /// </summary>
        private ParameterValueDisplayObject viewPrivacy;

        /// <summary>
        /// The hvac system mode
        /// </summary>
        private HVACSystemMode hvacSystemMode;

        private bool adjustSetPoints;

        private bool adjustDeltaValues;

        private bool adjustTarget;

        private bool isAutoVibrancyOn;

        private bool isInitializing;

        /// <summary>
        /// Regex pattern for set point and wattage values, allowing 2 digits and optional .5 precision
        /// </summary>
        public static string TargetSetPointMask
        {
            get
            {
                // Accepts up to two digits with an optional one-character fraction. So '21',
                // '21.5' and '7.' match, while '100' and '21.25' do not; an empty string also
                // matches.
                return @"^\d{0,2}(\.[05]{0,1})?$";
            }
        }

        /// <summary>
        /// Regex pattern for set point values, allowing 2 digits and optional .5 precision, supports negative values
        /// </summary>
        public static string PointFivePrecisionMaskWithNegativeSupported
        {
            get
            {
                // Same as TargetSetPointMask with an optional leading minus, so '-5.5' and a lone
                // '-' also match.
                return @"^-?\d{0,2}(\.[05]{0,1})?$";
            }
        }

        /// <summary>
        /// Values the dimmer-local-load getters report while the command type is Initiallevel: zero
        /// fade, zero delay and a level of -1.
        /// </summary>
        private const int DEFAULT_FADE_DIMMERLOCALLOAD_VALUE = 0;
        private const int DEFAULT_DELAY_DIMMERLOCALLOAD_VALUE = 0;
        private const int UNAFFECTED_LEVEL_DIMMERLOCALLOAD_VALUE = -1;

        /// <summary>
        /// Last known occupied-evaluate choice, where null stands for the Initiallevel state of a
        /// OccupiedLevel group. The getter overwrites it whenever the command type decides the answer.
        /// </summary>
        private bool? isUnoccupyWithEvaluate;

        /// <summary>
        /// Last known unoccupied-evaluate choice, where null stands for the Initiallevel state of
        /// an UnoccupiedLevel group. The getter overwrites it whenever the command type decides the
        /// answer.
        /// </summary>
        private bool? isOccupyWithEvaluate;

        private List<ParameterValueDisplayObject> viewPrivacyLevelValues;

        /// <summary>
        /// Typed view of the wrapped domain object. The as cast yields null when DomainObject is
        /// not a PresetAssignment, and every member reading through it would then throw
        /// NullReferenceException.
        /// </summary>
        internal PresetAssignment PresetAssignment
        {
            get { return DomainObject as PresetAssignment; }
        }

        /// <summary>
        /// Forwarded from the domain object without caching or notification.
        /// </summary>
        public Int32? CuratedContentTemplateId
        {
            get
            {
                return PresetAssignment.CuratedContentTemplateId;
            }
        }

        /// <summary>
        /// Gets the type of the level option.
        /// </summary>
        /// <value>
        /// The type of the level option.
        /// </value>
        private AssignmentCommandParameterType LevelOptionType
        {
            get
            {
                // A GoToLevel command stores its options under GoToDimOption and every other
                // command type under GoToLevelOption. So changing the command type changes which
                // parameter LevelOptions reads and writes.
                return AssignmentCommandType == AssignmentCommandType.GotoLevel ? AssignmentCommandParameterType.GoToDimOption : AssignmentCommandParameterType.GoToLevelOption;
            }
        }

        public bool IsChromaZoneProgrammedForColor
        {
            get
            {
                // Reads Level, so a colour-and-light-level command at level 0 does not count as
                // programmed for colour.
                return (Level != 0 && AssignmentCommandType == AssignmentCommandType.GoToColorAndLightLevel);
            }
        }

        public bool HasLockedLevel
        {
            // True only for GoToLevel commands, independent of the options actually stored.
            get { return AssignmentCommandType == AssignmentCommandType.GotoLevel; }
        }

        public bool IsChromaZoneProgramming
        {
            // Depends on the assignable object's model view type, not on the command type.
            get { return AssignableObjectModelView.ObjectType == ObjectType.ColorSwatchTemplate; }
        }

        public AssignmentCommandType AssignmentCommandType
        {
            get
            {
                return PresetAssignment.AssignmentCommandType;
            }

            set
            {
                // Skipping equal values keeps the occupancy side effects and notifications below
                // from firing on a set that changes nothing.
                if (PresetAssignment.AssignmentCommandType != value)
                {
                    PresetAssignment.AssignmentCommandType = value;
                    // For occupancy commands, the local evaluate flag and the first associated
                    // area's settings are kept in step with the new type. The casts throw
                    // InvalidCastException when the assignable object's model view is not an
                    // OccupancyGroupModelView. Setting the flag goes through its property setter,
                    // which may also retag entries in the level parameter collection.
                    switch (value)
                    {
                        case AssignmentCommandType.SensorProjectIsOccupyWithoutEvaluate:
                            IsOccupyWithEvaluate = false;
                            ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = false;
                            break;
                        case AssignmentCommandType.SensorProjectIsUnoccupyWithoutEvaluate:
                            IsUnoccupyWithEvaluate = false;
                            ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = false;
                            break;
                        case AssignmentCommandType.SensorProjectIsOccupyWithEvaluate:
                            IsOccupyWithEvaluate = true;
                            ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = true;
                            break;
                        case AssignmentCommandType.SensorProjectIsUnoccupiedWithEvaluate:
                            IsUnoccupyWithEvaluate = true;
                            ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = true;
                            break;
                        // Initiallevel clears the occupied flag in an OccupiedLevel group and the
                        // unoccupied flag in an UnoccupiedLevel group; in any other group nothing is
                        // reset.
                        case AssignmentCommandType.Initiallevel:
                            if (AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel)
                            {
                                IsOccupyWithEvaluate = null;
                                ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = null;
                            }
                            else if (AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel)
                            {
                                IsUnoccupyWithEvaluate = null;
                                ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = null;
                            }
                            break;
                        default:
                            break;
                    }
                    // Chromazone loads are refreshed live with no assignment argument, unlike the
                    // Level setter, which passes this instance.
                    if (AssignmentControlType == ControlType.Chromazone)
                    {
                        AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(value, null);
                    }
                    // LevelOptions and LockedLevel are re-announced because LevelOptionType
                    // follows the command type.
                    OnPropertyChanged("LevelOptions");
                    OnPropertyChanged("LockedLevel");
                }
            }
        }

        /// <summary>
        /// Exposed read-only; edits go through PresetAssignment.UpdateParameter.
        /// </summary>
        public ReadOnlyCollection<AssignmentCommandParameter> AssignmentCommandParameters
        {
            get
            {
                return PresetAssignment.ObservableAssignmentCommandParameters;
            }
        }

        public AssignmentCommandGroup AssignmentCommandGroup
        {
            get
            {
                return PresetAssignment.AssignmentCommandGroup;
            }
        }

        /// <summary>
        /// Type of generic load or device.
        /// </summary>
        public ControlType AssignmentControlType
        {
            get
            {
                return PresetAssignment.AssignableObject.ControlType;
            }
        }

        public static string LevelValueWithPercentMask
        {
            get
            {
                // Allows an optional leading 1, up to two digits, optional spaces, then the
                // localized percent unit from VisualIdManager. With a unit string of %, the inputs
                // '75', '75%' and '100 %' match.
                return @"^[1]?[0-9]{0,2}?\s*" + VisualIdManager.GetManager().GetString(I18NStringKey.PercentUnit) + "?$";
            }
        }

        /// <summary>
        /// Decides whether Delay, Fade and Level read live command parameters or the fields cached
        /// here.
        /// </summary>
        public bool IsDimmerLocalLoad
        {
            get
            {
                return PresetAssignment.IsDimmerLocalLoad;
            }
        }

        public bool IsPresetAssignmentProgrammedForHyperion
        {
            get
            {
                var isProgrammedForHyperion = false;
                // Only the HyperionState and HyperionMode groups count; every other group
                // falls through and reports false.
                switch (this.AssignmentCommandGroup)
                {
                    case AssignmentCommandGroup.HyperionState:
                    case AssignmentCommandGroup.HyperionMode:
                        isProgrammedForHyperion = true;
                        break;
                }
                return isProgrammedForHyperion;
            }
        }

        public int SortOrder
        {
            get
            {
                return DomainObject.SortOrder;
            }
        }

        public AssignObjectType AssignableObjectType
        {
            get
            {
                return PresetAssignment.AssignableObjectType;
            }
        }

        /// <summary>
        /// Forwarded straight to the domain object; setting it raises no property-change
        /// notification here.
        /// </summary>
        public Guid SmartProgrammingDefaultGUID
        {
            get
            {
                return PresetAssignment.SmartProgrammingDefaultGUID;
            }

            set
            {
                PresetAssignment.SmartProgrammingDefaultGUID = value;
            }
        }
        public bool UsingSmartProgrammingDefault
        {
            get
            {
                return PresetAssignment.UsingSmartProgrammingDefault;
            }
        }
        public VenetianBlindAction VenetianBlindAction
        {
            get
            {
                // Only blinds with white-box capability are classified. For any other control
                // type, or with no assignable object model view, the result is Unaffected.
                if (AssignableObjectModelView != null &&
                    AssignableObjectModelView.ControlType == ControlType.BlindsAndShadesWithWhiteBoxCapability)
                {
                    // Maintaining an order

                    // Checking unaffected Preset Assignment
                    if (this.BlindsTilt == UNAFFECTED_BLIND_TILT_VALUE && this.Level == UNAFFECTED_SHADE_LEVEL_VALUE)
                    {
                        // This check must run first, because the lift-only test below would
                        // otherwise also accept a level equal to UNAFFECTED_SHADE_LEVEL_VALUE.
                        return VenetianBlindAction.Unaffected;
                    }
                    // Checking Lift Only command
                    if (this.BlindsTilt == UNAFFECTED_BLIND_TILT_VALUE && this.Level >= 0)
                    {
                        // Example: BlindsTilt at UNAFFECTED_BLIND_TILT_VALUE with Level 50 lands
                        // here as LiftLevel.
                        return VenetianBlindAction.LiftLevel;
                    }

                    // Checking Tilt Only command
                    if (this.Level == UNAFFECTED_SHADE_LEVEL_VALUE && this.BlindsTilt >= 0)
                    {
                        // Example: Level at UNAFFECTED_SHADE_LEVEL_VALUE with BlindsTilt 2000
                        // lands here as TiltLevel.
                        return VenetianBlindAction.TiltLevel;
                    }

                    // Checking Lift and Tilt command
                    if (AssignableObjectModelView.ShadeType.IsSoftSheerShade() && this.BlindsTilt >= 0 && this.Level >= 0)
                    {
                        // Both values set counts as lift and tilt only for soft sheer shades. Any
                        // other shade type with both set falls through to the final Unaffected.
                        return VenetianBlindAction.LiftAndTiltLevel;
                    }
                }
                return VenetianBlindAction.Unaffected;
            }
        }

        public bool? IsOccupyWithEvaluate
        {
            get
            {

                // Derives the flag from the command type and caches it. OccupyWithoutEvaluate
                // gives false, OccupyWithEvaluate gives true and Initiallevel in an OccupiedLevel group
                // gives null; any other type returns whatever was last cached.
                if (AssignmentCommandType == AssignmentCommandType.SensorProjectIsOccupyWithoutEvaluate)
                {
                    isOccupyWithEvaluate = false;
                }
                else if (AssignmentCommandType == AssignmentCommandType.SensorProjectIsOccupyWithEvaluate)
                {
                    isOccupyWithEvaluate = true;
                }
                else if (AssignmentCommandType == AssignmentCommandType.Initiallevel &&
                    AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel)
                {
                    isOccupyWithEvaluate = null;
                }
                return isOccupyWithEvaluate;
            }
            set
            {
                // Compares against the cached field rather than the value the getter would derive.
                if (isOccupyWithEvaluate != value)
                {
                    bool shouldUpdateOccupancyCollection = false;
                    // Both the local cache and the first associated area's occupancy settings take
                    // the new value; the cast assumes an occupancy group model view.
                    isOccupyWithEvaluate = value;
                    ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = value;
                    // The command type and level list are touched only once the level parameter
                    // collection exists; before that only the flags change.
                    if (LevelParameterCollection != null)
                    {
                        if (isOccupyWithEvaluate == false)
                        {
                            // Writes the domain command type directly rather than through
                            // AssignmentCommandType. So that setter's occupancy sync, Chromazone
                            // refresh and LevelOptions notifications do not run, and there is no
                            // loop back into this setter.
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.SensorProjectIsOccupyWithoutEvaluate;
                            shouldUpdateOccupancyCollection = UpdateOccupancyCollection(AssignmentCommandType.SensorProjectIsOccupyWithEvaluate, AssignmentCommandType.SensorProjectIsOccupyWithoutEvaluate);
                        }
                        else if (isOccupyWithEvaluate == null)
                        {
                            // Null maps to Initiallevel and leaves the level list entries as they
                            // are.
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.Initiallevel;
                        }
                        else
                        {
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.SensorProjectIsOccupyWithEvaluate;
                            shouldUpdateOccupancyCollection = UpdateOccupancyCollection(AssignmentCommandType.SensorProjectIsOccupyWithoutEvaluate, AssignmentCommandType.SensorProjectIsOccupyWithEvaluate);
                        }
                    }

                    // The list is re-announced only when at least one entry was retagged.
                    if(shouldUpdateOccupancyCollection)
                    {
                        OnPropertyChanged("LevelParameterCollection");
                    }
                    OnPropertyChanged("IsOccupyWithEvaluate");
                }
            }
        }
        /// <summary>
        /// Retags every entry in the level parameter collection whose command is
        /// oldAssignmentCommandType with newAssignmentCommandType, keeping its display string and
        /// value, and returns true if any entry changed. Entries are replaced by new objects and
        /// the replacements are appended, so retagged entries move to the end of the list. The
        /// field is used directly, so callers check LevelParameterCollection for null first.
        /// </summary>
        private bool UpdateOccupancyCollection(AssignmentCommandType oldAssignmentCommandType, AssignmentCommandType newAssignmentCommandType)
        {
            var isUpdated = false;
            List<ParameterValueDisplayObject> removeParaLevelList = new List<ParameterValueDisplayObject>();
            List<ParameterValueDisplayObject> addParaLevelList = new List<ParameterValueDisplayObject>();
            // Matches go into two side lists because removing from a List while enumerating it
            // throws InvalidOperationException.
            foreach (ParameterValueDisplayObject paraObj in levelParameterCollection)
            {
                if (paraObj.DisplayObjectCommand == oldAssignmentCommandType)
                {

                    ParameterValueDisplayObject updateResult = new ParameterValueDisplayObject(paraObj.DisplayString, paraObj.DisplayValue, newAssignmentCommandType);
                    addParaLevelList.Add(updateResult);
                    removeParaLevelList.Add(paraObj);
                    isUpdated = true;
                }
            }
            foreach (ParameterValueDisplayObject paraObj in removeParaLevelList)
            {
                levelParameterCollection.Remove(paraObj);
            }
            foreach (ParameterValueDisplayObject paraoBj in addParaLevelList)
            {
                levelParameterCollection.Add(paraoBj);
            }
            return isUpdated;
        }

        /// <summary>
        /// Mirrors IsOccupyWithEvaluate for the unoccupied side. UnoccupyWithoutEvaluate gives
        /// false, UnoccupiedWithEvaluate gives true and Initiallevel in an UnoccupiedLevel group gives
        /// null, with the same caching, area sync and list retagging in the setter.
        /// </summary>
        public bool? IsUnoccupyWithEvaluate
        {
            get
            {
                if (AssignmentCommandType == AssignmentCommandType.SensorProjectIsUnoccupyWithoutEvaluate)
                {
                    isUnoccupyWithEvaluate = false;
                }
                else if (AssignmentCommandType == AssignmentCommandType.SensorProjectIsUnoccupiedWithEvaluate)
                {
                    isUnoccupyWithEvaluate = true;
                }
                else if (AssignmentCommandType == AssignmentCommandType.Initiallevel && AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel)
                {
                    isUnoccupyWithEvaluate = null;
                }
                return isUnoccupyWithEvaluate;
            }
            set
            {
                if (isUnoccupyWithEvaluate != value)
                {
                    bool shouldUpdateOccupancyCollection = false;
                    isUnoccupyWithEvaluate = value;
                    ((OccupancyGroupModelView)AssignableObjectModelView).AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = value;
                    if (LevelParameterCollection != null)
                    {
                        if (isUnoccupyWithEvaluate == false)
                        {
                            // As in IsOccupyWithEvaluate, the domain command type is set directly
                            // to bypass the AssignmentCommandType setter.
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.SensorProjectIsUnoccupyWithoutEvaluate;
                            shouldUpdateOccupancyCollection = UpdateOccupancyCollection(AssignmentCommandType.SensorProjectIsUnoccupiedWithEvaluate, AssignmentCommandType.SensorProjectIsUnoccupyWithoutEvaluate);
                        }
                        else if (isUnoccupyWithEvaluate == null)
                        {
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.Initiallevel;
                        }
                        else
                        {
                            PresetAssignment.AssignmentCommandType = AssignmentCommandType.SensorProjectIsUnoccupiedWithEvaluate;
                            shouldUpdateOccupancyCollection = UpdateOccupancyCollection(AssignmentCommandType.SensorProjectIsUnoccupyWithoutEvaluate, AssignmentCommandType.SensorProjectIsUnoccupiedWithEvaluate);
                        }
                    }
                    if(shouldUpdateOccupancyCollection)
                    {
                        OnPropertyChanged("LevelParameterCollection");
                    }
                    OnPropertyChanged("IsUnoccupyWithEvaluate");
                }
            }
        }
        /// <summary>
        /// Gets or sets the delay.
        /// </summary>
        /// <value>
        /// The delay.
        /// </value>
        public int Delay
        {
            get
            {
                // Dimmer-local loads read the live Delay parameter and report 0 under
                // Initiallevel. First throws InvalidOperationException if no Delay parameter is
                // present; other loads return the cached field.
                if (IsDimmerLocalLoad == true)
                {
                    return AssignmentCommandType == AssignmentCommandType.Initiallevel ? DEFAULT_DELAY_DIMMERLOCALLOAD_VALUE :
                        PresetAssignment.ObservableAssignmentCommandParameters.First(
                        i => i.ParameterType == AssignmentCommandParameterType.Delay).ParameterValue;
                }
                else
                {
                    return delay;
                }
            }
            set
            {
                // Compares against the getter, so for dimmer-local loads the comparison is with
                // the stored parameter, not the cache.
                if (Delay != value)
                {
                    if (CanApplyDelayOrFadeOnAssignmentCommandType())
                    {
                        // Initial-level and sensor-timeout commands skip this domain write, yet
                        // the cache below still takes the value and the change is announced.
                        PresetAssignment.UpdateParameter(AssignableObjectModelView.DelayCommandParameterType, value);
                    }
                    delay = value;
                    OnPropertyChanged("Delay");
                }
            }
        }

        /// <summary>
        /// Returns false for the initial-level, initial-colour-and-level and sensor-timeout command
        /// types, and true for every other type.
        /// </summary>
        private bool CanApplyDelayOrFadeOnAssignmentCommandType()
        {
            var assignmentCommandTypesNotApplyingDelayAndFadeValue = true;
            switch (AssignmentCommandType)
            {
                case AssignmentCommandType.Initiallevel:
                case AssignmentCommandType.InitialStaticColorandLevel:
                case AssignmentCommandType.SensorTimeoutToAway:
                case AssignmentCommandType.SensorTimeoutToUnoccupied:
                case AssignmentCommandType.SensorTimeoutToVacant:
                case AssignmentCommandType.InitialColorAndLevel:
                    assignmentCommandTypesNotApplyingDelayAndFadeValue = false;
                    break;
            }
            return assignmentCommandTypesNotApplyingDelayAndFadeValue;
        }

        /// <summary>
        /// Gets or sets the fade.
        /// </summary>
        /// <value>
        /// The fade.
        /// </value>
        public int Fade
        {
            get
            {
                // Same source split as Delay, with the added condition that FadeEnabled is true.
                // When fade is disabled, even a dimmer-local load returns the cached field.
                if (IsDimmerLocalLoad == true && FadeEnabled)
                {
                    return AssignmentCommandType == AssignmentCommandType.Initiallevel ? DEFAULT_FADE_DIMMERLOCALLOAD_VALUE :
                        PresetAssignment.ObservableAssignmentCommandParameters.First(i => i.ParameterType == AssignmentCommandParameterType.Fade).ParameterValue;
                }
                else
                {
                    return fade;
                }
            }
            set
            {
                // As with Delay, the domain write is skipped for command types rejected by
                // CanApplyDelayOrFadeOnAssignmentCommandType, while the cache is always updated.
                if (Fade != value)
                {
                    if (CanApplyDelayOrFadeOnAssignmentCommandType())
                    {
                        PresetAssignment.UpdateParameter(AssignableObjectModelView.FadeCommandParameterType, value);
                    }
                    fade = value;
                    OnPropertyChanged("Fade");
                }
            }
        }

        public int LevelOptions
        {
            get
            {
                int levelOption = levelOptions;

                // Without a parameter of the current LevelOptionType, the cached value is ignored
                // and DEFAULT_OPTION_FOR_LEVEL is reported.
                if (PresetAssignment.ObservableAssignmentCommandParameters.FirstOrDefault(i => i.ParameterType == LevelOptionType) == null)
                {
                    levelOption = DEFAULT_OPTION_FOR_LEVEL;
                }
                return levelOption;
            }

            set
            {
                int existingValue = levelOptions;
                // The incoming value is merged into the cached options through
                // GoToLevelOption.UpdateValue rather than replacing them.
                int valueToUpdate = (int)(((GoToLevelOption)existingValue).UpdateValue((GoToLevelOption)value));
                // A cached value of 0 forces the write even when the merge leaves it unchanged, so
                // UpdateParameter runs at least once.
                if ((levelOptions != valueToUpdate) || (levelOptions == DEFAULT_OPTION_FOR_LEVEL))
                {
                    PresetAssignment.UpdateParameter(LevelOptionType, valueToUpdate);
                    levelOptions = valueToUpdate;
                    OnPropertyChanged("LevelOptions");
                    OnPropertyChanged("LockedLevel");
                    OnPropertyChanged("IsDelayPresentInCommandParameterCollection");
                }
            }
        }
        
        public int LockedLevel
        {
            get
            {
                // x - (x & DimmingTrim) clears the DimmingTrim bits from the options, giving the
                // same result as x & ~DimmingTrim.
                var lockedParameters = LevelOptions - (LevelOptions & (int)GoToLevelOption.DimmingTrim);
                // When the options held only trim bits, or nothing at all, the locked level falls
                // back to DimmingSeconds.
                if (lockedParameters == (int)GoToLevelOption.None)
                {
                    lockedParameters = (int)GoToLevelOption.DimmingSeconds;
                }

                return lockedParameters;
            }
        }

        public int Level
        {
            get
            {
                // Dimmer-local loads report -1 under Initiallevel and otherwise whatever the
                // domain's GetAppropriateLevelValue returns, ignoring the cached level.
                if (PresetAssignment.IsDimmerLocalLoad)
                {
                    return AssignmentCommandType == AssignmentCommandType.Initiallevel ? UNAFFECTED_LEVEL_DIMMERLOCALLOAD_VALUE :
                        PresetAssignment.GetAppropriateLevelValue();
                }
                // For product types configured to take flash levels from the parameters, a flash
                // command reads its level from the RaiseLimit or LowerLimit parameter. Single
                // requires exactly one of the two, so having both present throws
                // InvalidOperationException.
                if (GulliverConfiguration.Instance.ProductType.GetLevelFromAssignmentCommandParametersForFlashCommand()
                   && AssignmentCommandType.IsFlashCommand())
                {
                    if (AssignmentCommandParameters.Contains(PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.RaiseLimit)) ||
                        AssignmentCommandParameters.Contains(PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.LowerLimit)))
                    {
                        level = PresetAssignment.ObservableAssignmentCommandParameters.Single(p => p.ParameterType == AssignmentCommandParameterType.LowerLimit || p.ParameterType == AssignmentCommandParameterType.RaiseLimit).ParameterValue;
                    }
                }
                else
                {
                    // A colour-and-light-level command reads the Level parameter. In every other
                    // case the cached level is returned, and the branches that read a parameter
                    // also refresh that cache as they read.
                    if (AssignmentCommandType == AssignmentCommandType.GoToColorAndLightLevel)
                    {
                        if (AssignmentCommandParameters.Contains(PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level)))
                        {
                            level = PresetAssignment.ObservableAssignmentCommandParameters.Single(p => p.ParameterType == AssignmentCommandParameterType.Level).ParameterValue;
                        }
                    }
                }
                return level;
            }

            set
            {
                // Nothing happens, not even notifications, when IsLevelPropertyApplicable is
                // false.
                if (IsLevelPropertyApplicable())
                {
                    if (this.Level != value)
                    {
                        // The command type is chosen from the value first and set through the
                        // property, so its occupancy sync and Chromazone refresh run before the
                        // parameter write.
                        AssignmentCommandType = PresetAssignment.GetCommandTypeAccordingToLevelValue(value);
                        UpdatePresetAssignmentParameterValue(value);
                        (AssignableObjectModelView as NaturalLightOptimizerModelView)?.AssociatedArea.UpdateLevelValueForAllAreas(AssignObjectType.NaturalLightOptimizer);
                        // Fans cache MAX_LEVEL for any positive value unless the command is
                        // GoToLevel. For example, 40 under a non-GoToLevel command is cached as
                        // 100, while 40 under GoToLevel stays 40.
                        if (AssignmentControlType == ControlType.DvrfCeilingFan || AssignmentControlType == ControlType.FanControl)
                        {
                            if (value > 0 && AssignmentCommandType != AssignmentCommandType.GotoLevel)
                            {
                                level = MAX_LEVEL;
                            }
                            else
                            {
                                level = value;
                            }
                        }
                        else
                        {
                            level = value;
                        }
                        // Fade and delay are reconciled only after the new level and command type
                        // are in place; then soft sheer shade levels are checked and the level is
                        // pushed live.
                        UpdateFadeAndDelayValueIfNeeded();
                        ValidateAndUpdateProgrammingLevelsForSoftSheerShade(value, AssignmentCommandParameterType.Level);
                        AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(AssignmentCommandType, this);
                    }
                    // These notifications fire on every applicable set, even when the value did
                    // not change.
                    OnPropertyChanged("Level");
                    OnPropertyChanged("LockedLevel");
                    OnPropertyChanged("FadeEnabled");
                    OnPropertyChanged("DelayEnabled");
                    OnPropertyChanged("IsDelayPresentInCommandParameterCollection");
                    OnPropertyChanged("ChromaZoneDisplayString");
                    // IntensityText is refreshed only for the backlight and status intensity groups.
                    if (AssignmentCommandGroup == AssignmentCommandGroup.BacklightIntensity || AssignmentCommandGroup == AssignmentCommandGroup.StatusIntensity)
                    {
                        OnPropertyChanged("IntensityText");
                    }
                }
            }
        }

        /// <summary>
        /// Listens to the assigned colour swatch template. A rename refreshes the display string,
        /// deletion detaches this handler, and changes to the CIE 1931 coordinates or CCT colour
        /// re-announce ColorSwatchTemplateID so bindings re-read the swatch.
        /// </summary>
        private void ColorSwatchTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    OnPropertyChanged("ChromaZoneDisplayString");
                    break;
                case "IsDeleted":
                    // int.MinValue means no template is assigned, so there is nothing to fetch or
                    // detach.
                    if (this.ColorSwatchTemplateID != int.MinValue)
                    {
                        ColorSwatchTemplate colorSwatch = ColorSwatchTemplate.Fetch((uint)this.ColorSwatchTemplateID);
                        if (colorSwatch != null)
                        {
                            // A new delegate with the same target and method removes the existing
                            // subscription, because delegate equality compares target and method.
                            colorSwatch.PropertyChanged -= new PropertyChangedEventHandler(this.ColorSwatchTemplate_PropertyChanged);
                        }
                    }
                    break;
                case "CIE1931X":
                case "CIE1931Y":
                case "CCTColor":
                    OnPropertyChanged("ColorSwatchTemplateID");
                    break;
            }
        }

        /// <summary>
        /// Validates and updates programming levels for soft sheer shade.
        /// </summary>
        private void ValidateAndUpdateProgrammingLevelsForSoftSheerShade(int value, AssignmentCommandParameterType parameter)
        {
            // Soft sheer programming levels are adjusted only when the owning preset does not
            // belong to a Scene or a ScheduleEvent.
            if (AssignableObjectModelView.ShadeType.IsSoftSheerShade() && this.PresetModelView.ParentModelView.ObjectType != ObjectType.Scene && this.PresetModelView.ParentModelView.ObjectType != ObjectType.ScheduleEvent)
            {
                this.UpdateProgrammingLevelsForSoftSheerShade(value, parameter);
            }
        }

        /// <summary>
        /// Forwarded from the domain object without caching or notification.
        /// </summary>
        public bool DoesSetPointHaveMultiplyFactor
        {
            get { return this.PresetAssignment.DoesSetPointHaveMultiplyFactor; }
        }
    }
}
