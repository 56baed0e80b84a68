/*
 * Presents an and/or grouping of evaluations; its child model views are wrapped lazily from the
 * domain's observable list.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class RelationshipModelView : EvaluationBaseModelView, IParentModelViewType<RelationshipModelView, Relationship>
{
    internal Relationship Relationship => (Relationship)DomainObject;

    private EvaluationBaseModelViewCollection childEvaluations;

    public EvaluationBaseModelViewCollection ChildEvaluations
    {
        get
        {
            if (childEvaluations == null)
            {
                childEvaluations = new EvaluationBaseModelViewCollection(Relationship.ObservableEvaluations, this);
            }

            return childEvaluations;
        }
    }

    internal override void GetInOrderConditionList(ThreadSafeObservableCollection<ConditionModelView> conditionsInOrder)
    {
        // Depth-first over the children in list order, so only leaves reach the list:
        // Relationship(A, Relationship(B, C)) yields [A, B, C].
        foreach (EvaluationBaseModelView evaluation in ChildEvaluations)
        {
            evaluation.GetInOrderConditionList(conditionsInOrder);
        }
    }
}
