/*
 * Presents EvaluationBase domain objects as EvaluationBaseModelViews, selecting a concrete view
 * type per item. The constructor hands the domain collection and the owner to
 * ModelViewCollectionBase. The factory override below decides which view each evaluation gets.
 * Views are fetched through ModelViewCache rather than being constructed directly.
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
/// A EvaluationBaseModelViewCollection is a collection of EvaluationBaseModelViews
/// </summary>
[BelridorLoggingAttribute]
public class EvaluationBaseModelViewCollection : ModelViewCollectionBase<EvaluationBase, EvaluationBaseModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="evaluationBaseCollection">The evaluationBaseCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public EvaluationBaseModelViewCollection(BelridorObservableReadOnlyCollection<EvaluationBase> evaluationBaseCollection, DomainObjectModelViewBase ownerModelView)
        : base (evaluationBaseCollection, ownerModelView) 
    {
    }
     #endregion

    #region Protected methods
    /// <summary>
    /// Instantiates the modelview
    /// </summary>
    /// <param name="domainObject">The domain object</param>
    /// <returns>ModelView instance</returns>
    protected override EvaluationBaseModelView InstantiateModelView(EvaluationBase domainObject)
    {
        // Dispatches on the ObjectType tag. A Relationship gets a RelationshipModelView. For
        // example, an item tagged ScreenCondition falls through to the Condition case and gets a
        // plain ConditionModelView, so the two tags share one view type. A null item fails with
        // NullReferenceException before the switch.
        switch (domainObject.ObjectType)
        {
            case ObjectType.Relationship:
                return ModelViewCache.GetModelView<RelationshipModelView>(domainObject);
            case ObjectType.Condition:
            // ScreenCondition has no case body of its own; removing the Condition line below it
            // would send both tags to the ConditionModelView return regardless.
            case ObjectType.ScreenCondition:
                return ModelViewCache.GetModelView<ConditionModelView>(domainObject);
            default: 
                // Unrecognised tags throw a BelridorException with the localised invalid-evaluation
                // key, so the base class never receives a null view from this method.
                throw new BelridorException(I18NStringKey.Exception_InvalidEvaluationType);
        }
    }
    #endregion Protected methods
    #region Logging
    
    /// <summary>
    /// Logger for this class, read from BelridorLogging each time the property is evaluated.
    /// </summary>
    private static ILogger<EvaluationBaseModelViewCollection> Log => BelridorLogging<EvaluationBaseModelViewCollection>.Log;
   #endregion Logging
}
