/*
 * Presents IntegrationCommandSet domain objects as IntegrationCommandSetModelViews under an owning
 * model view. Although the owner parameter is called processorSystemModelView, it is typed
 * DomainObjectModelViewBase, so any model view of that base type is accepted and passed on. The
 * constructor forwards both arguments to ModelViewCollectionBase and overrides nothing.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A IntegrationCommandSetModelViewCollection is a collection of IntegrationCommandSetModelViews
/// </summary>
[BelridorLoggingAttribute]
public class IntegrationCommandSetModelViewCollection : ModelViewCollectionBase<IntegrationCommandSet, IntegrationCommandSetModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="integrationCommandSetCollection">The integrationCommandSetCollection</param>
    /// <param name="processorSystemModelView">The owner ProcessorSystemModelView</param>
    public IntegrationCommandSetModelViewCollection(BelridorObservableReadOnlyCollection<IntegrationCommandSet> integrationCommandSetCollection, DomainObjectModelViewBase processorSystemModelView)
        : base (integrationCommandSetCollection, processorSystemModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging whenever the property is evaluated.
    /// </summary>
    private static ILogger<IntegrationCommandSetModelViewCollection> Log => BelridorLogging<IntegrationCommandSetModelViewCollection>.Log;
   #endregion Logging
}
