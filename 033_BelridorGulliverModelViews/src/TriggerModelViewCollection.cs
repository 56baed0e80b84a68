/*
 * Wraps a read-only observable collection of Trigger domain objects as TriggerModelViews for an
 * owning model view. The constructor forwards both arguments to ModelViewCollectionBase. The base
 * class's default factory creates every trigger view.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TriggerModelViewCollection is a collection of TriggerModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TriggerModelViewCollection : ModelViewCollectionBase<Trigger, TriggerModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="triggerCollection">The triggerCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TriggerModelViewCollection(BelridorObservableReadOnlyCollection<Trigger> triggerCollection, DomainObjectModelViewBase ownerModelView)
        : base (triggerCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging on each access.
    /// </summary>
    private static ILogger<TriggerModelViewCollection> Log => BelridorLogging<TriggerModelViewCollection>.Log;
   #endregion Logging
}
