/*
 * Binds a state or region within a country. It lazily wraps the state's observable cities in a
 * city collection parented to this view. It exposes the state's display name and support flags as
 * read-only values. New or looked-up domain cities are turned into their views through that
 * collection, and time zone lookups are passed on to the parent country.
 */
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews;

public class LocationStateModelView : DomainObjectModelViewBase, IParentModelViewType<LocationCountryModelView, LocationCountry>
{
    private LocationCityModelViewCollection locationCityModelViewCollection;
    private InfoObjects.ReferenceInfo.LocationStateInfo locationStateInfo;

    public LocationCityModelViewCollection LocationCityModelViewCollection
    {
        get
        {
            // Built only when a LocationState exists, so the getter can return null, and reused
            // after that. The collection follows the state's observable city list.
            if (this.locationCityModelViewCollection == null && this.LocationState != null)
            {
                this.locationCityModelViewCollection = new LocationCityModelViewCollection(this.LocationState.ObservableLocationCities, this);
            }

            return this.locationCityModelViewCollection;
        }
    }

    /// <summary>
    /// Gets the Display name in locale.
    /// </summary>
    public string DisplayName
    {
        get
        {
            // Taken from the domain state, not from LocationStateInfo, so the two can differ.
            return this.LocationState.DisplayName;
        }
    }

    /// <summary>
    /// Gets Support All service in locale.
    /// </summary>
    public bool SupportsAllServiceType
    {
        get
        {
            return this.LocationState.SupportsAllServiceType;
        }
    }

    /// <summary>
    /// Gets Support remote startup option in locale.
    /// </summary>
    public bool SupportsRemoteStartupOption
    {
        get
        {
            return this.LocationState.SupportsRemoteStartupOption;
        }
    }

    /// <summary>
    /// Gets the parent country model view.
    /// </summary>
    public LocationCountryModelView LocationCountryModelView
    {
        get
        {
            return (LocationCountryModelView)this.ParentModelView;
        }
    }

    /// <summary>
    /// Gets Support All Maintenance plan and Service type in locale.
    /// </summary>
    public bool SupportsAllMaintenanceAndServicePlanType
    {
        get
        {
            return this.LocationState.SupportsAllMaintenanceAndServicePlanType;
        }
    }

    /// <summary>
    /// Gets the LocationState in locale.
    /// </summary>
    public InfoObjects.ReferenceInfo.LocationStateInfo LocationStateInfo
    {
        get
        {
            // Fetched by the state's domain id and cached; a null result is not kept, so the next
            // read fetches again.
            this.locationStateInfo ??= LocationStateInfo.Fetch(this.LocationState.Id);
            return this.locationStateInfo;
        }
    }

    public LocationCityModelView AddNewLocationCity(LocationCityModelView selectedCity)
    {
        // The selected city's domain object is handed to the state, which returns the city it
        // added. That city is then mapped to its view through this state's city collection.
        return this.LocationCityModelViewCollection.GetModelView(this.LocationState.AddNewLocationCity(selectedCity.LocationCity));
    }

    public LocationCityModelView GetApplicationCityByNameAndState(string description)
    {
        // Returns null when the state has no city matching the description.
        LocationCity locationCity = this.LocationState.GetApplicationCityByNameAndState(description);

        if (locationCity != null)
        {
            return this.LocationCityModelViewCollection.GetModelView(locationCity);
        }

        return null;
    }

    internal LocationState LocationState { get { return (LocationState)DomainObject; } }

    internal LocationTimeZoneModelView GetTimeZoneModelView(LocationTimeZone timeZone)
    {
        // Delegates to the country because time zones are held at country level and not per state.
        return this.LocationCountryModelView.LocationTimeZoneModelViewCollection.GetModelView(timeZone);
    }
}
