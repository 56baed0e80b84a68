/*
 * Wraps a plain ReadOnlyCollection of LocationCountry objects as LocationCountryModelView items,
 * using ModelViewReadOnlyCollectionBase instead of the observable base. ReadOnlyCollection raises
 * no change notifications itself, so the source is not a BelridorObservableReadOnlyCollection. View
 * model creation is left to the base.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LocationCountryModelViewReadOnlyCollection : 
        DomainObjectModelViewBase.ModelViewReadOnlyCollectionBase<LocationCountry, LocationCountryModelView>
    {
        /// <summary>
        /// initializes a new instance of LocationCountryModelViewReadOnlyCollection
        /// </summary>
        /// <param name="locationCountryCollection"></param>
        /// <param name="ownerModelView"></param>
        public LocationCountryModelViewReadOnlyCollection(ReadOnlyCollection<LocationCountry> locationCountryCollection, DomainObjectModelViewBase ownerModelView)
            : base(locationCountryCollection, ownerModelView)
        {
        }

		/// <summary>
		/// The logger comes from BelridorLogging on every read of this property.
		/// </summary>
		private static ILogger<LocationCountryModelViewReadOnlyCollection> Log => BelridorLogging<LocationCountryModelViewReadOnlyCollection>.Log;
	}
}
