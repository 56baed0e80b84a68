/*
 * Presents ThirdPartyDevice domain objects to the user interface as ThirdPartyDeviceModelViews
 * under an owning model view. The constructor forwards the domain collection and the owner to
 * ModelViewCollectionBase untouched. Item views are created by the base class's default factory,
 * because no override is declared in this class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// ThirdPartyDeviceModelViewCollection is a collection of ThirdPartyDeviceModelView(s). 
/// </summary>
[BelridorLoggingAttribute]
public class ThirdPartyDeviceModelViewCollection : ModelViewCollectionBase<ThirdPartyDevice, ThirdPartyDeviceModelView>
{
    /// <summary>
    /// Constructs a new ThirdPartyDeviceModelViewCollection
    /// </summary>
    /// <param name="thirdPartyDeviceCollection">The ThirdPartyDeviceCollection</param>
    /// <param name="ownerModelView">The owner modelview</param>
    public ThirdPartyDeviceModelViewCollection(BelridorObservableReadOnlyCollection<ThirdPartyDevice> thirdPartyDeviceCollection, DomainObjectModelViewBase ownerModelView)
        : base (thirdPartyDeviceCollection, ownerModelView) 
    {
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, taken from BelridorLogging each time the property is read rather than
    /// held in a field.
    /// </summary>
    private static ILogger<ThirdPartyDeviceModelViewCollection> Log => BelridorLogging<ThirdPartyDeviceModelViewCollection>.Log;
   #endregion Logging
}
