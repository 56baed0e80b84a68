/*
 * Exposes a read-only observable collection of ConditionalState domain objects to the user
 * interface as ConditionalStateModelViews that belong to one owner model view. The constructor
 * only forwards the domain collection and the owner to ModelViewCollectionBase. No factory
 * override appears here, so the base class creates and tracks every item view.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A ConditionalStateModelViewCollection is a collection of ConditionalStateModelViews
/// </summary>
[BelridorLoggingAttribute]
public class ConditionalStateModelViewCollection : ModelViewCollectionBase<ConditionalState, ConditionalStateModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="conditionalStates">The conditionalStateCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public ConditionalStateModelViewCollection(BelridorObservableReadOnlyCollection<ConditionalState> conditionalStates, DomainObjectModelViewBase ownerModelView)
        : base (conditionalStates, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, fetched from BelridorLogging each time the property is read rather
    /// than held in a field.
    /// </summary>
    private static ILogger<ConditionalStateModelViewCollection> Log => BelridorLogging<ConditionalStateModelViewCollection>.Log;
   #endregion Logging
}
