/*
 * Lays out the floors-by-risers grid. Row 0 holds the underlined riser names, each floor adds a
 * content row followed by a row for its name, and each riser adds one column. Child views are
 * placed column by column into the content rows, and OnRender draws the floor and column separator
 * lines. Every size change publishes a scale factor to the shared RiserRenderer and widens the
 * columns to fit the report page. A one-way-to-source binding hands GetDrawingData to the data
 * object, which later reads the grid bounds and the column and floor boundary points in the
 * topmost riser parent's coordinates.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.FloorPlan.Configuration;

    /// <summary>
    /// Represents riser grid view.
    /// </summary>
    public class RiserGridView : Grid, IRiserView
    {
        /// <summary>
        /// The get riser drawing data function property.
        /// </summary>
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
            DependencyProperty.Register(
                nameof(GetRiserDrawingDataFunction),
                typeof(Func<IRiserDrawingData>),
                typeof(RiserGridView));

        /// <summary>
        /// Configurations for riser.
        /// </summary>
        private RiserGridViewConfiguration configuration;

        /// <summary>
        /// The column actual width value initially stored.
        /// </summary>
        private double? initialActualWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserGridView"/> class.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view.
        /// </param>
        public RiserGridView(IRiserViewData riserViewData)
        {
            this.ViewName = "RisersAndFloorGrid";
            this.DataContext = riserViewData;
            // This cast yields null for a configuration of another type, but the layout, rendering
            // and column sizing below all need it to be non-null.
            this.configuration = riserViewData.DrawingConfiguration as RiserGridViewConfiguration;
            // The cast requires RiserGridViewData, and rows and columns must exist before
            // AddChildRange places children into them.
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.UpdateGridLayout((RiserGridViewData)riserViewData);
            this.SetBindings();
        }

        /// <summary>
        /// Gets the view name.
        /// </summary>
        public string ViewName { get; private set; }

        /// <inheritdoc/>
        public void AddChild(IRiserView childControl)
        {
        }

        /// <inheritdoc/>
        public void AddChildRange(IEnumerable<IRiserView> childControls)
        {
            // Children must arrive column by column, one per floor in each column, and there must
            // be at least columns times floors of them, or the indexing throws.
            if (this.DataContext is RiserGridViewData)
            {
                var childRiserViews = childControls.ToList();
                var addedChildControlsCount = 0;
                for (var columnIndex = 0; columnIndex < this.ColumnDefinitions.Count; columnIndex++)
                {
                    // Odd rows 1, 3, 5 are the content rows, and even rows hold the floor names.
                    // With 2 columns and 2 floors, the children go to (row 1, col 0), (row 3, col
                    // 0), (row 1, col 1) and (row 3, col 1).
                    for (var rowIndex = 1; rowIndex < this.RowDefinitions.Count; rowIndex += 2)
                    {
                        var childControl = (UIElement)childRiserViews[addedChildControlsCount++];
                        this.Children.Add(childControl);
                        Grid.SetRow(childControl, rowIndex);
                        Grid.SetColumn(childControl, columnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the minimum width of the <see cref="UserControl"/>.
        /// </summary>
        public double MinimumWidth => 0;

        /// <inheritdoc/>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The scale factor is recomputed from the new size and stored on the shared renderer
            // before the columns are widened.
            Singleton<RiserRenderer>.Instance.RiserGridScaleFactor = RiserUtility.GetScaleFactor(this);
            // ScaleGrid only ever raises column widths, so a column already widened by its content
            // is never narrowed.
            this.ScaleGrid();
        }

        /// <inheritdoc/>
        protected override void OnRender(DrawingContext dc)
        {
            ////Render Row border
            var rowPen = this.GetPen(this.configuration.RowBorder);
            // A line is drawn at the bottom of each floor band: rowIndex 3, 5 and so on up to the
            // row count sums the heights of the rows above. With 2 floors (5 rows), lines fall
            // below rows 0-2 and below rows 0-4, and none is drawn under the header row.
            for (var rowIndex = 3; rowIndex <= this.RowDefinitions.Count; rowIndex += 2)
            {
                var nextRowPointY = this.RowDefinitions.Take(rowIndex).Sum(row => row.ActualHeight);
                dc.DrawLine(rowPen, new Point(0, nextRowPointY), new Point(this.ActualWidth, nextRowPointY));
            }

            ////Render Column border
            var columnPen = this.GetPen(this.configuration.ColumnBorder);
            if (this.ColumnDefinitions.Any())
            {
                // Only the interior column boundaries are drawn, at full height; the outer edges
                // get no line.
                for (var colIndex = 1; colIndex < this.ColumnDefinitions.Count; colIndex++)
                {
                    var nextColPointX = this.ColumnDefinitions.Take(colIndex).Sum(column => column.ActualWidth);
                    dc.DrawLine(columnPen, new Point(nextColPointX, 0), new Point(nextColPointX, this.ActualHeight));
                }
            }

            base.OnRender(dc);
        }

        /// <summary>
        /// Gets or sets the get riser drawing data function.
        /// </summary>
        /// <value>
        /// The get riser drawing data function.
        /// </value>
        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get
            {
                return (Func<IRiserDrawingData>)this.GetValue(GetRiserDrawingDataFunctionProperty);
            }

            set
            {
                this.SetValue(GetRiserDrawingDataFunctionProperty, value);
            }
        }

        /// <summary>
        /// Scalings the grid.
        /// </summary>
        private void ScaleGrid()
        {
            // Every column is given the same target width.
            var actualColumnSize = this.GetColumnLength();
            foreach (var columnDefinition in this.ColumnDefinitions)
            {
                // Widths are compared by numeric value only; narrower columns are raised to the
                // target and wider ones are kept.
                if (actualColumnSize.Value > columnDefinition.Width.Value)
                {
                    columnDefinition.Width = actualColumnSize;
                }
            }
        }

        /// <summary>
        /// Gets the length of the column.
        /// </summary>
        /// <returns>
        /// the length of the column.
        /// </returns>
        private GridLength GetColumnLength()
        {
            GridLength actualColumnSize;
            // Sizing needs a known report width and at least one column; otherwise the columns are
            // left Auto-sized.
            if (Singleton<RiserRenderer>.Instance.ReportSize.Width > 0 && this.ColumnDefinitions.Any())
            {
                double scaleFactor = 1;
                // The grid's share of the page is its configured column width over the sum of that
                // width and the network cloud column width.
                double totalColumnWidth = this.configuration.RiserNetworkCloudColumnWidth.Value + this.configuration.RiserGridColumnWidth.Value;

                // The page width less the legend and the margins is scaled by that share: a 1100
                // report with a 100 legend and margins of 50 each gives 900, and with grid 3 and
                // cloud 1 the grid gets 900 * 3 / 4 = 675.
                double pageWidth = (Singleton<RiserRenderer>.Instance.ReportSize.Width -
                    this.configuration.RiserLegendViewWidth -
                    this.configuration.Margin.Left - this.configuration.Margin.Right) *
                    this.configuration.RiserGridColumnWidth.Value / totalColumnWidth;

                var actualWidth = pageWidth;
                var groupedColumns = this.Children.OfType<RiserGroupPanelView>();
                double minColumnWidth = this.configuration.RiserColumnMinWidth;
                // When group panels are children, the minimum becomes the sum of the widest
                // minimum found for each sub-column across all panels, replacing
                // RiserColumnMinWidth.
                if (groupedColumns.Any())
                {
                    var columnsWidthList = new List<double>();
                    foreach (var grpPanel in groupedColumns)
                    {
                        if (columnsWidthList.Count == 0)
                        {
                            columnsWidthList = new List<double>(grpPanel.ColumnsMinimumWidths);
                        }
                        else
                        {
                            for (var columnIndex = 0; columnIndex < grpPanel.ColumnsMinimumWidths.Count; columnIndex++)
                            {
                                if (columnIndex >= columnsWidthList.Count)
                                {
                                    columnsWidthList.Add(grpPanel.ColumnsMinimumWidths[columnIndex]);
                                    continue;
                                }

                                columnsWidthList[columnIndex] = columnsWidthList[columnIndex] < grpPanel.ColumnsMinimumWidths[columnIndex]
                                    ? grpPanel.ColumnsMinimumWidths[columnIndex] : columnsWidthList[columnIndex];
                            }
                        }
                    }

                    minColumnWidth = columnsWidthList.Sum();
                }

                // The column count comes from the headers, not from ColumnDefinitions, and a count
                // of zero is treated as one below.
                var numberOfColumns = ((RiserGridViewData)this.DataContext).ColumnHeaders.Count;

                // The first call only records the widest current column, which later caps the
                // column width, and the target then comes from the page width alone.
                if (!this.initialActualWidth.HasValue)
                {
                    this.initialActualWidth = this.ColumnDefinitions.Max(colDef => colDef.ActualWidth);
                }
                else
                {
                    // Later calls start from the current grid width and check how tall the grid
                    // would be if it were scaled to the page width.
                    actualWidth = this.ActualWidth;
                    var scaledHeight = this.ActualHeight * (pageWidth / this.ActualWidth);
                    if (scaledHeight > Singleton<RiserRenderer>.Instance.ReportSize.Height)
                    {
                        scaleFactor = scaledHeight / Singleton<RiserRenderer>.Instance.ReportSize.Height;
                        // Widening the grid lowers that scaled height. Past a factor of 1.10, the
                        // width grows by one minimum column width, or by a whole page width above
                        // a factor of 3. For width 600, height 1200, page width 675 and report
                        // height 800, the scaled height is 1350 and the factor is 1.69, so the
                        // width grows by minColumnWidth.
                        if (scaleFactor > 1.10)
                        {
                            actualWidth = this.ActualWidth + (scaleFactor > 3 ? pageWidth : minColumnWidth);
                        }
                    }
                }

                // The target for each column is the total width divided by the header count.
                var columnWidth = actualWidth / (numberOfColumns > 0 ? numberOfColumns : 1);

                // The width is capped at the first recorded column width and then raised to the
                // minimum: 675 over 3 columns is 225, the cap of 180 brings it to 180, and a
                // minimum of 120 leaves it at 180.
                columnWidth = Math.Min(this.initialActualWidth.Value, columnWidth);
                actualColumnSize = new GridLength(Math.Max(columnWidth, minColumnWidth), GridUnitType.Pixel);
            }
            else
            {
                actualColumnSize = GridLength.Auto;
            }

            return actualColumnSize;
        }

        /// <summary>
        /// Gets the pen.
        /// </summary>
        /// <param name="borderConfig">
        /// The border configuration.
        /// </param>
        /// <returns>
        /// The pen to draw the border.
        /// </returns>
        private Pen GetPen(BorderConfigration borderConfig)
        {
            // Dashes are applied only for a non-empty dash array; otherwise the line is solid. The
            // pen is frozen, so it cannot change after it is created.
            var pen = new Pen(new SolidColorBrush(borderConfig.BorderColor), borderConfig.BorderWidth);
            if (borderConfig.StrokeDashArray != null && borderConfig.StrokeDashArray.Any())
            {
                pen.DashStyle = new DashStyle(borderConfig.StrokeDashArray, 0);
            }

            pen.Freeze();
            return pen;
        }

        /// <summary>
        /// Updates the grid layout.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view data.
        /// </param>
        private void UpdateGridLayout(RiserGridViewData riserViewData)
        {
            // Makes this grid the scope for shared size groups among its descendants.
            Grid.SetIsSharedSizeScope(this, true);
            // With no child view data, the grid gets no rows, no columns, no margin and no
            // alignment.
            if (riserViewData.ChildViewData.Any())
            {
                this.Margin = this.configuration.Margin;
                this.HorizontalAlignment = this.configuration.Alignment.HorizontalAlignment;
                this.VerticalAlignment = this.configuration.Alignment.VerticalAlignment;

                this.AddRowsAndFloorName(riserViewData);
                this.AddColumnsAndRiserNames(riserViewData);
            }
        }

        /// <summary>
        /// Adds the rows name.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view data.
        /// </param>
        private void AddRowsAndFloorName(RiserGridViewData riserViewData)
        {
            // Row 0 is the header row for the riser names and is shared by all columns.
            this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MinHeight = 30 });
            var rowIndex = 1;
            foreach (var row in riserViewData.RowHeaders)
            {
                // Each floor adds a content row at an odd index, then a floor-name row at an even
                // index below it; the first floor takes rows 1 and 2, with its name in row 2.
                this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MinHeight = 30 });
                rowIndex++;
                this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MinHeight = 30 });

                var textblock = GetTextBlock(row.Header, this.configuration.RowFont, HorizontalAlignment.Left, VerticalAlignment.Bottom);
                textblock.Margin = new Thickness(5, 10, 5, 10);
                this.Children.Add(textblock);
                // No column is set, so the floor name sits in column 0, at the bottom-left of its
                // row.
                SetRow(textblock, rowIndex++);
            }
        }

        /// <summary>
        /// Adds the columns and riser names.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view data.
        /// </param>
        private void AddColumnsAndRiserNames(RiserGridViewData riserViewData)
        {
            if (riserViewData.ColumnHeaders.Any())
            {
                var colIndex = 0;
                foreach (var column in riserViewData.ColumnHeaders)
                {
                    // Each riser column starts Auto-sized with the configured minimum width, and
                    // ScaleGrid later sets pixel widths.
                    this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, MinWidth = this.configuration.RiserColumnMinWidth });
                    var textBlock = GetTextBlock(column.Header, this.configuration.ColumnFont);
                    textBlock.TextDecorations = TextDecorations.Underline;
                    textBlock.Margin = new Thickness(10, 5, 10, 5);
                    this.Children.Add(textBlock);
                    SetColumn(textBlock, colIndex++);
                }
            }
            else
            {
                // One Auto column is still added when there are no headers, so ColumnDefinitions
                // is never empty after layout.
                this.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });
            }
        }

        /// <summary>
        /// Gets the text block.
        /// </summary>
        /// <param name="textToDisplay">
        /// The text to display.
        /// </param>
        /// <param name="fontConfiguration">
        /// The font configuration.
        /// </param>
        /// <param name="horizontalAlignment">
        /// The horizontal alignement.
        /// </param>
        /// <param name="verticalAlignment">
        /// The vertical alignemnet
        /// </param>
        /// <returns>
        /// the text block.
        /// </returns>
        private static TextBlock GetTextBlock(
            string textToDisplay, Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center, VerticalAlignment verticalAlignment = VerticalAlignment.Center)
        {
            // The defaults centre the text; floor names override them to left and bottom.
            return new TextBlock
            {
                Text = textToDisplay,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,
                FontSize = fontConfiguration.FontSize,
                FontWeight = fontConfiguration.FontWeight,
                FontFamily = fontConfiguration.FontFamily
            };
        }

        /// <summary>
        /// Gets the drawing data.
        /// </summary>
        /// <returns>
        /// the drawing data.
        /// </returns>
        private IRiserDrawingData GetDrawingData()
        {
            var topMostParent = RiserUtility.GetTopMostRiserParent(this);
            // The grid bounds are given in the topmost riser parent's coordinates.
            var drawingData = new RiserGridDrawingData(
                                new Rect(
                                    RiserUtility.TranslatedPoint(this, default(Point), topMostParent),
                                    RiserUtility.TranslatedPoint(this, new Point(this.ActualWidth, this.ActualHeight), topMostParent)));

            var columnWidthSum = 0.0;
            // Each column point is the right edge of that column at the top of the grid, taken
            // from a running sum of actual widths.
            for (var colIndex = 0; colIndex < this.ColumnDefinitions.Count; colIndex++)
            {
                columnWidthSum += this.ColumnDefinitions[colIndex].ActualWidth;
                drawingData.ColumnPoints.Add(this.TranslatePoint(new Point(columnWidthSum, 0), topMostParent));
            }

            ////row points
            if (this.RowDefinitions.Count == 0)
            {
                return drawingData;
            }

            var rowHeightSum = this.RowDefinitions[0].ActualHeight;
            // The first row point is the bottom of the header row, so row 0 must exist, and it
            // does only when there was child view data.
            drawingData.RowPoints.Add(this.TranslatePoint(new Point(0, rowHeightSum), topMostParent));

            // Each pass takes a content row and its floor-name row and records the bottom of that
            // floor band. This relies on the odd row count that AddRowsAndFloorName produces.
            for (var rowIndex = 1; rowIndex < this.RowDefinitions.Count; rowIndex++)
            {
                rowHeightSum += this.RowDefinitions[rowIndex].ActualHeight;
                rowIndex++;
                rowHeightSum += this.RowDefinitions[rowIndex].ActualHeight;
                drawingData.RowPoints.Add(this.TranslatePoint(new Point(0, rowHeightSum), topMostParent));
            }

            return drawingData;
        }

        /// <summary>
        /// Sets the bindings.
        /// </summary>
        private void SetBindings()
        {
            if (this.DataContext != null)
            {
                // nameof yields the binding path GetDrawingData on the data object, so the
                // delegate lands in that property.
                var savedFileBindings = new Binding(nameof(this.GetDrawingData))
                {
                    Source = this.DataContext,
                    Mode = BindingMode.OneWayToSource
                };

                this.SetBinding(GetRiserDrawingDataFunctionProperty, savedFileBindings);
                // Assigning the delegate after the binding exists pushes it into the data object,
                // which can call it once layout has produced actual sizes.
                this.GetRiserDrawingDataFunction = this.GetDrawingData;
            }
        }
    }
}
