/*
 * Decides which processors one preset assignment must be compiled and transferred to, and keeps
 * its command parameters and event subscriptions in line with the assigned object.
 * CompileProcessorsToTransferTo reads the parent and ancestor chain and the shared
 * ProcessorToSystemMap singleton. It then records its choice in ObjectToProcessorMap, either as a
 * processor list with a primary processor or, as the fallback, by id alone.
 * SetAssignmentCommandParameters(old) picks smart or plain defaults and hands them to the private
 * overload, which either carries values over from the previous parameters or builds them from
 * scratch; area and domain mode overrides are applied only after that, so the overrides win.
 * AddHandlers and RemoveHandlers attach and detach listeners on the assigned object and, for PHVAC
 * zones, on its first assigned fixture.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// PresetAssignment represents an assignment to a Zone, SwitchLeg, Sequence Step, TimeClock, Serena.
    /// As of Quantum Version 1.0 11/30/2010, other DomainObject instances can be assigned to Preset instances.
    /// If the object is assigned to the PRESETASSIGNMENT table, then we need to treat it as a PresetAssignment type.
    /// </summary>
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// Find which objects we'd like to compile to in order to reduce csharp calls to transfer the objects.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Finds the enclosing time clock event, if any; null means this assignment is not
            // under a time clock, and the vacation check below is skipped.
            TimeClockEvent timeClockEvent = GetAncestorObject(ObjectType.TimeClockEvent) as TimeClockEvent;
            // Only the first child event of a VacationMode time clock is skipped; later events of
            // the same clock continue through the normal rules below.
            if (timeClockEvent != null
                && (timeClockEvent.BelridorParent as TimeClock).TimeClockType == TimeClockType.VacationMode
                && timeClockEvent == (timeClockEvent.BelridorParent as TimeClock).GetChildTimeClockEvents()[0])
            {
                // ignore VACATION_MODE headers, since they don't transfer anything
                return;
            }

            // add self to set of objects to be transfered if they should be compiled regardless of assigned zones/serenas/timeclocks/etc.
            if (!ShouldCompileForOccupancy())
            {
                // Nothing is recorded in ObjectToProcessorMap when either of these two checks ends
                // the method.
                return;
            }
            if (ShouldCompileForShadeToggle())
            {
                return;
            }

            // add self to the set of objects to be transferred instead of compiling to preset->global sequence only to transfer the same preset assignment
            if (IsTransferValidForGrafikTRemoteZoneAssignment())
            {
                // Uses the id-only Add overload, the same fallback used below whenever no usable
                // processor list can be built.
                ObjectToProcessorMap.Add(Id);
                return;
            }

            // Assigned only on the paths that record a processor list; the id-only paths never
            // read it.
            uint processorId;
            // Add self to set of objects to be transfered for only one zone or one serena,
            // rather than every one that gets transferred.
            ReadOnlyCollection<uint> transferProcessorIds = ((ProjectDomainObjectBase)AssignableObject).ProcessorsToTransferToIds;
            Preset parentPreset = BelridorParent as Preset;

            // The processor matching below runs only when no time clock event or Serena sits above
            // and IsAncestorNotAGlobalSequence returns true; every other case drops straight to
            // the final block, which uses only the assigned object's processors.
            if (GetAncestorObject(ObjectType.TimeClockEvent) == null     // not for timeclocks
                && IsAncestorNotAGlobalSequence()                        // not for sequences
                && GetAncestorObject(ObjectType.Serena) == null)         // not for serenas
            {
                // A parent that is not a Preset at all also passes this check, because
                // parentPreset is then null.
                if (parentPreset == null                        // preset.Parent can be null
                    || parentPreset.PresetType != PresetType.Macro)
                {
                    // A parent named IHA$PRESET skips the matching and falls through to the final
                    // block, as Macro presets do.
                    if (BelridorParent.Name != "IHA$PRESET")
                    {
                        // add all presets + the parent processorid
                        List<uint> targetProcessorIds = new List<uint>(((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds);

                        // TimeClocks and HyperionInfos transfer children differently.
                        // Actual transfer of this is on the point of session,
                        // so add other IDs for that transfer of self to happen.
                        if (assignableObject is TimeClock || assignableObject is HyperionInfo || assignableObject is Sequence || assignableObject is SequenceStep)
                        {
                            // For time clocks, HyperionInfo, sequences and sequence steps, the
                            // candidates are widened to every processor of the system that owns
                            // the parent's master processor; a parent with no master processor
                            // gives the id-only fallback.
                            uint? masterId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;

                            if (null == masterId)
                            {
                                //can't find any system constraints, just add ourselves as compiled for everything.
                                ObjectToProcessorMap.Add(Id);
                                return;
                            }
                            else
                            {
                                // A master processor with no system in ProcessorToSystemMap gives
                                // the same id-only fallback as a missing master.
                                uint? systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(masterId.Value);
                                if (null == systemId)
                                {
                                    //can't find any system constraints, just add ourselves as compiled for everything.
                                    ObjectToProcessorMap.Add(Id);
                                    return;
                                }
                                else
                                {
                                    // find other candidates outside of just BelridorParent.
                                    foreach (uint systemProcessorId in ProcessorToSystemMap.Instance.GetProcessorIdsForSystem(systemId.Value))
                                    {
                                        // The parent's ids stay first and in their original order,
                                        // so targetProcessorIds[0] below is still the parent's
                                        // first processor; the Contains check adds each system
                                        // processor only once.
                                        if (!targetProcessorIds.Contains(systemProcessorId))
                                        {
                                            targetProcessorIds.Add(systemProcessorId);
                                        }
                                    }
                                }
                            }
                        }

                        // If either the parent or the assigned object has no processors, there is
                        // nothing to match, so the id-only fallback is used.
                        if (transferProcessorIds.Count > 0 && targetProcessorIds.Count > 0)
                        {
                            //Gather up all ProcessorIds from the parents AND the assigned object.
                            //Rarely would the Preset/Serena/TimeClock belong to a Processor Id that is not in this collection,
                            //For instance, two different instances of a Zone asssigned to two different presets in two different
                            //proecssors or a Zone asssigned to a Preset in a processor which it is not stored in, etc.
                            //T2481, T2478 (PacComplete_TCs, PresetAssignments)(the 2nd parameter of Add()):
                            //Because this processorId was coming from the zone and not from the parent ID's processor, the zone will be compiled for
                            //the other processor and so the preset assignment should also be compiled for the other processor.
                            List<uint> belridorParentsProcessorIds = new List<uint>(targetProcessorIds);
                            // The combined list can hold duplicates, for example when the zone and
                            // the preset share a processor; the loop below drops them.
                            belridorParentsProcessorIds.AddRange(transferProcessorIds);//combined the IDs of the serenas/presets and the zones.

                            //Use the first processor from the collection of potential ProcessorIds.
                            //T2481,T2643 do NOT choose the first processor from the zones (i.e. assignable object),
                            //instead, choose the first one from the timeclocks/serenas/presets.
                            //Allows us to match the right ProcessorIds for both assignable and parent objects via ProcessorToSystemMap
                            processorId = targetProcessorIds[0];

                            // If the chosen processor has no system, transferTo stays empty and
                            // the id-only fallback below is taken.
                            uint? systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processorId);
                            List<uint> transferTo = new List<uint>();

                            // Now match compatible processors from Assignable+Parent Processors that match our Preset ProcessorId's system.
                            if (systemId != null)
                            {
                                // Keeps, in order, each distinct combined processor that is on the
                                // same system as the chosen one. Example: parent [P1, P2] and zone
                                // [P2, P3], with P1 and P2 on system S1 and P3 on S2, give
                                // combined [P1, P2, P2, P3], chosen P1, transferTo [P1, P2],
                                // recorded with P1 as primary.
                                foreach (uint transferValue in belridorParentsProcessorIds)
                                {
                                    uint? preVal = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(transferValue);

                                    // Processors with no system mapping never match, and the
                                    // Contains check drops the duplicates carried in from the
                                    // combined list.
                                    if (preVal != null && preVal == systemId && !transferTo.Contains(transferValue))
                                    {
                                        transferTo.Add(transferValue);
                                    }
                                }
                            }

                            if (transferTo.Count > 0)
                            {
                                //T2643: if e.g. button compiled for {P1S1Net1, P2S1Net1}
                                //& scene assigned with network zones {P1S1Net0, P1S1Net1, P2S1Net1, P2S1Net0}
                                //then by removing{P1S2Net0, P1S2Net1, P2S2Net0, P2S2Net1}, it'll stop breaking presets for the wrong processor,
                                //& if no processors are left, things compile for the global sequence.
                                ObjectToProcessorMap.Add(this, transferTo, processorId);
                                return;
                            }
                            //If no compilation happened then use the normal compilation technique, which may end up compiling
                            //the preset assignment for processors that do not even contain this assignment's Preset.
                            else
                            {
                                // Reached when no combined processor shares the chosen processor's
                                // system, or the chosen processor has no system at all.
                                ObjectToProcessorMap.Add(Id);
                                return;
                            }
                        }
                        else
                        {
                            // something went wrong, use the basic compilation technique
                            //if the Preset Assignment is not included by a Preset or a Serena, then it
                            //will affect everything (if it is assigned to a zone) or nothing (if Assignable Object is not a zone).
                            //For example, a Timeclock Schedule would contain Preset Assignments assigned to a Fade rate and no assignable object
                            //so no need to optimize for compilation if not assigned to a zone.
                            ObjectToProcessorMap.Add(Id);
                            return;
                        }
                    }
                }
            }

            // Reached for time clock, Serena, Macro and IHA$PRESET parents and for sequences
            // failing the check above; the assigned object's processors are recorded as they are,
            // with the first one as primary.
            if (transferProcessorIds.Count > 0)
            {
                // if transfer ProcessorIds already found, pick first, add parents transfer processors
                processorId = transferProcessorIds[0];
                ObjectToProcessorMap.Add(this, transferProcessorIds, processorId);
            }
            else
            {
                // something went wrong, use the basic compilation technique
                ObjectToProcessorMap.Add(Id);
            }
        }

        // Knowing if we are in a Global Sequence affects things in the same way as if we are in a Preset/Serena.
        // Boiled the code down to the most obvious/necessary components of the Global Sequence definition for PresetAssignments.
        internal bool IsAncestorNotAGlobalSequence()
        {
            // Returns true when there is no Sequence ancestor, or when that ancestor's parent is
            // the Project itself; any other parent gives false, which makes
            // CompileProcessorsToTransferTo skip its processor matching.
            DomainObjectBase seq = GetAncestorObject(ObjectType.Sequence);
            return seq == null ? true : seq.BelridorParent.ObjectType == ObjectType.Project;
        }

        protected override void OnNeedsTransferChanged()
        {
            // Base handling runs first; only after it is this assignment's flag copied up to the
            // parent preset.
            base.OnNeedsTransferChanged();

            Preset preset = BelridorParent as Preset;
            if (preset != null)
            {
                // Copies NeedsTransfer to the parent preset in two cases only: the preset sits in
                // a ProgrammingModel owned by a TimeClockEvent, or it is a Macro preset directly
                // under a Domain. Any other parent is left alone.
                if ((preset.BelridorParent is ProgrammingModel && preset.BelridorParent.BelridorParent is TimeClockEvent)
                    || (preset.BelridorParent is Domain && preset.PresetType == PresetType.Macro))
                {
                    preset.NeedsTransfer = this.NeedsTransfer;
                }
            }
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Delegates the whole check and repair to the shared association resolver and returns
            // its list of issue details unchanged.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        public ReadOnlyCollection<AssignmentCommandParameter> GetChildAssignmentCommandParameters()
        {
            // Exposes the child parameters through the list's read-only accessor, the same
            // accessor the carry-over path snapshots as templates.
            return ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters();
        }

        private void AddHandlers()
        {
            // Objects that are not ProjectDomainObjectBase, and a null assignable object, get no
            // handlers at all.
            ProjectDomainObjectBase pdo = assignableObject as ProjectDomainObjectBase;

            if ( pdo != null)
            {
                pdo.PropertyChanged += new PropertyChangedEventHandler( AssignableObject_PropertyChanged );

                Zone assignedZone = pdo as Zone;
                if( assignedZone != null )
                {
                    // For PHVAC zones the first assigned fixture is watched as well; a zone with
                    // no assigned fixture skips this step.
                    if (assignedZone.ControlType == ControlType.PHVACZone)
                    {
                        Fixture firstAssignedFixture = assignedZone.GetFirstAssignedFixture();
                        if (firstAssignedFixture != null)
                        {
                            firstAssignedFixture.PropertyChanged += new PropertyChangedEventHandler(AssignablePHVACZoneFixture_PropertyChanged);
                        }
                    }

                    // The zone control UI collection is watched only when the zone exposes one.
                    if( assignedZone.ObservableAssignedZoneControlUIs != null )
                    {
                        assignedZone.ObservableAssignedZoneControlUIs.CollectionChanged += new NotifyCollectionChangedEventHandler( ObservableAssignedZoneControlUIs_CollectionChanged );
                    }
                }
            }
        }

        private void RemoveHandlers()
        {
            // Detaching with a freshly built delegate works because .NET delegates compare equal
            // when their target and method match.
            if( assignableObject != null )
            {
                ((ProjectDomainObjectBase)assignableObject).PropertyChanged -= new PropertyChangedEventHandler( AssignableObject_PropertyChanged );

                Zone assignedZone = assignableObject as Zone;

                Fixture firstAssignedFixture;

                // firstAssignedFixture is assigned inside the condition, and it is fetched only
                // for PHVAC zones because && stops at the first false test.
                if( assignedZone != null && assignedZone.ControlType == ControlType.PHVACZone && (firstAssignedFixture = assignedZone.GetFirstAssignedFixture()) != null)
                {
                    firstAssignedFixture.PropertyChanged -= new PropertyChangedEventHandler(AssignablePHVACZoneFixture_PropertyChanged);
                }

                if( assignedZone != null && assignedZone.ObservableAssignedZoneControlUIs != null )
                {
                    assignedZone.ObservableAssignedZoneControlUIs.CollectionChanged -= new NotifyCollectionChangedEventHandler( ObservableAssignedZoneControlUIs_CollectionChanged );
                }
            }
        }

        private void UpdateParametersWithParentOverridesIfNecessary()
        {
            // Overrides come only from an AreaMode parent; SetAssignmentCommandParameters also
            // calls this for DomainMode parents, which return here unchanged.
            if (!(BelridorParent is AreaMode))
            {
                return;
            }
            AssignmentCommandParameterList<DomainMode> domainModeCommandParameterList = null;
            AssignmentCommandParameterList<AreaMode> areaModeCommandParameterList = null;
            // Chooses at most one override source: the domain-wide mode's list when all areas
            // share one level, or this area mode's own list when each area has its own level. Mode
            // types other than NightLight and Emergency, and any other set-level type, leave both
            // lists null, so nothing changes.
            switch (((AreaMode)BelridorParent).ModeType)
            {
                case ModeType.NightLight:

                    switch( Domain.DomainNightlightMode.NightlightSetLevelType )
                    {
                        case NightlightSetLevelType.AllLightsAtSameLevel:
                            domainModeCommandParameterList = Domain.DomainNightlightMode.ChildOverrideParameters;
                            break;
                        case NightlightSetLevelType.AreaByArea:
                            areaModeCommandParameterList = ((AreaMode)BelridorParent).ChildOverrideParameters;
                       break;
                    }
                    break;

                case ModeType.Emergency:

                    switch( this.Domain.DomainEmergencyMode.EmergencySetLevelType )
                    {
                        case EmergencySetLevelType.AllAreasSetToSameLevel:
                            domainModeCommandParameterList = this.Domain.DomainEmergencyMode.ChildOverrideParameters;
                            break;
                        case EmergencySetLevelType.EachAreaIsSetToUniqueLevel :
                            areaModeCommandParameterList = ((AreaMode)BelridorParent).ChildOverrideParameters;
                            break;
                    }
                    break;

            }

            // At most one of the two lists is non-null, so the else branch matters only for the
            // per-area case.
            if (domainModeCommandParameterList != null)
            {
                UpdateParametersWithOverrideValues(domainModeCommandParameterList);
            }
            else if (areaModeCommandParameterList != null)
            {
                UpdateParametersWithOverrideValues(areaModeCommandParameterList);
            }
        }

        /// <summary>
        /// Uses the passed AssignmentCommandParameterList to update This PresetAssignment's AssignmentCommandParameterList based
        /// on the AssignableObject's default AssignmentParameters.
        /// </summary>
        /// <param name="listOfOverrides"></param>
        internal void UpdateParametersWithOverrideValues<T>(AssignmentCommandParameterList<T> listOfOverrides) where T : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
        {
            // Repeats the AreaMode check because this method is also reachable directly, not only
            // through the method above.
            if (!(BelridorParent is AreaMode))
            {
                return;
            }

            AssignmentCommandParameter parameterToOverride;
            // Dimmer-like control types take the override on Target, and Switch and GengenPoe on
            // LightLevel. Any other control type throws a BelridorException carrying the control
            // type name, so callers must reach here only for these loads.
            switch (AssignableObject.ControlType)
            {
                case ControlType.Dimmer:
                case ControlType.TintableLight:
                case ControlType.NightLight:
                case ControlType.FollowerSwitch:
                case ControlType.SwitchedFan:
                case ControlType.Ecosystem:
                    parameterToOverride = GetAssignmentCommandParameter(AssignmentCommandParameterType.Target);
                    break;
                case ControlType.Switch:
                case ControlType.GengenPoe:
                    parameterToOverride = GetAssignmentCommandParameter(AssignmentCommandParameterType.LightLevel);
                    break;
                default:
                    throw new BelridorException(I18NStringKey.belridor_exception_control_type_invalid_for_preset_assignment, AssignableObject.ControlType.ToString());
            }
            // If this assignment has no parameter of the chosen type, the override is skipped
            // without error.
            if (parameterToOverride != null)
            {
                // The override list is looked up by the same parameter type as the one being
                // overwritten, so both lists must carry that type.
                int overrideValue = listOfOverrides.GetAssignmentCommandParameter(parameterToOverride.ParameterType).ParameterValue;
                // For tintable lights the override is converted through the color temperature
                // mapping of the assigned zone, or else of the switch leg, before it is stored;
                // any other object type would fail the SwitchLeg cast.
                if (AssignableObject.ControlType == ControlType.TintableLight)
                {
                    Zone zone = AssignableObject as Zone;
                    if (zone != null)
                    {
                        overrideValue = zone.GetColorTempLevelValue((ushort)overrideValue);
                    }
                    else
                    {
                        SwitchLeg switchLeg = (SwitchLeg)AssignableObject;
                        overrideValue = switchLeg.GetColorTempLevelValue((ushort)overrideValue);
                    }
                }
                this.SetAssignmentCommandParameter(parameterToOverride.ParameterType, overrideValue);
            }
        }

        public int GetAppropriateLevelValue()
        {
            // Control types not listed below keep Invalid.
            AssignmentCommandParameterType appropriateParameterType = AssignmentCommandParameterType.Invalid;
            // Maps each control type to the parameter that holds its level, for example Lift for
            // roller shades, Tilt for venetian shades and FanSpeed for Airfoil.
            switch (AssignableObject.ControlType)
            {
                case ControlType.Dimmer:
                case ControlType.TintableLight:
                    appropriateParameterType = AssignmentCommandParameterType.Target;
                    break;
                case ControlType.Switch:
                case ControlType.GengenPoe:
                    appropriateParameterType = AssignmentCommandParameterType.LightLevel;
                    break;
                case ControlType.RollerShade:
                case ControlType.Pleatedshade:
                case ControlType.PanelRoller:
                    appropriateParameterType = AssignmentCommandParameterType.Lift;
                    break;
                case ControlType.MilanoShade:
                    appropriateParameterType = AssignmentCommandParameterType.Position;
                    break;
                case ControlType.VenetianShade:
                    appropriateParameterType = AssignmentCommandParameterType.Tilt;
                    break;
                case ControlType.Fan:
                    appropriateParameterType = AssignmentCommandParameterType.Level;
                    break;
                case ControlType.NonDimFan:
                    appropriateParameterType = AssignmentCommandParameterType.FanState;
                    break;
                case ControlType.Airfoil:
                    appropriateParameterType = AssignmentCommandParameterType.FanSpeed;
                    break;
                case ControlType.SSALGRDimmer:
                    appropriateParameterType = AssignmentCommandParameterType.Intensity;
                    break;
            }

            // -1 is returned whenever no parameter of the chosen type exists, so callers can tell
            // a missing level from a stored 0.
            int value = -1;
            AssignmentCommandParameter parameterForLevel = GetAssignmentCommandParameter(appropriateParameterType);
            if (parameterForLevel != null)
            {
                value = parameterForLevel.ParameterValue;
            }
            return value;
        }

        /// <summary>
        /// Certain AssignmentCommandTypes, such as ActivatePreset and DeactivatePreset, which can only be used to assign to dimmers in an AdvancedToggle Assignment context
        /// can only be assigned to dimmers in an advanced toggle context
        /// </summary>
        /// <param name="commandType">the candidate assignment command type to be set as our command type</param>
        /// <returns>true if we will allow the candidate assignment command type</returns>
        private bool IsAssignmentCommandTypeValidForPresetAssignment(AssignmentCommandType commandType)
        {
            // Returns false only when all of these hold: the command is Activate,
            // IsDimmerLocalLoad is true, the assignment is inside an
            // AdvancedToggleProgrammingModel, and it is not the OnLevelPreset assignment for a
            // Dimmer or Fan. Example: Activate on a dimmer local load under the model's other
            // preset gives false, and the same under OnLevelPreset gives true. Any command other
            // than Activate gives true.
            AdvancedToggleProgrammingModel advToggleProgrammingModel = GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel) as AdvancedToggleProgrammingModel;
            return ((commandType != AssignmentCommandType.Activate)  // we're not trying to set the assignment command type to activate
                || !IsDimmerLocalLoad // we're not trying to assign to a dimmer?
                || (advToggleProgrammingModel == null)  // we are not inside of an AdvancedToggleProgrammingModel?
                || (advToggleProgrammingModel.OnLevelPreset == BelridorParent  //we are the OnLevelPreset?
                    && (this.AssignableObject.ControlType == ControlType.Dimmer || this.AssignableObject.ControlType == ControlType.Fan)) // and we are assigned to a dimmer or a fan
               );
        }

        /// <summary>
        /// Dispatches default AssignmentCommandParameters to child preset assignment using
        /// references provided by PresetAssignment for defaults
        /// </summary>
        /// <param name="oldAssignmentCommandType">the assignment command type used before the change</param>
        internal void SetAssignmentCommandParameters(AssignmentCommandType oldAssignmentCommandType)
        {
            // The command group is refreshed from the reference table for every command type
            // except Activate, which keeps its current group.
            if (assignmentCommandType != AssignmentCommandType.Activate)
            {
                assignmentCommandGroup = ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandGroup(AssignableObject.ControlType, AssignmentCommandType);
            }
            ReadOnlyCollection<ControlCommandParameterValue> defaultParameters;

            // Check to see if we can use smart programming defaults to program this object...only need to
            // check here since if there are no smart programming defaults, return will be empty
            if (!SmartProgrammingDefaultGUID.Equals(Guid.Empty) && AssignableObjectType == AssignObjectType.Zone && SmartProgrammingDefaultHelper.CanUseSmartProgrammingDefault(SmartProgrammingDefaultGUID, AssignableObject.ControlType, ((Zone)AssignableObject).LoadTypes, AssignmentCommandType))
            {
                // Get the default parameters
                defaultParameters = Singleton<DefaultAssignableObjectValues>.Instance.GetSmartProgrammingDefaultParameters(this);
                // Verify that we have defaults to use, if none found fall back to default parameters
                if (!defaultParameters.Any())
                {
                    // An empty smart set falls back to the same plain defaults as the else branch,
                    // keyed on the parent's object type.
                    defaultParameters = GetDefaultParameterValueCollection(BelridorParent.ObjectType);
                }
            }
            else
            {
                // Get default parameters that aren't Smart Programming defaults
                //    1) preset assignments on sequences on buttons
                //    2) preset assignments in scenes in modifiers/magiqs/hyperion
                defaultParameters = GetDefaultParameterValueCollection(BelridorParent.ObjectType);
            }

            // A null collection means no parameters apply, so the list is emptied; the HVAC, zone
            // control UI and time clock steps at the end still run either way.
            if (defaultParameters == null)
            {
                ChildAssignmentCommandParameterList.Clear();
            }
            else
            {
                // Defaults are written first and parent overrides afterwards, so an area or domain
                // mode level replaces the default and not the other way round.
                SetAssignmentCommandParameters(oldAssignmentCommandType, defaultParameters);

                switch (this.BelridorParent.ObjectType)
                {
                    case ObjectType.AreaMode:
                    case ObjectType.DomainMode:
                        {
                            UpdateParametersWithParentOverridesIfNecessary();
                            break;
                        }
                }
            }

            // These three steps run after every parameter change, in this order, whatever path was
            // taken above.
            AdjustHvacProgramming();
            SyncPresetAssignmentToZoneControlUI();
            VerifyAndUnassignTimeClockVerificationSettings(oldAssignmentCommandType);
        }

        /// <summary>
        /// Uses the passed ReadOnlyCollection of ControlCommandParameterValues to create and attach associated child AssignmentCommandParameter instances that are associated
        /// with the current AssignmentCommandType.
        /// </summary>
        /// <param name="oldAssignmentCommandType">the assignment command type used before the change</param>
        /// <param name="defaultParameters">A read only collection of ControlCommandParameterValue instances to use to initialize the AssignmentCommandParameter instances</param>
        private void SetAssignmentCommandParameters(AssignmentCommandType oldAssignmentCommandType, ReadOnlyCollection<ControlCommandParameterValue> defaultParameters)
        {
            // When the old command type may change into the new one, existing values are carried
            // over where allowed; otherwise every parameter is rebuilt from the defaults.
            if (oldAssignmentCommandType.CanBeChangedTo(assignmentCommandType))
            {
                //all of the command types except for ActivateSerena, ActivatePreset, ActivateWithPrompt, DeactivatePreset, and DeactivateWithPrompt use basically the same command parameters
                //get the parameter value for all possible parameter types that apply to these command types
                //this makes heavy use of the copy constructor for AssignmentCommandParameter which ends up producing shenanigans if other parameters are superimposed via
                //assignment command type specific parameter overlay techinques/@see Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandTypeExtensionMethods
                List<AssignmentCommandParameter> parameterTemplateList = new List<AssignmentCommandParameter>(ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters());
                // The template snapshot must be taken before this Clear, because Clear empties the
                // list the snapshot is read from.
                ChildAssignmentCommandParameterList.Clear();
                foreach (ControlCommandParameterValue parameterValuePair in defaultParameters)
                {
                    // Looks up the previous parameter of the same type, if any; null sends the
                    // value to the special cases or the defaults below.
                    AssignmentCommandParameter parameterTemplate = parameterTemplateList.FirstOrDefault(p => p.ParameterType == parameterValuePair.ParameterType);

                    // A previous value is kept only when the new command type supports resetting
                    // that parameter type; otherwise the special cases below decide.
                    if (parameterTemplate != null &&
                        AssignmentCommandType.IsCommandParameterResetSupported(parameterValuePair.ParameterType))
                    {
                        // keep the previous value of the parameter from the template
                        SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterTemplate.ParameterValue);
                    }
                    else
                    {
                        //ramping up/soft start and emergency programming does not have a "fade" parameter and uses a delay parameter instead also
                        //the delay parameter can now be modified to support delay on push for bone pile buttons. We now create
                        //assignment command parameters with a delay parameter that has no default value (as it is currently being used to detect
                        //if we are in bone pile programming or not) so we deal with it specially
                        if (parameterValuePair.ParameterType == AssignmentCommandParameterType.DelayForEmergency ||
                            parameterValuePair.ParameterType == AssignmentCommandParameterType.DelayOnPress)
                        {
                            // DelayForEmergency and DelayOnPress are treated as one slot:
                            // whichever of them the previous list held first supplies the value,
                            // even when its type differs from the new one.
                            if (parameterTemplateList.Exists(p => p.ParameterType == AssignmentCommandParameterType.DelayForEmergency || p.ParameterType == AssignmentCommandParameterType.DelayOnPress))
                            {
                                parameterTemplate = parameterTemplateList.First(p => p.ParameterType == AssignmentCommandParameterType.DelayForEmergency || p.ParameterType == AssignmentCommandParameterType.DelayOnPress);
                                SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterTemplate.ParameterValue);
                                continue;
                            }
                        }
                        // Moving to RaiseLowerPercentage turns the old Target or LightLevel into
                        // 100 if it was above zero and into 0 otherwise; for example, an old level
                        // of 40 becomes 100.
                        if (AssignmentCommandType == AssignmentCommandType.RaiseLowerPercentage)
                        {
                            if (parameterValuePair.ParameterType == AssignmentCommandParameterType.Target || parameterValuePair.ParameterType == AssignmentCommandParameterType.LightLevel)
                            {
                                if (parameterTemplateList.Exists(p => p.ParameterType == AssignmentCommandParameterType.Target || p.ParameterType == AssignmentCommandParameterType.LightLevel))
                                {
                                    parameterTemplate = parameterTemplateList.First(p => p.ParameterType == AssignmentCommandParameterType.Target || p.ParameterType == AssignmentCommandParameterType.LightLevel);
                                    int parameterValue = parameterTemplate.ParameterValue > 0 ? 100 : 0;
                                    SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterValue);
                                    continue;
                                }
                            }
                        }
                        // LiftPosition and TiltPosition likewise share one slot, filled from the
                        // first matching previous parameter.
                        if (parameterValuePair.ParameterType == AssignmentCommandParameterType.LiftPosition || parameterValuePair.ParameterType == AssignmentCommandParameterType.TiltPosition)
                        {
                            if (parameterTemplateList.Exists(p => p.ParameterType == AssignmentCommandParameterType.LiftPosition || p.ParameterType == AssignmentCommandParameterType.TiltPosition))
                            {
                                parameterTemplate = parameterTemplateList.First(p => p.ParameterType == AssignmentCommandParameterType.LiftPosition || p.ParameterType == AssignmentCommandParameterType.TiltPosition);
                                SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterTemplate.ParameterValue);
                                continue;
                            }
                        }

                        // default to the values from the command type
                        if (parameterValuePair.ParameterType == AssignmentCommandParameterType.FadeTime)
                        {
                            // Fade defaults go through GetFadeParameterValue so that DALI type 6
                            // or T series loads stay inside its clamp range.
                            SetAssignmentCommandParameter(parameterValuePair.ParameterType, PresetAssignment.GetFadeParameterValue(parameterValuePair.ParameterValue.Value, AssignableObject));
                        }
                        else
                        {
                            SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterValuePair.ParameterValue.Value);
                        }
                    }
                }
            }
            else
            {
                //starting from scratch
                ChildAssignmentCommandParameterList.Clear();
                foreach (ControlCommandParameterValue parameterValuePair in defaultParameters)
                {
                    // On the scratch path, a Scene assignment's Delay default above
                    // maxDelayForSecurityModeAssignment is capped at that value; smaller delays
                    // fall through to the general handling.
                    if (AssignableObjectType == AssignObjectType.Scene)   // in User Action(Scene)
                    {
                        if (parameterValuePair.ParameterType == AssignmentCommandParameterType.Delay)
                        {
                            if (parameterValuePair.ParameterValue.Value > maxDelayForSecurityModeAssignment)
                            {
                                SetAssignmentCommandParameter(parameterValuePair.ParameterType, maxDelayForSecurityModeAssignment);
                                continue;
                            }
                        }
                    }

                    if (
                        (parameterValuePair.ParameterType == AssignmentCommandParameterType.Setpoint)
                        || (parameterValuePair.ParameterType == AssignmentCommandParameterType.SetpointMax) // T5640
                        )
                    {
                        HVACZone hvacZone = AssignableObject as HVACZone;
                        // An HVAC zone whose first fixture offers none of Cool, Heat or HeatCool,
                        // so that the masked AvailableOperatingModes equals zero, gets 0 for both
                        // Setpoint and SetpointMax; any other object keeps the default.
                        if ((hvacZone != null) && ((hvacZone.GetFirstAssignedFixture().AvailableOperatingModes & (OperatingModes.Cool | OperatingModes.Heat | OperatingModes.HeatCool)) == 0))
                        {
                            // T4966 - if hvac zone is in off operating mode, temp extremes should default to 0
                           SetAssignmentCommandParameter( parameterValuePair.ParameterType, 0);
                        }
                        else
                        {
                            SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterValuePair.ParameterValue.Value);
                        }
                    }
                    else if (parameterValuePair.ParameterType == AssignmentCommandParameterType.FadeTime)
                    {
                        // Same fade clamping as on the carry-over path.
                        SetAssignmentCommandParameter(parameterValuePair.ParameterType, PresetAssignment.GetFadeParameterValue(parameterValuePair.ParameterValue.Value, AssignableObject));
                    }
                    else if (parameterValuePair.ParameterType == AssignmentCommandParameterType.WarmCCT)
                    {
                        int parameterValue = parameterValuePair.ParameterValue.Value;
                        ChromaZone chromaZone = assignableObject as ChromaZone;
                        // Only white-tune smart lamp chroma zones are checked, against the first
                        // assigned zonable when it is an Emitter; a default outside that emitter's
                        // physical range is replaced by PhysicalLowEnd.
                        if (chromaZone != null && chromaZone.ControlType.IsWhiteTuneSmartLamp())
                        {
                            Emitter emitter = chromaZone.GetAssignedZonables().FirstOrDefault() as Emitter;
                            if (emitter != null)
                            {
                                if (!ColorModel.IsValidCCTValue(parameterValue, emitter.PhysicalLowEnd, emitter.PhysicalHighEnd))
                                {
                                    parameterValue = emitter.PhysicalLowEnd;
                                }
                            }
                        }
                        SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterValue);
                    }
                    else if (parameterValuePair.ParameterType == AssignmentCommandParameterType.WarmDimCurveId)
                    {
                        int warmDimCurveID = parameterValuePair.ParameterValue.Value;
                        ChromaZone chroma = assignableObject as ChromaZone;

                        // If warm tint is not present then assign default...ticket 2964
                        if (chroma != null && warmDimCurveID != int.MinValue &&
                            !chroma.AvailableWarmDimCurves.Any(curves => (long)curves.DimCurveInfo.Id == warmDimCurveID))
                        {
                            warmDimCurveID = (int)chroma.DefaultWarmDimCurveInfo.Id;
                        }

                        SetAssignmentCommandParameter(parameterValuePair.ParameterType, warmDimCurveID);
                    }
                    else
                    {
                        SetAssignmentCommandParameter(parameterValuePair.ParameterType, parameterValuePair.ParameterValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fade parameter value for a PresetAssignment.
        /// If the assignable object is a DALI type 6 or T series load, clamps the fade rate to a specific range.
        /// </summary>
        /// <param name="parameterValue">The fade assignment command parameter</param>
        /// <param name="assignableObject">The object that this PresetAssignment is applied to</param>
        /// <returns></returns>
        internal static int GetFadeParameterValue(int parameterValue, IAssignableObject assignableObject)
        {
            int retValue = parameterValue;
            // Only DALI type 6 or T series loads are clamped, to the range 3 to 57600 inclusive: 1
            // becomes 3, 70000 becomes 57600 and 100 stays 100. Other loads get the value
            // unchanged.
            if (IsDaliType6OrTSeriesLoad(assignableObject))
            {
                if (parameterValue < 3)
                    retValue = 3;
                else if (parameterValue > 57600)
                    retValue = 57600;
            }
            return retValue;
        }

        /// <summary>
        /// Returns true if the given assignable object has a DALI type 6 or T series load.
        /// </summary>
        /// <param name="assignableObject">The object to check if it has a DALI type 6 or T series load.</param>
        /// <returns></returns>
        private static bool IsDaliType6OrTSeriesLoad(IAssignableObject assignableObject)
        {
            // Only Zone and SwitchLeg objects are checked, through their LoadType; any other
            // object gives false, and so does null, since the is test fails on null.
            return (assignableObject is Zone && ((Zone)assignableObject).LoadType.IsDaliType6OrTSeries())
            || (assignableObject is SwitchLeg && ((SwitchLeg)assignableObject).LoadType.IsDaliType6OrTSeries());
        }
    }
}
