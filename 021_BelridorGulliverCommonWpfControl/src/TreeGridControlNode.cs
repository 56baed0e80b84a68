/*
 * Model of one tree row: wraps a bound object, links to its parent and owning TreeGridControl, and
 * holds child nodes. The constructor asks the control for the object's child collections,
 * subscribes to the observable ones and builds the whole subtree at once. Expansion state changes
 * go through the control so its flat Rows list stays in step. ExpandedChildren computes the
 * depth-first run of visible descendants that the control uses to place and remove rows. Changes
 * in a child collection update Children and, through the control, the displayed rows.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The TreeGridControlNode class.
    /// </summary>
    public class TreeGridControlNode : INotifyPropertyChanged
    {
        #region Private Fileds
        /// <summary>
        /// holds a  value representing expanded state of tree node
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// parent tree of the node
        /// </summary>
        private TreeGridControl parentTree;

        /// <summary>
        /// holds children's property for node
        /// </summary>
        private INotifyCollectionChanged childrenSource;

        /// <summary>
        /// holds every observable children's source the node is subscribed to
        /// </summary>
        private List<INotifyCollectionChanged> childrenSources = new List<INotifyCollectionChanged>();

        /// <summary>
        /// BindingObject property for node
        /// </summary>
        private object bindingObject;

        /// <summary>
        /// IList property for node
        /// </summary>
        private IList<TreeGridControlNode> children;

        /// <summary>
        /// indicates parent node     
        /// </summary>
        private TreeGridControlNode parent;

        /// <summary>
        /// holds a  value representing the selected state of the node
        /// </summary>
        private bool isSelected;
        #endregion

        #region Ctor.        
        /// <summary>
        /// Initializes a new instance of the TreeGridControlNode class
        /// </summary>
        /// <param name="parentTree">parent tree of the node</param>
        /// <param name="bindingObject">model binded with node</param>
        internal TreeGridControlNode(TreeGridControl parentTree, object bindingObject)
            : this(parentTree, bindingObject, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TreeGridControlNode class
        /// </summary>
        /// <param name="parentTree">parent tree of the node</param>
        /// <param name="bindingObject">model binded with node</param>
        /// <param name="parent">parent node </param>
        internal TreeGridControlNode(TreeGridControl parentTree, object bindingObject, TreeGridControlNode parent)
        {
            // Parent and tree are assigned first because GetChildren, HasChildren and the level
            // calculation below read them.
            this.parent = parent;
            this.bindingObject = bindingObject;
            this.parentTree = parentTree;
            this.children = new List<TreeGridControlNode>();

            // Each mapped child collection is handled in turn; childrenSource keeps only the last
            // one seen, while every observable collection gets its own subscription.
            foreach (IEnumerable childs in this.Tree.GetChildren(this))
            {
                this.childrenSource = childs as INotifyCollectionChanged;
                if (this.childrenSource != null)
                    this.AddChildSourceChangeHandler();

                // Recomputed per collection from the sum of all mapped collections, so the value
                // is the same on every pass.
                HasChildren = this.Tree.HasChildren(this);
                if(HasChildren)
                {
                    // Child nodes are built recursively and start collapsed, so the entire model
                    // subtree exists even when no row is shown.
                    foreach (object item in childs)
                    {
                        TreeGridControlNode child = new TreeGridControlNode(parentTree, item, this);
                        this.Children.Add(child);
                    }
                }
            }
            // The level is fixed at construction by counting ancestors, so a root is 0 and its
            // children are 1.
            this.Level = this.GetUpdatedTreeNodeLevel();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets parent tree of node
        /// </summary>
        internal TreeGridControl Tree
        {
            get { return this.parentTree; }
        }

        /// <summary>
        /// source index for the node.
        /// </summary>
        public int Index
        {
            get
            { 
                // Index is the position among the parent's children, which corresponds to the
                // position in the child source.
                return this.Parent.Children.IndexOf(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether source of the parent has children or not
        /// </summary>
        public bool HasChildren
        {
            get;
            internal set;
        }


        /// <summary>
        /// Gets or sets a value indicating whether node is expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                // The control's SetIsExpanded changes the flag itself via AssignIsExpanded, in the
                // order its row updates need; here only the notification follows.
                if (value != this.IsExpanded)
                {
                    this.Tree.SetIsExpanded(this, value);
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether node is expandable.
        /// </summary>
        public bool IsExpandable
        {
            get
            {
                // Based on the built child nodes, not on HasChildren, so it turns false once the
                // last child is removed.
                return this.Children.Count > 0;
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating whether node is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (value != this.isSelected)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        ///  Gets a value indicating whether node is visible or not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // A node is shown only when every ancestor is expanded; roots count as always
                // shown.
                if (this.Parent == null)    // parent tree treated as expanded
                {
                    return true;
                }
                else
                {
                    return this.Parent.IsExpanded && this.Parent.IsVisible;
                }
            }
        }

        /// <summary>
        ///  Gets node to be expanded.
        /// </summary>
        public IList<TreeGridControlNode> ExpandedChildren
        {
            get
            {
                // Recomputed on every read, so callers always get the current state and must read
                // it before changing expansion when they need the old rows.
                return this.GetUpdatedExpandedChildren();
            }
        }

        /// <summary>
        /// Gets parent node of the node.
        /// </summary>
        public TreeGridControlNode Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Gets a value representing node level in tree.
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets a value indicating the source on which node is based upon.
        /// </summary>
        public object BindingObject
        {
            get
            {
                return this.bindingObject;
            }
        }

        /// <summary>
        /// Gets Children nodes
        /// </summary>
        public IList<TreeGridControlNode> Children
        {
            get
            {
                return this.children;
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Gets node level in tree.
        /// </summary>
        /// <returns> returns updated tree node level.
        public int GetUpdatedTreeNodeLevel()
        {
            int level = 0;
            if (this.parent != null)
            {
                // Walks up the parent chain one call per level. Example: a grandchild of a root
                // returns 0 + 1 + 1 = 2.
                level = this.parent.GetUpdatedTreeNodeLevel() + 1;
            }

            return level;
        }

        /// <summary>
        /// Gets children node which is expanded to display on tree view
        /// </summary>
        /// <returns> returns updated child nodes of a when its expanded.
        public IList<TreeGridControlNode> GetUpdatedExpandedChildren()
        {
            List<TreeGridControlNode> expandedChildren = new List<TreeGridControlNode>();
            // A collapsed or childless node returns an empty list, which is what keeps its
            // descendants out of the control's row arithmetic.
            if (this.IsExpandable && this.isExpanded)
            {
                foreach (TreeGridControlNode child in this.children)
                {
                    expandedChildren.Add(child);
                    // Each child is followed by its own expanded descendants, giving the pre-order
                    // sequence the rows use. Example: children A (expanded, with A1) and B give A,
                    // A1, B.
                    expandedChildren.AddRange(child.GetUpdatedExpandedChildren());
                }
            }

            return expandedChildren;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds Children source change event handler.
        /// </summary>
        private void AddChildSourceChangeHandler()
        {
            this.childrenSource.CollectionChanged += this.ChildrenChanged;
            this.childrenSources.Add(this.childrenSource);
        }

        /// <summary>
        /// Removes Children source change event handler.
        /// </summary>
        internal void RemoveChildSourceChangeHandler()
        {
            // Unsubscribes this node and then recurses, so calling it on a root releases the
            // handlers of the whole subtree.
            foreach (INotifyCollectionChanged source in this.childrenSources)
            {
                source.CollectionChanged -= this.ChildrenChanged;
            }

            foreach (TreeGridControlNode treeNode in this.Children)
            {
                treeNode.RemoveChildSourceChangeHandler();
            }
        }

        /// <summary>
        /// Assigns expanded state
        /// </summary>
        ///<param name="value">value to be assigned </param>
        internal void AssignIsExpanded(bool value)
        {
            // Sets the flag without notification or row changes; only the control calls it, from
            // SetIsExpanded.
            this.isExpanded = value;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Removes child with specified index.
        /// </summary>
        /// <param name="index">The index from which child node should be removed.</param>

        private void RemoveChildAt(int index)
        {
            // The child's rows are removed together with the child row itself before the child
            // leaves Children, while the control can still find it in Rows.
            TreeGridControlNode child = this.Children[index];

            // removes child rows for better performance
            this.Tree.DropChildrenRows(child, true);

            // release all child changed listeners
            this.ClearChildrenSource(child);

            // Children is updated last so that the row removal above still sees the original tree.
            this.Children.RemoveAt(index);
        }

        /// <summary>
        /// Removes children source.
        /// </summary>
        /// <param name="node">the node from which children source should be removed.</param>

        private void ClearChildrenSource(TreeGridControlNode node)
        {
            // Clears the stored child source on the node and all its descendants.
            foreach (INotifyCollectionChanged source in node.childrenSources)
            {
                source.CollectionChanged -= node.ChildrenChanged;
            }

            node.childrenSource = null;
            foreach (TreeGridControlNode child in node.Children)
            {
                ClearChildrenSource(child);
            }
        }

        /// <summary>
        /// Returns node which is binded to model
        /// </summary>
        public override string ToString()
        {
            // Shows the bound object's text wherever the node itself is displayed, for example as
            // a row's default content.
            if (this.BindingObject != null)
            {
                return this.BindingObject.ToString();
            }
            else
            {
                return base.ToString();
            }
        }

        /// <summary>
        /// Raised when a collection source of nodes has been modified.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Source indexes of the child collection are shifted by the children of the mapped
            // collections before it. Replace is not handled, so a replaced item keeps its old node.
            int offset = this.CountOtherChildren(sender, true);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddItems(e.NewItems, offset + e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveItems(offset + e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // A move becomes removal plus insertion of new nodes, so the moved subtree
                    // comes back collapsed.
                    this.RemoveItems(offset + e.OldStartingIndex, e.OldItems.Count);
                    this.AddItems(e.NewItems, offset + e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset removes every current child of the sender and re-adds from the sender
                    // read as an IList; a non-list sender leaves it without children.
                    this.RemoveItems(offset, this.Children.Count - this.CountOtherChildren(sender, false));
                    this.AddItems(sender as IList, offset);
                    break;

            }

            // HasChildren is resynced from the actual children after every change, and
            // IsExpandable is announced so bound expander visuals update.
            this.HasChildren = (this.Children.Count > 0);
            this.OnPropertyChanged("IsExpandable");
        }

        /// <summary>
        /// Counts the items of the mapped child collections other than the sender.
        /// </summary>
        /// <param name="sender">the changed child collection</param>
        /// <param name="beforeOnly">counts only the collections before the sender</param>
        private int CountOtherChildren(object sender, bool beforeOnly)
        {
            int count = 0;
            bool found = false;
            foreach (IEnumerable childs in this.Tree.GetChildren(this))
            {
                if (ReferenceEquals(childs, sender))
                {
                    found = true;
                    if (beforeOnly)
                    {
                        break;
                    }

                    continue;
                }

                count += childs == null ? 0 : childs.Cast<object>().Count();
            }

            return found ? count : 0;
        }

        /// <summary>
        /// Removes Children nodes from Tree grid.
        /// </summary>
        /// <param name="index">startingindex from which node should be removed</param>
        /// <param name="count">no of nodes to be removed from starting index</param>
        private void RemoveItems(int index, int count)
        {
            // The same index is removed count times because later children shift down after each
            // removal; the guard makes indexes past the end do nothing.
            for (; count > 0; --count)
            {
                if (this.Children.Count > index)
                {
                    this.RemoveChildAt(index);
                }
            }
        }

        /// <summary>
        /// Inserts child nodes with respect to source index
        /// </summary>
        /// <param name="items">collection of child source</param>
        /// <param name="index">starting index of childe source</param>
        private void AddItems(IList items, int index)
        {
            if (items != null)
            {
                int sourceIndex = index;
                foreach (object source in items)
                {
                    // Each item goes through the control so the node is added to Children and, if
                    // its parent is shown and expanded, to Rows at the right position; consecutive
                    // indexes keep the source order.
                    this.Tree.InsertNewNode(this, source, sourceIndex);
                    ++sourceIndex;
                }
            }
        }
        #endregion

        #region Invoke PropertyChange Event
        /// <summary>
        /// Occurs when property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires when property changes.
        /// </summary>
        /// <param name="name">Name of the property that is invoked.</param>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
