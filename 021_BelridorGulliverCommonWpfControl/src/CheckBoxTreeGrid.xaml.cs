/*
 * Shows a header row above a tree of ITreeViewItemWrapper nodes and supports step-by-step search
 * by name. BeginSearch records the root container and moves to the node after it. Each FindNext
 * walks the nodes depth-first from the stored position, selects the first one whose DisplayName
 * contains the search text (ignoring case), and then steps past it. The walk runs over
 * TreeViewItem containers, so GetNextItem briefly expands nodes, and where WPF has not yet
 * generated child containers it finishes the step later from a StatusChanged handler. The walk
 * ends when it comes back round to the root container.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A control that has column header text and a tree view with check boxes
    /// <br/>
    ///     It should be noted that the data-binding source collection for this control must be an instance of <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/>
    ///     <br/>If the data-binding source collection is an <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/>, any changes to the collection will be reflected
    ///       in the display of this control. If the collection is not observable, any changes to it must be followed by manual calls to <see cref="System.Windows.Controls.ItemsControl.Items.Refresh"/>
    ///       on this control's <see cref="System.Windows.Controls.TreeView"/> child control (accessible via the x:Name 'treeView' if XAML-declared)
    /// </summary>
    public partial class CheckBoxTreeGrid : UserControl, ISearchable
    {
        /// <summary>
        /// Fixed list used as the tree's ItemsSource; SetBindingSource fills it with at most one
        /// root.
        /// </summary>
        private List<ITreeViewItemWrapper> treeItems;
        private string searchString;
        /// <summary>
        /// Set once the walk reaches the root container again; after that, FindNext returns false
        /// until BeginSearch clears it.
        /// </summary>
        private bool cancelSearch;
        /// <summary>
        /// The container the next match test starts from. Null means either the end of the walk or
        /// a step waiting for containers to be generated.
        /// </summary>
        private ItemsControl currentSearchItem;
        private ItemsControl beginSearchItem;
        /// <summary>
        /// Set when SelectItem finds a match, so the deferred handler in GetNextItem does not run a
        /// second match test after one has already succeeded.
        /// </summary>
        private Boolean visited;

        public CheckBoxTreeGrid()
        {
            InitializeComponent();
            

            this.treeItems = new List<ITreeViewItemWrapper>();
            this.treeView.ItemsSource = this.treeItems;


            this.beginSearchItem = null;
            this.cancelSearch = false;
            this.visited = false;

        }

        private bool SelectItem()
        {
            bool continueSearch = true;

            // When the start position is the root itself, it is the last node of the walk, so only
            // it is tested.
            if (this.currentSearchItem == this.beginSearchItem)
            {
                this.cancelSearch = true;
            }

            while (continueSearch)
            {
                //Checking if current item contains the search string 
                TreeViewItem item = (TreeViewItem)this.currentSearchItem;

                if (item == null)
                {
                    return false;
                }

                // Both sides are upper-cased before the containment test, so the search text "net"
                // matches a node named "Network".
                if ((((ITreeViewItemWrapper)item.Header).DisplayName.ToUpper()).Contains(this.searchString.ToUpper()))
                {
                    TreeViewItem ancestor = Utilities.GetParentDependencyObject<TreeViewItem>(item);
                    while (ancestor != null)
                    {
                        ancestor.IsExpanded = true;
                        ancestor = Utilities.GetParentDependencyObject<TreeViewItem>(ancestor);
                    }
                    item.IsSelected = true;
                    item.BringIntoView();
                    item.Focus();
                    this.visited = true;
                    return true;
                }
                else
                {
                    if (this.cancelSearch)
                    {
                        continueSearch = false;
                    }
                    else
                    {
                        //Getting next item in tree view
                        this.currentSearchItem = this.GetNextItem(this.currentSearchItem, null);
                        // Arriving back at the root makes the root the last node to test, so the
                        // loop stops after checking it.
                        if (this.currentSearchItem == this.beginSearchItem)
                        {
                            this.cancelSearch = true;
                        }
                        // A null next item is either the end of the walk or a step handed to the
                        // StatusChanged handler, so this call stops and the handler carries on.
                        if (this.currentSearchItem == null)
                        {
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the container after currentItem in depth-first order. With previousItemChecked
        /// null, it tries currentItem's first child and otherwise its next sibling. With
        /// previousItemChecked set, it is climbing up from a finished subtree and looks only for
        /// currentItem's next sibling. Once the climb passes the top-level node, the call with a
        /// null currentItem returns that node, which BeginSearch recorded as beginSearchItem.
        /// Passing null for both arguments throws ArgumentException.
        /// </summary>
        private ItemsControl GetNextItem(ItemsControl currentItem, ItemsControl previousItemChecked)
        {
            EventHandler eh;
            int currentItemIndex = 0;

            if (previousItemChecked == null)
            {
                if (currentItem == null)
                {
                    throw new ArgumentException();
                }
                
                if (currentItem.Items.Count > 0)
                {
                    //find next item among the children in the tree view control
                    TreeViewItem selectedItem;
                    // The node is expanded so WPF creates its child containers; the earlier state
                    // is restored once the first child is found.
                    Boolean currentState = ((TreeViewItem)currentItem).IsExpanded;
                    ((TreeViewItem)currentItem).IsExpanded = true;
                    // Child containers may not exist yet. A StatusChanged handler finishes this
                    // step once they do, and null is returned for now.
                    if (currentItem.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        eh = null;
                        eh = delegate(object c, EventArgs d)
                        {
                            if (currentItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                // Once containers exist, the handler works out the next item, runs
                                // the pending match test if no match was found yet, and collapses
                                // the node if that test fails.
                                this.currentSearchItem = this.GetNextItem(currentItem, previousItemChecked);
                                if (!visited)
                                {
                                    if (this.SelectItem())
                                    {
                                        this.currentSearchItem = this.GetNextItem(this.currentSearchItem, null);
                                    }
                                    else if (this.currentSearchItem != null)
                                    {
                                        ((TreeViewItem)currentItem).IsExpanded = false;
                                    }
                                }
                                // Unhooking here means the handler runs its work only once, after
                                // generation completes.
                                currentItem.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        // hook the event and return null
                        currentItem.ItemContainerGenerator.StatusChanged += eh;
                        return null;
                    }
                    else
                    {
                        selectedItem = currentItem.ItemContainerGenerator.ContainerFromItem(currentItem.Items[0]) as TreeViewItem; //because as coercion from Object to Treeviewitem
                        ((TreeViewItem)currentItem).IsExpanded = currentState;
                        return selectedItem;
                    }
                }
                else
                {
                    TreeViewItem parentItem = Utilities.GetParentDependencyObject<TreeViewItem>(currentItem);
                   
                    //finding the index of the current item in the second last level
                    if (parentItem != null)
                    {
                        foreach (var v in parentItem.Items)
                        {
                            // The counter goes up before the comparison, so when the loop breaks
                            // it already holds the next sibling's index. For children A, B, C with
                            // current item B, it ends at 2, pointing at C. Items are matched by
                            // reference between the container's Header and each data item; if none
                            // matches, the counter ends at the child count and the walk climbs.
                            ++currentItemIndex;
                            if (((TreeViewItem)currentItem).Header == v)
                            {
                                break;
                            }
                        }
                    }

                    //find next item. Next item could be another tree node at the second last level or one of its children.
                    if (parentItem != null && parentItem.Items.Count > currentItemIndex)
                    {
                        return parentItem.ItemContainerGenerator.ContainerFromItem(parentItem.Items[currentItemIndex]) as TreeViewItem;//because as coercion from Object to Treeviewitem
                    }
                    else
                    {
                        //cannot find next item at the second last level.  Moving to third last level
                        return this.GetNextItem(parentItem, currentItem);
                    }
                }
            }
            else
            {
                if (currentItem == null)
                {
                    // Climbed past the top: the top-level container passed in is returned, which
                    // the caller sees as having come back round to the start.
                    return previousItemChecked;
                }
                else
                {
                    //Condition when both the current Item and previousItemChecked are not null
                    //locating next item in the children of the parent node
                    TreeViewItem parentItem = Utilities.GetParentDependencyObject<TreeViewItem>(currentItem);
                    //finding the index of the current item
                    if (parentItem != null)
                    {
                        foreach (var v in parentItem.Items)
                        {
                            ++currentItemIndex;
                            if (((TreeViewItem)currentItem).Header == v)
                            {
                                break;
                            }
                        }
                    }

                    //find next item. Next item could be another tree node at the second last level or one of its children.
                    if (parentItem != null && parentItem.Items.Count > currentItemIndex)
                    {
                        return parentItem.ItemContainerGenerator.ContainerFromItem(parentItem.Items[currentItemIndex]) as TreeViewItem;//because as coercion from Object to Treeviewitem
                    }
                    else
                    {
                        //cannot find next item in the children of the parent node .  need to go to parent node to find its next sibling
                        return this.GetNextItem(parentItem, currentItem);
                    }
                }
            }
        }

        #region Public API

        /// <summary>
        /// Replaces the tree's content with the single given root; null leaves the tree empty.
        /// </summary>
        public void SetBindingSource(ITreeViewItemWrapper rootObject)
        {
            this.treeItems.Clear();

            if (rootObject != null)
            {
                this.treeItems.Add(rootObject);
            }

            this.treeView.Items.Refresh();
        }

        public void SetCaption(string leftColumnCaption, string rightColumnCaption)
        {
            this.column1Header.Text = leftColumnCaption;
            this.column2Header.Text = rightColumnCaption;
        }

        public void ExpandAll()
        {
            UtilityFunctions.ExpandCollapseTreeNodes(this.treeView, true);
        }

        public void CollapseAll()
        {
            UtilityFunctions.ExpandCollapseTreeNodes(this.treeView, false);
        }

        #endregion

        #region ISearchable Implementation

        #region ISearchable Members

        /// <summary>
        /// Returns false when the tree is empty. Otherwise the search starts at the node after the
        /// root, so the root itself is tested last, when the walk comes back to it.
        /// </summary>
        public bool BeginSearch(string searchText)
        {

            //Hide existing search results
            if (this.treeItems.Count == 0)
            {
                return false;
            }

            this.searchString = searchText;

            // The root item's container must already exist, since GetNextItem throws when given
            // null here.
            this.beginSearchItem = treeView.ItemContainerGenerator.ContainerFromItem(this.treeView.Items[0]) as ItemsControl;
            this.currentSearchItem = this.GetNextItem(this.beginSearchItem, null);
            this.cancelSearch = false;

            return true;
        }

        public bool FindNext()
        {
            if (this.cancelSearch)
            {
                return false;
            }

            // Cleared so the deferred step in GetNextItem can run its own match test if this call
            // ends while containers are being generated.
            this.visited = false;

            if (this.SelectItem())
            {
                // Steps past the match so the next FindNext continues after it instead of finding
                // it again.
                this.currentSearchItem = this.GetNextItem(this.currentSearchItem, null);

                return true;
            }
            else
            {
                // A null position means a step is waiting on container generation that may still
                // select a match, so true is returned even though nothing is selected yet.
                if (this.currentSearchItem == null)
                {
                    return true;
                }

                return false;
            }
        }

        public void CloseSearchDialog()
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion
      
    }
}
