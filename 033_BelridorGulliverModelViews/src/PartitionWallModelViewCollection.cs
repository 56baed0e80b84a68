/*
 * Presents PartitionWall domain objects as PartitionWallModelViews under an owning model view. The
 * two-argument constructor chains to the three-argument one with loadCollection set to true, so
 * the default path loads at once. The three-argument form passes the flag to
 * ModelViewCollectionBase for callers that load later. The factory override routes each wall
 * through the base GetModelView helper.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Collection of PartitionWall ModelViews
/// </summary>
[BelridorLoggingAttribute]
public class PartitionWallModelViewCollection : ModelViewCollectionBase<PartitionWall, PartitionWallModelView>
{
    /// <summary>
    /// Constructs a new collection of PartitionWall ModelViews and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="partitionWallCollection">Collection of Partition wall domain objects.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public PartitionWallModelViewCollection(BelridorObservableReadOnlyCollection<PartitionWall> partitionWallCollection, DomainObjectModelViewBase ownerModelView)
        : this(partitionWallCollection, ownerModelView, true) 
    {
    }
    /// <summary>
    /// Constructs a new collection of Partition wall ModelViews and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="partitionWallCollection">Collection of Partition wall domain objects.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    /// <param name="loadCollection">Whether the collection needs to be loaded or be loaded later.
    /// NOTE: When loadCollection parameter is false, the caller is responsible to load the collection</param>
    public PartitionWallModelViewCollection(BelridorObservableReadOnlyCollection<PartitionWall> partitionWallCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
        : base (partitionWallCollection, ownerModelView, loadCollection)
    {
    }
    #region Protected methods
    
    /// <summary>
    /// Called by the base class for each PartitionWall; there is no type check or switch, so every
    /// item, of whatever runtime type, is given a PartitionWallModelView.
    /// </summary>
    protected override PartitionWallModelView InstantiateModelView(PartitionWall domainObject)
    {
        // Uses the inherited GetModelView helper with PartitionWallModelView as the requested
        // type, rather than ModelViewCache as the action and evaluation collections do.
        return GetModelView<PartitionWallModelView>(domainObject);
    }
    #endregion Protected methods
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging each time the property is accessed.
    /// </summary>
    private static ILogger<PartitionWallModelViewCollection> Log => BelridorLogging<PartitionWallModelViewCollection>.Log;
   #endregion Logging
}
