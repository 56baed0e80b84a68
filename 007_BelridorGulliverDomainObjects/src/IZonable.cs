using System.Collections.Generic;
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An IZonable is a DomaiinObject that can be assigned to a zone and hence controlled
    /// by a zonable controller processor.
    /// This interface is implemented by: Fixture, LTJunctionBox, LCD, ZPRound, Keypad, AreaSensor, DryContactInput, OccupancySensor, RadioRa2KeypadSwitchLeg, VetoSwitchLeg, QsGroup.
    /// </summary>
    public interface IZonable : IDomainObject, IAssociationObject<IZonable, Zone>, IAssociationObject<IZonable, ZonableControllerBase>
    {
        /// <summary>
        /// Gets the assigned zone.
        /// </summary>
        Zone AssociatedZone { get; }

        /// <summary>
        /// Gets the assigned ZonableController/ZonableControllerBase.
        /// </summary>
        ZonableControllerBase ZonableControllerAssignedTo { get; }

        /// <summary>
        /// get the Emergency mode type of the IZonable
        /// </summary>
        EmergencyModeType EmergencyModeType { get; }

        /// <summary>
        /// returns the parent of that this IZonable is assigned to. used in connection Editor
        /// </summary>
        DomainObjectBase BelridorParent { get; }

        /// <summary>
        /// Gets the name of this IZonable.
        /// </summary>
        string ZonableName { get; }

        /// <summary>
        /// Returns the fixtures associated to this IZonable
        /// </summary>
        /// <returns></returns>
        IEnumerable<Fixture> GetAssociatedFixtures();

        /// <summary>
        /// Deletes an IZonable. Should be used instead of simple Delete call
        /// since this does all the additional clean up that is necessary.
        /// </summary>
        void DeleteZonable();

        /// <summary>
        /// Returns a Boolean which indicates if the LTJunctionBox can be automatically zoned
        /// </summary>
        bool CanAutoZone();
    }
}
