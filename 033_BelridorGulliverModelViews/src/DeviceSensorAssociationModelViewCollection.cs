/*
 * Presents DeviceSensorAssociation domain objects as DeviceSensorAssociationModelViews under an
 * owning model view. There are two constructors. The two-argument one forwards only the domain
 * collection and the owner, so the base class alone decides whether items are loaded at once. The
 * three-argument one passes a loadCollection flag through unchanged, so a caller can create the
 * wrapper first and fill it at a point of its own choosing. Nothing here reads the flag; its
 * effect lives entirely in ModelViewCollectionBase. Item views come from the base class's default
 * factory, because no override is present.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A DeviceSensorAssociationModelViewCollection is a collection of DeviceSensorAssociationModelViews
/// </summary>
[BelridorLoggingAttribute]
public class DeviceSensorAssociationModelViewCollection : ModelViewCollectionBase<DeviceSensorAssociation, DeviceSensorAssociationModelView>
{
    #region Constructor
    /// <summary>
    /// Constructor - Constructs a new collection and is used when calling the insert bill of materials stored procedures
    /// </summary>
    /// <param name="deviceSensorAssociationModelViewCollection">List of device sensor association domain objects.</param>
    /// <param name="ownerModelView">DeviceSensorAssociationModelViewCollection Model View</param>
    public DeviceSensorAssociationModelViewCollection(BelridorObservableReadOnlyCollection<DeviceSensorAssociation> deviceSensorAssociationModelViewCollection, DomainObjectModelViewBase ownerModelView)
        : base (deviceSensorAssociationModelViewCollection, ownerModelView) 
    {
    }
    /// <summary>
    /// Constructor - Constructs a new collection
    /// </summary>
    /// <param name="deviceSensorAssociationModelViewCollection">List of device sensor association domain objects</param>
    /// <param name="ownerModelView">DeviceSensorAssociationModelViewCollection Model View</param>
    /// <param name="loadCollection">Whether the collection needs to be loaded or be loaded later.
    /// NOTE: When loadCollection parameter is false, the caller is responsible to load the collection</param>
    public DeviceSensorAssociationModelViewCollection(BelridorObservableReadOnlyCollection<DeviceSensorAssociation> deviceSensorAssociationModelViewCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
        : base (deviceSensorAssociationModelViewCollection, ownerModelView, loadCollection) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging on every access of the property; nothing is
    /// cached here.
    /// </summary>
    private static ILogger<DeviceSensorAssociationModelViewCollection> Log => BelridorLogging<DeviceSensorAssociationModelViewCollection>.Log;
   #endregion Logging
}
