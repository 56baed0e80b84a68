/*
 * Hosts one riser panel: optional heading text or annotation, a content panel that holds child
 * riser views, and a border drawn around the content region. The constructor builds the whole
 * layout once, from the view data and its RiserPanelViewConfiguration. It also binds a delegate
 * back into the data object. The drawing code calls that delegate later to get the panel's bounds,
 * annotation and text anchors, connection points and scaled margin, all in the coordinates of the
 * top-most riser parent. Scale factors stored in the RiserRenderer singleton link size changes to
 * those later queries.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserPanelView : StackPanel, IRiserView
    {
        /// <summary>
        /// Target of a OneWayToSource binding, so the delegate stored here is pushed into the data
        /// object's GetDrawingData property rather than read from it.
        /// </summary>
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
           DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>), typeof(RiserPanelView));
        /// <summary>
        /// Null when the drawing configuration is missing or of another type; every use below
        /// checks for that, and the view then keeps its default margin, font and orientation and
        /// draws no border.
        /// </summary>
        private readonly RiserPanelViewConfiguration configuration;
        /// <summary>
        /// Receives child views; null when the view has neither wrapping nor heading nor
        /// annotation, and children then go straight into this StackPanel.
        /// </summary>
        private Panel contentPanel;
        /// <summary>
        /// Region that is outlined and reported as the bounds: either the content panel itself, or
        /// a vertical stack of an atypical annotation above it; it never includes a typical
        /// annotation or the heading text.
        /// </summary>
        private Panel borderPanel;
        private Pen panelBorderPen;
        private FrameworkElement annotationPanel;
        private TextBlock textBlock;

        /// <summary>
        /// Order matters: DataContext must be set before SetBindings, which does nothing without
        /// it, and the configuration and pen are ready before the layout is built.
        /// </summary>
        public RiserPanelView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            configuration = riserViewData.DrawingConfiguration as RiserPanelViewConfiguration;
            if (configuration != null)
                Margin = configuration.Margin;
            SetBindings();
            SetBorderPen();
            InitializeLayout(riserViewData);
        }

        private void InitializeLayout(IRiserViewData riserViewData)
        {
            // A typical annotation sits above the bordered region as the first child and takes the
            // place of any heading text.
            if (riserViewData.AnnotationData != null && riserViewData.AnnotationData.AnnotationType == AnnotationType.Typical)
            {
                annotationPanel = Singleton<RiserAnnotationVisualProvider>.Instance.GetAnnotationUIElement(riserViewData.AnnotationData);
                if (annotationPanel != null)
                    Children.Add(annotationPanel);
            }
            else if (!string.IsNullOrEmpty(riserViewData.Text))
            {
                textBlock = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Text = riserViewData.Text,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 0, 0, 3)
                };

                if (configuration != null && configuration.Font != null)
                {
                    textBlock.FontFamily = configuration.Font.FontFamily;
                    textBlock.FontSize = configuration.Font.FontSize;
                    textBlock.FontWeight = configuration.Font.FontWeight;
                }
                Children.Add(textBlock);
            }
            // With wrapping, connectable containers get RiserWrapPanelView, which lays rows out in
            // alternating directions; any other data gets a plain WrapPanel.
            if (configuration != null && configuration.AllowWrapping)
            {
                if (riserViewData is RiserConnectableContainerViewData)
                    contentPanel = new RiserWrapPanelView(riserViewData)
                    {
                        Orientation = configuration.Alignment.ContentOrientation,
                    };
                else
                    contentPanel = new WrapPanel { Orientation = configuration.Alignment.ContentOrientation };
                // An atypical annotation goes inside the border region, above the content, so the
                // outline and the reported bounds include it.
                if (riserViewData.AnnotationData != null && riserViewData.AnnotationData.AnnotationType == AnnotationType.Atypical)
                {
                    borderPanel = new StackPanel() { Orientation = Orientation.Vertical };
                    annotationPanel = Singleton<RiserAnnotationVisualProvider>.Instance.GetAnnotationUIElement(riserViewData.AnnotationData);
                    if (annotationPanel != null)
                        borderPanel.Children.Add(annotationPanel);
                    borderPanel.Children.Add(contentPanel);
                }
                else
                    borderPanel = contentPanel;
            }
            else if (textBlock != null || annotationPanel != null)
            {
                var stackPanel = new StackPanel();
                if (configuration != null)
                    stackPanel.Orientation = configuration.Alignment.ContentOrientation;
                borderPanel = contentPanel = stackPanel;
            }
            // With no border region this StackPanel holds its children directly, so it takes the
            // content orientation itself.
            if (borderPanel != null)
                Children.Add(borderPanel);
            else if (configuration != null)
                Orientation = configuration.Alignment.ContentOrientation;

            if (configuration != null && configuration.Alignment != null)
            {
                HorizontalAlignment = configuration.Alignment.HorizontalAlignment;
                VerticalAlignment = configuration.Alignment.VerticalAlignment;
            }
        }

        public RiserPanelView(IRiserViewData riserViewData, string viewName) : this(riserViewData)
        {
            ViewName = viewName;
        }

        public string ViewName { get; private set; }
        public void AddChild(IRiserView childView)
        {
            if (contentPanel != null)             
                contentPanel.Children.Add(childView as UIElement);            
            else
                Children.Add(childView as UIElement);
            
        }

        public void AddChildRange(IEnumerable<IRiserView> childViews)
        {
            foreach (var view in childViews)
                AddChild(view);
        }

        /// <summary>
        /// The widest child minimum plus this view's left and right margins, read from the content
        /// panel when present. For example, children needing 120 and 80 with margins of 10 and 10
        /// give 140; no riser children give 20.
        /// </summary>
        public double MinimumWidth
        {
            get
            {
                var childrenCollection = Children;
                if (contentPanel != null)
                    childrenCollection = contentPanel.Children;
                var riserViews = childrenCollection.OfType<IRiserView>();
                if (riserViews.Any())
                    return riserViews.Max(c => c.MinimumWidth) + Margin.Left + Margin.Right;
                else
                    return Margin.Left + Margin.Right;
            }
        }

        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }

        /// <summary>
        /// Returns null when there is no top-most riser parent. Otherwise every position is
        /// translated into that parent's coordinates, so results only mean something after layout
        /// has run.
        /// </summary>
        private IRiserDrawingData GetDrawingData()
        {
            IRiserDrawingData viewDrawingData = null;
            UIElement topMostRiserParent = RiserUtility.GetTopMostRiserParent(this);
            if (topMostRiserParent != null)
            {
                if (borderPanel != null)
                    viewDrawingData = new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(borderPanel, new Point(0, 0), topMostRiserParent),
                        RiserUtility.TranslatedPoint(borderPanel, new Point(borderPanel.ActualWidth, borderPanel.ActualHeight), topMostRiserParent)));
                else
                    viewDrawingData = new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(this, new Point(0, 0), topMostRiserParent),
                        RiserUtility.TranslatedPoint(this, new Point(ActualWidth, ActualHeight), topMostRiserParent)));
                // The annotation is anchored at its bottom-left corner, the text at its top-left
                // corner.
                if (annotationPanel != null)
                    viewDrawingData.AnnotationInsertionPoint = RiserUtility.TranslatedPoint(annotationPanel, new Point(0, annotationPanel.ActualHeight), topMostRiserParent);
                if (textBlock != null)
                    viewDrawingData.TextInsertionPoint = RiserUtility.TranslatedPoint(textBlock, new Point(0, 0), topMostRiserParent);

                // Connected items get an In and an Out point on opposite sides. Both sit 30,
                // scaled by the grid's horizontal factor, above the bottom edge, and are pushed
                // outward by half the scaled border width so they land outside the stroke.
                if (DataContext is IRiserConnectedItem)
                {
                    var itemWidth = RiserUtility.GetScaledValue(30, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X);
                    var connectorWidth = 0.0;
                    if (configuration != null && configuration.Border != null)
                        connectorWidth = RiserUtility.GetScaledValue(configuration.Border.BorderWidth / 2, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X);
                    // In a right-to-left row, as marked by RiserWrapPanelView, Out is on the
                    // right; in the default direction In is on the right.
                    if (this.GetRiserFlowDirection() == FlowDirection.RightToLeft)
                    {
                        viewDrawingData.ConnectionPoints.Add(new ConnectionPoint(Belridor.Gulliver.FloorPlan.Drawing.Shapes.EndPointType.Out,
                            new Point(viewDrawingData.Bounds.Right + connectorWidth, viewDrawingData.Bounds.Bottom - itemWidth)));
                        viewDrawingData.ConnectionPoints.Add(new ConnectionPoint(Belridor.Gulliver.FloorPlan.Drawing.Shapes.EndPointType.In,
                            new Point(viewDrawingData.Bounds.Left - connectorWidth, viewDrawingData.Bounds.Bottom - itemWidth)));
                    }
                    else
                    {
                        viewDrawingData.ConnectionPoints.Add(new ConnectionPoint(Belridor.Gulliver.FloorPlan.Drawing.Shapes.EndPointType.In,
                            new Point(viewDrawingData.Bounds.Right + connectorWidth, viewDrawingData.Bounds.Bottom - itemWidth)));
                        viewDrawingData.ConnectionPoints.Add(new ConnectionPoint(Belridor.Gulliver.FloorPlan.Drawing.Shapes.EndPointType.Out,
                            new Point(viewDrawingData.Bounds.Left - connectorWidth, viewDrawingData.Bounds.Bottom - itemWidth)));
                    }
                }

                // Network views scale their margin by the factor recorded in OnRenderSizeChanged;
                // all other views use the grid factor.
                if (DataContext is IRiserViewData && (DataContext as IRiserViewData).ViewType == RiserViewType.Network)
                    viewDrawingData.Margin = RiserUtility.GetScaledMargin(Margin, Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor);
                else
                    viewDrawingData.Margin = RiserUtility.GetScaledMargin(Margin, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);
            }
            return viewDrawingData;
        }

        protected void SetBindings()
        {
            if (DataContext != null)
            {
                // The path names the data object's GetDrawingData property; setting the local
                // value after the binding is in place pushes this view's delegate to it.
                Binding drawingDataBinding = new Binding("GetDrawingData");
                drawingDataBinding.Source = DataContext;
                drawingDataBinding.Mode = BindingMode.OneWayToSource;
                SetBinding(GetRiserDrawingDataFunctionProperty, drawingDataBinding);
                GetRiserDrawingDataFunction = GetDrawingData;
            }
        }

        /// <summary>
        /// An explicit StrokeDashArray wins; otherwise dash width and dash offset form a two-entry
        /// dash pattern. The pen is frozen so it cannot change afterwards and is reused on every
        /// render.
        /// </summary>
        private void SetBorderPen()
        {
            if (configuration != null && configuration.Border != null)
            {
                panelBorderPen = new Pen(new SolidColorBrush(configuration.Border.BorderColor), configuration.Border.BorderWidth);
                if (configuration.Border.StrokeDashArray != null && configuration.Border.StrokeDashArray.Any())
                    panelBorderPen.DashStyle = new DashStyle(configuration.Border.StrokeDashArray, 0);
                else
                    panelBorderPen.DashStyle = new DashStyle(new List<double> { configuration.Border.BorderDashWidth, configuration.Border.BorderDashOffset }, 0);
                panelBorderPen.Freeze();
            }
        }

        /// <summary>
        /// Only network views update the shared network scale factor, which GetDrawingData then
        /// reads for network margins.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (DataContext is IRiserViewData && (DataContext as IRiserViewData).ViewType == RiserViewType.Network)
                Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor = RiserUtility.GetScaleFactor(this);
        }

        /// <summary>
        /// The outline follows the border region translated into this view's coordinates, or the
        /// whole view when there is none; nothing is drawn without a configured border.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (panelBorderPen != null)
            {
                if (borderPanel != null)
                    dc.DrawRectangle(null, panelBorderPen, new Rect(RiserUtility.TranslatedPoint(borderPanel, new Point(0, 0), this)
                        , new Size(borderPanel.ActualWidth, borderPanel.ActualHeight)));
                else
                    dc.DrawRectangle(null, panelBorderPen, new Rect(0, 0, ActualWidth, ActualHeight));

            }
            base.OnRender(dc);
        }
    }
}
