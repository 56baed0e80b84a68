/*
 * The contract for the object that owns a root area and its top-level children: links, occupancy
 * groups, time clocks, daylighting groups, IR control groups, sequences, integration command sets
 * and variables. Every child kind follows one pattern. A Get method returns a read-only
 * collection. AddNew overloads take nothing, a name, an index, or an index and a name. Move
 * overloads take the child with or without a target index.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.Interfaces
{
    /// <summary>
    /// Identity comes from the base interface as a uint identifier with an ObjectType enumerated
    /// type.
    /// </summary>
    public interface IRootAreaParent :  IObjectWithIdentifierAndEnumeratedType<uint,ObjectType>
    {
        Area RootArea { get; }

        /// <summary>
        /// Most child kinds also appear as observable read-only collections. Variables have none,
        /// so GetChildVariables is their only read path.
        /// </summary>
        BelridorObservableReadOnlyCollection<Link> ObservableLinks { get; }

        BelridorObservableReadOnlyCollection<OccupancyGroup> ObservableOccupancyGroups { get; }

        BelridorObservableReadOnlyCollection<TimeClock> ObservableTimeClocks { get; }

        BelridorObservableReadOnlyCollection<DaylightingGroup> ObservableDaylightingGroups { get; }

        BelridorObservableReadOnlyCollection<IRControlGroup> ObservableIRControlGroups { get; }

        BelridorObservableReadOnlyCollection<Sequence> ObservableSequences { get; }

        BelridorObservableReadOnlyCollection<IntegrationCommandSet> ObservableIntegrationCommandSets { get; }

        ReadOnlyCollection<IntegrationCommandSet> GetChildIntegrationCommandSets();

        IntegrationCommandSet AddNewIntegrationCommandSet();

        IntegrationCommandSet AddNewIntegrationCommandSet(string name);

        IntegrationCommandSet AddNewIntegrationCommandSet(int index);

        IntegrationCommandSet AddNewIntegrationCommandSet(int index, string name);

        void MoveIntegrationCommandSet(IntegrationCommandSet child);

        void MoveIntegrationCommandSet(int index, IntegrationCommandSet child);

        /// <summary>
        /// Takes the object type and a base name. The caller builds new child names through this
        /// rather than choosing them itself.
        /// </summary>
        string GetNextAvailableNameInList(ObjectType objectType, string baseName);

        ReadOnlyCollection<OccupancyGroup> GetChildOccupancyGroups();

        OccupancyGroup AddNewOccupancyGroup();

        OccupancyGroup AddNewOccupancyGroup(string name);

        OccupancyGroup AddNewOccupancyGroup(int index);

        OccupancyGroup AddNewOccupancyGroup(int index, string name);

        void MoveOccupancyGroup(OccupancyGroup child);

        void MoveOccupancyGroup(int index, OccupancyGroup child);

        ReadOnlyCollection<Link> GetLinks();

        /// <summary>
        /// Because of params, a call with no arguments binds to the parameterless GetLinks
        /// overload, not to this one with an empty array.
        /// </summary>
        ReadOnlyCollection<Link> GetLinks(params LinkType[] linkTypes);

        Link AddNewLink(LinkInfo linkInfo);

        void MoveLink(Link child);

        void MoveLink(int index, Link child);

        /// <summary>
        /// Takes the same LinkInfo as AddNewLink but is declared separately. AddNewSequenceInternal
        /// does the same for sequences.
        /// </summary>
        Link AddNewLinkInternal(LinkInfo linkInfo);

        ReadOnlyCollection<TimeClock> GetChildTimeclocks();

        TimeClock AddNewTimeClock();

        TimeClock AddNewTimeClock(string name);

        TimeClock AddNewTimeClock(int index);

        TimeClock AddNewTimeClock(int index, string name);

        void MoveTimeClock(TimeClock child);

        void MoveTimeClock(int index, TimeClock child);

        ReadOnlyCollection<DaylightingGroup> GetChildDaylightingGroups();

        DaylightingGroup AddNewDaylightingGroup();

        DaylightingGroup AddNewDaylightingGroup(string name);

        DaylightingGroup AddNewDaylightingGroup(int index);

        DaylightingGroup AddNewDaylightingGroup(int index, string name);

        void MoveDaylightingGroup(DaylightingGroup child);

        void MoveDaylightingGroup(int index, DaylightingGroup child);

        ReadOnlyCollection<IRControlGroup> GetChildIRControlGroups();

        IRControlGroup AddNewIRControlGroup();

        IRControlGroup AddNewIRControlGroup(string name);

        IRControlGroup AddNewIRControlGroup(int index);

        IRControlGroup AddNewIRControlGroup(int index, string name);

        void MoveIRControlGroup(IRControlGroup child);

        void MoveIRControlGroup(int index, IRControlGroup child);

        ReadOnlyCollection<Sequence> GetChildSequences();

        /// <summary>
        /// There are two filtered overloads, one keyed by SequenceType and one by ObjectType. The
        /// argument's enum type decides which one is called.
        /// </summary>
        ReadOnlyCollection<Sequence> GetChildSequences(SequenceType sequenceType);

        ReadOnlyCollection<Sequence> GetChildSequences(ObjectType sequenceType);

        Sequence AddNewSequence();

        Sequence AddNewSequence(string sequenceName);

        /// <summary>
        /// Accepts a SequenceType, while the other overload accepts a name. The two are told apart
        /// only by argument type.
        /// </summary>
        Sequence AddNewSequence(SequenceType sequenceType);

        void MoveSequence(Sequence child);

        void MoveSequence(int index, Sequence child);

        Sequence AddNewSequenceInternal(SequenceType sequenceType);

        Variable AddNewVariable();

        Variable AddNewVariable(string name);

        Variable AddNewVariable(int index);

        Variable AddNewVariable(int index, string name);

        void MoveVariable(Variable child);

        void MoveVariable(int index, Variable child);

        ReadOnlyCollection<Variable> GetChildVariables();

        /// <summary>
        /// Returns nothing, so any failed check can only show up as an exception or a state change.
        /// </summary>
        void ValidateAsParentForCurrentProductType();

        /// <summary>
        /// Creates a link and assigns devices in one call, and returns the new link.
        /// </summary>
        Link AddNewStandaloneLinkAndAssignDevices();
    }
}
