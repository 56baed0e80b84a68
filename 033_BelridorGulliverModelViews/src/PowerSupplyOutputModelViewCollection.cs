/*
 * Wraps a read-only observable collection of PowerSupplyOutput domain objects as
 * PowerSupplyOutputModelViews for an owning model view. The only constructor forwards both
 * arguments to ModelViewCollectionBase unchanged. Which item views exist, and when they are
 * created, is therefore decided by the base class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A PowerSupplyOutputModelViewCollection is a collection of PowerSupplyOutputModelViews. 
/// </summary>
[BelridorLoggingAttribute]
public class PowerSupplyOutputModelViewCollection : ModelViewCollectionBase<PowerSupplyOutput, PowerSupplyOutputModelView>
{
    #region Constructors
    /// <summary>
    /// Constructs a new PowerSupplyOutputModelViewCollection
    /// </summary>
    /// <param name="powerSupplyOutputCollection">The PowerSupplyOutputCollection</param>
    /// <param name="ownerModelView">The owner modelview</param>
    public PowerSupplyOutputModelViewCollection(BelridorObservableReadOnlyCollection<PowerSupplyOutput> powerSupplyOutputCollection, DomainObjectModelViewBase ownerModelView) 
        : base (powerSupplyOutputCollection, ownerModelView) 
    {
    }
    #endregion Constructors
    #region Logging
    
    /// <summary>
    /// Logger with this class as its category, obtained from BelridorLogging whenever the property
    /// is evaluated.
    /// </summary>
    private static ILogger<PowerSupplyOutputModelViewCollection> Log => BelridorLogging<PowerSupplyOutputModelViewCollection>.Log;
   #endregion Logging
}
