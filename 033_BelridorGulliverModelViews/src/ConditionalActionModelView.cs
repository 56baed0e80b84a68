/*
 * Presents a conditional action: a root condition tree, a pending and/or operator for the next
 * condition, the triggers that run from it, and one "add condition" row. The tree is flattened
 * into conditionsCollection for display. addConditionRow holds at most one DummyConditionObject.
 * PrepareConditionCollection rebuilds both when the model view is made, after each add or cancel
 * and whenever the domain Condition changes; CompositeItemSourceCollection shows them and the
 * triggers. LastConditionModelView tracks the final flattened condition.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ModelViews;

public class ConditionalActionModelView : ActionBaseModelView, IParentModelViewType<TriggerModelView, Trigger>
{
    internal ConditionalAction ConditionAction => (ConditionalAction)DomainObject;

    public EvaluationOperator NextConditionOperator
    {
        get
        {
            return nextConditionOperator;
        }
        set
        {
            // Any change to the pending operator shows the add row, so a condition can be picked
            // to join with it.
            if (nextConditionOperator != value)
            {
                nextConditionOperator = value;
                AddNewDummyCondition();
                RaisePropertyChangedEvent("NextConditionOperator");
            }
        }
    }

    public CompositeCollection CompositeItemSourceCollection { get; private set; }

    private TriggerModelViewCollection triggerModelViewCollection;

    public TriggerModelViewCollection TriggerModelViewCollection
    {
        get
        {
            if (triggerModelViewCollection == null)
            {
                triggerModelViewCollection = new TriggerModelViewCollection(ConditionAction.ObservableTriggers, this);
            }

            return triggerModelViewCollection;
        }
    }

    public EvaluationBaseModelView Condition
    {
        get
        {
            // Relationships map to RelationshipModelView, and both real and dummy conditions map
            // to ConditionModelView. Any other type, or no condition, yields null, which the add
            // and delete logic treat as an empty tree.
            if (ConditionAction.Condition != null)
            {
                switch (ConditionAction.Condition.ObjectType)
                {
                    case ObjectType.Relationship:
                        return ModelViewCache.GetModelView<RelationshipModelView>(ConditionAction.Condition);
                    case ObjectType.Condition:
                    case ObjectType.DummyCondition:
                        return ModelViewCache.GetModelView<ConditionModelView>(ConditionAction.Condition);
                }
            }

            return null;
        }
    }

    public string Notes
    {
        get { return ConditionAction.Notes; }
        set { ConditionAction.Notes = value; }
    }

    /// <summary>
    /// Leaf conditions in tree order, refilled from scratch by PrepareConditionCollection.
    /// </summary>
    internal ObservableModelViewCollection<ConditionModelView> conditionsCollection = new ObservableModelViewCollection<ConditionModelView>();
    /// <summary>
    /// Holds zero or one placeholder, because every add clears it first.
    /// </summary>
    internal ThreadSafeObservableCollection<DummyConditionObject> addConditionRow = new ThreadSafeObservableCollection<DummyConditionObject>();

    private ConditionModelView lastConditionModelView;

    public ConditionModelView LastConditionModelView
    {
        get
        {
            return lastConditionModelView;
        }
        private set
        {
            if (lastConditionModelView != value)
            {
                lastConditionModelView = value;
                RaisePropertyChangedEvent("LastConditionModelView");
            }
        }
    }

    private EvaluationOperator nextConditionOperator;

    public void AddNewCondition(IConditionObjectWrapper wrapperObject)
    {
        // A ConditionType wrapper is replaced by its first item. Any other wrapper is cast with
        // as, which gives null if it is not a ConditionObjectWrapper.
        ConditionObjectWrapper localConditionObjectWrapperObject = (wrapperObject is ConditionType) ?
                                        (wrapperObject.GetItems()[0] as ConditionObjectWrapper) :
                                        (wrapperObject as ConditionObjectWrapper);
        try
        {
            // With no tree, the domain action creates the root; otherwise the new condition joins
            // the existing root with the pending operator.
            if (Condition == null)
            {
                ConditionAction.AddNewCondition(localConditionObjectWrapperObject);
            }
            else
            {
                Condition.AppendCondition(NextConditionOperator, localConditionObjectWrapperObject);
            }
        }
        catch (PreValidationException)
        {
            throw;
        }
        finally
        {
            // Runs even when validation throws. The field is reset directly rather than through
            // the setter, so no new add row is created. The rebuild then drops the add row once a
            // condition exists.
            nextConditionOperator = EvaluationOperator.NoOperator;
            RaisePropertyChangedEvent("NextConditionOperator");
            PrepareConditionCollection();
        }
    }

    public void AddFalseTrigger()
    {
        ConditionAction.AddFalseTrigger();
    }

    public void DeleteDummyRow()
    {
        // Cancelling the add row of an action with no condition deletes the whole action.
        // Otherwise the pending operator is dropped and the list is rebuilt, which hides the row.
        if (Condition == null)
        {
            Delete();
        }
        else
        {
            nextConditionOperator = EvaluationOperator.NoOperator;
            RaisePropertyChangedEvent("NextConditionOperator");
            PrepareConditionCollection();
        }
    }

    public void Invalidate()
    {
        // Invalidates every leaf condition, then recurses into conditional actions nested under
        // this action's triggers, so the whole subtree is covered.
        foreach (ConditionModelView condition in conditionsCollection)
        {
            condition.Condition.Invalidate();
        }

        foreach (ConditionalActionModelView subConditionAction in TriggerModelViewCollection
                                                                  .SelectMany(i => i.ActionModelViewCollection)
                                                                  .Where(i => i.ObjectType == ObjectType.ConditionalAction)
                                                                  .Select(i => i as ConditionalActionModelView))
        {
            subConditionAction.Invalidate();
        }
    }

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
        // The action's children as its tree shows them: the flattened conditions, the add row and the
        // triggers. PrepareConditionCollection refills the first two in place where the conditions change.
        conditionsCollection.CollectionChanged += conditionsCollection_CollectionChanged;
        CompositeItemSourceCollection = new CompositeCollection
        {
            new CollectionContainer { Collection = conditionsCollection },
            new CollectionContainer { Collection = addConditionRow },
            new CollectionContainer { Collection = TriggerModelViewCollection },
        };
        PrepareConditionCollection();
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);
        if (e.PropertyName == "Condition")
        {
            PrepareConditionCollection();
        }
    }

    internal void PrepareConditionCollection()
    {
        addConditionRow.Clear();
        // The add row appears when the tree is empty or an operator is pending, and
        // LastConditionModelView is cleared first. Example: with condition A and And pending, the
        // result is the add row plus the list [A], and LastConditionModelView ends as A.
        if ((Condition == null) || (NextConditionOperator != EvaluationOperator.NoOperator))
        {
            LastConditionModelView = null;
            AddNewDummyCondition();
        }

        // When a tree exists, the flattened list is refilled and its last item becomes
        // LastConditionModelView.
        conditionsCollection.Clear();
        if (Condition != null)
        {
            Condition.GetInOrderConditionList(conditionsCollection);

            LastConditionModelView = conditionsCollection.LastOrDefault();
        }
    }

    private void AddNewDummyCondition()
    {
        addConditionRow.Clear();
        addConditionRow.Add(new DummyConditionObject(this));
    }

    private void conditionsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            LastConditionModelView = conditionsCollection.LastOrDefault();
        }
    }
}

/// <summary>
/// Placeholder row for adding a condition: it reports ObjectType Condition, starts in Add mode and
/// keeps a reference to the owning conditional action.
/// </summary>
public class DummyConditionObject : ModelViewBase
{
    public new ObjectType ObjectType => ObjectType.Condition;

    public ConditionalActionModelView ConditionalActionModelView { get; private set; }

    internal DummyConditionObject(ConditionalActionModelView conditionalActionModelView)
    {
        InitializeMyself();
        Mode = ModelViewModes.Add;
        this.ConditionalActionModelView = conditionalActionModelView;
    }
}
