/*
 * Lays out report content in equal-width columns that wrap to a new column when a height limit is
 * reached, and composes the shade drive layout container view from a report region and a
 * parameters region. UniformPanel measures every child at one column width and sums their heights.
 * It then either counts how many columns are needed, when ColumnWidth already equals the measured
 * width, or finds the tallest column, when it does not. The result goes into a shared
 * UniformWrapPanelSizeProvider, whose Width and Height become the panel's desired size. The
 * provider's IsChildLayoutUpdated flag and its notification suspension keep the panel's own writes
 * from re-triggering layout through the provider's PropertyChanged event. ArrangeOverride then
 * stacks children downward and moves one ColumnWidth to the right whenever the next child would
 * pass PanelHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Panel whose sizing is driven through WrapPanelSizeProvider; while that property is null,
    /// measure and arrange fall back to the base implementations and none of the column logic runs.
    /// </summary>
    public class UniformPanel : System.Windows.Controls.Panel
    {
        #region DependencyProperties

        /// <summary>
        /// Column height limit used by ArrangeOverride. The default is infinity, and the shared
        /// coerce callback also turns zero, negative or NaN values into infinity, which means "not
        /// yet calculated". A change is copied to the provider's Height.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PanelHeightProperty =
            System.Windows.DependencyProperty.Register("PanelHeight", typeof(double), typeof(UniformPanel),
                new System.Windows.UIPropertyMetadata(double.PositiveInfinity,
                    new System.Windows.PropertyChangedCallback(HeightChanged),
                    new System.Windows.CoerceValueCallback(ColumnProperty_Coerce)));

        /// <summary>
        /// Gets or sets the panel height.
        /// </summary>
        public double PanelHeight
        {
            get { return (double)this.GetValue(PanelHeightProperty); }
            set { this.SetValue(PanelHeightProperty, value); }
        }

        /// <summary>
        /// Width of one column. It is coerced like PanelHeight, and a change recomputes the
        /// provider Width as ColumnWidth × NumberOfColumns; for example, 200 with 3 columns gives
        /// 600.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ColumnWidthProperty =
              System.Windows.DependencyProperty.Register("ColumnWidth",
              typeof(double), typeof(UniformPanel),
              new System.Windows.UIPropertyMetadata(double.PositiveInfinity,
                  new System.Windows.PropertyChangedCallback(WidthChanged),
                  new System.Windows.CoerceValueCallback(ColumnProperty_Coerce)));

        /// <summary>
        /// Gets or sets the column width.
        /// </summary>
        public double ColumnWidth
        {
            get { return (double)this.GetValue(ColumnWidthProperty); }
            set { this.SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// Column count, default 1. It shares WidthChanged with ColumnWidth because the provider's
        /// total width depends on both.
        /// </summary>
        public static readonly System.Windows.DependencyProperty NumberOfColumnsProperty =
              System.Windows.DependencyProperty.Register("NumberOfColumns", typeof(uint), typeof(UniformPanel),
              new System.Windows.UIPropertyMetadata(1u,
                  new System.Windows.PropertyChangedCallback(WidthChanged),
                  new System.Windows.CoerceValueCallback(NumberOfColumns_Coerce)));

        /// <summary>
        /// Gets or sets the Number of columns.
        /// </summary>
        public uint NumberOfColumns
        {
            get { return (uint)this.GetValue(NumberOfColumnsProperty); }
            set { this.SetValue(NumberOfColumnsProperty, value); }
        }

        /// <summary>
        /// Size holder shared with the outside. Assigning it subscribes the panel to its
        /// PropertyChanged event, copies the panel's current sizes into it and schedules a new
        /// layout pass.
        /// </summary>
        public static readonly System.Windows.DependencyProperty WrapPanelSizeProviderProperty
             = System.Windows.DependencyProperty.Register("WrapPanelSizeProvider", typeof(UniformWrapPanelSizeProvider), typeof(UniformPanel),
             new System.Windows.UIPropertyMetadata(null,
                  new System.Windows.PropertyChangedCallback(OnWrapPanelSizeProviderChanged)));

        public UniformWrapPanelSizeProvider WrapPanelSizeProvider
        {
            get { return (UniformWrapPanelSizeProvider)this.GetValue(WrapPanelSizeProviderProperty); }
            set { this.SetValue(WrapPanelSizeProviderProperty, value); }
        }

        #endregion DependencyProperties

        #region Static Points

        /// <summary>
        /// Invoked when the WrapPanelSizeProvider property value changed, to update the WrapPanelSizeProvider
        /// and Measure/Arrange.
        /// </summary>
        /// <param name="obj">Panel which dependency property changed.</param>
        /// <param name="args">Event args containing old and new values.</param>
        private static void OnWrapPanelSizeProviderChanged(System.Windows.DependencyObject obj,
            System.Windows.DependencyPropertyChangedEventArgs args)
        {
            UniformPanel panel = obj as UniformPanel;
            if (panel != null)
            {
                UniformWrapPanelSizeProvider oldProvider = args.OldValue as UniformWrapPanelSizeProvider;
                if (oldProvider != null)
                {
                    oldProvider.PropertyChanged -= panel.WrapPanelSizeProvider_PropertyChanged;
                }

                if (panel.WrapPanelSizeProvider != null)
                {
                    // In case of binding change, remove the event first and then add
                    panel.WrapPanelSizeProvider.PropertyChanged -= panel.WrapPanelSizeProvider_PropertyChanged;
                    panel.WrapPanelSizeProvider.PropertyChanged += panel.WrapPanelSizeProvider_PropertyChanged;
                    // With the default infinite ColumnWidth, the product is infinity, which
                    // MeasureOverride treats as an unset width. Notifications are suspended and
                    // IsChildLayoutUpdated is set so that these writes do not re-enter
                    // WrapPanelSizeProvider_PropertyChanged; the explicit invalidation below runs
                    // the layout pass instead.
                    if (panel.WrapPanelSizeProvider.Width != panel.ColumnWidth * panel.NumberOfColumns)
                    {
                        panel.WrapPanelSizeProvider.SuspendNotification();
                        panel.WrapPanelSizeProvider.Width = panel.ColumnWidth * panel.NumberOfColumns;
                        panel.WrapPanelSizeProvider.IsChildLayoutUpdated = true;
                        panel.WrapPanelSizeProvider.ResumeNotification();
                    }

                    if (panel.WrapPanelSizeProvider.Height != panel.PanelHeight)
                    {
                        panel.WrapPanelSizeProvider.SuspendNotification();
                        panel.WrapPanelSizeProvider.Height = panel.PanelHeight;
                        panel.WrapPanelSizeProvider.IsChildLayoutUpdated = true;
                        panel.WrapPanelSizeProvider.ResumeNotification();
                    }

                    // Forces a new measure and arrange so that columns are recomputed against the
                    // newly assigned provider.
                    panel.InvalidateMeasure();
                    panel.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Coerce method to do required validation for Dependency Property.
        /// </summary>
        /// <param name="obj">Panel which dependency property to coerce.</param>
        /// <param name="baseValue">Base property value.</param>
        /// <returns>Coerced property value.</returns>
        private static object ColumnProperty_Coerce(System.Windows.DependencyObject obj, object baseValue)
        {
            // NaN also fails the > 0 test, so it becomes infinity too. For example, 0 becomes
            // infinity and 150 stays 150.
            double v = (double)baseValue;
            return (v > 0.0) ? v : double.PositiveInfinity; // make it infinity: need to calculate it
        }

        /// <summary>
        /// Call back method for width and column width changed to update the wrap panel provider.
        /// </summary>
        /// <param name="obj">Panel which dependency property to coerce.</param>
        /// <param name="args">Event args containing old and new values.</param>
        private static void WidthChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            UniformPanel panel = obj as UniformPanel;
            if (panel != null)
            {
                if (panel.WrapPanelSizeProvider != null)
                {
                    // Notifications are suspended so that writing Width does not call back into
                    // the panel's handler and invalidate layout inside a property change.
                    // ResumeNotification does not raise the missed change afterwards.
                    panel.WrapPanelSizeProvider.SuspendNotification();
                    panel.WrapPanelSizeProvider.Width = panel.ColumnWidth * panel.NumberOfColumns;
                    panel.WrapPanelSizeProvider.ResumeNotification();
                }
            }
        }

        /// <summary>
        /// Call back method for height changed to update the wrap panel provider.
        /// </summary>
        /// <param name="obj">Panel which dependency property to coerce.</param>
        /// <param name="args">Event args containing old and new values.</param>
        private static void HeightChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            UniformPanel panel = obj as UniformPanel;
            if (panel != null)
            {
                if (panel.WrapPanelSizeProvider != null)
                {
                    // Unlike WidthChanged, this write is not suspended, so the provider raises
                    // PropertyChanged. The panel only re-invalidates if IsChildLayoutUpdated is
                    // false at that moment.
                    panel.WrapPanelSizeProvider.Height = panel.PanelHeight;
                }
            }
        }

        /// <summary>
        /// Coerce method to do required validation for Dependency Property.
        /// </summary>
        /// <param name="obj">Panel which dependency property to coerce.</param>
        /// <param name="baseValue">Base property value.</param>
        /// <returns>Coerced property value.</returns>
        private static object NumberOfColumns_Coerce(System.Windows.DependencyObject obj, object baseValue)
        {
            // A uint cannot be negative, so 0 is the only value replaced.
            uint v = (uint)baseValue;
            return (v > 0) ? v : 1; // make it 1 : minimum value for number of columns
        }
        #endregion StaticPoints

        #region Private/Protected Method

        /// <summary>
        /// This method is called when wrap panel size provider property is changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Property changed event arguments.</param>
        private void WrapPanelSizeProvider_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Layout is invalidated only while IsChildLayoutUpdated is false.
            // SetWidthAndHeightToWrapPanel sets the flag on every measure that has a provider, so
            // after that, provider changes are ignored here until the flag is cleared again.
            if (this.WrapPanelSizeProvider != null)
            {
                if (!this.WrapPanelSizeProvider.IsChildLayoutUpdated)
                {
                    this.InvalidateMeasure();
                    this.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Computes the size needed to accommodate the panel's children.  
        /// </summary>
        /// <param name="availableSize">The available size that the parent element can give to the child elements. Can specify infinity.</param>
        /// <returns>
        /// The size that this System.Windows.FrameworkElement determines it needs during layout, based on its calculations of children element sizes.
        /// </returns>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // Without a provider there is nowhere to store the computed sizes, so the base measure
            // is used.
            if (this.WrapPanelSizeProvider == null)
            {
                return base.MeasureOverride(availableSize);
            }

            // An empty panel is forced back to a single column, and the provider's minimums are
            // taken from the panel's own MinHeight and MinWidth.
            if (this.InternalChildren.Count <= 0)
            {
                // no children add one cell
                NumberOfColumns = 1;

                this.WrapPanelSizeProvider.MinHeight = this.MinHeight;
                this.WrapPanelSizeProvider.MinWidth = this.MinWidth;
            }

            // Width offered to each child. If the provider's Width is finite, it is split evenly
            // across the columns (600 over 3 columns gives 200). Otherwise a finite ColumnWidth is
            // used. If neither is finite, children are measured with unlimited width.
            double availableWidth = double.PositiveInfinity;
            if (double.IsInfinity(this.WrapPanelSizeProvider.Width) || double.IsNaN(this.WrapPanelSizeProvider.Width))
            {
                if (!double.IsInfinity(this.ColumnWidth) && !double.IsNaN(this.ColumnWidth))
                {
                    availableWidth = this.ColumnWidth;
                }
            }
            else
            {
                availableWidth = this.WrapPanelSizeProvider.Width / this.NumberOfColumns;
            }

            double maxWidth = 0;
            List<double> calculatedCellHeights = new List<double>();
            // Every child must be a FrameworkElement, because the foreach cast throws otherwise.
            // Each child is measured with unlimited height, so DesiredSize.Height is its natural
            // height at the column width. maxWidth ends as the largest desired width or MinWidth
            // among the children. The provider's MinWidth is overwritten on each pass, so it holds
            // the last child's MinWidth.
            foreach (System.Windows.FrameworkElement child in this.InternalChildren)
            {
                child.Measure(new System.Windows.Size(
                    availableWidth,
                    double.PositiveInfinity));
                calculatedCellHeights.Add(child.DesiredSize.Height);
                maxWidth = Math.Max(Math.Max(maxWidth, child.DesiredSize.Width), child.MinWidth);
                this.WrapPanelSizeProvider.MinWidth = child.MinWidth;
            }

            // width of each column
            maxWidth = Math.Max(double.IsNaN(availableWidth) || double.IsInfinity(availableWidth) ? 0 : availableWidth, maxWidth);
            // Just before this, maxWidth was raised to a finite availableWidth, so a column is
            // never narrower than the width the children were measured at. For example, available
            // 200 with children of 150 and 180 gives 200. MinHeight becomes the tallest cell, so
            // no column can be shorter than one whole cell.
            if (calculatedCellHeights.Count > 0)
            {
                this.WrapPanelSizeProvider.MinHeight = calculatedCellHeights.Max();

                // The starting column height is the provider's finite Height, or otherwise the sum
                // of all cells (everything in one column), raised to at least the tallest cell.
                // For example, cells 40, 60 and 30 with no finite Height give 130.
                double totalHeight = calculatedCellHeights.Sum();
                // height of each panel
                double panelHeight = !double.IsNaN(this.WrapPanelSizeProvider.Height) && !double.IsInfinity(this.WrapPanelSizeProvider.Height) ? this.WrapPanelSizeProvider.Height : totalHeight;
                panelHeight = Math.Max(this.WrapPanelSizeProvider.MinHeight, panelHeight);

                // calculating coumnwidth(width of container) is corner case, because its not user value, so **we would always try to calculate** other way around is difficult, as we need to know width based on row.
                if (this.ColumnWidth == maxWidth)
                {
                    // Column width not set means, need to calculate it how many columns would fit in the height
                    if (!this.WrapPanelSizeProvider.IsChildLayoutUpdated) // manual update of Column width
                    {
                        // Runs only when ColumnWidth already equals the measured width and
                        // IsChildLayoutUpdated is false. Cells are packed in order, and a new
                        // column starts whenever adding the next cell would exceed panelHeight.
                        // For example, cells 40, 60 and 30 with panelHeight 100: 40 and then 60
                        // fill column 1 exactly, and 30 opens column 2, giving 2 columns.
                        uint noOfColumns = 1;
                        double tempColHeight = 0;
                        // traverse all children and figure out no of columns based on panel height = calculated height of all combined
                        foreach (double panelHeightValue in calculatedCellHeights)
                        {
                            if (tempColHeight + panelHeightValue > panelHeight)
                            {
                                noOfColumns++;
                                tempColHeight = 0;
                            }

                            tempColHeight += panelHeightValue;
                        }

                        // Assigning NumberOfColumns runs WidthChanged, which rewrites the provider
                        // Width as ColumnWidth × columns with notifications suspended.
                        this.NumberOfColumns = noOfColumns;
                    }
                    else // user update
                    {
                        // With the flag set, the column count is kept, and the height only grows
                        // if the tallest group of ceil(count / columns) consecutive cells needs
                        // more room.
                        double newPanelHeight = GetNewColumnHeightBasedOnNumberOfColumn(calculatedCellHeights);
                        panelHeight = Math.Max(panelHeight, newPanelHeight);
                    }
                }
                else
                {
                    // in case the ColumnWidth is set then we determine the height of the cell and then we figure out the column hegith (Container Height or Panel Height), this behavior is to support ** row aligned only.

                    // Calculates the panel width which can accommodate max cell height in one
                    panelHeight = GetNewColumnHeightBasedOnNumberOfColumn(calculatedCellHeights);
                }

                // When ColumnWidth differed from maxWidth, panelHeight was instead replaced
                // outright by the tallest column group, and the provider's Height was ignored. In
                // every case, the final column width and height are stored in both the provider
                // and the panel's own properties.
                SetWidthAndHeightToWrapPanel(maxWidth, panelHeight);
            }
            else
            {
                // With no children, the height falls back to the provider's finite Height, then
                // the panel's finite PanelHeight, then 0.1. A positive value survives
                // PanelHeight's coercion, whereas 0 would be turned into infinity.
                double height = !double.IsNaN(this.WrapPanelSizeProvider.Height) && !double.IsInfinity(this.WrapPanelSizeProvider.Height) ?
                                    this.WrapPanelSizeProvider.Height :
                                        !double.IsNaN(this.PanelHeight) && !double.IsInfinity(this.PanelHeight) ?
                                            this.PanelHeight : 0.1;
                SetWidthAndHeightToWrapPanel(maxWidth, height);
            }

            // The desired size is the provider's total width (column width × columns) and height,
            // not the available size passed in.
            return new System.Windows.Size(this.WrapPanelSizeProvider.Width, this.WrapPanelSizeProvider.Height);
        }

        /// <summary>
        /// Arranges the content of System.Windows.Controls.Panel element. 
        /// </summary>
        /// <param name="finalSize">The System.Windows.Size that this element should use to arrange its child elements.</param>
        /// <returns>The System.Windows.Size that represents the arranged size of this System.Windows.Controls.Panel element and its child elements.</returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            if (this.WrapPanelSizeProvider == null)
            {
                return base.ArrangeOverride(finalSize);
            }
            // Children are stacked from the top of the first column. When the next child would
            // pass PanelHeight, x moves right by ColumnWidth and y resets. For example, with
            // PanelHeight 100 and children 40, 60 and 30, they land at (0,0), (0,40) and
            // (ColumnWidth,0).
            double x = 0;
            double y = 0;
            foreach (System.Windows.FrameworkElement child in this.InternalChildren)
            {
                if (y + child.DesiredSize.Height > this.PanelHeight) // slice and reset y
                {
                    x += this.ColumnWidth;
                    y = 0;
                }
                child.Arrange(new System.Windows.Rect(new System.Windows.Point(x, y), new System.Windows.Size(this.ColumnWidth, child.DesiredSize.Height)));
                y += child.DesiredSize.Height;
            }

            // Reports the full final size regardless of how many columns were filled.
            return finalSize;
        }

        /// <summary>
        /// Sets the column width and panel height to the wrap panel.
        /// </summary>
        /// <param name="columnWidth">Column width to be set.</param>
        /// <param name="panelHeight">Panel height to be set.</param>
        private void SetWidthAndHeightToWrapPanel(double columnWidth, double panelHeight)
        {
            // The flag is set before the writes, so any PropertyChanged raised by Width or Height
            // does not invalidate layout during measure. Assigning ColumnWidth and PanelHeight
            // afterwards runs their callbacks, which write the same values back to the provider.
            // Because the provider setters skip unchanged values, those writes stay silent, unless
            // coercion turned a non-positive value into infinity.
            this.WrapPanelSizeProvider.IsChildLayoutUpdated = true;
            this.WrapPanelSizeProvider.Width = columnWidth * this.NumberOfColumns;
            this.WrapPanelSizeProvider.Height = panelHeight;

            this.ColumnWidth = columnWidth;
            this.PanelHeight = panelHeight;
        }

        /// <summary>
        /// Calculates the panel width which can accommodate max cell height in one.
        /// </summary>
        /// <param name="calculatedCellHeights">List of Calculated cell heights.</param>
        /// <returns>New column height.</returns>
        private double GetNewColumnHeightBasedOnNumberOfColumn(List<double> calculatedCellHeights)
        {
            // Splits the cells into consecutive groups of ceil(count / NumberOfColumns) and
            // returns the largest group sum. For example, heights 40, 60, 30 and 50 with 2 columns
            // form groups 40+60=100 and 30+50=80, giving 100. An empty list skips the loop and
            // returns 0.
            int itemsInEachColumn = (int)Math.Ceiling((double)calculatedCellHeights.Count / this.NumberOfColumns);
            int listIndex = 0;
            double panelHt = 0;

            while (listIndex < calculatedCellHeights.Count)
            {
                panelHt = Math.Max(panelHt,
                   calculatedCellHeights.Skip(listIndex).Take(itemsInEachColumn).Sum());
                listIndex += itemsInEachColumn;
            }

            return panelHt;
        }
        #endregion Private/Protected Method
    }

    /// <summary>
    /// Size holder shared between a UniformPanel and its surroundings. Width and Height raise
    /// PropertyChanged only when the value changes and notifications are not suspended. MinWidth,
    /// MinHeight and IsChildLayoutUpdated are plain properties that never notify.
    /// </summary>
    public class UniformWrapPanelSizeProvider : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region Variables

        private bool isDisposed = false;
        /// <summary>
        /// A plain flag, not a counter: one ResumeNotification undoes any number of
        /// SuspendNotification calls, and changes made while suspended are not replayed.
        /// </summary>
        private bool suspendNotification = false;
        /// <summary>
        /// Infinity means "not yet sized"; UniformPanel.MeasureOverride treats infinite or NaN
        /// sizes as unset.
        /// </summary>
        private double width = double.PositiveInfinity;
        private double height = double.PositiveInfinity;
        #endregion


        public UniformWrapPanelSizeProvider()
        {
            this.IsChildLayoutUpdated = false;
        }

        public double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                // Because NaN never equals itself, assigning NaN raises a notification every time.
                if (this.width != value)
                {
                    this.width = value;
                    this.OnPropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get
            {
                return this.height;
            }

            set
            {
                if (this.height != value)
                {
                    this.height = value;
                    this.OnPropertyChanged("Height");
                }
            }
        }

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }

        public bool IsChildLayoutUpdated { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null && !this.suspendNotification)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public void SuspendNotification()
        {
            this.suspendNotification = true;
        }

        public void ResumeNotification()
        {
            this.suspendNotification = false;
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs at most once, and only when called with true. It detaches every PropertyChanged
        /// subscriber, including a panel's handler, so the provider no longer references them.
        /// </summary>
        protected virtual void Dispose(bool disposeing)
        {
            if (!isDisposed & disposeing == true)
            {
                if (PropertyChanged != null)
                {
                    foreach (var item in PropertyChanged.GetInvocationList())
                    {
                        PropertyChanged -= (System.ComponentModel.PropertyChangedEventHandler)item;
                    }
                }

                isDisposed = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Combines the shade drive layout report and its parameters panel into one container view,
    /// with each child composer attached under its own region key.
    /// </summary>
    public class ShadeDriveLayoutContainerViewComposer : CompositeViewComposer<ReportContainerView>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeDriveLayoutContainerViewComposer"/> class.
        /// </summary>
        /// <param name="layoutViewModel">The shade drive layout container view model.</param>
        /// <param name="reportViewComposer">The shade drive layout report view composer.</param>
        /// <param name="shadeDriveLayoutParametersViewComposer">The shade drive layout parameters view composer.</param>
        public ShadeDriveLayoutContainerViewComposer(ShadeDriveLayoutContainerViewModel layoutViewModel, ShadeDriveLayoutReportViewComposer reportViewComposer,
                ViewComposer<ShadeDriveLayoutParametersViewModel, ShadeDriveLayoutParametersView> shadeDriveLayoutParametersViewComposer)
            : base(layoutViewModel)
        {
            this.AddViewComposerToRegion("ReportRegion", reportViewComposer);
            this.AddViewComposerToRegion("ReportParameterRegion", shadeDriveLayoutParametersViewComposer);
            this.ViewName = "ShadeDriveLayoutReportContainerView";
        }
        #endregion
    }
}
