/*
 * Presents a mixed collection of ActionBase domain objects as ActionBaseModelViews, picking a
 * concrete view type for each item. The constructor only forwards the domain collection and the
 * owner to ModelViewCollectionBase. The override below is the factory the base class uses to turn
 * each domain action into its view.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A ActionModelViewCollection is a collection of ActionBaseModelViews
/// </summary>
[BelridorLoggingAttribute]
public class ActionModelViewCollection : ModelViewCollectionBase<ActionBase, ActionBaseModelView>
{
    /// <summary>
    /// Constructs a new Action collection.
    /// </summary>
    /// <param name="actionBaseCollection">The actionBaseCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public ActionModelViewCollection(BelridorObservableReadOnlyCollection<ActionBase> actionBaseCollection, DomainObjectModelViewBase ownerModelView)
        : base (actionBaseCollection, ownerModelView) 
    {
    }

    #region Protected methods
    /// <summary>
    /// Instantiates the modelview
    /// </summary>
    /// <param name="domainObject">The domain object</param>
    /// <returns>ModelView instance</returns>
    protected override ActionBaseModelView InstantiateModelView(ActionBase domainObject)
    {
        // Chooses the view from the object's ObjectType tag rather than its runtime class. For
        // example, an item tagged DelayAction yields a DelayActionModelView fetched through
        // ModelViewCache.GetModelView. A null item throws NullReferenceException here, before any
        // case is tried.
        switch (domainObject.ObjectType)
        {
            case ObjectType.ExecutionAction:
                return ModelViewCache.GetModelView<ExecutionActionModelView>(domainObject);
            case ObjectType.ConditionalAction:
                return ModelViewCache.GetModelView<ConditionalActionModelView>(domainObject);
            case ObjectType.DelayAction:
                return ModelViewCache.GetModelView<DelayActionModelView>(domainObject);
            default: 
                // Any other tag, including a valid action type added later without a case here,
                // throws a BelridorException carrying the localised invalid-action key instead of
                // returning null.
                throw new BelridorException(I18NStringKey.Exception_InvalidActionType);
        }
    }
    #endregion Protected methods
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging whenever the property is read.
    /// </summary>
    private static ILogger<ActionModelViewCollection> Log => BelridorLogging<ActionModelViewCollection>.Log;
   #endregion Logging
}
