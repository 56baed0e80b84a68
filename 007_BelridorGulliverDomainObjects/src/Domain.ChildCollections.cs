using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using LinkInfo = Belridor.Gulliver.InfoObjects.ModelInfo.LinkInfo;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        // member of ChildTimeClockModes list
        internal TimeClockMode AddNewTimeClockModeInternal(string name, int randomizedMinutes, TimeClockModeType timeClockModeType)
        {
            // Appends to the end of ChildTimeClockModes; the casts only restate the parameter
            // types and change no value.
            return ChildTimeClockModes.AddNew(name, randomizedMinutes, timeClockModeType);
        }

        // member of ChildTimeClockModes list
        internal TimeClockMode AddNewTimeClockModeInternal(int randomizedMinutes)
        {
            // Takes no name and no mode type and leaves both to ChildTimeClockModes.AddNew.
            return ChildTimeClockModes.AddNew(randomizedMinutes);
        }

        // member of ChildFacades list
        internal Facade AddNewFacadeInternal(FacadeType facadeType)
        {
            return ChildFacades.AddNew(facadeType);
        }

        internal TimeClockMode AddNewTimeClockModeInternal()
        {
            // Parameterless form, which also leaves the randomized minutes to the list.
            return ChildTimeClockModes.AddNew();
        }

        internal ReadOnlyCollection<HyperionOverrideSettings> GetChildHyperionOverrideSettings()
        {
            // Returns a read-only snapshot of the settings that LoadChildInternal fills through
            // its four HyperionOverrideSettings cases. It is internal, unlike the public getters
            // around it.
            return ChildHyperionOverrideSettings.GetContents();
        }
        public ReadOnlyCollection<TimeClockMode> GetChildTimeClockModes()
        {
            return ChildTimeClockModes.GetContents();
        }

        public ReadOnlyCollection<IRControlGroup> GetChildIRControlGroups()
        {
            return ChildIRControlGroups.GetContents();
        }

        /// <summary>
        /// Live observable view of the same list whose snapshot GetChildIRControlGroups returns.
        /// </summary>
        public BelridorObservableReadOnlyCollection<IRControlGroup> ObservableIRControlGroups
        {
            get => ChildIRControlGroups.GetObservableContents();
        }

        public ReadOnlyCollection<OccupancyGroup> GetChildOccupancyGroups()
        {
            return ChildOccupancyGroups.GetContents();
        }

        public BelridorObservableReadOnlyCollection<OccupancyGroup> ObservableOccupancyGroups
        {
            get => ChildOccupancyGroups.GetObservableContents();
        }

        public ReadOnlyCollection<Facade> GetChildFacades()
        {
            return ChildFacades.GetContents();
        }

        // member of ChildLinks list
        public Link AddNewLinkInternal(LinkInfo linkInfo)
        {
            // Public despite the Internal suffix. Appends the link built from linkInfo to
            // ChildLinks, the list that LoadChildInternal and MoveChildInternal fill for both Link
            // and PegasusLink.
            return ChildLinks.AddNew(linkInfo);
        }

        // member of ChildTimeClocks list
        internal TimeClock AddNewTimeclockInternal(string name, bool isSystemTimeclock)
        {
            // isSystemTimeclock is passed unchanged to ChildTimeClocks.AddNew and is not checked
            // here.
            return ChildTimeClocks.AddNew(name, isSystemTimeclock);
        }

        // member of ChildProcessorSystems list
        internal DomainObjectBase AddNewProcessorSystemInternal(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased)
        {
            // The declared return type is DomainObjectBase rather than ProcessorSystem, so callers
            // must cast. addressOfSystemInDomainOneBased is forwarded unchanged.
            return ChildProcessorSystems.AddNew(name, multicastAddress, addressOfSystemInDomainOneBased);
        }

        // member of GlobalPresets and MacroPresets lists
        internal Preset AddNewPresetInternal(PresetType presetType)
        {
            // GetPresetList picks the regular list or the macro list from presetType. The same
            // value decides both the target list and the type given to the new preset.
            return GetPresetList(presetType).AddNew(presetType);
        }

        internal Preset AddNewPresetInternal(string name, PresetType presetType)
        {
            return GetPresetList(presetType).AddNew(name, presetType);
        }

        /// <summary>
        /// index counts positions within the list chosen by presetType only, not across the regular
        /// and macro lists together.
        /// </summary>
        internal Preset AddNewPresetInternal(int index, PresetType presetType)
        {
            return GetPresetList(presetType).InsertNew(index, presetType);
        }

        internal Preset AddNewPresetInternal(int index, string name, PresetType presetType)
        {
            return GetPresetList(presetType).InsertNew(index, name, presetType);
        }

        internal Preset AddNewPresetInternal(PresetType presetType, User user)
        {
            // The name is taken from the user's macro associations with GetNextObjectName(3)
            // before the preset exists. The user is then passed on to the list's AddNew.
            string name = user.UserMacroAssociations.GetNextObjectName(3);
            return GetPresetList(presetType).AddNew(name, presetType, user);
        }

        internal Preset AddNewPresetInternal(string name, PresetType presetType, User user)
        {
            return GetPresetList(presetType).AddNew(name, presetType, user);
        }

        internal Preset AddNewPresetInternal(int index, PresetType presetType, User user)
        {
            // Names the preset in the same way as the append overload, but inserts it at index.
            // The name is generated before the insert happens.
            string name = user.UserMacroAssociations.GetNextObjectName(3);
            return GetPresetList(presetType).InsertNew(index, name, presetType, user);
        }

        internal Preset AddNewPresetInternal(int index, string name, PresetType presetType, User user)
        {
            return GetPresetList(presetType).InsertNew(index, name, presetType, user);
        }

        // member of ChildSpaceTypes list
        internal SpaceType AddNewSpaceTypeInternal(int color)
        {
            // The SpaceType overloads mirror the preset ones: AddNew appends, InsertNew places at
            // index, and when no name is given the list supplies one.
            return ChildSpaceTypes.AddNew(color);
        }

        internal SpaceType AddNewSpaceTypeInternal(int index, int color)
        {
            return ChildSpaceTypes.InsertNew(index, color);
        }

        internal SpaceType AddNewSpaceTypeInternal(string name, int color)
        {
            return ChildSpaceTypes.AddNew(name, color);
        }

        internal SpaceType AddNewSpaceTypeInternal(int index, string name, int color)
        {
            return ChildSpaceTypes.InsertNew(index, name, color);
        }

        // member of ChildLinks list
        public ReadOnlyCollection<Link> GetLinks()
        {
            return ChildLinks.GetContents();
        }
        /// <summary>
        /// Chooses its source from the product type in the global configuration, not from
        /// IsUsingProcessorSystemBasedHierarchy. In the processor-system case it reads only the
        /// first entry of GetChildProcessorSystems(), so that list must hold at least one system or
        /// the [0] indexer throws.
        /// </summary>
        public IEnumerable<PegasusLink> GetPegasusLinks()
        {
            IEnumerable<PegasusLink> links=null;
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                links = GetChildProcessorSystems()[0].GetPegasusLinks();
            }
            else
            {
                // OfType filters by runtime type, so subclasses of PegasusLink are included. The
                // filtering is deferred until the result is enumerated.
                links = GetLinks().OfType<PegasusLink>();
            }
            return links;

        }
        /// <summary>
        /// A call with no arguments binds to the parameterless GetLinks above. The empty-array
        /// branch is therefore reached only when an empty array is passed explicitly, and it then
        /// returns every link. Example: with links of types X, Y, X and linkTypes {X}, the result
        /// holds the first and third links in list order.
        /// </summary>
        public ReadOnlyCollection<Link> GetLinks(params LinkType[] linkTypes)
        {
            List<Link> links = new List<Link>();
            // Iterates ChildLinks directly, so the result keeps the list's order.
            foreach (var link in ChildLinks)
            {
                if (linkTypes.Length == 0 || linkTypes.Contains(link.LinkInfo.LinkType))
                {
                    links.Add(link);
                }
            }
            // The result wraps a new list, so later changes to ChildLinks do not appear in it.
            return links.AsReadOnly();
        }

        public BelridorObservableReadOnlyCollection<Link> ObservableLinks
        {
            get => ChildLinks.GetObservableContents();
        }

        // member of ChildDaylightingGroups list
        public ReadOnlyCollection<DaylightingGroup> GetChildDaylightingGroups()
        {
            return ChildDaylightingGroups.GetContents();
        }
        public BelridorObservableReadOnlyCollection<DaylightingGroup> ObservableDaylightingGroups
        {
            get => ChildDaylightingGroups.GetObservableContents();
        }

        // member of GlobalPresets list
        public ReadOnlyCollection<Preset> GetGlobalPresets()
        {
            // Returns regular presets only; macro presets are reached through
            // ObservableMacroPresets or through GetChildPresets with another PresetType.
            return GetChildPresets(PresetType.Regular);
        }
        public BelridorObservableReadOnlyCollection<Preset> ObservableGlobalPresets
        {
            // Reads GlobalPresets directly, while GetGlobalPresets goes through
            // GetChildPresets(PresetType.Regular).
            get => GlobalPresets.GetObservableContents();
        }
        public BelridorObservableReadOnlyCollection<Preset> ObservableMacroPresets
        {
            get => MacroPresets.GetObservableContents();
        }

        // member of ChildProcessorSystems list
        public ReadOnlyCollection<ProcessorSystem> GetChildProcessorSystems()
        {
            List<ProcessorSystem> processorSystems = new List<ProcessorSystem>();
            // In the processor-system hierarchy the result is rebuilt on every call from the area
            // tree: RootArea's own systems first, then those of every region below it, depth
            // first. Example: RootArea holds P1 and has regions R1 (holding P2, with sub-region R3
            // holding P3) and R2 (holding P4); the result is P1, P2, P3, P4.
            if (IsUsingProcessorSystemBasedHierarchy)
            {
                processorSystems.AddRange(RootArea.GetChildProcessorSystems());
                processorSystems.AddRange(GetProcessorSystem(RootArea));
                return processorSystems.AsReadOnly();
            }
            else
                return ChildProcessorSystems.GetContents();
        }

        /// <summary>
        /// Visits each region from GetRegions, adding that region's systems before recursing into
        /// its sub-regions. Every call builds and returns a new list.
        /// </summary>
        private List<ProcessorSystem> GetProcessorSystem(Area area)
        {
            List<ProcessorSystem> childProcessorSystem = new List<ProcessorSystem>();

            foreach (Area childArea in area.GetRegions())
            {
                childProcessorSystem.AddRange(childArea.GetChildProcessorSystems());
                childProcessorSystem.AddRange(GetProcessorSystem(childArea));
            }
            return childProcessorSystem;

        }
        public BelridorObservableReadOnlyCollection<ProcessorSystem> ObservableProcessorSystems
        {
            get => ChildProcessorSystems.GetObservableContents();
        }

        // member of ChildDaylightingSetPointDefinitions list
        public ReadOnlyCollection<DaylightingSetPointDefinition> GetDaylightingSetPointDefinitions()
        {
            return ChildDaylightingSetPointDefinitions.GetContents();
        }

        // member of GlobalProgrammingModels list
        public ReadOnlyCollection<ProgrammingModel> GetGlobalProgrammingModels()
        {
            return GlobalProgrammingModels.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ProgrammingModel> ObservableGlobalProgrammingModels
        {
            get => GlobalProgrammingModels.GetObservableContents();
        }

        /// <summary>
        /// Creates a named child by type. The Area case ignores name and replaces the single root
        /// area through RootAreaSingleChild.SetNew. Sequence and SecurityModeSequence share
        /// ChildSequences, so childObjectType is passed on to choose the kind. Links, time clock
        /// modes, facades and other types that have no case here throw.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Preset:
                    return GlobalPresets.AddNew(name);
                case ObjectType.Area:
                    return RootAreaSingleChild.SetNew();
                case ObjectType.ProcessorSystem:
                    return ChildProcessorSystems.AddNew(name);
                case ObjectType.OccupancyGroup:
                    return ChildOccupancyGroups.AddNew(name);
                case ObjectType.DaylightingGroup:
                    return ChildDaylightingGroups.AddNew(name);
                case ObjectType.DaylightingSetPointDefinition:
                    return ChildDaylightingSetPointDefinitions.AddNew(name);
                case ObjectType.TimeClock:
                    return ChildTimeClocks.AddNew(name);
                case ObjectType.IRControlGroup:
                    return ChildIRControlGroups.AddNew(name);
                case ObjectType.Sequence:
                case ObjectType.SecurityModeSequence:
                    return ChildSequences.AddNew(name, childObjectType);
                case ObjectType.DaliEmergencyTestGroup:
                    return ChildDaliEmergencyTestGroups.AddNew(name);
                case ObjectType.Variable:
                    return ChildVariables.AddNew(name);
                case ObjectType.IntegrationCommandSet:
                    return ChildIntegrationCommandSets.AddNew(name);
                default:
                    // Only the message key and the Domain type name go into the exception; the
                    // rejected ObjectType is not included.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Covers fewer types than the named overload. Area and DaliEmergencyTestGroup have no case
        /// here and throw, as does any other unlisted type.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.Preset:
                    return GlobalPresets.InsertNew(index);
                case ObjectType.ProcessorSystem:
                    return ChildProcessorSystems.InsertNew(index);
                case ObjectType.OccupancyGroup:
                    return ChildOccupancyGroups.InsertNew(index);
                case ObjectType.DaylightingGroup:
                    return ChildDaylightingGroups.InsertNew(index);
                case ObjectType.DaylightingSetPointDefinition:
                    return ChildDaylightingSetPointDefinitions.InsertNew(index);
                case ObjectType.TimeClock:
                    return ChildTimeClocks.InsertNew(index);
                case ObjectType.IRControlGroup:
                    return ChildIRControlGroups.InsertNew(index);
                case ObjectType.Sequence:
                case ObjectType.SecurityModeSequence:
                    return ChildSequences.InsertNew(index, childObjectType);
                case ObjectType.Variable:
                    return ChildVariables.InsertNew(index);
                case ObjectType.IntegrationCommandSet:
                    return ChildIntegrationCommandSets.InsertNew(index);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Combines index and name. Its type set matches the index-only overload, so Area and
        /// DaliEmergencyTestGroup throw here too.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Preset:
                    return GlobalPresets.InsertNew(index, name);
                case ObjectType.ProcessorSystem:
                    return ChildProcessorSystems.InsertNew(index, name);
                case ObjectType.OccupancyGroup:
                    return ChildOccupancyGroups.InsertNew(index, name);
                case ObjectType.DaylightingGroup:
                    return ChildDaylightingGroups.InsertNew(index, name);
                case ObjectType.DaylightingSetPointDefinition:
                    return ChildDaylightingSetPointDefinitions.InsertNew(index, name);
                case ObjectType.TimeClock:
                    return ChildTimeClocks.InsertNew(index, name);
                case ObjectType.IRControlGroup:
                    return ChildIRControlGroups.InsertNew(index, name);
                case ObjectType.Sequence:
                case ObjectType.SecurityModeSequence:
                    return ChildSequences.InsertNew(index, name, childObjectType);
                case ObjectType.Variable:
                    return ChildVariables.InsertNew(index, name);
                case ObjectType.IntegrationCommandSet:
                    return ChildIntegrationCommandSets.InsertNew(index, name);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// The four overloads take a name, NLOShowParameters or an optional template id. When the
        /// id is omitted, null is passed on to ChildNaturalLightOptimizerShows.AddNew.
        /// </summary>
        internal NaturalLightOptimizerShow AddNewNaturalLightOptimizerShowInternal(string nloShowName,
            NLOShowParameters nloShowParameters)
        {
            return ChildNaturalLightOptimizerShows.AddNew(nloShowName, nloShowParameters);
        }
        internal NaturalLightOptimizerShow AddNewNaturalLightOptimizerShowInternal(string nloShowName, uint? naturalLightOptimizerTemplateId = null)
        {
            return ChildNaturalLightOptimizerShows.AddNew(nloShowName, naturalLightOptimizerTemplateId);
        }
        internal NaturalLightOptimizerShow AddNewNaturalLightOptimizerShowInternal(NLOShowParameters nloShowParameters)
        {
            return ChildNaturalLightOptimizerShows.AddNew(nloShowParameters);
        }
        internal NaturalLightOptimizerShow AddNewNaturalLightOptimizerShowInternal(uint? naturalLightOptimizerTemplateId = null)
        {
            return ChildNaturalLightOptimizerShows.AddNew(naturalLightOptimizerTemplateId);
        }

        /// <summary>
        /// Brings the vacation-mode time clock in line with the product configuration. On a
        /// supported product it creates the clock if none exists and gives the clock's first event
        /// a single-action programming model if it has none. On an unsupported product it deletes an
        /// existing one. Once the clock and its model exist, repeated calls change nothing.
        /// </summary>
        internal void UpdateTimeclockforVacationMode()
        {
            // Only the first VacationMode clock is considered. It is looked up before the support
            // check so that the delete branch below can use it.
            TimeClock timeClock1 = GetChildTimeclocks().FirstOrDefault(p => p.TimeClockType == TimeClockType.VacationMode);
            if (GulliverConfiguration.Instance.IsVacationModeTimeClockSupported())
            {
                if (timeClock1 == null)
                {
                    // Vacation mode timeclock does not exist. Add a timeclok of type vacationmode and intialize
                    timeClock1 = CreateTimeClock("PreBuiltVacationModeTimeClock", TimeClockType.VacationMode, false);
                    // The vacationModeTimeClock field is assigned only on this creation path; a
                    // clock found by the lookup leaves the field unchanged.
                    vacationModeTimeClock = timeClock1;
                }

                // Reads the clock's first event, so the clock must already hold at least one
                // event; an empty event list makes the [0] indexer throw.
                TimeClockEvent timeClockEvent = timeClock1.GetChildTimeClockEvents()[0];
                // Only a missing model is replaced, so an existing model keeps its settings.
                if (timeClockEvent.ProgrammingModel == null)
                {
                    // The model is created through the event and set to LedLogic On before it is
                    // assigned to the event.
                    ProgrammingModel programmingModel = timeClockEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                    programmingModel.LedLogic = LedLogicType.On;
                    timeClockEvent.ProgrammingModel = programmingModel;
                }
            }

            //The guard here goes in if we update gulliverConfigurations.csv for a product that we don't support vacation mode 
            if (!GulliverConfiguration.Instance.IsVacationModeTimeClockSupported() && timeClock1 != null)
            {
                timeClock1.Delete();
            }
        }

        /// <summary>
        /// Creates the clock through AddNewTimeClock, then sets the type and catch-up flag on the
        /// returned clock.
        /// </summary>
        private TimeClock CreateTimeClock(string name, TimeClockType timeClockType, bool catchUpOnPowerUp)
        {
            TimeClock timeClock = AddNewTimeClock(name);
            timeClock.TimeClockType = timeClockType;
            timeClock.CatchUpOnPowerUp = catchUpOnPowerUp;
            return timeClock;
        }

        /// <summary>
        /// Attaches an already built child to the list for its ObjectType through LoadItem, or
        /// through Set for the single-child slots (root area, HyperionInfo, facing direction). It
        /// accepts more types than MoveChildInternal: the area, time clock modes, DALI emergency
        /// test groups, NLO shows and optimizers, Hyperion data and facades can be loaded but not
        /// moved. Apart from presets, each case casts directly, so a child whose runtime type does
        /// not match its ObjectType raises InvalidCastException.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Preset:
                    // Each preset goes to the regular or macro list chosen by its own PresetType.
                    var preset = child as Preset;
                    GetPresetList(preset.PresetType).LoadItem(preset);
                    break;
                case ObjectType.ProcessorSystem:
                    ChildProcessorSystems.LoadItem((ProcessorSystem)child);
                    break;
                case ObjectType.Link:
                // PegasusLink shares ChildLinks with plain links; GetPegasusLinks later separates
                // them by runtime type.
                case ObjectType.PegasusLink:
                    ChildLinks.LoadItem((Link)child);
                    break;
                case ObjectType.OccupancyGroup:
                    ChildOccupancyGroups.LoadItem((OccupancyGroup)child);
                    break;
                case ObjectType.DaylightingGroup:
                    ChildDaylightingGroups.LoadItem((DaylightingGroup)child);
                    break;
                case ObjectType.DaylightingSetPointDefinition:
                    ChildDaylightingSetPointDefinitions.LoadItem((DaylightingSetPointDefinition)child);
                    break;
                // All seven programming model kinds share the single GlobalProgrammingModels list.
                case ObjectType.SwitchProgrammingModel:
                case ObjectType.XlcProgrammingModel:
                case ObjectType.FacadeProgrammingModel:
                case ObjectType.LevelProgrammingModel:
                case ObjectType.OdControlPanelProgrammingModel:
                case ObjectType.KeypadProgrammingModel:
                case ObjectType.FacadeSensorProgrammingModel:
                    GlobalProgrammingModels.LoadItem((ProgrammingModel)child);
                    break;
                case ObjectType.TimeClock:
                    ChildTimeClocks.LoadItem((TimeClock)child);
                    break;
                case ObjectType.IRControlGroup:
                    ChildIRControlGroups.LoadItem((IRControlGroup)child);
                    break;
                case ObjectType.Sequence:
                    ChildSequences.LoadItem((Sequence)child);
                    break;
                case ObjectType.SecurityModeSequence:
                    ChildSequences.LoadItem((SecurityModeSequence)child);
                    break;
                case ObjectType.Area:
                    // Set replaces the single root area instead of adding to a list.
                    RootAreaSingleChild.Set((Area)child);
                    break;
                case ObjectType.TimeClockMode:
                    ChildTimeClockModes.LoadItem((TimeClockMode)child);
                    break;
                case ObjectType.DaliEmergencyTestGroup:
                    ChildDaliEmergencyTestGroups.LoadItem((DaliEmergencyTestGroup)child);
                    break;
                case ObjectType.NaturalLightOptimizerShow:
                    ChildNaturalLightOptimizerShows.LoadItem((NaturalLightOptimizerShow)child);
                    break;
                case ObjectType.HyperionInfo:
                    HyperionInfoSingleChild.Set((HyperionInfo)child);
                    break;
                case ObjectType.Variable:
                    ChildVariables.LoadItem((Variable)child);
                    break;
                case ObjectType.HyperionBrightnessSettings:
                case ObjectType.HyperionShadowSettings:
                case ObjectType.HyperionIndirectBrightnessSettings:
                case ObjectType.HyperionHoldVisorOverrideSettings:
                    ChildHyperionOverrideSettings.LoadItem((HyperionOverrideSettings)child);
                    break;
                case ObjectType.IntegrationCommandSet:
                    ChildIntegrationCommandSets.LoadItem((IntegrationCommandSet)child);
                    break;
                case ObjectType.FacingDirection:
                    DummyFacingDirectionSingleChild.Set((FacingDirection)child);
                    break;
                case ObjectType.Facade:
                    ChildFacades.LoadItem((Facade)child);
                    break;
                case ObjectType.NaturalLightOptimizer:
                    ChildNaturalLightOptimizer.LoadItem((NaturalLightOptimizer)child);
                    break;
                case ObjectType.SpaceType:
                    ChildSpaceTypes.LoadItem((SpaceType)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }
        }

        // This is for smart moves within the tree hierarchy.  The idea is that bits of behavior within a small subtree could depend on relationships
        // that exist within the larger tree, and when moving a subtree, gulliver needs to make those decisions about what sort of operation (move/add/
        // remove) to perform.
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Re-attaches a moved child with Add, which appends it to the end of its list, whereas
            // LoadChildInternal uses LoadItem. Only the types listed here can be moved onto the
            // domain. An Area, time clock mode, facade or any other unlisted type throws.
            switch (child.ObjectType)
            {
                case ObjectType.Preset:
                    var preset = child as Preset;
                    // As in loading, PresetType chooses the regular or macro list.
                    GetPresetList(preset.PresetType).Add(preset);
                    break;
                case ObjectType.ProcessorSystem:
                    ChildProcessorSystems.Add((ProcessorSystem)child);
                    break;
                case ObjectType.Link:
                case ObjectType.PegasusLink:
                    ChildLinks.Add((Link)child);
                    break;
                case ObjectType.OccupancyGroup:
                    ChildOccupancyGroups.Add((OccupancyGroup)child);
                    break;
                case ObjectType.DaylightingGroup:
                    ChildDaylightingGroups.Add((DaylightingGroup)child);
                    break;
                case ObjectType.DaylightingSetPointDefinition:
                    ChildDaylightingSetPointDefinitions.Add((DaylightingSetPointDefinition)child);
                    break;
                case ObjectType.SwitchProgrammingModel:
                case ObjectType.XlcProgrammingModel:
                case ObjectType.FacadeProgrammingModel:
                case ObjectType.LevelProgrammingModel:
                case ObjectType.OdControlPanelProgrammingModel:
                case ObjectType.KeypadProgrammingModel:
                case ObjectType.FacadeSensorProgrammingModel:
                    GlobalProgrammingModels.Add((ProgrammingModel)child);
                    break;
                case ObjectType.TimeClock:
                    ChildTimeClocks.Add((TimeClock)child);
                    break;
                case ObjectType.IRControlGroup:
                    ChildIRControlGroups.Add((IRControlGroup)child);
                    break;
                case ObjectType.Sequence:
                    ChildSequences.Add((Sequence)child);
                    break;
                case ObjectType.SecurityModeSequence:
                    ChildSequences.Add((SecurityModeSequence)child);
                    break;
                case ObjectType.Variable:
                    ChildVariables.Add((Variable)child);
                    break;
                case ObjectType.IntegrationCommandSet:
                    ChildIntegrationCommandSets.Add((IntegrationCommandSet)child);
                    break;
                case ObjectType.SpaceType:
                    ChildSpaceTypes.Add((SpaceType)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }
        }

        // This is for smart moves within the tree hierarchy.  The idea is that bits of behavior within a small subtree could depend on relationships
        // that exist within the larger tree, and when moving a subtree, gulliver needs to make those decisions about what sort of operation (move/add/
        // remove) to perform.
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            // Routes children the same way as the append form, but Insert places the child at
            // index within its own list. For presets, index counts within the regular or macro
            // list chosen by PresetType.
            switch (child.ObjectType)
            {
                case ObjectType.Preset:
                    var preset = child as Preset;
                    GetPresetList(preset.PresetType).Insert(index, preset);
                    break;
                case ObjectType.ProcessorSystem:
                    ChildProcessorSystems.Insert(index, (ProcessorSystem)child);
                    break;
                case ObjectType.Link:
                case ObjectType.PegasusLink:
                    ChildLinks.Insert(index, (Link)child);
                    break;
                case ObjectType.OccupancyGroup:
                    ChildOccupancyGroups.Insert(index, (OccupancyGroup)child);
                    break;
                case ObjectType.DaylightingGroup:
                    ChildDaylightingGroups.Insert(index, (DaylightingGroup)child);
                    break;
                case ObjectType.DaylightingSetPointDefinition:
                    ChildDaylightingSetPointDefinitions.Insert(index, (DaylightingSetPointDefinition)child);
                    break;
                case ObjectType.SwitchProgrammingModel:
                case ObjectType.XlcProgrammingModel:
                case ObjectType.FacadeProgrammingModel:
                case ObjectType.LevelProgrammingModel:
                case ObjectType.OdControlPanelProgrammingModel:
                case ObjectType.KeypadProgrammingModel:
                case ObjectType.FacadeSensorProgrammingModel:
                    GlobalProgrammingModels.Insert(index, (ProgrammingModel)child);
                    break;
                case ObjectType.TimeClock:
                    ChildTimeClocks.Insert(index, (TimeClock)child);
                    break;
                case ObjectType.IRControlGroup:
                    ChildIRControlGroups.Insert(index, (IRControlGroup)child);
                    break;
                case ObjectType.Sequence:
                    ChildSequences.Insert(index, (Sequence)child);
                    break;
                case ObjectType.SecurityModeSequence:
                    ChildSequences.Insert(index, (SecurityModeSequence)child);
                    break;
                case ObjectType.Variable:
                    ChildVariables.Insert(index, (Variable)child);
                    break;
                case ObjectType.IntegrationCommandSet:
                    ChildIntegrationCommandSets.Insert(index, (IntegrationCommandSet)child);
                    break;
                case ObjectType.SpaceType:
                    ChildSpaceTypes.Insert(index, (SpaceType)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Framework_Domain_AddChild_Invalid_Child_ObjectType, typeof(Domain).ToString());
            }

        }

        /// <summary>
        /// UpdateTimeclockforVacationMode searches this snapshot for the vacation-mode clock.
        /// </summary>
        public ReadOnlyCollection<TimeClock> GetChildTimeclocks()
        {
            return ChildTimeClocks.GetContents();
        }
        public ReadOnlyCollection<Variable> GetChildVariables()
        {
            return ChildVariables.GetContents();
        }
        /// <summary>
        /// In the processor-system hierarchy the result is built from the systems returned by
        /// GetChildProcessorSystems, in that order, and leaves out the domain's own ChildVariables.
        /// GetChildVariables returns only the domain's own list in either mode. Example: systems P1
        /// with v1 and v2 and P2 with v3 give v1, v2, v3.
        /// </summary>
        public ReadOnlyCollection<Variable> GetAllChildVariables()
        {
            if (IsUsingProcessorSystemBasedHierarchy)
            {
                List<Variable> variable = new List<Variable>();
                foreach (ProcessorSystem system in GetChildProcessorSystems())
                {
                    variable.AddRange(system.GetChildVariables());
                }
                return variable.AsReadOnly();
            }
            else
                return ChildVariables.GetContents();
        }
    }
}
