/*
 * Presents DaylightingRegion domain objects as DaylightingRegionModelViews under an owning model
 * view. The two-argument constructor chains to the three-argument one with loadCollection set to
 * true. For example, constructing with just regions and an owner loads the items exactly as
 * passing true would. The three-argument constructor forwards its flag unchanged to
 * ModelViewCollectionBase, so passing false is the only way to defer loading. No factory override
 * exists, so region views come from the base class's default instantiation.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// DaylightingRegionModelViewCollection
/// </summary>
[BelridorLoggingAttribute]
public class DaylightingRegionModelViewCollection : ModelViewCollectionBase<DaylightingRegion, DaylightingRegionModelView>
{
    #region Constructors
    /// <summary>
    /// Constructs a new DaylightingRegionModelViewCollection and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="daylightingRegionCollection">the collection of the daylighting region.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public DaylightingRegionModelViewCollection(BelridorObservableReadOnlyCollection<DaylightingRegion> daylightingRegionCollection, DomainObjectModelViewBase ownerModelView)
        : this(daylightingRegionCollection, ownerModelView, true) 
    {
    }
    /// <summary>
    /// Constructs a new DaylightingRegionModelViewCollection and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="daylightingRegionCollection">the collection of the daylighting region.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    /// <param name="loadCollection"> When loadCollection parameter is false, the caller is responsible to load the collection</param>
    public DaylightingRegionModelViewCollection(BelridorObservableReadOnlyCollection<DaylightingRegion> daylightingRegionCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
        : base (daylightingRegionCollection, ownerModelView, loadCollection) 
    {
    }
    #endregion Constructors
    #region Logging
    
    /// <summary>
    /// Logger for this class; each read of the property fetches it from BelridorLogging, under this
    /// type's log category.
    /// </summary>
    private static ILogger<DaylightingRegionModelViewCollection> Log => BelridorLogging<DaylightingRegionModelViewCollection>.Log;
   #endregion Logging
}
