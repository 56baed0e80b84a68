/*
 * Presents IntegrationPortAreaAssociation domain objects as
 * IntegrationPortAreaAssociationModelViews under an owning model view. The two-argument
 * constructor chains to the three-argument one with loadCollection set to true, so the default
 * path always asks the base class to load items immediately. The three-argument constructor passes
 * the flag unchanged to ModelViewCollectionBase. For example, new
 * IntegrationPortAreaAssociationModelViewCollection(items, owner) behaves exactly like passing
 * items, owner and true. Only a caller passing false defers loading, and it must then trigger the
 * load itself. No factory override exists, so item views come from the base class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A IntegrationPortAreaAssociationModelViewCollection is a collection of IntegrationPortAreaAssociationModelViews
/// </summary>
[BelridorLoggingAttribute]
public class IntegrationPortAreaAssociationModelViewCollection : ModelViewCollectionBase<IntegrationPortAreaAssociation, IntegrationPortAreaAssociationModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection of IntegrationPortAreaAssociationModelViews.
    /// </summary>
    /// <param name="integrationPortAreaAssociationCollection">The IntegrationPortAreaAssociationCollection</param>
    /// <param name="ownerModelView">The owner IntegrationPortAreaAssociationModelViewCollection</param>
    public IntegrationPortAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationPortAreaAssociation> integrationPortAreaAssociationCollection, DomainObjectModelViewBase ownerModelView)
        : this(integrationPortAreaAssociationCollection, ownerModelView, true) 
    {
    }
    /// <summary>
    /// Constructor - Constructs a new collection of IntegrationPortAreaAssociationModelViews.and is used when calling the insert/update stored procedures
    /// </summary>
    /// <param name="integrationPortAreaAssociationCollection">tThe IntegrationPortAreaAssociationCollection</param>
    /// <param name="ownerModelView">The owner IntegrationPortAreaAssociationModelViewCollection</param>
    /// <param name="loadCollection">Whether the collection needs to be loaded or be loaded later.
    /// NOTE: When loadCollection parameter is false, the caller is responsible to load the collection</param>
    public IntegrationPortAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationPortAreaAssociation> integrationPortAreaAssociationCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
        : base (integrationPortAreaAssociationCollection, ownerModelView, loadCollection) 
    {
    }
     #endregion Constructor
     #region Logging
    
    /// <summary>
    /// Logger for this class, taken from BelridorLogging each time the property is read, with this
    /// type as its category.
    /// </summary>
    private static ILogger<IntegrationPortAreaAssociationModelViewCollection> Log => BelridorLogging<IntegrationPortAreaAssociationModelViewCollection>.Log;
   #endregion Logging
}
