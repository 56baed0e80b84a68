/*
 * Presents TouchscreenZoneUserInterface domain objects to the user interface as
 * TouchScreenZoneUserInterfaceModelViews attached to one owner model view. The single constructor
 * passes the domain collection and the owner to ModelViewCollectionBase and adds nothing. Item
 * creation, ordering and change tracking are therefore exactly what the base class provides.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TouchScreenZoneUserInterfaceModelViewCollection is a collection of TouchScreenZoneUserInterfaceModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TouchScreenZoneUserInterfaceModelViewCollection : ModelViewCollectionBase<TouchscreenZoneUserInterface, TouchScreenZoneUserInterfaceModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="touchscreenZoneUserInterfaceCollection">The touchscreenZoneUserInterfaceCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TouchScreenZoneUserInterfaceModelViewCollection(BelridorObservableReadOnlyCollection<TouchscreenZoneUserInterface> touchscreenZoneUserInterfaceCollection, DomainObjectModelViewBase ownerModelView)
        : base (touchscreenZoneUserInterfaceCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging    
    /// <summary>
    /// Logger for this class, read through BelridorLogging on every access of the property rather
    /// than stored.
    /// </summary>
    private static ILogger<TouchScreenZoneUserInterfaceModelViewCollection> Log => BelridorLogging<TouchScreenZoneUserInterfaceModelViewCollection>.Log;
   #endregion Logging
}
