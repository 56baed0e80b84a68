/*
 * Binds a country in the application's location data. It lazily builds read-only collections of
 * its states and time zones with this view as their parent, and caches its localized reference
 * info. Cities reach time zones through these collections, via their state.
 */
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews;

public class LocationCountryModelView : DomainObjectModelViewBase, IParentModelViewType<ApplicationDataModelView, ApplicationData>
{
    private LocationStateModelViewReadOnlyCollection locationStateModelViewCollection;
    private LocationTimeZoneModelViewReadOnlyCollection locationTimeZoneModelViewCollection;

    public LocationStateModelViewReadOnlyCollection LocationStateModelViewCollection
    {
        get
        {
            // The collection is created only once a LocationCountry exists; until then the getter
            // returns null, and it tries again on the next read.
            if (this.locationStateModelViewCollection == null && this.LocationCountry != null)
            {
                this.locationStateModelViewCollection = new LocationStateModelViewReadOnlyCollection(this.LocationCountry.GetChildLocationStates(), this);
            }

            return this.locationStateModelViewCollection;
        }
    }

    public LocationTimeZoneModelViewReadOnlyCollection LocationTimeZoneModelViewCollection
    {
        get
        {
            // This time-zone collection is what LocationStateModelView.GetTimeZoneModelView
            // searches to map a city's time zone to its view.
            if (this.locationTimeZoneModelViewCollection == null && this.LocationCountry != null)
            {
                this.locationTimeZoneModelViewCollection = new LocationTimeZoneModelViewReadOnlyCollection(this.LocationCountry.GetChildLocationTimeZones(), this);
            }

            return this.locationTimeZoneModelViewCollection;
        }
    }

    private InfoObjects.ReferenceInfo.LocationCountryInfo locationCountryInfo;
    /// <summary>
    /// Gets the LocationCountry in locale.
    /// </summary>
    public InfoObjects.ReferenceInfo.LocationCountryInfo CountryInfo
    {
        get
        {
            // ??= keeps only a non-null result, so a failed fetch is retried on the next read. The
            // fetch uses the country's domain id.
            this.locationCountryInfo ??= LocationCountryInfo.Fetch(this.LocationCountry.Id);
            return this.locationCountryInfo;
        }
    }

    public LocationCountry LocationCountry { get { return (LocationCountry)DomainObject; } }
}
