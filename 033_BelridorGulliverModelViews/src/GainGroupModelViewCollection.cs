/*
 * Wraps a read-only observable collection of GainGroup domain objects as GainGroupModelViews for
 * an owning model view. The constructor forwards both arguments to ModelViewCollectionBase. The
 * base class's default factory builds every gain group view.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A GainGroupModelViewCollection is a collection of GainGroupModelViews. 
/// </summary>
[BelridorLoggingAttribute]
public class GainGroupModelViewCollection : ModelViewCollectionBase<GainGroup, GainGroupModelView>
{
    /// <summary>
    /// Constructor - Constructs a new GainGroupModelViewCollection
    /// </summary>
    /// <param name="gainGroupCollection">The gainGroupCollection</param>
    /// <param name="ownerModelView">The owner modelview</param>
    public GainGroupModelViewCollection(BelridorObservableReadOnlyCollection<GainGroup> gainGroupCollection, DomainObjectModelViewBase ownerModelView) 
        : base (gainGroupCollection, ownerModelView) 
    {
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging on each access.
    /// </summary>
    private static ILogger<GainGroupModelViewCollection> Log => BelridorLogging<GainGroupModelViewCollection>.Log;
   #endregion Logging
}
