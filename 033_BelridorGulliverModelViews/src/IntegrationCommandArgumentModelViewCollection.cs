/*
 * Presents IntegrationCommandArgument domain objects as IntegrationCommandArgumentModelViews. The
 * owner parameter is called integrationCommand but is typed DomainObjectModelViewBase, so the
 * compiler accepts any model view of that base type as the owner. Both arguments go straight to
 * ModelViewCollectionBase, which creates the item views the default way, since no override is
 * present.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A IntegrationCommandArgumentModelViewCollection is a collection of IntegrationCommandArgumentModelViews
/// </summary>
[BelridorLoggingAttribute]
public class IntegrationCommandArgumentModelViewCollection : ModelViewCollectionBase<IntegrationCommandArgument, IntegrationCommandArgumentModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="integrationCommandArgumentCollection">The integrationCommandArgumentCollection</param>
    /// <param name="integrationCommand">The owner integrationCommand</param>
    public IntegrationCommandArgumentModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationCommandArgument> integrationCommandArgumentCollection, DomainObjectModelViewBase integrationCommand)
        : base (integrationCommandArgumentCollection, integrationCommand) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging each time rather than stored, so entries are
    /// grouped under this type.
    /// </summary>
    private static ILogger<IntegrationCommandArgumentModelViewCollection> Log => BelridorLogging<IntegrationCommandArgumentModelViewCollection>.Log;
   #endregion Logging
}
