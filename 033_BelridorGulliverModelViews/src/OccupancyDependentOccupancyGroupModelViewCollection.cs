/*
 * Presents OccupancyDependentOccupancyGroup domain objects as
 * OccupancyDependentOccupancyGroupModelViews under an owning model view. The owner is accepted as
 * any DomainObjectModelViewBase. The constructor forwards the domain collection and the owner to
 * ModelViewCollectionBase and adds nothing, so item views are created and tracked by the base
 * class's default logic.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A OccupancyDependentOccupancyGroupModelViewCollection is a collection of OccupancyDependentOccupancyGroupModelViews
/// </summary>
[BelridorLoggingAttribute]
public class OccupancyDependentOccupancyGroupModelViewCollection : ModelViewCollectionBase<OccupancyDependentOccupancyGroup, OccupancyDependentOccupancyGroupModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="occupancyDependentOccupancyGroupCollection">The occupancyDependentOccupancyGroupCollection</param>
    /// <param name="ownerModelView">The owner occupancyDependentOccupancyGroupModelView</param>
    public OccupancyDependentOccupancyGroupModelViewCollection(BelridorObservableReadOnlyCollection<OccupancyDependentOccupancyGroup> occupancyDependentOccupancyGroupCollection, DomainObjectModelViewBase ownerModelView)
        : base (occupancyDependentOccupancyGroupCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class; the property asks BelridorLogging for it on each read instead of
    /// caching it.
    /// </summary>
    private static ILogger<OccupancyDependentOccupancyGroupModelViewCollection> Log => BelridorLogging<OccupancyDependentOccupancyGroupModelViewCollection>.Log;
   #endregion Logging
}
