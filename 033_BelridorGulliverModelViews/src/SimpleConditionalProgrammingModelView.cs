/*
 * Handles a simple conditional program that can live under a domain, keypad button, sensor
 * connection, time-clock event, occupancy group or sensor event handler. It exposes the program's
 * variable as a model view. Occupancy re-programming and Reset are pushed down to the programming
 * model view of every conditional state. It also builds the where-programmed tree: children are
 * registered upward through the parents, then walked in Index order.
 */
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Collections.Specialized;

    public partial class SimpleConditionalProgrammingModelView : ProgrammingModelView,
        IParentModelViewType<DomainModelView, Domain>,
        IParentModelViewType<KeypadButtonModelView, KeypadButton>,
        IParentModelViewType<SensorConnectionModelViewBase, SensorConnection>,
        IParentModelViewType<TimeClockEventModelView, TimeClockEvent>,
        IParentModelViewType<OccupancyGroupModelView,OccupancyGroup>,
        IParentModelViewType<SensorEventHandlerModelView, SensorModeManager>
    {
        #region Properties
        public VariableModelView Variable
        {
            get
            {
                // Null when the programming model is not a SimpleConditionalProgrammingModel or
                // has no variable.
                SimpleConditionalProgrammingModel simpleConditionalProgrammingModel = ProgrammingModel as SimpleConditionalProgrammingModel;

                if (simpleConditionalProgrammingModel != null && simpleConditionalProgrammingModel.Variable != null)
                {
                    return ModelViewCache.GetModelView<VariableModelView>
                        (simpleConditionalProgrammingModel.Variable);
                }

                return null;
            }
        }

        /// <summary>
        /// The states of the simple conditional programming model, built on first read over its observable conditional states.
        /// </summary>
        public ConditionalStateModelViewCollection ConditionalStateModelViewCollection
        {
            get
            {
                if (this.conditionalStateModelViewCollection == null)
                {
                    this.conditionalStateModelViewCollection = new ConditionalStateModelViewCollection(((SimpleConditionalProgrammingModel)ProgrammingModel).ObservableConditionalStates, this);
                    this.conditionalStateModelViewCollection.CollectionChanged += conditionalStateModelViewCollection_CollectionChanged;
                }
                return this.conditionalStateModelViewCollection;
            }
        }

        private ConditionalStateModelViewCollection conditionalStateModelViewCollection;
        #endregion

        public override void SetPresetContainersAfterOccupancyProgrammingTypeChanged()
        {
            foreach (var aConditionalState in ConditionalStateModelViewCollection)
            {
                aConditionalState.ProgrammingModelView.SetPresetContainersAfterOccupancyProgrammingTypeChanged();
            }
        }

        public override void Reset()
        {
            // The base reset runs first, then each conditional state's programming is reset in
            // collection order.
            base.Reset();

            for (int counter = 0; counter < ConditionalStateModelViewCollection.Count; counter++)
            {
                ConditionalStateModelViewCollection[counter].ProgrammingModelView.Reset();
            }
        }

        public override void RemovePresetBeforeOccupancyProgrammingTypeChanged()
        {
            foreach (var aConditionalState in ConditionalStateModelViewCollection)
            {
                aConditionalState.ProgrammingModelView.RemovePresetBeforeOccupancyProgrammingTypeChanged();
            }
        }


        private void conditionalStateModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On an Add, only the first entry of NewItems gets
            // SetAllowHoldForProgrammingModelType. Other actions such as Remove or Reset are
            // ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ((ConditionalStateModelView)e.NewItems[0]).ProgrammingModelView.SetAllowHoldForProgrammingModelType();
            }

        }

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A child already in the list is ignored, which stops the upward registration from
            // repeating. On its first add, this object registers itself with its parent, so the
            // chain climbs until it reaches a model view with no parent.
            if (!ChildItemsForWhereProgrammed.Contains(child))
            {
                ChildItemsForWhereProgrammed.Add(child);

                if (ParentModelView != null)
                {
                    ParentModelView.AddChildToList(this, WhereProgrammedDisplayObjectTypeConversion.GetDisplayObjectFromObjectType(this));
                }
            }
        }

        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // This type reports itself as unsupported, so it adds no node of its own. Its children
            // are attached directly under the node passed in.
            if (this.IsSupportedInWhereProgrammedTree())
            {
                treeNode = treeNode.AddChildNode();
                treeNode.DisplayText = this.WhereProgrammedDisplayString();
            }

            // Children are visited in ascending Index order, with ties left in their list order.
            // The list is sorted into a copy before the walk.
            this.ChildItemsForWhereProgrammed.OrderBy<DomainObjectModelViewBase, int>(i => i.Index).ToList().ForEach(delegate(DomainObjectModelViewBase childItem)
            {
                childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
            });
        }
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            return false;
        }
    }
}
