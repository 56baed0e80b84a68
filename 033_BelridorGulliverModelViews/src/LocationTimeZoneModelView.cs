/*
 * Binds a time zone and exposes the id of the country info it belongs to.
 */
using Belridor.Gulliver.DomainObjects.ApplicationData;

namespace Belridor.Gulliver.ModelViews;
public class LocationTimeZoneModelView : DomainObjectModelViewBase, IParentModelViewType<ApplicationDataModelView, ApplicationData>
{
    internal LocationTimeZone LocationTimeZone => (LocationTimeZone)DomainObject;

    /// <summary>
    /// Read straight from the domain time zone on each access.
    /// </summary>
    public int LocationCountryInfoId => this.LocationTimeZone.LocationCountryInfoId;
}
