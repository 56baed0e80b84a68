/*
 * Wraps a plain ReadOnlyCollection of LocationState objects as LocationStateModelView items
 * through ModelViewReadOnlyCollectionBase. The source is a standard ReadOnlyCollection, which
 * raises no collection-change events of its own. Only the list and owning view model are passed
 * on, and the base builds each view model.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LocationStateModelViewReadOnlyCollection : 
        DomainObjectModelViewBase.ModelViewReadOnlyCollectionBase<LocationState, LocationStateModelView>
    {
        /// <summary>
        /// initializes a new instance of LocationStateModelViewReadOnlyCollection
        /// </summary>
        /// <param name="locationStateCollection"></param>
        /// <param name="ownerModelView"></param>
        public LocationStateModelViewReadOnlyCollection(ReadOnlyCollection<LocationState> locationStateCollection, DomainObjectModelViewBase ownerModelView)
            : base(locationStateCollection, ownerModelView)
        {
        }

		private static ILogger<LocationStateModelViewReadOnlyCollection> Log => BelridorLogging<LocationStateModelViewReadOnlyCollection>.Log;
	}
}
