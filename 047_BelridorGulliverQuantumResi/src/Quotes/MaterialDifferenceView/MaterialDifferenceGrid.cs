/*
 * Builds a WPF grid in code that lays out a quantity comparison table, with bordered text cells
 * placed by column and row. The ten column definitions are created once in the constructor.
 * Whenever the data source or any display flag changes, every row and child is dropped and the
 * table is rebuilt in a fixed order: the header row with the colour legend, then the sub-header
 * row, then one data row per item returned by the quotes material-difference data service. The
 * header text properties have no change callback, so they are only read during a rebuild. Cells
 * draw only their right and bottom edges, so neighbouring borders never double up.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView
{
    /// <summary>
    /// This control creates a grid for material difference view which has 
    /// size of difference in two columns (pressed new number, depressed modular new number).
    /// Then shows the change order quantity column in (pressed new number, depressed modular new number) columns pair/s.
    /// </summary>
    public class MaterialDifferenceGrid : Grid
    {
        /// <summary>
        /// The five header strings are read only while the header row is being built. Setting them
        /// after the data source has been set does not refresh the table until another rebuild is
        /// triggered.
        /// </summary>
        public static readonly DependencyProperty SourceHeaderProperty = DependencyProperty.Register(
       "SourceHeader",
       typeof(string),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SourceSubHeaderProperty = DependencyProperty.Register(
       "SourceSubHeader",
       typeof(string),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TargetHeaderProperty = DependencyProperty.Register(
       "TargetHeader",
       typeof(string),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TargetSubHeaderProperty = DependencyProperty.Register(
       "TargetSubHeader",
       typeof(string),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TargetHeaderToolTipProperty = DependencyProperty.Register(
       "TargetHeaderToolTip",
       typeof(string),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(string.Empty));

        /// <summary>
        /// Any change rebuilds the table. A null value leaves the grid with its columns but no rows
        /// or cells.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
       "DataSource",
       typeof(IEnumerable<MaterialDifference>),
       typeof(MaterialDifferenceGrid),
       new FrameworkPropertyMetadata(default, RecreateUI));

        /// <summary>
        /// This flag, ShowOnlyDifferences and ShowOQTModels are not read by the grid itself. They
        /// are only passed to GroupMaterialDifferences, which decides which items come back and in
        /// what grouping.
        /// </summary>
        public static readonly DependencyProperty DisplayPerFloorProperty = DependencyProperty.Register(
       "DisplayPerFloor",
       typeof(bool),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(false, RecreateUI));

        public static readonly DependencyProperty ShowOnlyDifferencesProperty = DependencyProperty.Register(
       "ShowOnlyDifferences",
       typeof(bool),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(false, RecreateUI));

        public static readonly DependencyProperty ShowOQTModelsProperty = DependencyProperty.Register(
       "ShowOQTModels",
       typeof(bool),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(false, RecreateUI));

        /// <summary>
        /// When true, the grid adds a cell in column 5 of every row for the released quantity, a
        /// column 9 cell for the change order quantity, and a tooltip on the Change header.
        /// </summary>
        public static readonly DependencyProperty ShowReleasedQtyProperty = DependencyProperty.Register(
       "ShowReleasedQty",
       typeof(bool),
       typeof(MaterialDifferenceGrid),
       new PropertyMetadata(false, RecreateUI));

        // Style Constants
        private const double TextFontSize = 12;
        /// <summary>
        /// Header titles use the larger size; every other text block defaults to TextFontSize
        /// through CreateTextBlock.
        /// </summary>
        private const double HeaderFontSize = 15;
        /// <summary>
        /// Applied by CreateTextBlock to every text block the grid creates, including the legend
        /// labels.
        /// </summary>
        private readonly FontFamily FontFamily = new("Helvetica Neue");

        public string SourceHeader
        {
            get => (string)GetValue(SourceHeaderProperty);
            set => SetValue(SourceHeaderProperty, value);
        }

        public string SourceSubHeader
        {
            get => (string)GetValue(SourceSubHeaderProperty);
            set => SetValue(SourceSubHeaderProperty, value);
        }

        public string TargetHeader
        {
            get => (string)GetValue(TargetHeaderProperty);
            set => SetValue(TargetHeaderProperty, value);
        }

        public string TargetSubHeader
        {
            get => (string)GetValue(TargetSubHeaderProperty);
            set => SetValue(TargetSubHeaderProperty, value);
        }

        public string TargetHeaderToolTip
        {
            get => (string)GetValue(TargetHeaderToolTipProperty);
            set => SetValue(TargetHeaderToolTipProperty, value);
        }

        public IEnumerable<MaterialDifference> DataSource
        {
            get => (IEnumerable<MaterialDifference>)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public bool DisplayPerFloor
        {
            get => (bool)GetValue(DisplayPerFloorProperty);
            set => SetValue(DisplayPerFloorProperty, value);
        }

        public bool ShowOnlyDifferences
        {
            get => (bool)GetValue(ShowOnlyDifferencesProperty);
            set => SetValue(ShowOnlyDifferencesProperty, value);
        }

        public bool ShowOQTModels
        {
            get => (bool)GetValue(ShowOQTModelsProperty);
            set => SetValue(ShowOQTModelsProperty, value);
        }

        public bool ShowReleasedQty
        {
            get => (bool)GetValue(ShowReleasedQtyProperty);
            set => SetValue(ShowReleasedQtyProperty, value);
        }

        /// <summary>
        /// Columns are added only here. RecreateUI clears rows and children but keeps these
        /// definitions, so every rebuild reuses the same ten columns.
        /// </summary>
        public MaterialDifferenceGrid()
        {
            AddColumns();
        }

        /// <summary>
        /// Shared change callback for the data source and the four flags. Clearing first lets the
        /// same method handle both a first build and any later rebuild without leftover cells.
        /// </summary>
        private static void RecreateUI(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as MaterialDifferenceGrid;
            grid.Children.Clear();
            grid.RowDefinitions.Clear();

            // With no data, not even the headers are drawn.
            if (grid.DataSource != null)
            {
                // The order matters: headers add row definition 0 and sub-headers add row 1, and
                // AddDataRows starts its row index at 2 on the assumption that exactly those two
                // rows already exist.
                grid.AddHeaders();
                grid.AddSubHeaders();
                grid.AddDataRows();
            }
        }

        /// <summary>
        /// Column use: 0 item number, 1 group header, 2 category, 3 and 4 new model and quantity, 5
        /// released quantity, 6 and 7 existing model and quantity, 8 change, 9 change order
        /// quantity.
        /// </summary>
        private void AddColumns()
        {
            var column1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
            // The two star columns share whatever width is left over in a 0.25 to 1 ratio. For
            // example, 500 spare pixels give 100 to the group header column and 400 to the
            // category column.
            var column2 = new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) };
            var column3 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            // The model and quantity pairs on both sides use the same fixed widths (265 and 45),
            // so the new and existing halves line up.
            var column4 = new ColumnDefinition { Width = new GridLength(265, GridUnitType.Pixel) };
            var column5 = new ColumnDefinition { Width = new GridLength(45, GridUnitType.Pixel) };
            // Auto width, so this column takes its size from the released-quantity cells. No such
            // cells are added when ShowReleasedQty is false.
            var column6 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
            var column7 = new ColumnDefinition { Width = new GridLength(265, GridUnitType.Pixel) };
            var column8 = new ColumnDefinition { Width = new GridLength(45, GridUnitType.Pixel) };
            var column9 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
            var column10 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };

            ColumnDefinitions.Add(column1);
            ColumnDefinitions.Add(column2);
            ColumnDefinitions.Add(column3);
            ColumnDefinitions.Add(column4);
            ColumnDefinitions.Add(column5);
            ColumnDefinitions.Add(column6);
            ColumnDefinitions.Add(column7);
            ColumnDefinitions.Add(column8);
            ColumnDefinitions.Add(column9);
            ColumnDefinitions.Add(column10);
        }

        /// <summary>
        /// Builds row 0: the legend over columns 0 to 2, then the header cells that sit above each
        /// side's column pair and the change columns.
        /// </summary>
        private void AddHeaders()
        {
            AddColorLegend();

            var currentRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
            RowDefinitions.Add(currentRow);
            var border = GetHeaderCellBorder(TargetHeader, TargetSubHeader, TargetHeaderToolTip);
            // No left edge is drawn, because the legend border to the left already draws its right
            // edge.
            border.BorderThickness = new Thickness(0, 1, 1, 1);
            // Spans columns 3 to 5, so the header also covers the released quantity column when
            // that column is shown.
            Grid.SetColumnSpan(border, 3);
            this.AddChild(border, 3, 0);

            border = GetHeaderCellBorder(SourceHeader, SourceSubHeader);
            border.BorderThickness = new Thickness(0, 1, 1, 1);
            Grid.SetColumnSpan(border, 2);
            this.AddChild(border, 6, 0);

            // The tooltip text is blank unless released quantities are shown. GetHeaderCellBorder
            // adds the tooltip icon only for non-blank text.
            border = GetHeaderCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.Change), string.Empty, ShowReleasedQty ? VisualIdManager.GetManager().GetString(I18NStringKey.UserQuantity_CR_C) : string.Empty);
            border.Padding = new Thickness(2);
            border.BorderThickness = new Thickness(0, 1, 1, 1);
            this.AddChild(border, 8, 0);

            if (ShowReleasedQty)
            {
                border = GetHeaderCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.CostReleased), string.Empty, string.Empty);
                border.Padding = new Thickness(2);
                border.BorderThickness = new Thickness(0, 1, 1, 1);
                // The fixed width keeps this column at 100 pixels.
                border.Width = 100;
                this.AddChild(border, 9, 0);
            }
        }

        /// <summary>
        /// Builds row 1 with a label under each data column. Some cells are left empty on purpose
        /// so that the grid lines stay continuous across the row.
        /// </summary>
        private void AddSubHeaders()
        {
            AddColorLegend();

            var currentRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
            RowDefinitions.Add(currentRow);

            // Empty cell that draws the left edge of the table under the legend.
            var border = GetContentCellBorder(string.Empty);
            border.BorderThickness = new Thickness(1, 0, 0, 1);
            this.AddChild(border, 0, 1);

            // Spans columns 1 and 2, covering both the group header and category columns.
            border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.DepressedModular), null, HorizontalAlignment.Left, true);
            Grid.SetColumnSpan(border, 2);
            border.BorderThickness = new Thickness(0, 0, 1, 1);
            this.AddChild(border, 1, 1);

            // The model cell has no right edge, so it and the quantity label beside it read as one
            // boxed pair. The data rows repeat this pattern.
            border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.New), null, HorizontalAlignment.Left, true);
            border.BorderThickness = new Thickness(0, 0, 0, 1);
            this.AddChild(border, 3, 1);

            border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.Existing), null, HorizontalAlignment.Center, true);
            border.BorderThickness = new Thickness(0, 0, 1, 1);
            this.AddChild(border, 4, 1);

            // Added only together with the data rows' column 5 cells, so the sub-header and data
            // layouts stay in step.
            if (ShowReleasedQty)
            {
                border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.UserReleased), null, HorizontalAlignment.Center, true);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                border.Width = 75;
                this.AddChild(border, 5, 1);
            }

            border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.New), null, HorizontalAlignment.Left, true);
            border.BorderThickness = new Thickness(0, 0, 0, 1);
            this.AddChild(border, 6, 1);

            // Right-aligned to match the data cells in column 7, which are also right-aligned with
            // 5 pixels of right padding.
            border = GetContentCellBorder(VisualIdManager.GetManager().GetString(I18NStringKey.Existing), null, HorizontalAlignment.Right, true);
            border.BorderThickness = new Thickness(0, 0, 1, 1);
            this.AddChild(border, 7, 1);

            // Empty cells in columns 8 and 9 exist only to draw the bottom and right edges under
            // the Change and Cost Released headers.
            border = GetContentCellBorder(string.Empty);
            border.BorderThickness = new Thickness(0, 0, 1, 1);
            this.AddChild(border, 8, 1);

            if (ShowReleasedQty)
            {
                border = GetContentCellBorder(string.Empty);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                this.AddChild(border, 9, 1);
            }
        }

        /// <summary>
        /// Builds a small 2 by 2 grid with colour swatches in column 0 and their labels in column
        /// 1. It is wrapped in a fully bordered cell at column 0, row 0, spanning three columns.
        /// </summary>
        private void AddColorLegend()
        {
            var colorGrid = new Grid();

            colorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            colorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            colorGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            colorGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            colorGrid.HorizontalAlignment = HorizontalAlignment.Center;
            colorGrid.VerticalAlignment = VerticalAlignment.Center;
            colorGrid.Margin = new Thickness(5);

            // The swatch brushes come from the same provider that colours the data rows, so the
            // legend matches the row colours. The bottom margin spaces the two legend rows apart.
            var increaseColorRectangle = new Rectangle { Width = 50, Height = 20, Margin = new Thickness(0, 0, 0, 5), Fill = MaterialDifferenceGridColorProvider.IncreaseQuantityColorBrush };
            var decreaseColorRectangle = new Rectangle { Width = 50, Height = 20, Fill = MaterialDifferenceGridColorProvider.DecreaseQuantityColorBrush };
            var increaseColorText = CreateTextBlock(VisualIdManager.GetManager().GetString(I18NStringKey.ModelIsAdded));
            var decreaseColorText = CreateTextBlock(VisualIdManager.GetManager().GetString(I18NStringKey.ModelIsReduced));

            colorGrid.AddChild(increaseColorRectangle, 0, 0);
            colorGrid.AddChild(decreaseColorRectangle, 0, 1);
            colorGrid.AddChild(increaseColorText, 1, 0);
            colorGrid.AddChild(decreaseColorText, 1, 1);

            // Thickness 1 on all sides, unlike data cells, because the legend stands alone in the
            // corner of the table.
            var border = new Border { BorderBrush = MaterialDifferenceGridColorProvider.BorderBrush, HorizontalAlignment = HorizontalAlignment.Stretch, Child = colorGrid };
            Grid.SetColumnSpan(border, 3);
            border.BorderThickness = new Thickness(1, 1, 1, 1);

            this.AddChild(border, 0, 0);
        }

        /// <summary>
        /// Adds data rows to material difference document.
        /// </summary>
        private void AddDataRows()
        {
            // Data rows begin at row 2, after the header and sub-header rows. The value is also
            // passed to GetRowColorBrush. itemNo is the 1-based number shown in column 0.
            var index = 2;
            var itemNo = 1;
            // Holds the group header of the row just placed, so that each row can pass it to
            // ShouldDisplayProperty. It starts empty for the first row.
            var previousGroupHeader = string.Empty;

            // Filtering, grouping and ordering all come from the data service. The grid numbers
            // and places the items in the order they are enumerated.
            foreach (var material in PlaceDataServicesContainer.GetQuotesMaterialDifferenceDataService().GroupMaterialDifferences(DataSource, DisplayPerFloor, ShowOnlyDifferences, ShowOQTModels))
            {
                var i = 0;
                // A single brush is used for every cell in the row, so the whole row shares one
                // colour.
                var backgroundBrush = MaterialDifferenceGridColorProvider.GetRowColorBrush(material, index);
                // One row definition is added per item, which keeps RowDefinitions.Count equal to
                // index + 1 for the cells placed below.
                var currentRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
                RowDefinitions.Add(currentRow);

                // The column counter i starts at 0 and advances after each cell, so each cell's
                // column is set by the order of these steps.
                var border = GetContentCellBorder(itemNo.ToString(), backgroundBrush);
                border.BorderThickness = new Thickness(1, 0, 0, 1);
                this.AddChild(border, i++, index);

                // The group header cell is blank whenever ShouldDisplayProperty returns false for
                // this item given the previous row's header.
                border = GetContentCellBorder(material.ShouldDisplayProperty(md => md.GroupHeader, previousGroupHeader) ? material.GroupHeader : string.Empty, backgroundBrush);
                border.BorderThickness = new Thickness(0, 0, 0, 1);
                this.AddChild(border, i++, index);

                border = GetContentCellBorder(material.CategoryType, backgroundBrush);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                this.AddChild(border, i++, index);

                border = GetContentCellBorder(material.ShouldDisplayProperty(md => md.TargetModelNumber) ? material.TargetModelNumberWithName : string.Empty, backgroundBrush);
                border.BorderThickness = new Thickness(0, 0, 0, 1);
                this.AddChild(border, i++, index);

                border = GetContentCellBorder(material.ShouldDisplayProperty(md => md.TargetQuantity) ? material.TargetQuantity.ToString() : string.Empty, backgroundBrush, HorizontalAlignment.Center);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                this.AddChild(border, i++, index);

                // With released quantities shown, this cell fills column 5.
                if (ShowReleasedQty)
                {
                    var quantity = material.ShouldDisplayProperty(md => md.TargetReleasedQuantity) ? material.TargetReleasedQuantity.ToString() : string.Empty;
                    border = GetContentCellBorder(quantity, backgroundBrush, HorizontalAlignment.Center);
                    border.BorderThickness = new Thickness(0, 0, 1, 1);
                    this.AddChild(border, i++, index);
                }
                else
                {
                    // Without released quantities, the counter still skips column 5. After the
                    // new-side quantity i is 5, and this step moves it to 6, so the existing-side
                    // model stays under its header in column 6 instead of moving left into column
                    // 5 and pushing every later cell one column off.
                    i++;
                }

                border = GetContentCellBorder(material.ShouldDisplayProperty(md => md.SourceModelNumber) ? material.SourceModelNumberWithName : string.Empty, backgroundBrush);
                border.BorderThickness = new Thickness(0, 0, 0, 1);
                this.AddChild(border, i++, index);

                // Right-aligned with 5 pixels of right padding to match the right-aligned
                // sub-header above this column.
                border = GetContentCellBorder(material.ShouldDisplayProperty(md => md.SourceQuantity) ? material.SourceQuantity.ToString() : string.Empty, backgroundBrush, HorizontalAlignment.Right);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                border.Padding = new Thickness(0, 0, 5, 0);
                this.AddChild(border, i++, index);

                // The change text comes from the item as it is. Unlike the model and quantity
                // cells, it is not gated by ShouldDisplayProperty.
                border = GetContentCellBorder(material.QuantityDifferenceText, backgroundBrush, HorizontalAlignment.Center);
                border.BorderThickness = new Thickness(0, 0, 1, 1);
                this.AddChild(border, i++, index);

                if (ShowReleasedQty)
                {
                    border = GetContentCellBorder(material.ChangeOrderQuantityText, backgroundBrush, HorizontalAlignment.Center);
                    border.BorderThickness = new Thickness(0, 0, 1, 1);
                    // The last cell of the row, so the counter is not advanced.
                    this.AddChild(border, i, index);
                }

                index++;
                itemNo++;

                // Recorded after the row is built, so the next item compares against this item's
                // header.
                previousGroupHeader = material.GroupHeader;
            }
        }

        /// <summary>
        /// Gets header cell content with middle alignment
        /// </summary>
        private Border GetHeaderCellBorder(string data, string subData, string toolTip = "")
        {
            // Stacks a large title above a horizontal line holding the sub-title and an optional
            // tooltip icon. Callers must set BorderThickness, because the border is returned with
            // the default of zero.
            var mainHeaderTextBlock = CreateTextBlock(data, HeaderFontSize, TextAlignment.Center);
            mainHeaderTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            mainHeaderTextBlock.Foreground = MaterialDifferenceGridColorProvider.HeaderForegroundBrush;

            // The panel is vertical despite its name. It sits at the bottom of the cell, so titles
            // of different heights share a common baseline row, and the 500 pixel cap makes long
            // titles wrap.
            var headerHorizontalStackPanel = new StackPanel() { VerticalAlignment = VerticalAlignment.Bottom, MaxWidth = 500, Margin = new Thickness(5) };
            headerHorizontalStackPanel.Children.Add(mainHeaderTextBlock);

            var subHeader = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            var subHeaderTextBlock = CreateTextBlock(subData, TextFontSize, TextAlignment.Center, HorizontalAlignment.Center);
            subHeaderTextBlock.Foreground = MaterialDifferenceGridColorProvider.HeaderForegroundBrush;

            subHeader.Children.Add(subHeaderTextBlock);
            headerHorizontalStackPanel.Children.Add(subHeader);

            // Add tooltip info if it's specified
            if (!string.IsNullOrWhiteSpace(toolTip))
            {
                // TryFindResource returns null when no toolTipStyle resource is in scope, which
                // leaves the tooltip with its default style.
                var tooltipContent = new ToolTip { Style = TryFindResource("toolTipStyle") as Style };
                tooltipContent.Content = toolTip;

                var tooltipIcon = new Label { Background = GetToolTipIconBrush(), ToolTip = tooltipContent, Width = 17 };
                // The 3 pixel gap separates the icon from sub-title text. With a blank sub-title,
                // the icon sits flush.
                if (!string.IsNullOrWhiteSpace(subData))
                {
                    tooltipIcon.Margin = new Thickness(3, 0, 0, 0);
                }

                subHeader.Children.Add(tooltipIcon);
            }

            // Header cells share one background brush from the colour provider, unlike content
            // cells whose background is optional.
            var border = new Border { BorderBrush = MaterialDifferenceGridColorProvider.BorderBrush, HorizontalAlignment = HorizontalAlignment.Stretch, Background = MaterialDifferenceGridColorProvider.HeaderColorBrush, Child = headerHorizontalStackPanel };

            return border;
        }

        /// <summary>
        /// Returns a new, frozen copy of the UnusedDeviceWarning icon brush, scaled to fill the
        /// label it paints.
        /// </summary>
        private DrawingBrush GetToolTipIconBrush()
        {
            // Cloning gives a modifiable copy, so the viewport and stretch changes below do not
            // touch the shared resource.
            var unusedDeviceWarning = new Gulliver.FloorPlan.Drawing.XAMLIconProvider().GetResource("UnusedDeviceWarning").Clone();

            // A viewport of 0 to 1 relative to the bounding box makes one copy of the drawing fill
            // the label, and Uniform keeps its aspect ratio.
            unusedDeviceWarning.Viewport = new Rect(0, 0, 1, 1);
            unusedDeviceWarning.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
            unusedDeviceWarning.Stretch = Stretch.Uniform;

            // Freezing makes the brush read-only, which lets WPF skip change tracking for it.
            // CanFreeze is checked because Freeze throws on a brush that cannot be frozen.
            if (unusedDeviceWarning.CanFreeze)
            {
                unusedDeviceWarning.Freeze();
            }

            return unusedDeviceWarning;
        }

        /// <summary>
        /// Creates a new text block and sets its properties
        /// </summary>
        /// <param name="text">Text of the text block</param>
        /// <returns>A new text block</returns>
        private TextBlock CreateTextBlock(string text, double fontSize = TextFontSize, TextAlignment textAlignment = TextAlignment.Center, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            // Every text block wraps and has a 3 pixel margin. Text alignment centres lines within
            // the block, while horizontalAlignment places the block itself within its cell.
            var textBox = new TextBlock
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(3),
                TextAlignment = textAlignment,
                HorizontalAlignment = horizontalAlignment,
                FontFamily = FontFamily,
                FontSize = fontSize
            };

            return textBox;
        }

        /// <summary>
        /// This method creates a border with a textblock as a child.
        /// </summary>
        /// <param name="data">
        /// Data that the textblock will add the border.Example of data: "100mAENV". 
        /// </param>
        /// <param name="backgroundColor">Color for the background of the border</param>
        /// <param name="horizontalAlignment">Text alignment</param>
        /// <param name="isBold">If true makes the text bold</param>
        /// <param name="fontSize">Specifies font-size for the textblock</param>
        /// <returns>Returns a new border with a textblock child</returns>
        private Border GetContentCellBorder(string data, Brush backgroundColor = null, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, bool isBold = false, double fontSize = TextFontSize)
        {
            // Text alignment is always centred here. The horizontalAlignment argument only moves
            // the text block left, centre or right inside the cell.
            var textBlock = CreateTextBlock(data, fontSize, TextAlignment.Center, horizontalAlignment);
            if (isBold)
            {
                textBlock.FontWeight = FontWeights.Bold;
            }

            // The border itself stretches to fill the cell, so its edges line up with those of
            // neighbouring cells whatever the text width.
            var border = new Border { BorderBrush = MaterialDifferenceGridColorProvider.BorderBrush, HorizontalAlignment = HorizontalAlignment.Stretch };

            // With a null brush, the border keeps its default background. Sub-header and empty
            // filler cells are created this way.
            if (backgroundColor != null)
            {
                border.Background = backgroundColor;
            }

            border.Child = textBlock;

            return border;
        }
    }
}
