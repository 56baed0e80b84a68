/*
 * Each item is built from ItemTemplate and placed in its own row of the template's PART_Grid, with
 * a Thumb row between neighbouring items, so items sit on rows 0, 2, 4… and thumbs on rows 1, 3….
 * Expanded AccordionItems split the height left after fixed rows and their minimums in proportion
 * to RelativeHeightRatio, and collapsed ones shrink to HeaderHeight. Dragging a thumb moves height
 * between the nearest resizable expanded neighbours and rewrites their two ratios. Expanding,
 * collapsing, a drag ending, a height change and the grid loading all rerun RedistributeHeight.
 * The automation peers expose each data item by wrapping the peer of its AccordionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.CommonWpfControls
{

    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging()]
    public class AccordionControl : Belridor.Gulliver.UIFramework.WpfCore.AccessibleItemsControl
    {
        /// <summary>
        /// Holds the template's PART_Grid. It stays null until a template supplying that part is
        /// applied, and AddItemsToGrid builds no rows while it is null.
        /// </summary>
        private global::System.Windows.Controls.Grid grid;

        private static global::System.Windows.PropertyMetadata ContentHeightMetaData = new global::System.Windows.PropertyMetadata((double)(1));

        /// <summary>
        /// Set by RedistributeHeight to the summed heights of all AccordionItems. Thumb rows and
        /// other non-AccordionItem rows are not included.
        /// </summary>
        private static readonly global::System.Windows.DependencyProperty ContentHeightProperty = global::System.Windows.DependencyProperty.Register("ContentHeight", typeof(double), typeof(AccordionControl), ContentHeightMetaData);

        /// <summary>
        /// The default style keyed by this type has to supply the template that contains PART_Grid.
        /// </summary>
        static AccordionControl()
        {
            // Metadata in static constructor.
            global::System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AccordionControl), new global::System.Windows.FrameworkPropertyMetadata(typeof(AccordionControl)));
        }
        private System.Collections.ObjectModel.ObservableCollection<global::System.Windows.FrameworkElement> gridItems = new global::System.Collections.ObjectModel.ObservableCollection<global::System.Windows.FrameworkElement>();
        public AccordionControl()
        {
        }
        /// <summary>
        /// Items that existed before the template was applied get their rows here, because
        /// AddItemsToGrid skips layout while grid is null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.Template != null)
            {
                this.grid = this.Template.FindName("PART_Grid", this) as global::System.Windows.Controls.Grid;
                grid.Loaded += grid_Loaded;
            }

            foreach (var item in base.Items)
            {
                AddItemsToGrid(item);
            }
        }
        private void grid_Loaded(object sender, global::System.Windows.RoutedEventArgs e)
        {
            // ContextIdle defers redistribution until layout has run, so the parent's ActualHeight
            // and the ActualHeight of Auto rows hold real values.
            base.Dispatcher.BeginInvoke(new Action(RedistributeHeight), global::System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
        protected override void OnItemsChanged(global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // An Add at the end appends rows. Any other change rebuilds every row from Items.
            switch (e.Action)
            {
                case global::System.Collections.Specialized.NotifyCollectionChangedAction.Add when e.NewStartingIndex < 0 || e.NewStartingIndex + e.NewItems.Count >= base.Items.Count:
                    foreach (var item in e.NewItems)
                        AddItemsToGrid(item);
                    break;
                default:
                    if (grid != null)
                    {
                        grid.Children.Clear();
                        grid.RowDefinitions.Clear();

                        foreach (var item in base.Items)
                        {
                            AddItemsToGrid(item);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds every row from the new Items. The grid is looked up here because this can run
        /// before OnApplyTemplate has set it.
        /// </summary>
        protected override void OnItemsSourceChanged(global::System.Collections.IEnumerable oldValue, global::System.Collections.IEnumerable newValue)
        {
            if (this.grid == null)
            {
                if (this.Template != null)
                {
                    this.grid = this.Template.FindName("PART_Grid", this) as global::System.Windows.Controls.Grid;
                }
            }

            if (grid != null)
            {
                // Clearing children and rows together restarts row indexes at 0, which keeps the
                // item/thumb alternation intact.
                grid.Children.Clear();
                grid.RowDefinitions.Clear();

                foreach (var item in base.Items)
                {
                    AddItemsToGrid(item);
                }
            }
        }
        protected override void OnRenderSizeChanged(global::System.Windows.SizeChangedInfo sizeInfo)
        {
            if (sizeInfo.HeightChanged)
            {
                RedistributeHeight();
            }
            base.OnRenderSizeChanged(sizeInfo);
        }
        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }
        /// <summary>
        /// For the third item, rows 0 (item) and 1 (thumb) and 2 (item) already exist, so a thumb
        /// goes on row 3 and the item on row 4.
        /// </summary>
        private void AddItemsToGrid(object item)
        {
            var fe = this.ItemTemplate.LoadContent() as FrameworkElement;
            if (fe != null)
                fe.DataContext = item;

            if (grid != null)
            {
                if (grid.RowDefinitions.Count > 0)
                {
                    AddResizeThumb();
                }

                // The row stays Auto until RedistributeHeight gives it a pixel height.
                grid.RowDefinitions.Add(new global::System.Windows.Controls.RowDefinition() { Height = new global::System.Windows.GridLength(0, global::System.Windows.GridUnitType.Auto) });

                global::System.Windows.Controls.Grid.SetRow(fe, (grid.RowDefinitions.Count - 1));
                grid.Children.Add(fe);

                // Elements that are not AccordionItems still get a row, but they are never
                // resized. RedistributeHeight treats their height as fixed.
                if (fe is AccordionItem)
                {
                    (fe as global::System.Windows.Controls.Expander).Expanded += new global::System.Windows.RoutedEventHandler(AccordianItemExpanded);
                    (fe as global::System.Windows.Controls.Expander).Collapsed += new global::System.Windows.RoutedEventHandler(AccordianItemCollapsed);
                }

                RefreshResizeThumbs();
            }
        }
        /// <summary>
        /// The thumb row is Auto, so it takes the height of the thumb inside it.
        /// </summary>
        private void AddResizeThumb()
        {
            // add one for the splitter row itself.
            grid.RowDefinitions.Add(new global::System.Windows.Controls.RowDefinition() { Height = new global::System.Windows.GridLength(0, global::System.Windows.GridUnitType.Auto), MinHeight = 0 });

            var resizeThumb = this.CreateResizeThumb();
            global::System.Windows.Controls.Grid.SetRow(resizeThumb, (grid.RowDefinitions.Count - 1));
            grid.Children.Add(resizeThumb);

        }

        private global::System.Windows.Controls.Primitives.Thumb CreateResizeThumb()
        {
            var thumb = new global::System.Windows.Controls.Primitives.Thumb();
            thumb.DragDelta += new global::System.Windows.Controls.Primitives.DragDeltaEventHandler(OnThumbDragged);
            thumb.DragCompleted += new global::System.Windows.Controls.Primitives.DragCompletedEventHandler(ThumbDragCompleted);
            thumb.HorizontalAlignment = global::System.Windows.HorizontalAlignment.Stretch;
            return thumb;
        }

        /// <summary>
        /// Once a drag ends, a full redistribution recomputes every height from the ratios the drag
        /// updated.
        /// </summary>
        private void ThumbDragCompleted(object sender, global::System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            RedistributeHeight();
        }

        private void OnThumbDragged(object sender, global::System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.OnThumbDraggedVertically(sender, e.VerticalChange);
        }
        /// <summary>
        /// Drag example: previous row 200 and next row 300, both with minimum 50 and ratio 1,
        /// dragged down 20. Both stay above their minimums, so the heights become 220 and 280. The
        /// available heights are 170 and 230 out of a sum of 400, which gives ratios 0.85 and 1.15.
        /// </summary>
        private void OnThumbDraggedVertically(object sender, double verticalChange)
        {
            var thumb = sender as global::System.Windows.Controls.Primitives.Thumb;
            var parent = thumb.Parent as global::System.Windows.Controls.Grid;
            var totalHeight = parent.ActualHeight;
            var row = global::System.Windows.Controls.Grid.GetRow(thumb);
            // Finds the nearest expanded item above the thumb that stays above its minimum after
            // the change. It skips collapsed items, and the search for the next item works the
            // same way below the thumb.
            var previous = GetPreviousResizableAccordionItem(row, verticalChange);
            var next = GetNextResizableAccordionItem(row, verticalChange);

            if (previous != null && next != null)
            {
                var previousRowDefinition = GetRowDefinition(previous);
                var nextRowDefinition = GetRowDefinition(next);

                // Both items must stay strictly above their minimums. Otherwise this delta is
                // dropped, though later deltas of the same drag are still tried.
                if (previousRowDefinition.ActualHeight + verticalChange > previous.OpenItemMinimumHeight && nextRowDefinition.ActualHeight - verticalChange > next.OpenItemMinimumHeight)
                {
                    previousRowDefinition.Height = new global::System.Windows.GridLength(previousRowDefinition.ActualHeight + verticalChange);
                    nextRowDefinition.Height = new global::System.Windows.GridLength(nextRowDefinition.ActualHeight - verticalChange);

                    // Setting the element heights as well means CanAccordionItemResize and the
                    // ratio math below see the new sizes.
                    previous.Height = previous.ActualHeight + verticalChange;
                    next.Height = next.ActualHeight - verticalChange;

                    // recalc each accordionitem relative weight.
                    var totalRelativeHeightRatio = previous.RelativeHeightRatio + next.RelativeHeightRatio;
                    var previousAvailableHeight = previous.Height - previous.OpenItemMinimumHeight;
                    var nextAvailableHeight = next.Height - next.OpenItemMinimumHeight;
                    var sumAvailableHeight = previousAvailableHeight + nextAvailableHeight;
                    // Each new ratio is the item's share of the pair's combined ratio, so the
                    // pair's sum is unchanged. Shares held by other expanded items therefore stay
                    // the same.
                    previous.RelativeHeightRatio = (totalRelativeHeightRatio * previousAvailableHeight) / sumAvailableHeight;
                    next.RelativeHeightRatio = (totalRelativeHeightRatio * nextAvailableHeight) / sumAvailableHeight;
                }
            }
        }
        private void AccordianItemExpanded(object sender, global::System.Windows.RoutedEventArgs e)
        {
            RedistributeHeight();
            RefreshResizeThumbs();
        }
        private void AccordianItemCollapsed(object sender, global::System.Windows.RoutedEventArgs e)
        {
            // Collapses before the control is loaded are ignored here. The Loaded path
            // redistributes later.
            if (!this.IsLoaded)
                return;

            var item = sender as AccordionItem;
            var rowDefinition = GetRowDefinition(item);
            // The row gets an absolute header height first, so the first pass of
            // RedistributeHeight counts it as fixed.
            rowDefinition.Height = new global::System.Windows.GridLength(item.HeaderHeight);
            item.Height = item.HeaderHeight;
            RedistributeHeight();
            RefreshResizeThumbs();
        }
        /// <summary>
        /// Example: parent 600, two thumbs of 5, one collapsed row of 30, and two expanded items
        /// with minimum 50 and ratios 1 and 3. That leaves 600−10−30−100=460 available, so the
        /// items become 50+115=165 and 50+345=395, and ContentHeight is 590.
        /// </summary>
        private void RedistributeHeight()
        {
            // Measures the grid's parent rather than the grid, so heights assigned to the grid's
            // rows do not feed back into the total.
            var availableHeight = (grid.Parent as FrameworkElement).ActualHeight;
            double totalRelativeHeightRatio = 0;

            foreach (global::System.Windows.FrameworkElement child in grid.Children)
            {
                var rowDefinition = GetRowDefinition(child);
                var accordionItem = child as AccordionItem;

                if (accordionItem == null || !accordionItem.IsExpanded)
                {
                    // Auto rows such as new thumb rows have no absolute Height, so their laid-out
                    // ActualHeight is subtracted instead.
                    availableHeight -= rowDefinition.Height.IsAbsolute ? rowDefinition.Height.Value : rowDefinition.ActualHeight;
                }
                else
                {
                    availableHeight -= accordionItem.OpenItemMinimumHeight;
                    totalRelativeHeightRatio += accordionItem.RelativeHeightRatio;
                }
            }

            // now distribute the available height among the accordionitem
            availableHeight = Math.Max(0, availableHeight);
            double contentHeight = 0;
            foreach (var child in grid.Children.OfType<AccordionItem>())
            {
                var rowDefinition = GetRowDefinition(child);

                // If minimums exceed the parent height, availableHeight is held at 0, so expanded
                // items get their minimums. Should the Height setter still reject a value with
                // ArgumentException, it is logged, and the item's previous Height is used below.
                try
                {
                    if (child.IsExpanded)
                    {
                        child.Height = totalRelativeHeightRatio > 0 ?
                            (child.OpenItemMinimumHeight + ((availableHeight * child.RelativeHeightRatio) / totalRelativeHeightRatio)) :
                                child.OpenItemMinimumHeight;  // Fallback when outside valid state, total relative height is zero
                    }
                    else
                    {
                        child.Height = child.HeaderHeight;
                    }
                }
                catch (ArgumentException)
                {
                    Log.LogInformation("AccordianItem OpenItemMinimumHeight: {OpenItemMinimumHeight}, available height: {AvailableHeight}, RelativeHeightRatio: {RelativeHeightRatio}, totalRelativeHeight: {TotalRelativeHeight}",
                        child.OpenItemMinimumHeight, availableHeight, child.RelativeHeightRatio, totalRelativeHeightRatio);
                }

                contentHeight += child.Height;
                // Each row is pinned to an absolute height, so later passes read the row's Height
                // instead of its ActualHeight.
                rowDefinition.Height = new global::System.Windows.GridLength(child.Height);
            }
            ContentHeight = contentHeight;
        }

        /// <summary>
        /// Thumbs are enabled only strictly between the first and last expanded items. For items on
        /// rows 0, 2 and 4 with 0 and 4 expanded, thumbs 1 and 3 are enabled, and dragging either
        /// one resizes items 0 and 4.
        /// </summary>
        private void RefreshResizeThumbs()
        {
            // get expanded AccordionItems
            var expandedItems = grid.Children.OfType<AccordionItem>().Where(item => item.IsExpanded);
            var splitters = grid.Children.OfType<global::System.Windows.Controls.Primitives.Thumb>();
            if (expandedItems.Count() > 1)
            {
                // First and Last follow child order, which matches row order because rows are
                // always appended.
                var first = global::System.Windows.Controls.Grid.GetRow(expandedItems.First());
                var last = global::System.Windows.Controls.Grid.GetRow(expandedItems.Last());
                foreach (var splitter in splitters)
                {
                    var row = global::System.Windows.Controls.Grid.GetRow(splitter);
                    splitter.IsEnabled = row > first && row < last;
                }
            }
            else
            {
                foreach (var splitter in splitters)
                {
                    splitter.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Reads the attached Grid.Row, so the element must already have been placed by
        /// AddItemsToGrid.
        /// </summary>
        private global::System.Windows.Controls.RowDefinition GetRowDefinition(global::System.Windows.UIElement child)
        {
            var index = global::System.Windows.Controls.Grid.GetRow(child);
            return this.grid.RowDefinitions[index];
        }
        /// <summary>
        /// Matches the Items index to the same position among AccordionItem children. This only
        /// lines up when every template instance is an AccordionItem.
        /// </summary>
        private AccordionItem GetAccordionItem(object item)
        {
            var index = Items.IndexOf(item);
            return grid.Children.OfType<AccordionItem>().ElementAt(index);
        }
        /// <summary>
        /// Children are added in row order, so reversing them finds the nearest item above first.
        /// </summary>
        private AccordionItem GetPreviousResizableAccordionItem(int currentRow, double verticalChange)
        {
            return grid.Children.OfType<AccordionItem>().
                Reverse().
                FirstOrDefault(item => global::System.Windows.Controls.Grid.GetRow(item) < currentRow && CanAccordionItemResize(item, verticalChange));
        }
        private AccordionItem GetNextResizableAccordionItem(int currentRow, double verticalChange)
        {
            return grid.Children.OfType<AccordionItem>().
                FirstOrDefault(item => global::System.Windows.Controls.Grid.GetRow(item) > currentRow && this.CanAccordionItemResize(item, -verticalChange));
        }
        /// <summary>
        /// The change passed in is signed for this item: the item above grows by the drag delta and
        /// the item below by its negation.
        /// </summary>
        private bool CanAccordionItemResize(AccordionItem accordionItem, double verticalChange)
        {
            return accordionItem.IsExpanded && accordionItem.OpenItemMinimumHeight < accordionItem.Height + verticalChange;
        }
        protected override global::System.Windows.Automation.Peers.AutomationPeer CreateAutomationPeerCore()
        {
            return new AccordionAutomationPeer(this);
        }
        /// <summary>
        /// The logger is supplied by the BelridorLogging infrastructure for this type.
        /// </summary>
        private static global::Microsoft.Extensions.Logging.ILogger<AccordionControl> Log => Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<AccordionControl>.Log;
        // --- Peers ------------------------------------------
        /// <summary>
        /// This class is used to provide an accessible peer for the AccordionControl, used by the accessibility system.
        /// </summary>
        protected class AccordionAutomationPeer : WrapperAutomationPeer
        {
            internal AccordionControl Accordion => (AccordionControl)Owner;

            /// <inheritdoc/>
            public AccordionAutomationPeer(AccordionControl owner)
                : base(owner)
            {
            }

            /// <inheritdoc/>
            protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
            {
                // Each data item gets a wrapper peer that resolves its AccordionItem on demand.
                return new AccordionItemAutomationPeer(item, this);
            }

            /// <inheritdoc/>
            protected override string GetClassNameCore() => nameof(AccordionControl);

            /// <inheritdoc/>
            protected override List<AutomationPeer> GetChildrenCore()
            {
                // Our children should be our Items (children of our Owner, which we're wrapping,
                // are other things that we're providing a logical/plumbing peer for)
                return (from object item in Accordion.Items select CreateItemAutomationPeer(item)).ToList<AutomationPeer>();
            }
        }

        /// <summary>
        /// AutomationPeer for an <see cref="AccordionItem"/>, provided and owned by our <see cref="AccordionControl.AccordionAutomationPeer"/>.
        /// </summary>
        protected class AccordionItemAutomationPeer : ItemWrapperAutomationPeer
        {
            internal AccordionAutomationPeer AccordionPeer => (AccordionAutomationPeer)ItemsControlAutomationPeer;
            internal AccordionControl Accordion => AccordionPeer.Accordion;
            /// <summary>
            /// Looked up again on each access, so it follows rows rebuilt by OnItemsSourceChanged.
            /// </summary>
            internal AccordionItem AccordionItem => Accordion.GetAccordionItem(Item);
            /// <summary>
            /// Reuses a peer the element already has before creating a new one, so repeated queries
            /// resolve to the same peer.
            /// </summary>
            private static AutomationPeer GetOrCreatePeer(UIElement element) => UIElementAutomationPeer.FromElement(element) ?? UIElementAutomationPeer.CreatePeerForElement(element);
            /// <summary>
            /// The name, automation id, clickable point and bounds of the item are all taken from
            /// this peer.
            /// </summary>
            internal AutomationPeer AccordionItemPeer => GetOrCreatePeer(AccordionItem);

            /// <inheritdoc/>
            public AccordionItemAutomationPeer(object item, AccordionAutomationPeer parent)
                : base(item, parent)
            {
            }

            /// <inheritdoc/>
            protected override string GetClassNameCore() => "AccordionControlItem";

            /// <inheritdoc/>
            protected override List<AutomationPeer> GetChildrenCore() => [AccordionItemPeer];

            /// <inheritdoc/>
            protected override string GetAutomationIdCore() => AccordionItemPeer.GetAutomationId();

            /// <inheritdoc/>
            protected override string GetNameCore() => AccordionItemPeer.GetName();

            /// <inheritdoc/>
            protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.DataItem;

            /// <inheritdoc/>
            protected override string GetLocalizedControlTypeCore() => "AccordionControlItem";

            /// <inheritdoc/>
            protected override bool IsContentElementCore() => true;

            /// <inheritdoc/>
            protected override bool IsControlElementCore() => true;

            /// <inheritdoc/>
            protected override Point GetClickablePointCore() => AccordionItemPeer.GetClickablePoint();

            /// <inheritdoc/>
            protected override Rect GetBoundingRectangleCore() => AccordionItemPeer.GetBoundingRectangle();
        }
    }
}
