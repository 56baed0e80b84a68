/*
 * Presents TouchscreenLabelUserInterface domain objects as TouchScreenLabelUserInterfaceModelViews
 * under an owning model view. The constructor forwards the domain collection and the owner to
 * ModelViewCollectionBase without change. No factory override exists here, so every label view is
 * produced by the base class's default instantiation and follows its loading rules.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TouchScreenLabelUserInterfaceModelViewCollection is a collection of TouchScreenLabelUserInterfaceModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TouchScreenLabelUserInterfaceModelViewCollection : ModelViewCollectionBase<TouchscreenLabelUserInterface, TouchScreenLabelUserInterfaceModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="touchscreenLabelUserInterfaceCollection">The touchscreenLabelUserInterfaceCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TouchScreenLabelUserInterfaceModelViewCollection(BelridorObservableReadOnlyCollection<TouchscreenLabelUserInterface> touchscreenLabelUserInterfaceCollection, DomainObjectModelViewBase ownerModelView)
        : base (touchscreenLabelUserInterfaceCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class; the property fetches it from BelridorLogging each time, with this type
    /// as the log category.
    /// </summary>
    private static ILogger<TouchScreenLabelUserInterfaceModelViewCollection> Log => BelridorLogging<TouchScreenLabelUserInterfaceModelViewCollection>.Log;
   #endregion Logging
}
