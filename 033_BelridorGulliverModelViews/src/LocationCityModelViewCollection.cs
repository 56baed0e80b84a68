/*
 * Presents an observable list of LocationCity objects from the ApplicationData namespace as
 * LocationCityModelView items. The constructor only forwards the list and owning view model to
 * ModelViewCollectionBase. There is no factory override, so the base class creates each view
 * model.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LocationCityModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<LocationCity, LocationCityModelView>
    {
        /// <summary>
        /// Initializes a new instance of LocationCityModelViewCollection..
        /// </summary>
        /// <param name="locationCityCollection"></param>
        /// <param name="ownerModelView"></param>
        public LocationCityModelViewCollection(BelridorObservableReadOnlyCollection<LocationCity> locationCityCollection, DomainObjectModelViewBase ownerModelView)
            : base(locationCityCollection, ownerModelView)
        {
        }

		/// <summary>
		/// Each access resolves the logger through BelridorLogging for this type.
		/// </summary>
		private static ILogger<LocationCityModelViewCollection> Log => BelridorLogging<LocationCityModelViewCollection>.Log;
	}
}
