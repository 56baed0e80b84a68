using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This interface declares methods of remote area controllable.
    /// </summary>
    public interface IRemoteAreaControllable
    {
        /// <summary>
        /// Gets a value indicating if a <see cref="RemoteAreaDomainObjectAssociation"/> exists.
        /// </summary>
        bool HasRemoteAreaAssociation { get; }

        /// <summary>
        /// Gets an observable collection of <see cref="RemoteAreaDomainObjectAssociation"/> assigned.
        /// </summary>
        BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> ObservableAssignedRemoteAreaAssociation { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IRemoteAreaControllable"/> allows to raise an assigment warning.
        /// </summary>
        bool IsAssignmentWarningEnabled { get; }

        /// <summary>
        /// Gets the remote area controllable name.
        /// </summary>
        string RemoteAreaControllableName { get; }

        /// <summary>
        /// Returns an enumerable collection of all control <see cref="Area"/> assigned to this <see cref="IRemoteAreaControllable"/>.
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<Area> GetControlAreas();

        /// <summary>
        /// Returns an enumerable collection of all remote <see cref="Area"/> assigned to this <see cref="IRemoteAreaControllable"/>.
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<Area> GetRemoteAreas();

        /// <summary>
        ///  Assign area to remote area controllable
        /// </summary>
        /// <param name="area"></param>
        void AssignRemoteAreaAssociation(Area area);

        /// <summary>
        /// UnAssign area with remote area controllable
        /// </summary>
        /// <param name="area"></param>
        void UnassignRemoteAreaAssociation(Area area);
    }
}
