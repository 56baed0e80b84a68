/*
 * Presents TouchscreenAreaUserInterface domain objects to the user interface as
 * TouchscreenAreaUserInterfaceModelViews owned by one model view. The constructor hands the domain
 * collection and the owner straight to ModelViewCollectionBase. No factory override is present, so
 * each item view comes from the base class's default creation path.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TouchScreenAreaUserInterfaceModelViewCollection is a collection of TouchScreenAreaUserInterfaceModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TouchScreenAreaUserInterfaceModelViewCollection : ModelViewCollectionBase<TouchscreenAreaUserInterface, TouchscreenAreaUserInterfaceModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="touchscreenAreaUserInterfaceCollection">The touchscreenAreaUserInterfaceCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TouchScreenAreaUserInterfaceModelViewCollection(BelridorObservableReadOnlyCollection<TouchscreenAreaUserInterface> touchscreenAreaUserInterfaceCollection, DomainObjectModelViewBase ownerModelView)
        : base (touchscreenAreaUserInterfaceCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class; each read of the property goes back to BelridorLogging for it instead
    /// of keeping a copy.
    /// </summary>
    private static ILogger<TouchScreenAreaUserInterfaceModelViewCollection> Log => BelridorLogging<TouchScreenAreaUserInterfaceModelViewCollection>.Log;
   #endregion Logging
}
