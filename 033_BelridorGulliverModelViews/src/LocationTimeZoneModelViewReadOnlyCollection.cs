/*
 * Wraps a plain ReadOnlyCollection of LocationTimeZone objects as LocationTimeZoneModelView items
 * through ModelViewReadOnlyCollectionBase. The source raises no change events of its own, and all
 * view model creation is left to the base class.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LocationTimeZoneModelViewReadOnlyCollection : 
        DomainObjectModelViewBase.ModelViewReadOnlyCollectionBase<LocationTimeZone, LocationTimeZoneModelView>
    {
        public LocationTimeZoneModelViewReadOnlyCollection(ReadOnlyCollection<LocationTimeZone> domainObjectReadOnlyCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectReadOnlyCollection, ownerModelView)
        {
        }

		private static ILogger<LocationTimeZoneModelViewReadOnlyCollection> Log => BelridorLogging<LocationTimeZoneModelViewReadOnlyCollection>.Log;
	}
}
