/*
 * Presents ShadeGroupSensorAssociation domain objects as ShadeGroupSensorAssociationModelViews
 * under an owning model view. The constructor takes the domain collection, whatever its parameter
 * is called, and passes it with the owner straight to ModelViewCollectionBase. Building and
 * syncing the item views all happen in the base class, since nothing here overrides them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A ShadeGroupSensorAssociationModelViewCollection is a collection of ShadeGroupSensorAssociationModelViews
/// </summary>
[BelridorLoggingAttribute]
public class ShadeGroupSensorAssociationModelViewCollection : ModelViewCollectionBase<ShadeGroupSensorAssociation, ShadeGroupSensorAssociationModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="shadeGroupSensorAssociationModelViewCollection">The shadeGroupSensorAssociationCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public ShadeGroupSensorAssociationModelViewCollection(BelridorObservableReadOnlyCollection<ShadeGroupSensorAssociation> shadeGroupSensorAssociationModelViewCollection, DomainObjectModelViewBase ownerModelView)
        : base (shadeGroupSensorAssociationModelViewCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, taken from the shared BelridorLogging holder whenever the property is
    /// read, so ILogger entries carry this class as their category.
    /// </summary>
    private static ILogger<ShadeGroupSensorAssociationModelViewCollection> Log => BelridorLogging<ShadeGroupSensorAssociationModelViewCollection>.Log;
   #endregion Logging
}
