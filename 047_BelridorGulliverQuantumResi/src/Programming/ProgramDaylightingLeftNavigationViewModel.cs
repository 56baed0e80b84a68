/*
 * Drives the daylighting area tree and its Previous and Next links, moving only between leaf areas
 * that hold daylight sensors or in-fixture daylighting loads. When the program action changes to
 * ProgramDaylightingSensors, it selects the first such leaf. Any change of the selected node
 * refreshes both commands and passes through SelectedArea. That setter publishes a deselection for
 * the old area and, for a leaf, a selection event that the in-fixture daylighting tree view model
 * listens for. Nodes are marked as selected and expanded per UI context, and ancestors up to the
 * root are expanded so the chosen leaf can be seen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ProgramDaylightingLeftNavigationViewModel : TreeViewModel
    {
        #region Fields
        private AreaModelView selectedArea;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the select next area command.
        /// </summary>
        /// <value>
        /// The select next area command.
        /// </value>
        public ICommand SelectNextAreaCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the select previous area command.
        /// </summary>
        /// <value>
        /// The select previous area command.
        /// </value>
        public ICommand SelectPreviousAreaCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the source collection.
        /// </summary>
        /// <value>
        /// The source collection.
        /// </value>
        public override ICollection SourceCollection
        {
            get
            {
                // Each read marks the first top-level area as expanded in this context before
                // returning the collection, so the collection must hold at least one area.
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0].IsExpanded[UIContext] = true;
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection;
            }
        }

        private AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            set
            {
                // The old area's deselection is published before the field changes, so subscribers
                // still receive the area being left. Example: moving from leaf A to non-leaf B
                // publishes a deselection for A but no selection for B.
                if (value != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        var args = new UIEventArgs(QuantumResiUIContext.ProgramDaylightingAreaTree, selectedArea);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                    }

                    selectedArea = value;

                    // Only leaf areas are announced as selected.
                    if (selectedArea != null && selectedArea.IsLeaf)
                    {
                        var args = new UIEventArgs(QuantumResiUIContext.ProgramDaylightingAreaTree, selectedArea);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    }

                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when [selected node changed].
        /// </summary>
        protected override void SelectedNodeChanged()
        {
            // Both commands depend on the selected node, so their can-execute state is refreshed
            // on every change. A node that is not an AreaModelView clears SelectedArea.
            base.SelectedNodeChanged();
            RaiseCanExecuteChanged(SelectNextAreaCommand);
            RaiseCanExecuteChanged(SelectPreviousAreaCommand);
            SelectedArea = SelectedNode as AreaModelView;
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter limits the handler to switches to the daylighting sensors action; other
            // actions are ignored.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                    OnProgramActionChanged, args => args.Data == ProgramAction.ProgramDaylightingSensors);

        }
        /// <summary>
        /// Configure commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each command is paired with its can-execute check, and both use the same filtered
            // leaf search as the move itself.
            SelectNextAreaCommand = new DelegateCommand<object>(SelectNextArea, CanSelectNextArea);
            SelectPreviousAreaCommand = new DelegateCommand<object>(SelectPreviousArea, CanSelectPreviousArea);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Walks upward and expands every ancestor except the root, which is never expanded here.
        /// Example: for Root &gt; Floor1 &gt; RoomA, selecting RoomA calls this with Floor1, which
        /// is expanded, and the walk stops at Root.
        /// </summary>
        private void ExpandParent(AreaModelView areaModelView)
        {
            //If the area is not the root node then expand it and keep expanding its parent
            if (!areaModelView.IsRoot)
            {
                areaModelView.IsExpanded[UIContext] = true;
                ExpandParent(areaModelView.ParentAreaModelView);
            }
        }

        /// <summary>
        /// Determines whether this instance [can select next area] the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>
        /// <c>true</c> if this instance [can select next area] the specified sender; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanSelectNextArea(object sender)
        {
            // The command is enabled only if a later leaf passing IsAreaValidForTree exists.
            return SelectedNode != null && GetNextLeafNode((AreaModelView)SelectedNode) != null;
        }

        /// <summary>
        /// Selects the next area.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected void SelectNextArea(object parameter)
        {
            // The old node's IsSelected flag is cleared before the new one is set, so only one
            // node is flagged in this context. The node's parent chain is then expanded so the new
            // leaf is visible.
            if (SelectedNode != null)
            {
                AreaModelView areaModelView = GetNextLeafNode((AreaModelView)SelectedNode);
                if (areaModelView != null)
                {
                    ((AreaModelView)SelectedNode).IsSelected[UIContext] = false;
                    areaModelView.IsSelected[UIContext] = true;
                    SelectedNode = areaModelView;
                }
            }

            //Expand the parent node
            ExpandParent(((AreaModelView)SelectedNode).ParentAreaModelView);
        }

        private AreaModelView GetNextLeafNode(AreaModelView areaModelView)
        {
            // Starts from the leaf after the given area and skips leaves without daylighting. It
            // returns null once the leaf sequence ends.
            AreaModelView nextLeafNode = areaModelView.GetNextLeafNode();
            //If the next leaf node is valid for the tree (which would mean that it contains daylighting), select it
            while (nextLeafNode != null)
            {
                if (IsAreaValidForTree(nextLeafNode))
                {
                    break;
                }
                else
                {
                    nextLeafNode = nextLeafNode.GetNextLeafNode();
                }
            }

            return nextLeafNode;
        }

        /// <summary>
        /// Determines whether this instance [can select previous area] the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>
        /// <c>true</c> if this instance [can select previous area] the specified sender; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanSelectPreviousArea(object sender)
        {
            // The command is enabled only if an earlier leaf passing IsAreaValidForTree exists.
            return SelectedNode != null && GetPrevLeafNode((AreaModelView)SelectedNode) != null;
        }

        /// <summary>
        /// Selects the previous area.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected void SelectPreviousArea(object parameter)
        {
            // Mirrors SelectNextArea but moves toward earlier leaves.
            if (SelectedNode != null)
            {
                AreaModelView areaModelView = GetPrevLeafNode((AreaModelView)SelectedNode);
                if (areaModelView != null)
                {
                    ((AreaModelView)SelectedNode).IsSelected[UIContext] = false;
                    areaModelView.IsSelected[UIContext] = true;
                    SelectedNode = areaModelView;
                }
            }

            //Expand the parent node
            ExpandParent(((AreaModelView)SelectedNode).ParentAreaModelView);
        }

        private AreaModelView GetPrevLeafNode(AreaModelView areaModelView)
        {
            // Mirrors GetNextLeafNode and walks backward. Example: for leaves L1 (sensor), L2
            // (none) and L3, moving back from L3 skips L2 and returns L1.
            AreaModelView nextLeafNode = areaModelView.GetPreviousLeafNode();
            //If the previous leaf node is valid for the tree (which would mean that it contains daylighting), select it
            while(nextLeafNode != null)
            {
                if (IsAreaValidForTree(nextLeafNode))
                {
                    break;
                }
                else
                {
                    nextLeafNode = nextLeafNode.GetPreviousLeafNode();
                }
            }

            return nextLeafNode;
        }
    
        /// <summary>
        /// Called when [program action changed].
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
        {
            // Selection comes first so that the command refresh below sees the new node.
            SelectFirstLeafAreaWithDaylightSensors();

            RaiseCanExecuteChanged(SelectNextAreaCommand);
            RaiseCanExecuteChanged(SelectPreviousAreaCommand);
        }

        /// <summary>
        /// Selects the first leaf area with daylighting.
        /// </summary>
        private void SelectFirstLeafAreaWithDaylightSensors()
        {
            // The root itself is tested first and is accepted only if it is a leaf with
            // daylighting; otherwise the walk moves through the leaves in order.
            AreaModelView areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            //Select the first available leaf area that contains daylighting
            while (areaModelView != null)
            {
                if (IsAreaValidForTree(areaModelView))
                {
                    break;
                }
                else
                {
                    areaModelView = areaModelView.GetNextLeafNode();
                }
            }

            // Set even when no leaf qualifies, which leaves the tree with no selection.
            SelectedNode = areaModelView;
            if (SelectedNode != null)
            {
                SelectedNode.IsSelected[UIContext] = true;

                // Expands the ancestors so the first qualifying leaf is visible.
                ExpandParent(((AreaModelView)SelectedNode).ParentAreaModelView);
            }
        }

        private bool IsAreaValidForTree(AreaModelView area)
        {
            // A leaf qualifies if it has at least one descendant daylighting sensor or in-fixture
            // daylighting zonable.
            return area.IsLeaf && (area.DescendantDaylightingSensors.Count > 0 || area.DescendantInFixtureDaylightingZonableCount > 0);
        }
        #endregion
    }
}
