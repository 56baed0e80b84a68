/*
 * Presents TouchscreenFunctionGroup domain objects as TouchscreenFunctionGroupModelViews under an
 * owning model view. Any DomainObjectModelViewBase is accepted as the owner. The constructor
 * forwards the domain collection and the owner to ModelViewCollectionBase, and because no method
 * is overridden, item views are created the default way.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TouchscreenFunctionGroupModelViewCollection is a collection of TouchscreenFunctionGroupModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TouchScreenFunctionGroupModelViewCollection : ModelViewCollectionBase<TouchscreenFunctionGroup, TouchscreenFunctionGroupModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="touchscreenFunctionGroupCollection">The touchscreenFunctionGroupCollection</param>
    /// <param name="ownerModelView">The owner touchscreenFunctionGroupModelView</param>
    public TouchScreenFunctionGroupModelViewCollection(BelridorObservableReadOnlyCollection<TouchscreenFunctionGroup> touchscreenFunctionGroupCollection, DomainObjectModelViewBase ownerModelView)
        : base (touchscreenFunctionGroupCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging each time it is read, so log entries are
    /// grouped under this type.
    /// </summary>
    private static ILogger<TouchScreenFunctionGroupModelViewCollection> Log => BelridorLogging<TouchScreenFunctionGroupModelViewCollection>.Log;
   #endregion Logging
}
