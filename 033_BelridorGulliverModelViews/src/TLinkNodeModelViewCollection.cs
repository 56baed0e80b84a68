/*
 * Wraps a read-only observable collection of TLinkNode domain objects as TLinkNodeModelViews for
 * an owning model view. The only constructor forwards both arguments to ModelViewCollectionBase.
 * Since nothing is overridden, node views are created by the base class's default factory.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Collection of TLinkNode ModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TLinkNodeModelViewCollection : ModelViewCollectionBase<TLinkNode, TLinkNodeModelView>
{
    /// <summary>
    /// Constructs a new collection of Tlink Node ModelViews and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="tlinkNodeCollection">Collection of TLinkNode.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TLinkNodeModelViewCollection(BelridorObservableReadOnlyCollection<TLinkNode> tlinkNodeCollection, DomainObjectModelViewBase ownerModelView)
        : base (tlinkNodeCollection, ownerModelView) 
    {
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, taken from BelridorLogging each time the property is read, with this
    /// type as its category.
    /// </summary>
    private static ILogger<TLinkNodeModelViewCollection> Log => BelridorLogging<TLinkNodeModelViewCollection>.Log;
   #endregion Logging
}
