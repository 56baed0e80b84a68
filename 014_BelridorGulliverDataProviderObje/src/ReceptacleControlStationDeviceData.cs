/*
 * Adds to the control-station device fields the ID of the fixture assignment linked to a
 * receptacle control station device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class ReceptacleControlStationDeviceData: ControlStationDeviceData 
    {
        /// <summary>
        /// Null when the object is not a ReceptacleControlStationDevice; the getter dereferences
        /// it, so the argument must be of that type.
        /// </summary>
        private ReceptacleControlStationDevice? receptacleControlStationDevice ;
        public ReceptacleControlStationDeviceData(IDomainObject domainObject) : base(domainObject)
        {
            receptacleControlStationDevice = domainObject as ReceptacleControlStationDevice;
        }

        public long AssociatedFixtureAssignmentID => GetDefaultID(receptacleControlStationDevice.AssociatedFixtureAssignment);

        /// <summary>
        /// Clears only this class's reference, then passes on to ControlStationDeviceData's
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    receptacleControlStationDevice = null;
                }
                // Call the base class implementation.
                base.Dispose(disposing);
            }
        }
    }
}
