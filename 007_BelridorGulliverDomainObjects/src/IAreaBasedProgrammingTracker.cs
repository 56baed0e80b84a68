/*
 * Internal tracker that keeps, under a read-only uint id, the areas affected by area-based
 * programming and the IAreaBasedAssignableObject instances that contribute them. Single areas go
 * in and out through Add and Remove, whole objects through AddAssignableObject and
 * RemoveAssignableObject. The assignable object's AreaAssociated and AreaUnassociated delegates
 * each take one Area, the same argument Add and Remove accept, so their events can be forwarded
 * directly.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// GetAffectedAreas hands back a ReadOnlyCollection, so callers cannot change the tracked areas
    /// through the returned collection itself.
    /// </summary>
    internal interface IAreaBasedProgrammingTracker
    {
        /// <summary>
        /// Property to get the id of the area based programming object tracker.
        /// </summary>
        uint Id { get; }

        /// <summary>
        /// Method returns the list of areas affected by the area based programming.
        /// </summary>
        /// <returns>
        /// A <see cref="ReadOnlyCollection{T}" /> of <see cref="Area"/> containing all the areas.
        /// </returns>
        ReadOnlyCollection<Area> GetAffectedAreas();

        /// <summary>
        /// Method to add newly assigned area to the least of affected areas.
        /// </summary>
        /// <param name="affectedArea"> new area assigned to the <see cref="IAreaBasedAssignableObject"/>.</param>
        void Add(Area affectedArea);

        /// <summary>
        /// Method to remove the dissociated <see cref="Area"/> from the list of affected areas.
        /// </summary>
        /// <param name="affectedArea"> dissociated area from <see cref="IAreaBasedAssignableObject"/>.</param>
        void Remove(Area affectedArea);

        /// <summary>
        /// Method to add the area based assignable object to the programming tracker.
        /// </summary>
        /// <param name="assignableObject"> <see cref="IAreaBasedAssignableObject"/>.</param>
        void AddAssignableObject(IAreaBasedAssignableObject assignableObject);

        /// <summary>
        /// Method to remove the area based assignable object to the programming tracker.
        /// </summary>
        /// <param name="assignableObject"> <see cref="IAreaBasedAssignableObject"/>.</param>
        void RemoveAssignableObject(IAreaBasedAssignableObject assignableObject);
    }
}
