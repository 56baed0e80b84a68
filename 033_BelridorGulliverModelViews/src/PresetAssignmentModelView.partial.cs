/*
 * Keeps one preset assignment's editable values in step with its domain object and with the object
 * the assignment acts on. AddLevelOrTiltInCollection formats an offered level or tilt for the
 * control type and inserts it into a sorted display list.
 * InitializeAssignmentCommandParameterDependentProperties copies one command parameter into its
 * backing field, and the soft-sheer helper keeps level and tilt from both holding partial values.
 * The PropertyChanged handlers for the domain object, the assignable object and its area turn
 * upstream changes into notifications for bound properties and reload colour fields. On deletion
 * they unhook themselves, using AssignableObjectModelViewExists to find the cached model view by
 * the assignable object's runtime type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, DomainObjects.Preset>, IParentModelViewType<SceneModelView, DomainObjects.Scene>
    {
        #region Private Members

        /// <summary>
        /// Builds a display entry for value and adds it to collection unless an equal entry is
        /// already there. The text depends on the assignable object's control type: shade types
        /// divide by 100 before percent formatting (5000 is formatted as 50), HS zones and groups
        /// show the plain integer, tunable white shows a kelvin string, and everything else formats
        /// value itself as a percent. Found duplicates are silently ignored, so calling this
        /// repeatedly with the same value leaves the list unchanged.
        /// </summary>
        private void AddLevelOrTiltInCollection(int value, List<ParameterValueDisplayObject> collection)
        {

            ParameterValueDisplayObject newLevelParameter = null;
            if (AssignableObjectModelView.ControlType.IsShadeControlType())
            {
                newLevelParameter = new ParameterValueDisplayObject((value / 100d).ConvertToPercentString(2), value, this.AssignmentCommandType);
            }
            else if (AssignableObjectModelView.ControlType == ControlType.HSZone ||
                    AssignableObjectModelView.ControlType == ControlType.HSGroup)
            {
                newLevelParameter = new ParameterValueDisplayObject(value.ToString(), value, this.AssignmentCommandType);
            }
            else if (this.AssignmentControlType == ControlType.TunableWhite)
            {
                newLevelParameter = new ParameterValueDisplayObject(((uint)value).ConvertToKelvinString(), value, this.AssignmentCommandType);
            }
            else
            {
                newLevelParameter = new ParameterValueDisplayObject(((double)value).ConvertToPercentString(false), value, this.AssignmentCommandType);
            }

            // BinarySearch is only meaningful if collection is already ordered by
            // ParameterValueDisplayObjectComparer; a negative result means no entry compares
            // equal, which is the only case in which anything is inserted.
            int newLevelIndex = collection.BinarySearch(newLevelParameter, new ParameterValueDisplayObjectComparer());
            if (AssignableObjectModelView.ControlType == ControlType.HSZone || AssignableObjectModelView.ControlType == ControlType.HSGroup)
            {
                // HS zones and groups also reject an entry whose display value and command both
                // match an existing one, even if the comparer did not find it.
                if (collection.Where(val => val.DisplayValue == newLevelParameter.DisplayValue && val.DisplayObjectCommand == newLevelParameter.DisplayObjectCommand).Select(val => val).Any())
                {
                    return;
                }
            }

            if (newLevelIndex < 0)
            {
                // For HS types the list is kept ordered by a linear scan rather than a full sort,
                // so the new entry's exact position is chosen here.
                int insertIndex = 0;
                if (AssignableObjectModelView.ControlType == ControlType.HSZone || AssignableObjectModelView.ControlType == ControlType.HSGroup)
                {
                    foreach (ParameterValueDisplayObject valueDisplayObject in collection)
                    {
                        // The scan stops at the first strictly larger DisplayValue, so an equal
                        // value with a different command goes after the existing ones; with 10,
                        // 20, 30 and a new 20, insertIndex ends at 2.
                        if (valueDisplayObject.DisplayValue > newLevelParameter.DisplayValue)
                        {
                            break;
                        }

                        insertIndex++;
                    }
                }
                else
                {
                    // Non-HS entries are appended first and put in order by the full sort below.
                    insertIndex = collection.Count;
                }

                collection.Insert(insertIndex, newLevelParameter);
                if (AssignableObjectModelView.ControlType != ControlType.HSZone && AssignableObjectModelView.ControlType != ControlType.HSGroup)//B-0648528 Resetting to Last Level will be displayed at the end of the list for non HS Control types. So, for sorting freezing the position of AssignmentCommandType.SetToLastLevelCommand displayObject.
                {
                    // The set-to-last-level entry is taken out before sorting and re-added
                    // afterwards, so it always ends up last whatever the comparer would say about
                    // it.
                    var assignmentCommandType = collection.FirstOrDefault(p => p.DisplayObjectCommand == AssignmentCommandType.SetToLastLevelCommand);
                    if (assignmentCommandType != null)
                    {
                        collection.Remove(assignmentCommandType);
                    }

                    // List.Sort is not a stable sort, so entries the comparer treats as equal may
                    // change relative order here.
                    collection.Sort(new ParameterValueDisplayObjectComparer());
                    if (assignmentCommandType != null)
                    {
                        collection.Add(assignmentCommandType);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current value of one command parameter and stores it in the matching backing
        /// field. Fields are assigned directly, so no property change notification, real-time
        /// update or level and tilt coupling runs here. Many parameter types share the level field,
        /// so when several of them are initialised the last one wins. Types not listed in the
        /// switch fall through with no effect.
        /// </summary>
        private void InitializeAssignmentCommandParameterDependentProperties(AssignmentCommandParameterType assignmentCommandParameterType)
        {
            //assignmentCommandParameterValue cannot be null, because it is a required parameter.
            int assignmentCommandParameterValue = InitializeAssignmentCommandParameterModelView(assignmentCommandParameterType);

            switch (assignmentCommandParameterType)
            {
                case AssignmentCommandParameterType.FadeParameter:
                    fade = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.DelayParameter:
                    delay = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.LevelParameter:
                case AssignmentCommandParameterType.PaddleParameter:
                case AssignmentCommandParameterType.DeltaOrRawParameter:
                case AssignmentCommandParameterType.DeltaValueParameter:
                case AssignmentCommandParameterType.VentTimeParameter:
                case AssignmentCommandParameterType.OutputSelectionParameter:
                case AssignmentCommandParameterType.SequenceIdParameter:
                case AssignmentCommandParameterType.SecurityModeSequenceIdParameter:
                case AssignmentCommandParameterType.CurveParameter:
                case AssignmentCommandParameterType.BelridorShadeEmulationParameter:
                case AssignmentCommandParameterType.TimeOfDayParameter:
                case AssignmentCommandParameterType.ShadeStaticBoundaryPositionValueParameter:
                case AssignmentCommandParameterType.ShadeExtendedPresetValueParameter:
                case AssignmentCommandParameterType.RhythmTriggerValueParameter:
                case AssignmentCommandParameterType.NLOStageNumberParameter:
                case AssignmentCommandParameterType.GroupTrimLevelUp:
                case AssignmentCommandParameterType.ScenePhantomAssignmentParameter:
                case AssignmentCommandParameterType.PowerOutage:
                case AssignmentCommandParameterType.GroupTrimLevelDown:
                case AssignmentCommandParameterType.UnoccDeltaOrRawParameter:
                case AssignmentCommandParameterType.WaitForOccupancy:
                    level = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.RisingLevelParameter:
                case AssignmentCommandParameterType.FallingLevelParameter:
                    {
                        // Rising and falling levels keep only the upper byte of the 16-bit value,
                        // as returned by GetUpperByte, so the lower byte never reaches level.
                        level = (int)Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.GetUpperByte((ushort)assignmentCommandParameterValue);
                    }
                    break;

                case AssignmentCommandParameterType.HeatSetPointParameter:
                    heatSetPoint = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.CoolSetPointParameter:
                    coolSetPoint = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.NegativeDeltaValueParameter:
                    negativeDeltaValue = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.PositiveDeltaValueParameter:
                    positiveDeltaValue = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.HVACSystemModeParameter:
                    hvacSystemMode = (HVACSystemMode)assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.HVACTrimParameter:
                    trim = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.ThermostatGreenLevelOffsetParameter:
                    greenOffset = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.BlindsTiltParameter:
                    blindsTilt = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.VenetianBlindsAffectedPropertiesParameter:
                    // A stored 0 is read as VenetianBlindAffectedProperties.Level, while level
                    // keeps the raw value, so level stays 0 in that case.
                    venetianBlindAffectedValue = (VenetianBlindAffectedProperties)(assignmentCommandParameterValue == 0 ? (int)VenetianBlindAffectedProperties.Level : assignmentCommandParameterValue);
                    level = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.HvacScheduleStateParameter:
                    // A stored 0 is mapped to HvacScheduleState.Illegal; any other value is cast
                    // as is.
                    hvacScheduleStateValue = (HvacScheduleState)(assignmentCommandParameterValue == 0 ? (int)HvacScheduleState.Illegal : assignmentCommandParameterValue);
                    break;

                case AssignmentCommandParameterType.AdjustSetPointsParameter:
                    // These three flags treat any nonzero stored value as true, so 2 and 1 both
                    // give true.
                    adjustSetPoints = assignmentCommandParameterValue != 0;
                    break;

                case AssignmentCommandParameterType.AdjustDeltaValuesParameter:
                    adjustDeltaValues = assignmentCommandParameterValue != 0;
                    break;

                case AssignmentCommandParameterType.AdjustTarget:
                    adjustTarget = assignmentCommandParameterValue != 0;
                    break;

                case AssignmentCommandParameterType.TargetSetPoint:
                    targetSetPoint = assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.HvacOperatingModeParameter:
                    hvacOperatingModeValue = (HvacOperatingMode)assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.HVACFANSPEED_PARAMETER:
                    hvacFanSpeedValue = (HvacFanSpeed)assignmentCommandParameterValue;
                    break;

                case AssignmentCommandParameterType.GroupingRefAssignableObjectParameter:
                case AssignmentCommandParameterType.ThermostatEnabledParameter:
                case AssignmentCommandParameterType.HvacAutoModeParameter:
                case AssignmentCommandParameterType.ThermostatControlEnabledParameter:
                case AssignmentCommandParameterType.PlaDeviceControlSelectionType:
                case AssignmentCommandParameterType.BlindsModeParameter:
                case AssignmentCommandParameterType.BinaryValueParameter:
                case AssignmentCommandParameterType.PlaFixtureControlSelectionType:
                case AssignmentCommandParameterType.ContactClosureOutputActiveStateParameter:
                case AssignmentCommandParameterType.ProgramSelected:
                case AssignmentCommandParameterType.InverseBinaryValueParameter:
                case AssignmentCommandParameterType.TransitionStateParameter:
                case AssignmentCommandParameterType.startPhantomButtonIndex:
                case AssignmentCommandParameterType.endPhantomButtonIndex:
                case AssignmentCommandParameterType.Product:
                case AssignmentCommandParameterType.TimeOutDuration:
                case AssignmentCommandParameterType.FavoriteNumberParameter:
                    // These parameter types have no backing field in this class and are read only
                    // to complete initialisation.
                    break;

                case AssignmentCommandParameterType.PlayProgram:
                    this.levelOptions = 0; // its used to hide level now because of binding problem for image sensor. because in preset level is bind to device so no issue. but for image sensor for color we use that level property
                    break;
            }
        }

        /// <summary>
        /// Couples level and tilt for soft-sheer shades so that only one of them holds an
        /// in-between value. Setting one to 65280 sets the other to 65280. Setting one to 0 copies
        /// the other's partner value across only if the other was 65280. Any other value forces the
        /// other to 0, so setting level to 3000 while tilt is 65280 leaves tilt at 0. Both writes
        /// go through the public properties, so their setters and notifications run.
        /// </summary>
        private void UpdateProgrammingLevelsForSoftSheerShade(int propertyValue, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            switch (assignmentCommandParameterType)
            {
                case AssignmentCommandParameterType.LevelParameter:
                    {
                        //to handle only either F100 or F0 for Prism 5 Soft shear shades.
                        if (propertyValue == 65280)  //Change bar to Fully Open
                        {
                            BlindsTilt = 65280;
                        }
                        else if (propertyValue == 0)   //Change bar to Fully Closed
                        {
                            // When the level goes to 0 the tilt is only changed if it was 65280; a
                            // tilt that was already partial is left alone.
                            if (BlindsTilt == 65280)
                            {
                                BlindsTilt = Level;
                            }
                        }
                        else
                        {
                            BlindsTilt = 0;
                        }
                        break;
                    }
                case AssignmentCommandParameterType.BlindsTiltParameter:
                    {
                        //to handle only either F100 or F0 for Prism 5 Soft shear shades.
                        if (propertyValue == 65280)  //Change bar to Fully Open   
                        {
                            Level = 65280;
                        }
                        else if (propertyValue == 0)       //Change bar to Fully Closed
                        {
                            // Same rule as for level: level is only overwritten when it was 65280,
                            // otherwise it keeps its value.
                            if (Level == 65280)
                            {
                                Level = BlindsTilt;
                            }
                        }
                        else
                        {
                            Level = 0;
                        }
                        break;
                    }
            }

        }
        /// <summary>
        /// Returns true only when the assignment sits under an occupancy group, the configured
        /// product type matches, the group's programming type is not Continuous, and the tilt is
        /// 65280. With no occupancy group ancestor the result is always false.
        /// </summary>
        private bool IsTiltValueNotSupportedForVacancy(int tilt)
        {
            OccupancyGroupModelView ancestorOfPresetAssignemnt = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView;
            return ancestorOfPresetAssignemnt != null && (GulliverConfiguration.Instance.ProductType == ProductType.Prism5 && ancestorOfPresetAssignemnt.OccupancyProgrammingType != OccupancyProgrammingType.Continuous && tilt == 65280);
        }

        /// <summary>
        /// Level is reported as not applicable only for an active show command whose show is found
        /// in the project and affects intensity. If no show has the stored id, level stays
        /// applicable.
        /// </summary>
        public bool IsLevelPropertyApplicable()
        {
            bool isShowLevelApplicable = true;
            if (this.AssignmentCommandType == AssignmentCommandType.ActiveShowCommand)
            {
                NaturalShowModelView naturalShowModelView = ProjectModelView.GetInstance.NaturalShowModelViewCollection.FirstOrDefault(show => show.Id == NaturalShowObjectId);
                if (naturalShowModelView != null && naturalShowModelView.DoesAffectIntensity)
                {
                    isShowLevelApplicable = false;
                }
            }
            return isShowLevelApplicable;
        }

        /// <summary>
        /// Returns false for the chroma zone property, active show and child show commands, and
        /// true for every other command type.
        /// </summary>
        public bool ShouldUpdateAssignmentCommandTypeOnLevelUpdate()
        {
            bool shouldUpdate = true;
            if (this.AssignmentCommandType is AssignmentCommandType.ChromaZoneProperty or
                                            AssignmentCommandType.ActiveShowCommand or
                                            AssignmentCommandType.GetChildShowCommand)
            {
                shouldUpdate = false;
            }
            return shouldUpdate;


        }

        //Checks if a preset assignment can be sent to processor
        public bool IsValidForRealTimeUpdate()
        {
            // Assignments are also held back while isInitializing is set, so values loaded during
            // setup are not pushed to the processor.
            return !isInitializing && GetNLOStageModelView() == null;// NLO state cannot be updated in realtime on processor (Requires NLO design). So don't assign the preset assignment to processor.
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// PropertyChanged event handler for the AssignableObjectModelView.
        /// </summary>
        /// <param name="sender">Object that raises the event</param>
        /// <param name="e">Property that changes</param>
        protected void AssignableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This notification is passed on under the same property name so that bindings on this
            // assignment see it too.
            if (e.PropertyName == "AssociatedPresetAssignmentModelView")
            {
                OnPropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "ParentModelView" || e.PropertyName == "AssignableObjectName")
            {
                // The displayed Name is built from the assignable object's parent and name, so a
                // change to either re-raises Name.
                OnPropertyChanged("Name");
            }
            else if (e.PropertyName == "AreAllSwitchLegsAssignedToSwitchLegController")
            {
                // Switch-leg assignment changes which levels are offered, so the level list is
                // rebuilt through its binding.
                OnPropertyChanged("LevelParameterCollection");

            }
            else if (e.PropertyName == "ShadeType")
            {
                // A shade type change can alter both the offered levels and the offered tilts, so
                // both lists are re-notified.
                OnPropertyChanged("LevelParameterCollection");
                OnPropertyChanged("TiltParameterCollection");
            }
            else if (e.PropertyName == "ControlType" && AssignableObjectModelView.ControlType == ControlType.TunableWhiteChromaZone)
            {
                // When the object becomes a tunable white chroma zone, all colour fields are reset
                // to int.MinValue and auto vibrancy is turned off before the relevant values are
                // reloaded from the domain parameters.
                this.cie1931X = this.cie1931Y = this.colorSwatchTemplateId = this.vibrancy = this.kaleidoDisplayID = int.MinValue;
                this.isAutoVibrancyOn = false;

                // An active show keeps only its show id; any other command reloads the warm dim
                // curve and CCT value instead. The fields are set directly and one
                // ChromaZoneDisplayString notification follows.
                if (PresetAssignment.AssignmentCommandType == AssignmentCommandType.ActiveShowCommand)
                {
                    this.naturalShowObjectId = PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.ActiveShowObjectParameter).ParameterValue;
                }
                else
                {
                    this.warmDimCurveId = PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.WarmDimCurveIdParameter).ParameterValue;
                    this.cctValue = PresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.CCTValueParameter).ParameterValue;
                }

                OnPropertyChanged("ChromaZoneDisplayString");
            }
        }

        /// <summary>
        /// PropertyChanged handler of the AssignableObjectAreaModelView object.
        /// </summary>
        /// <param name="sender">Object that sends the notification</param>
        /// <param name="e">Property that changes</param>
        protected void AssignableObjectAreaModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The area's name is part of this assignment's Name, so a rename of the area is passed
            // on.
            if (e.PropertyName == "Name")
            {
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// PropertyChanged event handler for the DomainObject.
        /// </summary>
        /// <param name="sender">Object that raises the event</param>
        /// <param name="e">Property that changes</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, so anything it updates is in place before the cases
            // below react.
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "CuratedContentTemplateId":
                    {
                        //A change in CuratedContentTemplateId affects the fade rate colors of the parent areas
                        AssignableObjectModelView?.AreaModelView?.NotifyParentAreasForCuratedContentTemplateChange();
                        break;
                    }
                case "LevelParameter":
                    {
                        // The backing field is refreshed from the domain parameter rather than set
                        // through Level, so this path raises notifications without running the
                        // Level setter's logic.
                        level = PresetAssignment.LevelParameter.ParameterValue;
                        OnPropertyChanged("Level");
                        OnPropertyChanged("FadeEnabled");
                        OnPropertyChanged("DelayEnabled");
                        OnPropertyChanged("IsDelayPresentInCommandParameterCollection");
                    }
                    break;
                case "Level":
                case "AssignmentCommandType":
                    {
                        // Both a level change and a command type change run the same branch, which
                        // reacts to the assignment's current command type.
                        Belridor.Gulliver.DomainObjects.PresetAssignment domainObject = sender as Belridor.Gulliver.DomainObjects.PresetAssignment;
                        // Runs on every level or command change, refilling
                        // AssignmentCommandParameterTypesList with the current parameter types.
                        InitializeACPTypeListOnAssignmentCommandTypeChanged();
                        switch (domainObject.AssignmentCommandType)
                        {
                            case AssignmentCommandType.ResumingActivityCommand:
                                {
                                    //Resend the resuming activity command to processor
                                    //level set to -1 so that update an ActivityUpdateRequest object, not an ActivityUpdateCommand
                                    level = -1;
                                    // The real-time update is sent after level is set to -1, so
                                    // the processor receives the request form described above.
                                    AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(AssignmentCommandType, this);
                                    OnPropertyChanged("Level");
                                    break;
                                }
                            case AssignmentCommandType.SetTargetLevelCommand:
                                {
                                    // Only the first paddle parameter is used, and its value goes
                                    // through the Level property rather than the field.
                                    foreach (AssignmentCommandParameter acp in domainObject.GetChildAssignmentCommandParameters())
                                    {
                                        if (AssignmentCommandParameterType.PaddleParameter == acp.ParameterType)
                                        {
                                            Level = acp.ParameterValue;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case AssignmentCommandType.VenetianTiltDeltaCommand:
                            case AssignmentCommandType.VenetianTiltDeltaIntegerCommand:
                                {
                                    // The tilt delta commands store the venetian
                                    // affected-properties selection as their level.
                                    Level = (int)VenetianBlindAffectedValue;
                                }
                                break;
                            case AssignmentCommandType.BatteryLowCommand:
                            case AssignmentCommandType.DynamicKeypadBatteryLowCommand:
                            case AssignmentCommandType.FccIcMarkStatusCommand:
                                {
                                    // For the battery-low and mark-status commands, the assignment
                                    // registers itself with its ancestor processor, but only for
                                    // one specific device class. The Contains check keeps it from
                                    // being added twice across repeated notifications.
                                    ProcessorModelView processor = GetAncestorObject(ObjectType.Processor) as ProcessorModelView;
                                    if (processor != null && processor.DeviceClassType == DeviceClass.PRISM_VRCC_DEVICE && !processor.SecurityPresetAssignmentModelViewCollection.Contains(this))
                                    {
                                        processor.SecurityPresetAssignmentModelViewCollection.Add(this);
                                    }
                                }
                                break;
                            case AssignmentCommandType.WatchReceivedCommand:
                                {
                                    // Watch commands store fixed negative values in Level in place
                                    // of a real level.
                                    Level = -3;
                                    break;
                                }
                            case AssignmentCommandType.WatchFoundCommand:
                                {
                                    Level = -4;
                                    break;
                                }
                            case AssignmentCommandType.ChromaZoneProperty:
                            case AssignmentCommandType.ActiveShowCommand:
                            case AssignmentCommandType.GetChildShowCommand:
                                {
                                    InitializeChromaZoneProperties();
                                }
                                break;
                            default:
                                break;
                        }
                        // The locked level list is discarded on every level or command change,
                        // after which the bound collections below are re-notified.
                        lockedLevelParameterValueCollection = null;

                        OnPropertyChanged("AssignableObjectType");
                        OnPropertyChanged("AssignmentCommandData");
                        OnPropertyChanged("FadeEnabled");
                        OnPropertyChanged("DelayEnabled");
                        OnPropertyChanged("IsDelayPresentInCommandParameterCollection");
                        OnPropertyChanged("VenetianAffectedParameterCollection");
                        OnPropertyChanged("LevelParameterCollection");
                        break;
                    }
                case "AssignmentCommandGroup":
                    {
                        OnPropertyChanged("AssignableObjectType");
                    }
                    break;
                case "IsDeleted":
                    {
                        // On deletion every handler this class attached is removed, so a deleted
                        // assignment no longer reacts to changes on its domain object, its
                        // assignable object or that object's area.
                        PresetAssignment.AssignmentCommandParameterChanged -= PresetAssignment_AssignmentCommandParameterChanged;
                        // The cache lookup decides whether the assignable object still has a model
                        // view; the property handlers are only unhooked when one exists.
                        DomainObjectModelViewBase assignableObjectModelView = AssignableObjectModelViewExists();
                        //to fix sid defect- 9568
                        if (assignableObjectModelView != null)
                        {
                            AssignableObjectModelView.PropertyChanged -= AssignableObject_PropertyChanged;
                            if (AssignableObjectModelView.AreaModelView != null)
                            {
                                AssignableObjectModelView.AreaModelView.PropertyChanged -= AssignableObjectAreaModelView_PropertyChanged;
                            }
                        }
                        break;
                    }
                // A change in IsDimmerLocalLoad re-notifies both Fade and Level.
                case "IsDimmerLocalLoad":
                    {
                        this.OnPropertyChanged("Fade");
                    }
                    this.OnPropertyChanged("Level");
                    break;
                case "AssignableObjectControlType":
                    {
                        // Only zones with a defined control type qualify. The preset must belong
                        // to a ProgrammingModelView whose container marks it as an OFF preset, and
                        // only then are the parameters reset to the OFF preset defaults.
                        ZoneModelView zoneModelView = AssignableObjectModelView as ZoneModelView;
                        if (zoneModelView != null && zoneModelView.ControlType != ControlType.Undefined)
                        {
                            ProgrammingModelView programmingModelView = this.PresetModelView.ParentModelView as ProgrammingModelView;
                            if (programmingModelView != null)
                            {
                                PresetContainerModelView presetContainerModelView = programmingModelView.PresetContainerModelViewCollection.FirstOrDefault(container => container.Preset == this.PresetModelView);

                                if (presetContainerModelView != null && presetContainerModelView.PresetType == PresetType.OFFPreset)
                                {
                                    PresetAssignment.UpdateParametersWithDefaultValuesInOffPreset();
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears AssignmentCommandParameterTypesList and then adds the type of every current
        /// command parameter to it.
        /// </summary>
        private void InitializeACPTypeListOnAssignmentCommandTypeChanged()
        {
            AssignmentCommandParameterTypesList.Clear();
            foreach (AssignmentCommandParameter assignmentCommandParameter in PresetAssignment.ObservableAssignmentCommandParameters)
            {
                AssignmentCommandParameterTypesList.Add(assignmentCommandParameter.ParameterType);
            }
        }

        /// <summary>
        /// Finds the cached model view for the assignable object by testing its runtime type in a
        /// fixed order and returns null for any type not listed. ShadeZone is tested before Zone,
        /// so a ShadeZone is always resolved as a ShadeZoneModelView even if it is also a Zone. The
        /// result is used only as an existence check before unhooking handlers.
        /// </summary>
        private DomainObjectModelViewBase AssignableObjectModelViewExists()
        {
            DomainObjectModelViewBase assignableObjectModelView;
            DomainObjectBase assignableObject = PresetAssignment.AssignableObject as DomainObjectBase;
            if (PresetAssignment.AssignableObject is Area)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<AreaModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is ShadeZone)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<ShadeZoneModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is Zone)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<ZoneModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is ShadeGroup)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<ShadeGroupModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is ControlStationDevice)
            {
                // Control station devices resolve to a DynamicKeypadModelView when their control
                // type is DynamicKeypad, and to a ControlStationDeviceModelView otherwise.
                if (PresetAssignment.AssignableObject.ControlType == ControlType.DynamicKeypad)
                {
                    assignableObjectModelView = ModelViewCache.GetModelView<DynamicKeypadModelView>(assignableObject);
                }
                else
                {
                    assignableObjectModelView = ModelViewCache.GetModelView<ControlStationDeviceModelView>(assignableObject);
                }
            }
            else if (PresetAssignment.AssignableObject is ThirdPartyDevice)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<ThirdPartyDeviceModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is EnclosureDevice)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<EnclosureDeviceModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is TimeClock)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<TimeClockModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is Variable)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<VariableModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is SecurityModeSequence)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<SecurityModeSequenceModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is DomainObjects.Sequence)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<SequenceModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is OccupancyGroup)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<OccupancyGroupModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is PartitionWall)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<PartitionWallModelView>(assignableObject);
            }
            else if (PresetAssignment.AssignableObject is DomainObjects.SwitchLeg)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<SwitchLegModelView>(assignableObject);
            }
            else if(PresetAssignment.AssignableObject is DaylightingGroup)
            {
                assignableObjectModelView = ModelViewCache.GetModelView<DaylightingGroupModelView>(assignableObject);
            }
            else
            {
                assignableObjectModelView = null;
            }

            return assignableObjectModelView;
        }

        #endregion
    }
}
