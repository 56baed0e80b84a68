/*
 * Presents TLink domain objects as model views, giving power supply links their own view type. The
 * constructor forwards the collection and the owner to ModelViewCollectionBase. The factory
 * override decides the view type for each item by its runtime type, using the inherited
 * GetModelView helper.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// TLinkModelViewCollection
/// </summary>
[BelridorLoggingAttribute]
public class TLinkModelViewCollection : ModelViewCollectionBase<TLink, TLinkModelView>
{
    /// <summary>
    /// Constructs a new collection
    /// </summary>
    /// <param name="tlinkCollection">The tlinkCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TLinkModelViewCollection(BelridorObservableReadOnlyCollection<TLink> tlinkCollection, DomainObjectModelViewBase ownerModelView)
        : base (tlinkCollection, ownerModelView) 
    {
    }
    /// <summary>
    /// InstantiateModelView
    /// </summary>
    /// <param name="domainObject">The domain object</param>
    /// <returns>ModelView instance, or null when there is no domain object</returns>
    protected override TLinkModelView InstantiateModelView(TLink domainObject)
    {
        // this collection can hold power supply links and plain links
        // so figure out which one to instantiate
        if (domainObject is PowerSupplyTLink)
            return GetModelView<PowerSupplyTLinkModelView>(domainObject);
        // A PowerSupplyTLink would also pass this null test, so the subtype check above must come
        // first; otherwise power supply links would get a plain TLinkModelView.
        if (domainObject != null)
            return GetModelView<TLinkModelView>(domainObject);
        // The 'is' test is false for null, so a null item reaches this line and the method returns
        // null instead of throwing.
        return null;
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging whenever the property is evaluated.
    /// </summary>
    private static ILogger<TLinkModelViewCollection> Log => BelridorLogging<TLinkModelViewCollection>.Log;
   #endregion Logging
}
