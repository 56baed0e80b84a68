/*
 * Wraps a read-only observable collection of IntegrationPort domain objects as
 * IntegrationPortModelViews for an owning model view. The constructor forwards both arguments to
 * ModelViewCollectionBase unchanged. The base class's default factory produces the port views.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A IntegrationPortModelViewCollection is a collection of IntegrationPortModelViews
/// </summary>
[BelridorLoggingAttribute]
public class IntegrationPortModelViewCollection : ModelViewCollectionBase<IntegrationPort, IntegrationPortModelView>
{
    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="integrationPortCollection">The integrationPortCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public IntegrationPortModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationPort> integrationPortCollection, DomainObjectModelViewBase ownerModelView)
        : base (integrationPortCollection, ownerModelView) 
    {
    }
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging on every access.
    /// </summary>
    private static ILogger<IntegrationPortModelViewCollection> Log => BelridorLogging<IntegrationPortModelViewCollection>.Log;
   #endregion Logging
}
