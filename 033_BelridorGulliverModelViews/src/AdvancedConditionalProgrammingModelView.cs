/*
 * Presents conditional programming whose parent model view may be a keypad button, time clock
 * event or occupancy group, exposing its local scenes, its triggers and a filtered trigger list
 * for display. The scene and trigger collections are built lazily from the domain model's
 * observable lists on first read. The visible list hides the Evaluation trigger while the parent
 * occupancy group is in Vacancy mode. SetPresetContainersAfterOccupancyProgrammingTypeChanged
 * keeps it in step after a mode change, and deletion clears it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews;

public class AdvancedConditionalProgrammingModelView : ProgrammingModelView, IParentModelViewType<KeypadButtonModelView, KeypadButton>, IParentModelViewType<TimeClockEventModelView, TimeClockEvent>, IParentModelViewType<OccupancyGroupModelView, OccupancyGroup>

{
    internal AdvancedConditionalProgrammingModel AdvancedConditionalProgrammingModel => (AdvancedConditionalProgrammingModel)DomainObject;

    private PresetModelViewCollection childSceneCollection;

    public PresetModelViewCollection ChildSceneCollection
    {
        get
        {
            if (childSceneCollection == null)
            {
                childSceneCollection = new PresetModelViewCollection(AdvancedConditionalProgrammingModel.ObservableScenes, this);
            }

            return childSceneCollection;
        }
    }

    private TriggerModelViewCollection triggerModelViewCollection;

    public TriggerModelViewCollection TriggerModelViewCollection
    {
        get
        {
            if (triggerModelViewCollection == null)
            {
                triggerModelViewCollection = new TriggerModelViewCollection(AdvancedConditionalProgrammingModel.ObservableTriggers, this);
            }

            return triggerModelViewCollection;
        }
    }

    private ObservableCollection<TriggerModelView> visibleTriggerModelViewCollection;

    public ObservableCollection<TriggerModelView> VisibleTriggerModelViewCollection
    {
        get
        {
            if (visibleTriggerModelViewCollection == null)
            {
                visibleTriggerModelViewCollection = new ObservableCollection<TriggerModelView>();
                // Built once, on first read. An Evaluation trigger is left out only when the
                // parent is an occupancy group in Vacancy mode; for example, triggers [Evaluation,
                // X] then show as [X]. Later changes to the full trigger list are not copied here.
                foreach (TriggerModelView trigger in TriggerModelViewCollection)
                {
                    if (ParentModelView.ObjectType != ObjectType.OccupancyGroup ||
                        ((OccupancyGroupModelView)ParentModelView).OccupancyProgrammingType != OccupancyProgrammingType.Vacancy ||
                        trigger.TriggerType != TriggerType.Evaluation)
                    {
                        visibleTriggerModelViewCollection.Add(trigger);
                    }
                }
            }

            return visibleTriggerModelViewCollection;
        }
    }

    internal void UpdateTriggersName()
    {
        // Changes no data; raising DisplayName on each trigger makes its bound label re-read.
        foreach (TriggerModelView trigger in TriggerModelViewCollection)
        {
            trigger.OnPropertyChanged("DisplayName");
        }
    }

    public PresetModelView AddNewLocalPreset()
    {
        // The domain model creates the preset, and the cached model view for it is returned.
        return ModelViewCache.GetModelView<PresetModelView>(AdvancedConditionalProgrammingModel.AddNewPreset());
    }

    public override void Reset()
    {
        // The base reset runs before the preset assignments are cleared.
        base.Reset();
        ClearPresetAssignments();
    }

    public override void SetPresetContainersAfterOccupancyProgrammingTypeChanged()
    {
        // Only occupancy group parents are handled. Vacancy removes the Evaluation trigger, and
        // any other type inserts it at the front when absent. First throws if the full list has no Evaluation
        // trigger.
        if (ParentModelView.ObjectType == ObjectType.OccupancyGroup)
        {
            if ((ParentModelView as OccupancyGroupModelView).OccupancyProgrammingType == OccupancyProgrammingType.Vacancy)
            {
                VisibleTriggerModelViewCollection.Remove(TriggerModelViewCollection.First(trigger => trigger.TriggerType == TriggerType.Evaluation));
            } else
            {
                TriggerModelView evaluationTrigger = TriggerModelViewCollection.First(trigger => trigger.TriggerType == TriggerType.Evaluation);
                if (!VisibleTriggerModelViewCollection.Contains(evaluationTrigger))
                {
                    VisibleTriggerModelViewCollection.Insert(0, evaluationTrigger);
                }
            }
        }
    }

    protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);
        // On deletion the visible list is emptied, so the screens stop showing its triggers.
        if (e.PropertyName == "IsDeleted")
        {
            VisibleTriggerModelViewCollection.Clear();
        }
    }

    public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
    {
        // Nodes outside the Sensors view get a localized suffix in parentheses appended to their
        // text.
        if (displayObjectType != WhereProgrammedDisplayObjectType.Sensors)
        {
            treeNode.DisplayText += string.Format(" ({0})", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WhereProgrammed_Switch_local));
        }

        // Only triggers also listed in ChildItemsForWhereProgrammed are visited, in trigger
        // collection order, and each adds to the same node.
        TriggerModelViewCollection.Where(i => ChildItemsForWhereProgrammed.Contains(i)).ToList().ForEach(childItem =>
        {
            childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
        });
    }
}
