/*
 * Extension methods that answer two questions about a daylightable item: whether its automatically
 * associated controller supports daylight sensing in the fixture, and which graphical object it is
 * attached to. Both check the item's concrete type first, and return false or null for types they
 * do not handle.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public static class IDaylightableExtensionMethods
    {
        /// <summary>
        /// Determines whether this daylightable is an IZonable AND has an associated controller that supports in fixture 
        /// daylight sensors.
        /// </summary>
        /// <param name="daylightable">The daylightable.</param>
        /// <returns>
        ///   <c>true</c> if [has daylight sensor in fixture] [the specified daylightable]; otherwise, <c>false</c>.
        /// </returns>
        public static bool SupportsInFixtureDaylighting(this IDaylightable daylightable)
        {
            if (!(daylightable is IZonable)) return false;

            IZonable zonableDaylightable = daylightable as IZonable;
            var autoAssocController = zonableDaylightable.GetAutoAssociatedControllerDevice();
            // A missing controller yields false instead of an exception.
            return autoAssocController?.DeviceClassType.IsLocalDaylightingSupported() ?? false;
        }

        /// <summary>
        /// Gets the graphical object that this daylightable it tied into.
        /// </summary>
        /// <param name="daylightable">The daylightable.</param>
        /// <returns></returns>
        public static GraphicalDomainObjectBase GetAssignedGraphicalObject(this IDaylightable daylightable)
        {
            // Only SwitchLeg and Emitter are handled. For them the first assigned graphical object
            // is returned, or null if there is none.
            if (daylightable is SwitchLeg switchLegDaylightable)
            {
                return switchLegDaylightable.GetAssignedGraphicalObjects().FirstOrDefault();
            }

            if (daylightable is Emitter emitterDaylightable)
            {
                return emitterDaylightable.GetAssignedGraphicalObjects().FirstOrDefault();
            }

            return null;
        }
    }
}
