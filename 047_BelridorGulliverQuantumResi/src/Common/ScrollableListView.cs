/*
 * ListView that scrolls to and selects an item set through ScrollToItem. With AutoScroll on, it
 * selects the last item and scrolls to it whenever the collection changes. On every preview mouse
 * up it hit-tests each generated row against the pointer and remembers the row under it in
 * SelectedObject. Changes that bring no new items clear that remembered row, and the scroll is
 * queued on the dispatcher rather than done inline.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Common;

    /// <summary>
    /// Extended ListView with additional properties to support Scrolling items into View
    /// </summary>
    public class ScrollableListView : ListView
    {
        #region Fields

        /// <summary>
        /// No change callback is registered, so the scroll and selection in the CLR setter run only
        /// when that setter is called, not when the value arrives through a binding or SetValue.
        /// </summary>
        public static readonly DependencyProperty ScrollToItemProperty = DependencyProperty.Register("ScrollToItem", typeof(object), typeof(ScrollableListView), new PropertyMetadata(null));

        public static readonly DependencyProperty AutoScrollProperty = DependencyProperty.Register("AutoScroll", typeof(bool), typeof(ScrollableListView), new PropertyMetadata(false));

        /// <summary>
        /// Holds the ListViewItem container last found under the pointer, not the bound data item.
        /// It is null until a row is hit and again after a change that brings no new items.
        /// </summary>
        private object selectedObject;
        #endregion Fields

        #region Delegate

        /// <summary>
        /// Handling Scroll to object handler
        /// </summary>
        /// <param name="item">item to be scrolled</param>
        public delegate void ScrollToObjectHandler(object item);

        delegate Point GetPositionDelegate(IInputElement element);

        private delegate void ScollItemIntoView(ScrollableListView scrollableListView);
        #endregion Delegate

        #region Initialization
        public ScrollableListView()
        {
            PreviewMouseUp += new MouseButtonEventHandler(ScrollableListView_PreviewMouseUp);
        }

        private void ScrollableListView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {          
            // Called for its side effect of recording the row under the pointer in selectedObject;
            // a miss leaves the previous value in place.
            GetCurrentIndex(e.GetPosition);
        }
        #endregion Initialization

        #region Interface
        public object ScrollToItem
        {
            get
            {
                return GetValue(ScrollToItemProperty);
            }
            set
            {
                SetValue(ScrollToItemProperty, value);
                ScrollIntoView(value);
                this.SelectedItem = value;
            }
        }

        public object SelectedObject
        {
            get
            {
                return this.selectedObject;
            }
        }

        public bool AutoScroll
        {
            get
            {
                return (bool)this.GetValue(AutoScrollProperty);
            }
            set
            {
                this.SetValue(AutoScrollProperty, value);
            }
        }

        #endregion Interface

        #region Helper Methods

        private int GetCurrentIndex(GetPositionDelegate getPosition)
        {
            int index = -1;
            // Tests rows in order and stops at the first whose bounds contain the pointer. Returns
            // -1 when none do or when containers are not yet generated.
            for (int i = 0; i < this.Items.Count; ++i)
            {
                ListViewItem itm = GetListViewItem(i);
                if (this.IsMouseOverTarget(itm, getPosition))
                {
                    index = i;
                    this.selectedObject = this.GetListViewItem(index);
                    break;
                }
            }

            return index;
        }

        bool IsMouseOverTarget(Visual target, GetPositionDelegate getPosition)
        {
            if (target != null)
            {
                // The bounds cover the row and all its descendants in the row's own coordinates,
                // matching the position taken relative to the same row. That position is shifted
                // 20 units left before the test.
                Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
                Point mousePos = getPosition((IInputElement)target);
                mousePos.X -= 20;

                return bounds.Contains(mousePos);
            }

            return false;
        }

        private ListViewItem GetListViewItem(int index)
        {
            // Containers are looked up only once generation is complete; until then every row
            // reads as null.
            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return this.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// Scroll selected list item into view.
        /// </summary>
        private void ScollListViewItemIntoView(ScrollableListView sc1)
        {
            // Scrolls to whatever item is last when the queued call runs, not when it was queued.
            if (Items.Count > 0)
            {
                // Always scroll to the last element
                ScrollIntoView(Items[Items.Count - 1]);
            }
        }

        #endregion Helper Methods

        #region Overriden Methods
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Changes without new items, such as removals and resets, forget the row remembered
            // from the last click.
            if (e.NewItems == null)
            {
                selectedObject = null;
            }

            // Runs on any change while AutoScroll is on, removals included, so the selection moves
            // to the last item after each one.
            if (Items.Count > 0 && AutoScroll)
            {
                // Queue the scroll on the dispatcher so it runs after the pending layout work.
                this.Dispatcher.BeginInvoke(new ScollItemIntoView(ScollListViewItemIntoView), this);

                // If this code is not inclued, then the new row is ot displayed in UI. 
                // Hence, it us necessary to set focused item as the last item.
                this.SelectedItem = this.Items[this.Items.Count - 1];
            }

            base.OnItemsChanged(e);
        }
        #endregion Overriden Methods
    }
