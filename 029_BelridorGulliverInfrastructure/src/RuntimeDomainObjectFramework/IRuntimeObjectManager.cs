/*
 * Contract for the object that holds a project's runtime objects and answers monitoring lookups.
 * It maps object ids to names, reports whether an object type defines a property number, lists the
 * runtime property numbers of a type, and resolves monitor identifiers by type, id and property
 * number. The wildcard members form one path: two predicates classify a wildcard as leaf or as
 * having targets, two getters list the related or target wildcards it leads to, and
 * ExpandWildcardMonitorIdentifier turns a wildcard into concrete MonitorIdentifier entries.
 * Property numbers are ushort, the same underlying type as ConfigurationPropertyNumberEnum, so its
 * values can be passed with a cast. Object ids are uint, matching IRuntimeDomainObject.ObjectId.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// ProjectWatch interface.
    /// </summary>
    public interface IRuntimeObjectManager
    {
        /// <summary>
        /// Gets the dictionary of Object ID to Name map.
        /// </summary>
        Dictionary<uint, string> ObjectIdToNameMap { get; }

        /// <summary>
        /// Updates the Project.
        /// </summary>
        void Reset();

        /// <summary>
        /// Checks whether the wild card monitor identifier has target wild card monitor identifiers or not.
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Wild card monitor identifier to be checked.</param>
        /// <returns>True if target wild card monitor identifiers present, false otherwise.</returns>
        bool HasTargetWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildcardMonitorIdentifier);

        /// <summary>
        /// Checks whether the wild card monitor identifier is a leaf one or not.
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Wild card monitor identifier to be checked.</param>
        /// <returns>True if wild card monitor identifier is leaf, false otherwise.</returns>
        bool IsLeafWildcardMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier);

        /// <summary>
        /// Gets the list of related wild card monitor identifiers from the specified wild card identifier.
        /// </summary>
        /// <param name="wildCardMonitorIdentifier">Wild card monitor identifier to be processed.</param>
        /// <returns>List of related wild card monitor identifiers.</returns>
        List<WildcardMonitorIdentifier> GetRelatedWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildCardMonitorIdentifier);

        /// <summary>
        /// Gets the list of Target wild card monitor identifiers from the specified wild card identifier.
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Wild card monitor identifier to be processed.</param>
        /// <returns>List of Target wild card monitor identifiers.</returns>
        List<WildcardMonitorIdentifier> GetTargetWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildcardMonitorIdentifier);

        /// <summary>
        /// Checks if an ObjectType defines a given PropertyNumber.
        /// </summary>
        /// <param name="objectType"> the ObjectType being Checked.</param>
        /// <param name="propertyNumber"> the propertyNumber being checked.</param>
        /// <returns> A bool indicating the result.</returns>
        bool IsObjectTypeDefinedForPropertyNumber(ObjectType objectType, ushort propertyNumber);

        /// <summary>
        /// Method to expand the wild card identifier and get the corresponding monitor identifiers.
        /// </summary>
        /// <param name="wildcardMonitorIdentifier">Wild card identifier to be expanded.</param>
        /// <returns>List of monitor identifiers from the wild card identifier.</returns>
        List<MonitorIdentifier> ExpandWildcardMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier);

        /// <summary>
        /// Gets the monitor identifier object from the list of monitor identifier objects.
        /// </summary>
        /// <param name="objectType">ObjectType.</param>
        /// <param name="objectId">ObjectID.</param>
        /// <param name="propertyNumber">PropertyNumber.</param>
        /// <returns>The monitor identifier object if found, null otherwise.</returns>
        MonitorIdentifier GetMonitorIdentifier(ObjectType objectType, uint objectId, ushort propertyNumber);

        /// <summary>
        /// Method to get the runtime property numbers for the specified runtime object type.
        /// </summary>
        /// <param name="objectType">Runtime object type to be processed.</param>
        /// <returns>List of runtime property numbers for the runtime object.</returns>
        IEnumerable<ushort> GetRuntimePropertyNumbersForObjectType(ObjectType objectType);

        /// <summary>
        /// Takes no arguments and returns nothing, so it acts on every processor system in the
        /// project together rather than on one chosen system.
        /// </summary>
        void UpdateIPLVersionForAllProcessorSystemsInProject();

        /// <summary>
        /// The nullable return lets an implementation answer null instead of a number, so callers
        /// must handle the missing case rather than read Value directly. The area id is a uint,
        /// like every other object id in this contract.
        /// </summary>
        uint? GetAreaSquareFeet(uint areaId);
    }
}
