/*
 * Lets callers query and extend the top-level project object. Read methods return read-only or
 * observable views of its child collections, and each add or move method wraps one change in a
 * command whose Execute call does the work. Every add method casts the command result back to
 * Domain and then takes the new child from the matching child list, either as its last element or
 * at the index the caller gave. Some reads gather across levels: sequences and assigned processors
 * can be collected from each processor system, and detection variables are chosen by configured
 * names and patterns. The time clocks visible to a restricted caller are cached in a field on
 * first use, and changes to set point definitions clear the SetPointsInSync flag.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Domain :
    ConditionDomainObjectBase,
    IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>,
    IInstanceDataProvider<DomainInstanceData>,
    IRootAreaParent
    {
        #region Variables

        /// <summary>
        /// Returns, in ChildVariables order, every variable whose name matches a configured
        /// detection name, either exactly or through one of the patterns built from those names.
        /// All comparison is done on lowercased text, so "Foo" and "FOO" count as the same name.
        /// </summary>
        public ReadOnlyCollection<Variable> GetAllGPDDetectionVariables()
        {
            List<Variable> GPDDetectionVariables = new List<Variable>();

            // The configured names are lowercased before the patterns are generated, so the
            // patterns are tested against lowercased variable names, which is what the loop does.
            List<string> GPDDetectionPatterns = GulliverConfiguration.Instance.GenerateRegexForGPDVariables(
                GulliverConfiguration.Instance.GpdDetectionVariables.ConvertAll(variable => variable.ToLower()));

            foreach (Variable variable in ChildVariables)
            {
                // A variable is added once even when it passes both the exact-name test and a
                // pattern test, because both tests sit in one condition. Regex.IsMatch succeeds on
                // a match anywhere in the name unless a pattern is anchored.
                if (GulliverConfiguration.Instance.GpdDetectionVariables.ConvertAll(
                    GPDVariableName => GPDVariableName.ToLower()).Contains(variable.Name.ToLower()) ||
                    GPDDetectionPatterns.Any(pattern => Regex.IsMatch(variable.Name.ToLower(), pattern)))
                {
                    GPDDetectionVariables.Add(variable);
                }
            }

            return GPDDetectionVariables.AsReadOnly();
        }

        /// <summary>
        /// In the processor-system-based hierarchy, sequences live under each processor system, so
        /// they are concatenated in processor system order and the domain's own ChildSequences are
        /// left out. Otherwise only the domain-level sequences are returned.
        /// </summary>
        public ReadOnlyCollection<Sequence> GetAllChildSequences()
        {
            if (this.IsUsingProcessorSystemBasedHierarchy)
            {
                List<Sequence> childSequences = new List<Sequence>();
                foreach (var processorSystem in this.GetChildProcessorSystems())
                {
                    childSequences.AddRange(processorSystem.GetChildSequences());
                }
                return childSequences.AsReadOnly();
            }
            else
            {
                return this.ChildSequences.GetContents();
            }
        }

        public BelridorObservableReadOnlyCollection<Variable> ObservableVariables
        {
            get { return ChildVariables.GetObservableContents(); }
        }
        /// <summary>
        /// Returns only the sequences held directly by the domain, whatever the hierarchy mode. Use
        /// GetAllChildSequences to include those under processor systems.
        /// </summary>
        public ReadOnlyCollection<Sequence> GetChildSequences()
        {
            return ChildSequences.GetContents();
        }

        public BelridorObservableReadOnlyCollection<Sequence> ObservableSequences
        {
            get { return ChildSequences.GetObservableContents(); }
        }

        /// <summary>
        /// Copies the domain-level sequences and removes those of any other sequence type, so the
        /// result keeps the original order. The loop walks a second GetChildSequences result rather
        /// than the list being edited, so removing items does not disturb the enumeration.
        /// </summary>
        public ReadOnlyCollection<Sequence> GetChildSequences(SequenceType sequenceType)
        {
            List<Sequence> sequenceList = new List<Sequence>(this.GetChildSequences());
            foreach (Sequence sequence in this.GetChildSequences())
            {
                if (sequence.SequenceType != sequenceType)
                {
                    sequenceList.Remove(sequence);
                }
            }
            return sequenceList.AsReadOnly();
        }
        /// <summary>
        /// Filters the same way as the SequenceType overload, but compares ObjectType instead.
        /// </summary>
        public ReadOnlyCollection<Sequence> GetChildSequences(ObjectType objectType)
        {
            List<Sequence> sequenceList = new List<Sequence>(this.GetChildSequences());
            foreach (Sequence sequence in this.GetChildSequences())
            {
                if (sequence.ObjectType != objectType)
                {
                    sequenceList.Remove(sequence);
                }
            }
            return sequenceList.AsReadOnly();
        }

        /// <summary>
        /// Returns null when the flag says no security mode sequence is in use. When the flag is
        /// set, Single requires exactly one SecurityModeSequence among the domain-level sequences
        /// and throws InvalidOperationException if there are none or more than one.
        /// </summary>
        public SecurityModeSequence GetSecurityModeSequence()
        {
            if (this.IsSecurityModeSequenceUsed == false)
            {
                return null;
            }
            else
            {
                return this.GetChildSequences().OfType<SecurityModeSequence>().Single();
            }
        }

        #endregion

        #region DaliEmergeneyTestGroup

        public ReadOnlyCollection<DaliEmergencyTestGroup> GetChildDaliEmergencyTestGroups()
        {
            return ChildDaliEmergencyTestGroups.GetContents();
        }
        public BelridorObservableReadOnlyCollection<DaliEmergencyTestGroup> ObservableDaliEmergencyTestGroup
        {
            get { return ChildDaliEmergencyTestGroups.GetObservableContents(); }
        }

        public BelridorObservableReadOnlyCollection<NaturalLightOptimizerShow> ObservableNaturalLightOptimizerShows
        {
            get { return ChildNaturalLightOptimizerShows.GetObservableContents(); }
        }

        /// <summary>
        /// Scans linearly and returns the first group with the given number, or null when no group
        /// has it. If several groups share a number, only the first in collection order is found.
        /// </summary>
        public DaliEmergencyTestGroup GetChildDaliEmergencyTestGroup(short testGroupNumber)
        {
            foreach (DaliEmergencyTestGroup childDaliEmergencyTestGroup in ChildDaliEmergencyTestGroups)
            {
                if (childDaliEmergencyTestGroup.TestGroupNumber == testGroupNumber)
                {
                    return childDaliEmergencyTestGroup;
                }
            }
            return null;
        }

        #endregion

        #region ProgrammingModels
        /// <summary>
        /// Only PresetType.Macro selects MacroPresets; every other preset type falls through to
        /// GlobalPresets.
        /// </summary>
        private PresetList GetPresetList(PresetType presetType)
        {
            if (presetType == PresetType.Macro)
            {
                return MacroPresets;
            }
            else
            {
                return this.GlobalPresets;
            }
        }

        public ReadOnlyCollection<Preset> GetChildPresets(PresetType presetType)
        {
            return GetPresetList(presetType).GetContents();
        }

        #endregion

        /// <summary>
        /// When all time clocks are available, the full list is returned and the cache is neither
        /// read nor written. Otherwise the list of clocks that appear as keys in the dictionary is
        /// built once and stored in timeClockAccessList. Later restricted calls return that stored
        /// list and ignore the dictionary they are given.
        /// </summary>
        public ReadOnlyCollection<TimeClock> GetChildTimeclocks(bool areAllTimeClocksAvailable, Dictionary<TimeClock, UserTimeClockAssociation> userTimeClockAssociationDictionary)
        {
            if (areAllTimeClocksAvailable == true)
            {
                return GetChildTimeclocks();
            }
            // On the first restricted call the dictionary must not be null if the domain has any
            // time clocks, since ContainsKey is called on it for each clock. For example, with
            // clocks A, B and C and a dictionary holding only B, the cached list becomes [B].
            if (timeClockAccessList == null)
            {
                timeClockAccessList = new List<TimeClock>(GetChildTimeclocks());
                // Enumerates GetChildTimeclocks rather than timeClockAccessList itself, so
                // removing entries from the list does not break the loop.
                foreach (TimeClock domainTimeclock in GetChildTimeclocks())
                {
                    if (!userTimeClockAssociationDictionary.ContainsKey(domainTimeclock))
                    {
                        timeClockAccessList.Remove(domainTimeclock);
                    }
                }
            }
            return timeClockAccessList.AsReadOnly();
        }
        public ReadOnlyCollection<DomainMode> GetChildDomainModes()
        {
            return ChildDomainModes.GetContents();
        }

        /// <summary>
        /// Concatenates the assigned processors of every processor system, in processor system
        /// order. An empty result means no system has any assigned processor.
        /// </summary>
        public ReadOnlyCollection<Processor> GetAllAssignedProcessors()
        {
            List<Processor> assignedProcessors = new List<Processor>();

            foreach(ProcessorSystem system in GetChildProcessorSystems())
            {
                assignedProcessors.AddRange(system.GetAssignedProcessors());
            }

            return assignedProcessors.AsReadOnly();
        }

        public ReadOnlyCollection<SpaceType> GetChildSpaceTypes()
        {
            return ChildSpaceTypes.GetContents();
        }

        #region NightLight

        /// <summary>
        /// Clears the night light mode assignments across the whole area tree, starting at
        /// RootArea.
        /// </summary>
        private void SetAllAreasWithNoNightlightOperation()
        {
            SetAreaWithNoNightlightOperation(this.RootArea);
        }

        /// <summary>
        /// Works depth-first: an area's own assignments are removed before its children are
        /// visited. Leaf areas stop the recursion, so the recursion is as deep as the area tree.
        /// </summary>
        private void SetAreaWithNoNightlightOperation(Area area)
        {
            RemoveModeAssignments(area.NightLightMode);
            if (area.IsLeaf == false)
            {
                foreach (Area childArea in area.GetAreas())
                {
                    SetAreaWithNoNightlightOperation(childArea);
                }
            }
        }

        private void RemoveModeAssignments(NightLightMode nightlightMode)
        {
            // Easier to remove mode assignment items in reverse order.
            for (int i = nightlightMode.GetModeAssignments().Count; i > 0; i--)
            {
                // The list is fetched again on each pass and the index runs from Count down to 1.
                // For three assignments, the items at 2, 1 and 0 are deleted in that order, and
                // each index stays in range even when a Delete shortens the list.
                nightlightMode.GetModeAssignments()[i - 1].Delete();
            }
        }
        #endregion

        #region IRControlGroup

        /// <summary>
        /// Appends a new IR control group through an AddNewChildCommand and returns the last entry
        /// of ChildIRControlGroups as the one just added. The cast throws InvalidCastException if
        /// Execute returns anything other than a Domain.
        /// </summary>
        public IRControlGroup AddNewIRControlGroup()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.IRControlGroup).Execute());
            return x.ChildIRControlGroups[x.ChildIRControlGroups.Count - 1];
        }
        public IRControlGroup AddNewIRControlGroup(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.IRControlGroup, name).Execute());
            return x.ChildIRControlGroups[x.ChildIRControlGroups.Count - 1];
        }
        /// <summary>
        /// The index overloads read the new group back at the given index, so that index must lie
        /// within ChildIRControlGroups once the command has run.
        /// </summary>
        public IRControlGroup AddNewIRControlGroup(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.IRControlGroup, index).Execute());
            return x.ChildIRControlGroups[index];
        }
        public IRControlGroup AddNewIRControlGroup(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.IRControlGroup, name, index).Execute());
            return x.ChildIRControlGroups[index];
        }
        /// <summary>
        /// Without an index, the target position is left to MoveChildCommand; the other overload
        /// passes the wanted position.
        /// </summary>
        public void MoveIRControlGroup(IRControlGroup child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveIRControlGroup(int index, IRControlGroup child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region TimeClockMode
        /// <summary>
        /// Adds a time clock mode through its own command rather than the generic
        /// AddNewChildCommand, and returns the last mode in ChildTimeClockModes.
        /// </summary>
        public TimeClockMode AddNewTimeClockMode()
        {
            var x = (Domain)(new AddNewTimeClockModeChildCommand(this).Execute());
            return x.ChildTimeClockModes[x.ChildTimeClockModes.Count - 1];
        }

        public TimeClockMode AddNewTimeClockMode(int randomizedMinutes)
        {
            var x = (Domain)(new AddNewTimeClockModeChildCommand(this, randomizedMinutes).Execute());
            return x.ChildTimeClockModes[x.ChildTimeClockModes.Count - 1];
        }

        /// <summary>
        /// Modes created through this overload are always of type Normal.
        /// </summary>
        public TimeClockMode AddNewTimeClockMode(string name, int randomizedMinutes)
        {
            var x = (Domain)(new AddNewTimeClockModeChildCommand(this, name, randomizedMinutes, TimeClockModeType.Normal).Execute());
            return x.ChildTimeClockModes[x.ChildTimeClockModes.Count - 1];
        }

        /// <summary>
        /// Creates one mode for each TimeClockModeInfo the manager returns, each as a separate
        /// executed command, in the order the infos are fetched. The Domain each command returns is
        /// not used here.
        /// </summary>
        internal void AddDefaultTimeClockModes()
        {
            foreach (TimeClockModeInfo info in TimeClockModeInfoManager.GetManager().FetchAllTimeClockModeInfo())
            {
                new AddNewTimeClockModeChildCommand(this, info.Name, info.RandomizedMinute, info.TimeClockModeType).Execute();
            }
        }

        /// <summary>
        /// Adds one facade per facade type, in the order GetAllFacadeTypes yields them, each
        /// through its own command.
        /// </summary>
        internal void AddDefaultFacadeList()
        {
            foreach (FacadeType type in FacadeType.GetAllFacadeTypes())
            {
                new AddNewFacadeCommand(this, type).Execute();
            }
        }
        
        /// <summary>
        /// Returns the first mode whose type is None, or null if no mode has that type.
        /// </summary>
        internal TimeClockMode GetDefaultTimeClockMode()
        {
            for (int index = 0; index < ChildTimeClockModes.Count; index++)
            {
                if (ChildTimeClockModes[index].TimeClockModeType == TimeClockModeType.None)
                {
                    return ChildTimeClockModes[index];
                }
            }
            return null;
        }
        #endregion

        #region DomainMode
        /// <summary>
        /// The ObjectType argument picks which kind of domain mode the command creates; the new
        /// mode is read from the end of ChildDomainModes.
        /// </summary>
        public DomainMode AddNewDomainMode(ObjectType objectType)
        {
            var x = (Domain)(new AddNewChildCommand(this, objectType).Execute());
            return x.ChildDomainModes[x.ChildDomainModes.Count - 1];
        }
        #endregion

        #region OccupancyGroup
        /// <summary>
        /// Occupancy groups follow the same pattern: appended groups are read from the end of
        /// ChildOccupancyGroups, and inserted ones from the given index.
        /// </summary>
        public OccupancyGroup AddNewOccupancyGroup()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.OccupancyGroup).Execute());
            return x.ChildOccupancyGroups[x.ChildOccupancyGroups.Count - 1];
        }
        public OccupancyGroup AddNewOccupancyGroup(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.OccupancyGroup, name).Execute());
            return x.ChildOccupancyGroups[x.ChildOccupancyGroups.Count - 1];
        }
        public OccupancyGroup AddNewOccupancyGroup(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.OccupancyGroup, index).Execute());
            return x.ChildOccupancyGroups[index];
        }
        public OccupancyGroup AddNewOccupancyGroup(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.OccupancyGroup, name, index).Execute());
            return x.ChildOccupancyGroups[index];
        }

        public void MoveOccupancyGroup(OccupancyGroup child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveOccupancyGroup(int index, OccupancyGroup child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region Links
        /// <summary>
        /// Links go through AddNewLinkCommand, which receives the whole LinkInfo; the new link is
        /// read from the end of ChildLinks.
        /// </summary>
        public Link AddNewLink(LinkInfo linkInfo)
        {
            var x = (Domain)(new AddNewLinkCommand(this, linkInfo).Execute());
            return x.ChildLinks[x.ChildLinks.Count - 1];
        }

        public void MoveLink(Link child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveLink(int index, Link child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region DaylightingGroup
        /// <summary>
        /// Daylighting groups are added and moved the same way as occupancy groups, using
        /// ChildDaylightingGroups.
        /// </summary>
        public DaylightingGroup AddNewDaylightingGroup()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingGroup).Execute());
            return x.ChildDaylightingGroups[x.ChildDaylightingGroups.Count - 1];
        }
        public DaylightingGroup AddNewDaylightingGroup(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingGroup, name).Execute());
            return x.ChildDaylightingGroups[x.ChildDaylightingGroups.Count - 1];
        }
        public DaylightingGroup AddNewDaylightingGroup(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingGroup, index).Execute());
            return x.ChildDaylightingGroups[index];
        }
        public DaylightingGroup AddNewDaylightingGroup(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingGroup, name, index).Execute());
            return x.ChildDaylightingGroups[index];
        }

        public void MoveDaylightingGroup(DaylightingGroup child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveDaylightingGroup(int index, DaylightingGroup child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region ProcessorSystems
        /// <summary>
        /// Processor systems without extra settings use the generic AddNewChildCommand; the new
        /// system is read from the end of ChildProcessorSystems, or from the given index.
        /// </summary>
        public ProcessorSystem AddNewProcessorSystem()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.ProcessorSystem).Execute());
            return x.ChildProcessorSystems[x.ChildProcessorSystems.Count - 1];
        }
        public ProcessorSystem AddNewProcessorSystem(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.ProcessorSystem, name).Execute());
            return x.ChildProcessorSystems[x.ChildProcessorSystems.Count - 1];
        }
        public ProcessorSystem AddNewProcessorSystem(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.ProcessorSystem, index).Execute());
            return x.ChildProcessorSystems[index];
        }
        /// <summary>
        /// Uses a dedicated command that receives the multicast address and the
        /// addressOfSystemInDomainOneBased value exactly as passed.
        /// </summary>
        public ProcessorSystem AddNewProcessorSystem(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased)
        {
            var x = (Domain)(new AddNewProcessorSystemCommand(this, name, multicastAddress, addressOfSystemInDomainOneBased).Execute());
            return x.ChildProcessorSystems[x.ChildProcessorSystems.Count - 1];
        }
        public ProcessorSystem AddNewProcessorSystem(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.ProcessorSystem, name, index).Execute());
            return x.ChildProcessorSystems[index];
        }
        public void MoveProcessorSystem(ProcessorSystem child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveProcessorSystem(int index, ProcessorSystem child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region DaylightingSetPointDefinition
        /// <summary>
        /// After the definition is added, SetPointsInSync is cleared on this domain, and then
        /// SyncSetPointDefinitionChanges is called on the Domain the command returned, so the flag
        /// is already false when that call runs. All four add overloads follow this order.
        /// </summary>
        public DaylightingSetPointDefinition AddNewDaylightingSetPointDefinition()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingSetPointDefinition).Execute());

            // Mark as out of sync
            SetPointsInSync = false;

            x.SyncSetPointDefinitionChanges();

            return x.ChildDaylightingSetPointDefinitions[x.ChildDaylightingSetPointDefinitions.Count - 1];
        }
        public DaylightingSetPointDefinition AddNewDaylightingSetPointDefinition(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingSetPointDefinition, name).Execute());

            // Mark as out of sync
            SetPointsInSync = false;

            x.SyncSetPointDefinitionChanges();

            return x.ChildDaylightingSetPointDefinitions[x.ChildDaylightingSetPointDefinitions.Count - 1];
        }
        public DaylightingSetPointDefinition AddNewDaylightingSetPointDefinition(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingSetPointDefinition, index).Execute());

            // Mark as out of sync
            SetPointsInSync = false;

            x.SyncSetPointDefinitionChanges();

            return x.ChildDaylightingSetPointDefinitions[index];
        }
        public DaylightingSetPointDefinition AddNewDaylightingSetPointDefinition(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaylightingSetPointDefinition, name, index).Execute());

            // Mark as out of sync
            SetPointsInSync = false;

            x.SyncSetPointDefinitionChanges();

            return x.ChildDaylightingSetPointDefinitions[index];
        }

        /// <summary>
        /// Moving a definition only clears SetPointsInSync; unlike the add methods, it does not
        /// call SyncSetPointDefinitionChanges.
        /// </summary>
        public void MoveDaylightingSetPointDefinition(DaylightingSetPointDefinition child)
        {
            new MoveChildCommand(this, child).Execute();

            // Mark as out of sync
            SetPointsInSync = false;
        }

        public void MoveDaylightingSetPointDefinition(int index, DaylightingSetPointDefinition child)
        {
            new MoveChildCommand(this, child, index).Execute();

            // Mark as out of sync
            SetPointsInSync = false;
        }
        #endregion

        #region TimeClocks
        /// <summary>
        /// Time clocks follow the same pattern: appended clocks are read from the end of
        /// ChildTimeClocks, and inserted ones from the given index.
        /// </summary>
        public TimeClock AddNewTimeClock()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.TimeClock).Execute());
            return x.ChildTimeClocks[x.ChildTimeClocks.Count - 1];
        }
        public TimeClock AddNewTimeClock(string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.TimeClock, name).Execute());
            return x.ChildTimeClocks[x.ChildTimeClocks.Count - 1];
        }

        public TimeClock AddNewTimeClock(int index)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.TimeClock, index).Execute());
            return x.ChildTimeClocks[index];
        }

        public TimeClock AddNewTimeClock(int index, string name)
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.TimeClock, name, index).Execute());
            return x.ChildTimeClocks[index];
        }
     
        public TimeClock AddNewTimeClock(string name, bool isSystemTimeclock)
        {
            Domain domain = (Domain)new AddNewTimeclockCommand(this, name, isSystemTimeclock).Execute();
            return domain.ChildTimeClocks[domain.ChildTimeClocks.Count - 1];
        }

        private DaliEmergencyTestGroup AddNewDaliEmergencyTestGroup()
        {
            var x = (Domain)(new AddNewChildCommand(this, ObjectType.DaliEmergencyTestGroup).Execute());
            return x.ChildDaliEmergencyTestGroups[x.ChildDaliEmergencyTestGroups.Count - 1];
        }

        public void MoveTimeClock(TimeClock child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        public void MoveTimeClock(int index, TimeClock child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }
        #endregion

        #region NaturalLightOptimizerShows
        /// <summary>
        /// All four overloads pass their arguments to AddNewNaturalLightOptimizerShowCommand and
        /// read the new show from the end of ChildNaturalLightOptimizerShows.
        /// </summary>
        public NaturalLightOptimizerShow AddNewNaturalLightOptimizerShow(
            string nloShowName, 
            NLOShowParameters nloShowParameters)
        {
            var x = (Domain)(new AddNewNaturalLightOptimizerShowCommand(this, nloShowName, nloShowParameters).Execute());
            return x.ChildNaturalLightOptimizerShows[x.ChildNaturalLightOptimizerShows.Count - 1];
        }
        /// <summary>
        /// A call with only a name resolves to this overload, and the template id defaults to null.
        /// </summary>
        public NaturalLightOptimizerShow AddNewNaturalLightOptimizerShow(
            string nloShowName,
            uint? naturalLightOptimizerTemplateId = null)
        {
            var x = (Domain)(new AddNewNaturalLightOptimizerShowCommand(this, nloShowName, naturalLightOptimizerTemplateId).Execute());
            return x.ChildNaturalLightOptimizerShows[x.ChildNaturalLightOptimizerShows.Count - 1];
        }
        public NaturalLightOptimizerShow AddNewNaturalLightOptimizerShow(
            NLOShowParameters nloShowParameters)
        {
            var x = (Domain)(new AddNewNaturalLightOptimizerShowCommand(this, nloShowParameters).Execute());
            return x.ChildNaturalLightOptimizerShows[x.ChildNaturalLightOptimizerShows.Count - 1];
        }
        /// <summary>
        /// A call with no arguments resolves to this overload and passes a null template id.
        /// </summary>
        public NaturalLightOptimizerShow AddNewNaturalLightOptimizerShow(
            uint? naturalLightOptimizerTemplateId = null)
        {
            var x = (Domain)(new AddNewNaturalLightOptimizerShowCommand(this, naturalLightOptimizerTemplateId).Execute());
            return x.ChildNaturalLightOptimizerShows[x.ChildNaturalLightOptimizerShows.Count - 1];
        }

        #endregion

        #region ProgrammingModels

        /// <summary>
        /// Global programming models are created through AddNewGlobalProgrammingModelCommand, and
        /// the new model is read from the end of GlobalProgrammingModels.
        /// </summary>
        public ProgrammingModel AddNewProgrammingModel(ObjectType objectType)
        {
            var x = (Domain)(new AddNewGlobalProgrammingModelCommand(this, objectType).Execute());
            return x.GlobalProgrammingModels[x.GlobalProgrammingModels.Count - 1];
        }

        public ProgrammingModel AddNewProgrammingModel(string name, ObjectType objectType)
        {
            var x = (Domain)(new AddNewGlobalProgrammingModelCommand(this, objectType, name).Execute());
            return x.GlobalProgrammingModels[x.GlobalProgrammingModels.Count - 1];
        }

        public ProgrammingModel AddNewProgrammingModel(string name, ObjectType objectType, int index)
        {
            var x = (Domain)(new AddNewGlobalProgrammingModelCommand(this, objectType, name, index).Execute());
            return x.GlobalProgrammingModels[index];
        }
        #endregion
    }
}
