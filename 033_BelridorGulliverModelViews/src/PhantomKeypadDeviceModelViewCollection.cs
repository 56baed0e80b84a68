/*
 * Presents PhantomKeypad domain objects as PhantomKeypadDeviceModelViews under an owning model
 * view. The constructor's only work is to hand the domain collection and the owner to
 * ModelViewCollectionBase. Creating and tracking the item views is left entirely to the base
 * class, as nothing is overridden here.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// PhantomKeypadDeviceModelViewCollection is a collection of PhantomKeypadModelView(s). 
/// </summary>
[BelridorLoggingAttribute]
public class PhantomKeypadDeviceModelViewCollection : ModelViewCollectionBase<PhantomKeypad, PhantomKeypadDeviceModelView>
{
    /// <summary>
    /// Constructs a new PhantomKeypadDeviceModelViewCollection
    /// </summary>
    /// <param name="phantomKeypadCollection">The PhantomKeypadDeviceModelViewCollection</param>
    /// <param name="ownerModelView">The owner modelview</param>
    public PhantomKeypadDeviceModelViewCollection(BelridorObservableReadOnlyCollection<PhantomKeypad> phantomKeypadCollection, DomainObjectModelViewBase ownerModelView)
        : base (phantomKeypadCollection, ownerModelView) 
    {
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging on each access, with this type as its
    /// category.
    /// </summary>
    private static ILogger<PhantomKeypadDeviceModelViewCollection> Log => BelridorLogging<PhantomKeypadDeviceModelViewCollection>.Log;
   #endregion Logging
}
