/*
 * Base for nodes of a condition tree, either a Relationship grouping or a leaf Condition. It
 * passes the operator through to the domain object. Subclasses override two hooks, the replacement
 * callback and in-order flattening. AppendCondition routes a new condition to whichever domain
 * type this node wraps.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class EvaluationBaseModelView : DomainObjectModelViewBase, 
                                       IParentModelViewType<RelationshipModelView, Relationship>,
                                       IParentModelViewType<ConditionalActionModelView, ConditionalAction>
{
    internal EvaluationBase EvaluationBase => (EvaluationBase)DomainObject;

    public EvaluationOperator EvaluationOperator
    {
        get { return EvaluationBase.EvaluationOperator; }
        set
        {
            // Setting the operator calls the replacement hook afterwards; the base hook does
            // nothing.
            EvaluationBase.EvaluationOperator = value;
            UpdateParentConditionalActionWhenConditionReplaced();
        }
    }

    protected virtual void UpdateParentConditionalActionWhenConditionReplaced()
    {
    }

    internal virtual void GetInOrderConditionList(ThreadSafeObservableCollection<ConditionModelView> conditionsInOrder)
    {
    }

    internal void AppendCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper wrapperObject)
    {
        if (EvaluationBase is Relationship relationshipEvalBase)
        {
            relationshipEvalBase.AddNewCondition(evaluationOperator, wrapperObject);
        }
        else
        {
            // Anything that is not a Relationship is cast to Condition, and the cast throws if it
            // is neither.
            var conditionEvalBase = (Condition)EvaluationBase;
            conditionEvalBase.AddNewCondition(evaluationOperator, wrapperObject);
        }
    }
}
