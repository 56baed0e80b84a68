/*
 * Wraps a read-only observable collection of AvailableOption domain objects as
 * AvailableOptionModelViews for the model view that owns them. The constructor forwards both
 * arguments unchanged to ModelViewCollectionBase. Building and syncing the option views is
 * therefore left entirely to the base class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// The available option collection is a collection of available options.
/// </summary>
[BelridorLoggingAttribute]
public class AvailableOptionModelViewCollection : ModelViewCollectionBase<AvailableOption, AvailableOptionModelView>
{
    #region Constructors

    /// <summary>
    /// Constructs a new AvailableOptionCollection.
    /// </summary>
    /// <param name="availableOptionCollection">The list of available options.</param>
    /// <param name="ownerModelView">The modelView that owns this collection.</param>
    public AvailableOptionModelViewCollection(BelridorObservableReadOnlyCollection<AvailableOption> availableOptionCollection, DomainObjectModelViewBase ownerModelView)
        : base (availableOptionCollection, ownerModelView) 
    {
    }
    #endregion Constructors
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging on every access of the property.
    /// </summary>
    private static ILogger<AvailableOptionModelViewCollection> Log => BelridorLogging<AvailableOptionModelViewCollection>.Log;
   #endregion Logging
}
