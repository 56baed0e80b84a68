/*
 * Row container used by TreeGridControl for each displayed TreeGridControlNode. It mirrors its
 * IsExpanded dependency property into the node, which makes the owning control insert or drop
 * child rows. It also handles tree-style keyboard navigation. Moving focus to a row whose
 * container does not exist yet is handed to the control through PendingFocusNode and completed
 * when containers are generated.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// The TreeGridControlItem class.
    /// </summary>
    public class TreeGridControlItem : ListViewItem, INotifyPropertyChanged
    {

        #region Dependency Property Declaration

        /// <summary>
        /// Gets or sets a value indicating whether the dependency property Tree node item has expanded or not. 
        /// </summary> 
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.RegisterAttached(
       "IsExpanded",
       typeof(bool),
       typeof(TreeGridControlItem),
       new PropertyMetadata(true, new PropertyChangedCallback(OnIsExpandedPropertyChanged)));

        #endregion

        #region Private Fields
        /// <summary>
        /// Holds TreeGridControlNode node reference.
        /// </summary> 
        private TreeGridControlNode treeNode;

        #endregion

        #region Public Members
        /// <summary>
        /// Gets or Sets a value indicating whether the dependency property Tree node item is expanded or not. 
        /// </summary>
        public bool IsExpanded
        {
            // Defaults to true, so a freshly prepared row expands its node unless a style or
            // template sets it otherwise.
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Gets a object for ListView to bind its properties or events.
        /// </summary>
        public TreeGridControlNode Node
        {
            get { return this.treeNode; }
            // Set only by the owning control while it prepares the container; the change
            // notification lets row templates bound to Node refresh.
            internal set
            {
                this.treeNode = value;
                this.OnPropertyChanged("Node");
            }
        }
        #endregion

        #region OverriddenMethods
        /// <summary>
        /// Intercepts OnKeyDown event of the parent.
        /// </summary>
        /// <param name="e">Holds event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Without a node every key falls through to the ListView's default handling.
            if (this.Node != null)
            {
                //// left-right - expand/collapse node
                //// -,+ - expand/collapse node        
                switch (e.Key)
                {
                    // Right expands a collapsed row and keeps focus on it; on an already expanded
                    // row with children it moves focus to the first child.
                    case Key.Right:
                        e.Handled = true;
                        if (!this.IsExpanded)
                        {
                            // Setting the item property goes through OnIsExpandedPropertyChanged
                            // to the node, so the child rows are inserted before focus is moved.
                            this.IsExpanded = true;
                            this.ChangeFocus(this.Node);
                        }
                        else if (this.Node.Children.Count > 0)
                        {
                            this.ChangeFocus(this.Node.Children[0]);
                        }

                        break;
                    // Left collapses an expanded row that has children; otherwise it moves focus
                    // to the parent, and does nothing on a root.
                    case Key.Left:
                        e.Handled = true;
                        if (this.IsExpanded && this.Node.IsExpandable)
                        {
                            this.IsExpanded = false;
                            this.ChangeFocus(this.Node);
                        }
                        else if (this.Node.Parent != null)
                        {
                            this.ChangeFocus(this.Node.Parent);
                        }

                        break;
                    // The numeric keypad minus and plus set both the item property and the node,
                    // so the item's IsExpanded matches the node afterwards.
                    case Key.Subtract:
                        e.Handled = true;
                        this.IsExpanded = false;
                        this.Node.IsExpanded = false;
                        this.ChangeFocus(this.Node);
                        break;
                    case Key.Add:
                        e.Handled = true;
                        this.IsExpanded = true;
                        this.Node.IsExpanded = true;
                        this.ChangeFocus(this.Node);
                        break;
                }
            }

            // Keys handled above never reach the ListView, so its default navigation does not also
            // move the selection.
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

       #endregion

        #region Private Methods

        /// <summary>
        /// Changes focus to item specified in parameter if item has container.
        /// If container is not generated - fires code deferrence when container will be created
        /// </summary>
        /// <param name="node">TreeGridNode to set focus on.</param>
        private void ChangeFocus(TreeGridControlNode node)
        {
            // Focus goes straight to the container if it exists. Otherwise the request is stored
            // on the control, because rows just inserted may not have containers until the
            // generator runs.
            TreeGridControl tree = node.Tree;
            if (tree != null)
            {
                TreeGridControlItem nodeControl = tree.ItemContainerGenerator.ContainerFromItem(node) as TreeGridControlItem;
                if (nodeControl != null)
                {
                    nodeControl.Focus();
                }
                else
                {
                    tree.PendingFocusNode = node;
                }
            }
        }


        /// <summary>
        /// Intercepts OnIsExpandedPropertyChanged event of the parent.
        /// </summary>
        /// <param name="obj">Holds DependencyObject of the TreeGridControlItem object.</param>
        /// <param name="args">Holds the event data.</param>
        private static void OnIsExpandedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Forwards every change to the node; the node's setter ignores values equal to its
            // current state, so repeated assignments insert no duplicate rows.
            TreeGridControlItem control = obj as TreeGridControlItem;
            if (control.Node != null)
            {
                control.Node.IsExpanded = (bool)args.NewValue;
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
