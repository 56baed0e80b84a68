/*
 * Wraps a read-only observable collection of IntegrationCommand domain objects as
 * IntegrationCommandModelViews belonging to one owner model view. The constructor passes both
 * arguments straight to ModelViewCollectionBase. No factory override exists, so each command's
 * view is produced by the base class's default instantiation.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A IntegrationCommandModelViewCollection is a collection of IntegrationCommandModelViews
/// </summary>
[BelridorLoggingAttribute]
public class IntegrationCommandModelViewCollection : ModelViewCollectionBase<IntegrationCommand, IntegrationCommandModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="integrationCommandCollection">The integrationCommandCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public IntegrationCommandModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationCommand> integrationCommandCollection, DomainObjectModelViewBase ownerModelView)
        : base (integrationCommandCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class; the property asks BelridorLogging for it each time it is read.
    /// </summary>
    private static ILogger<IntegrationCommandModelViewCollection> Log => BelridorLogging<IntegrationCommandModelViewCollection>.Log;
   #endregion Logging
}
