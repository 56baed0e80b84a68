/*
 * Arranges a riser group as a two-column grid and reports its layout geometry for drawing export.
 * The constructor creates every row up front and pushes a geometry delegate into the data context.
 * AddChildRange then takes panels out of each group's nested RiserPanelView containers. A group's
 * first child goes into column 0, spanning the rows of the panels taken from its second child, and
 * those panels are stacked one per row in column 1. When called, the delegate measures the grid
 * against the topmost riser parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public partial class RiserGroupPanelView : Grid, IRiserView
    {
        /// <summary>
        /// Kept from the view data so GetDrawingData can scale its margin later; margin and
        /// alignment are copied from it only when it is a RiserViewConfiguration.
        /// </summary>
        readonly IRiserViewConfiguration configuration;

        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
                    DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>),
                        typeof(RiserGroupPanelView));

        public RiserGroupPanelView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            configuration = riserViewData.DrawingConfiguration;
            var gridConfig = configuration as RiserViewConfiguration;
            if (gridConfig != null)
            {
                Margin = gridConfig.Margin;
                HorizontalAlignment = gridConfig.Alignment.HorizontalAlignment;
                VerticalAlignment = gridConfig.Alignment.VerticalAlignment;
            }
            // Rows are created here, before any child arrives, because AddChildRange only assigns
            // row indices and never adds row definitions.
            UpdateGridLayput(riserViewData);
            SetBindings();
        }

        public string ViewName
        {
            get { return "RiserCellGroupControl"; }
        }

        /// <summary>
        /// A single group is laid out as a range of one.
        /// </summary>
        public void AddChild(IRiserView childView)
        {
            AddChildRange(new[] { childView });
        }

        /// <summary>
        /// Example: a group whose second child holds three panels puts its first child at row 1,
        /// column 0, with row span 3, and the three panels at rows 1, 2 and 3 in column 1; the next
        /// group then starts at row 4. Children that are not RiserPanelView are skipped.
        /// </summary>
        public void AddChildRange(IEnumerable<IRiserView> childViews)
        {
            // The first group starts at row 1, matching the extra leading row that
            // UpdateGridLayput adds before the group rows.
            int rowCounter = 1;
            foreach (RiserPanelView panel in childViews.OfType<RiserPanelView>())
            {
                int columnCounter = 0;
                var grChildren = panel.Children.OfType<RiserPanelView>().ToList();
                RiserPanelView firstChild = grChildren.Count() > 0 ? grChildren[0] as RiserPanelView : null;
                List<RiserPanelView> secondChildPanels = grChildren.Count() > 1 ? grChildren[1].Children.OfType<RiserPanelView>().ToList() : null;

                if (firstChild != null)
                {
                    firstChild.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    firstChild.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    panel.Children.Remove(firstChild);
                    this.Children.Add(firstChild);
                    Grid.SetRow(firstChild, rowCounter);
                    Grid.SetColumn(firstChild, columnCounter);
                    Grid.SetRowSpan(firstChild, secondChildPanels == null || !secondChildPanels.Any() ? 1 : secondChildPanels.Count);
                }
                columnCounter++;
                if (secondChildPanels != null && secondChildPanels.Any())
                {
                    foreach (RiserPanelView secondChildPanel in secondChildPanels)
                    {
                        grChildren[1].Children.Remove(secondChildPanel);
                        this.Children.Add(secondChildPanel);
                        Grid.SetRow(secondChildPanel, rowCounter++);
                        Grid.SetColumn(secondChildPanel, columnCounter);
                    }
                }
                else
                    rowCounter++;
            }
        }


        /// <summary>
        /// For each column, takes the widest MinimumWidth among the IRiserView children placed
        /// there and adds the left margin for column 0 or the right margin for column 1. An empty
        /// column gives just its margin. Example: column 0 children of 120 and 150 with a left
        /// margin of 10 give 160.
        /// </summary>
        public List<double> ColumnsMinimumWidths
        {
            get
            {
                var minimumWidths = new List<double>();
                var children = this.Children.Cast<UIElement>();
                var firstColumnViews = children.Where(e => Grid.GetColumn(e) == 0).OfType<IRiserView>();
                var secondColumnViews = children.Where(e => Grid.GetColumn(e) == 1).OfType<IRiserView>();
                minimumWidths.Add((firstColumnViews.Any() ? firstColumnViews.Max(e => e.MinimumWidth) : 0) + Margin.Left);
                minimumWidths.Add((secondColumnViews.Any() ? secondColumnViews.Max(e => e.MinimumWidth) : 0) + Margin.Right);
                return minimumWidths;
            }
        }

        /// <summary>
        /// Returns the laid-out width, so it reads zero until the grid has been arranged.
        /// </summary>
        public double MinimumWidth
        {
            get { return ActualWidth; }
        }

        /// <summary>
        /// Adds an auto-sized first column in a shared size group, a star column and one leading
        /// row. Each group then gets as many auto rows as its second child has children, or one row
        /// when it has none. Example: counts of 3 and 0 give 1 + 3 + 1 = 5 rows.
        /// </summary>
        private void UpdateGridLayput(IRiserViewData riserViewData)
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto), SharedSizeGroup = "RiserGridColumn0" });
            ColumnDefinitions.Add(new ColumnDefinition());
            RowDefinitions.Add(new RowDefinition());
            foreach (var groupData in riserViewData.ChildViewData)
            {
                // Requires each group's data to have at least two child entries; only the second
                // entry's child count sets the rows.
                int count = groupData.ChildViewData.ToList()[1].ChildViewData.Count();
                if (count == 0)
                {
                    RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                    continue;
                }
                for (int i = 0; i < count; i++)
                {
                    RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                }
            }
        }

        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }
        /// <summary>
        /// Reads actual sizes at the time the delegate is called, so it reflects the finished
        /// layout; positions are relative to the topmost riser parent.
        /// </summary>
        private IRiserDrawingData GetDrawingData()
        {

            var top = RiserUtility.GetTopMostRiserParent(this);
            var drawingData = new RiserGridDrawingData(new Rect(RiserUtility.TranslatedPoint(this, new Point(), top),
                                           RiserUtility.TranslatedPoint(this, new Point(ActualWidth, ActualHeight), top)));
            drawingData.Margin = RiserUtility.GetScaledMargin(configuration.Margin, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);

            double colPoint = 0.0;
            // Divider points are running sums of column widths without the far edge. With columns
            // 80 and 200 wide, only x = 80 is reported, and rows follow the same rule.
            for (int i = 0; i < this.ColumnDefinitions.Count - 1; i++)
            {
                colPoint += ColumnDefinitions[i].ActualWidth;
                drawingData.ColumnPoints.Add(TranslatePoint(new Point(colPoint, 0), top));
            }
            double rowPoint = 0.0;
            for (int i = 0; i < RowDefinitions.Count - 1; i++)
            {
                rowPoint += RowDefinitions[i].ActualHeight;
                drawingData.RowPoints.Add(TranslatePoint(new Point(0, rowPoint), top));
            }
            return drawingData;
        }

        /// <summary>
        /// The binding is set first so that the later assignment is pushed to the data context's
        /// GetDrawingData; with no data context nothing is bound or assigned.
        /// </summary>
        private void SetBindings()
        {
            if (DataContext != null)
            {
                var getDrawingDataBinding = new Binding("GetDrawingData");
                getDrawingDataBinding.Mode = BindingMode.OneWayToSource;
                getDrawingDataBinding.Source = DataContext;
                SetBinding(GetRiserDrawingDataFunctionProperty, getDrawingDataBinding);
                GetRiserDrawingDataFunction = new Func<IRiserDrawingData>(GetDrawingData);
            }
        }

        /// <summary>
        /// When this grid's Column property changes, its first column joins the size group named
        /// for that column, e.g. column 2 gives RiserGridColumn2. Grids in the same column can then
        /// share that width within a shared size scope.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "Column")
            {
                this.ColumnDefinitions[0].SharedSizeGroup = string.Format("RiserGridColumn{0}", e.NewValue);
            }
        }
    }
}
