/*
 * Wraps a read-only observable collection of ProgrammingModel domain objects as
 * ProgrammingModelViews for an owning model view. The single constructor forwards both arguments
 * to ModelViewCollectionBase. Because nothing is overridden, the base class alone builds and keeps
 * the item views in step with the domain collection.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A ProgrammingModelViewCollection is a collection of ProgrammingModelViews
/// </summary>
[BelridorLoggingAttribute]
public class ProgrammingModelViewCollection : ModelViewCollectionBase<ProgrammingModel, ProgrammingModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="programmingModelCollection">The programmingModelCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public ProgrammingModelViewCollection(BelridorObservableReadOnlyCollection<ProgrammingModel> programmingModelCollection, DomainObjectModelViewBase ownerModelView)
        : base (programmingModelCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger categorised under this class, obtained from BelridorLogging whenever the property is
    /// read.
    /// </summary>
    private static ILogger<ProgrammingModelViewCollection> Log => BelridorLogging<ProgrammingModelViewCollection>.Log;
   #endregion Logging
}
