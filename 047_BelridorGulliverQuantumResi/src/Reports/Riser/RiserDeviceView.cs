/*
 * Builds one cell of the riser diagram. A cell is either a leaf device or a container. A leaf is
 * drawn as a canvas from its cached CAD model, with an optional caption. A container stacks a
 * caption over a horizontal wrap of child views. The constructor stores the view data as
 * DataContext and decides leaf versus container from whether there is child view data. It then
 * pushes GetDrawingData back into that data object through a one-way-to-source binding and builds
 * leaf content at once, while containers get content only when AddChildRange runs. After layout,
 * the data object calls the pushed delegate to read bounds, insertion points and wire connection
 * points in the topmost riser parent's coordinates.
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
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Configuration;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.OneLineDrawLibrary;
    using Belridor.Gulliver.OneLineDrawLibrary.Factory;
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

    /// <summary>
    /// Represents a view of a riser device.
    /// </summary>
    public class RiserDeviceView : ContentControl, IRiserView
    {
        /// <summary>
        /// The get riser drawing data function property.
        /// </summary>
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
            DependencyProperty.Register(
                nameof(GetRiserDrawingDataFunction),
                typeof(Func<IRiserDrawingData>),
                typeof(RiserDeviceView));

        /// <summary>
        /// Connection points for device.
        /// </summary>
        private IDictionary<string, Point> connectionPoints;

        /// <summary>
        /// The TextBlock to display text.
        /// </summary>
        private TextBlock textBlock;

        /// <summary>
        /// Value indicating whether container includes child controls.
        /// </summary>
        private bool isContainerControl;

        /// <summary>
        /// The inner panel.
        /// </summary>
        private WrapPanel innerPanel;

        /// <summary>
        /// Device content control.
        /// </summary>
        private ContentControl deviceContentControl;

        /// <summary>
        /// Configurations for riser.
        /// </summary>
        private RiserViewConfiguration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserDeviceView" /> class.
        /// </summary>
        /// <param name="riserViewData">
        /// Data for riser view.
        /// </param>
        public RiserDeviceView(IRiserViewData riserViewData)
        {
            this.DataContext = riserViewData;
            // A view with any child view data is a container; otherwise it is a leaf, and
            // CreateContent then requires the data to be a RiserItemViewData.
            this.isContainerControl = riserViewData.ChildViewData.Any();
            // This is a hard cast, so a configuration of another type throws here; a null
            // configuration is allowed, and CreateContent and GetContainerPanel then skip the
            // styling steps.
            this.configuration = (RiserViewConfiguration)riserViewData.DrawingConfiguration;
            // The binding is set up before content is built, so the data object holds the
            // GetDrawingData delegate even when CreateContent builds nothing, as it does for
            // containers.
            this.SetBindings();
            this.CreateContent(riserViewData);
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        public string ViewName { get; }

        /// <inheritdoc/>
        public void AddChild(IRiserView childView)
        {
        }

        /// <inheritdoc/>
        public void AddChildRange(IEnumerable<IRiserView> childControls)
        {
            // Leaves ignore this call, because their content is fixed in CreateContent.
            if (this.isContainerControl)
            {
                // Building the caption panel also resets the textBlock field, which GetDrawingData
                // uses for the text insertion point.
                var panel =
                    this.GetContainerPanel((IRiserViewData)this.DataContext);

                this.innerPanel = new WrapPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                foreach (var childControl in childControls)
                {
                    // Each child must be a UIElement, or the cast throws.
                    this.innerPanel.Children.Add((UIElement)childControl);
                }

                panel.Children.Add((UIElement)this.innerPanel);
                // Replacing Content makes innerPanel the wrap of children, so the border in
                // OnRender and the bounds in GetDrawingData frame the children and not the
                // caption.
                this.Content = panel;
            }
        }

        /// <summary>
        /// Gets the minimum width of the <see cref="UserControl"/>.
        /// </summary>
        public double MinimumWidth
        {
            get
            {
                // For a container, this relies on AddChildRange having set innerPanel; it sums the
                // children's own minimum widths, recursing through nested containers.
                if (this.isContainerControl)
                {
                    return
                        this.innerPanel.Children
                                .OfType<IRiserView>()
                                .Sum(c => c.MinimumWidth);
                }
                else
                {
                    // A leaf reports its laid-out width plus its horizontal margins, so it reads
                    // near zero before the first layout pass.
                    return this.ActualWidth + this.Margin.Left + this.Margin.Right;
                }
            }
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
        /// Gets the container panel.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view data.
        /// </param>
        /// <returns>
        /// the container panel.
        /// </returns>
        private Panel GetContainerPanel(IRiserViewData riserViewData)
        {
            var containerPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
            };

            // An empty or null caption adds no TextBlock and leaves textBlock unset, so
            // GetDrawingData records no text insertion point and OnRender draws no border.
            if (!string.IsNullOrEmpty(riserViewData.Text))
            {
                this.textBlock = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                this.textBlock.Text = riserViewData.Text;
                // The 3-unit bottom margin separates the caption from the content stacked below
                // it.
                this.textBlock.Margin = new Thickness(0, 0, 0, 3);
                // Without a configured font, the TextBlock keeps its inherited font.
                if (this.configuration != null && this.configuration.Font != null)
                {
                    this.textBlock.FontFamily = this.configuration.Font.FontFamily;
                    this.textBlock.FontSize = this.configuration.Font.FontSize;
                    this.textBlock.FontWeight = this.configuration.Font.FontWeight;
                }

                containerPanel.Children.Add(this.textBlock);
            }

            return containerPanel;
        }

        /// <summary>
        /// Creates the content.
        /// </summary>
        /// <param name="riserViewData">
        /// The riser view data.
        /// </param>
        protected void CreateContent(IRiserViewData riserViewData)
        {
            if (this.configuration != null)
            {
                // MinimumWidth of a leaf counts this configured margin.
                this.Margin = this.configuration.Margin;
                if (this.configuration.Alignment != null)
                {
                    this.HorizontalAlignment = this.configuration.Alignment.HorizontalAlignment;
                    this.VerticalAlignment = this.configuration.Alignment.VerticalAlignment;
                }
            }

            if (!this.isContainerControl)
            {
                // The device's unique key selects both the cached CAD page model and its
                // decorator.
                var riserItemViewData = (RiserItemViewData)riserViewData;
                var containerControl = this.GetContainerPanel(riserViewData);
                this.deviceContentControl = new ContentControl();

                var uniqueKey = riserItemViewData.DeviceData.GetUniqueKey();
                // The shared cache must already hold entries for this key, and the decorator must
                // be a DeviceControlIntentDecorator or the cast throws.
                RiserDataDxfPageModelsCache dxfPageModels = Singleton<RiserDataDxfPageModelsCache>.Instance;
                var decorator = (DeviceControlIntentDecorator)dxfPageModels.GetDecorator(uniqueKey);
                IDxfPageModel dxfPageModel = dxfPageModels.GetDxfPageModel(uniqueKey);
                // The canvas is drawn at the 96.00 factor and clipped to the decorator bound, so
                // the connection points below use the same factor and origin.
                var deviceCanvas = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(dxfPageModel, 96.00, decorator.Bound);

                this.connectionPoints = new Dictionary<string, Point>();
                // Each attribute position is shifted so that the bound's minimum corner becomes
                // the origin, then scaled into canvas units; an attribute at X 1.5 with MinX 0.5
                // lands at (1.5 - 0.5) * 96 = 96.
                foreach (var key in decorator.AttributeData.Keys)
                {
                    this.connectionPoints.Add(
                        key,
                        new Point(
                            (decorator.AttributeData[key].X - decorator.Bound.MinX) * 96.00,
                            (decorator.AttributeData[key].Y - decorator.Bound.MinY) * 96.00));
                }

                // The 5-unit margin lies outside the canvas, so the canvas coordinates used for
                // connection points are not shifted by it.
                deviceCanvas.Margin = new Thickness(5);
                this.deviceContentControl.Content = deviceCanvas;

                // For a leaf, innerPanel wraps just the device control, and that is the area the
                // dashed border and the drawing-data bounds frame.
                this.innerPanel = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Center };
                this.innerPanel.Children.Add(this.deviceContentControl);

                containerControl.Children.Add(this.innerPanel);
                this.Content = containerControl;
            }
        }

        /// <inheritdoc/>
        protected override void OnRender(DrawingContext dc)
        {
            var riserViewData = (IRiserViewData)this.DataContext;

            // A border is drawn only for a captioned view marked visible; it needs
            // configuration.Border and innerPanel to be set.
            if (this.configuration != null && riserViewData.IsBorderVisible && !string.IsNullOrEmpty(riserViewData.Text))
            {
                var pen = new Pen(new SolidColorBrush(this.configuration.Border.BorderColor), this.configuration.Border.BorderWidth);
                // The dash pattern is one dash length followed by one gap length from the border
                // configuration, starting at offset 0.
                pen.DashStyle = new DashStyle(new List<double>() { this.configuration.Border.BorderDashWidth, this.configuration.Border.BorderDashOffset }, 0);
                pen.Freeze();
                // The rectangle is the innerPanel area mapped into this view's coordinates, so it
                // leaves out the caption above it.
                dc.DrawRectangle(null, pen, new Rect(
                    innerPanel.TranslatePoint(new Point(0, 0), this),
                    new Size(innerPanel.ActualWidth, innerPanel.ActualHeight)));
                base.OnRender(dc);
            }
        }

        /// <summary>
        /// Gets the drawing data.
        /// </summary>
        /// <returns>
        /// the drawing data.
        /// </returns>
        private IRiserDrawingData GetDrawingData()
        {
            // All returned points are relative to the topmost riser parent, so sibling views
            // report positions in one shared space.
            var topMostParent = RiserUtility.GetTopMostRiserParent(this);
            RiserDrawingData drawingData = null;

            // innerPanel is null only for a container whose AddChildRange has not run, and the
            // whole view's area is used then.
            if (this.innerPanel != null)
            {
                drawingData = new RiserDrawingData(
                    new Rect(
                        RiserUtility.TranslatedPoint(this.innerPanel, default(Point), topMostParent),
                        RiserUtility.TranslatedPoint(
                            this.innerPanel,
                            new Point(this.innerPanel.ActualWidth, this.innerPanel.ActualHeight),
                            topMostParent)));
            }
            else
            {
                drawingData = new RiserDrawingData(
                    new Rect(
                        RiserUtility.TranslatedPoint(this, default(Point), topMostParent),
                        RiserUtility.TranslatedPoint(this, new Point(this.ActualWidth, this.ActualHeight), topMostParent)));
            }

            // The text insertion point is the caption's top-left corner.
            if (this.textBlock != null)
            {
                drawingData.TextInsertionPoint = RiserUtility.TranslatedPoint(this.textBlock, default(Point), topMostParent);
            }

            // Device points are computed only for leaves whose canvas has been built.
            if (!this.isContainerControl && this.deviceContentControl != null && this.deviceContentControl.Content != null)
            {
                var deviceCanvas = (Canvas)this.deviceContentControl.Content;
                var bounds = new Rect(
                    RiserUtility.TranslatedPoint(deviceCanvas, default(Point), topMostParent),
                    RiserUtility.TranslatedPoint(
                        deviceCanvas,
                        new Point(deviceCanvas.ActualWidth, deviceCanvas.ActualHeight),
                        topMostParent));
                // The device insertion point is the bottom centre of the canvas; for bounds with
                // Left 10, Right 50 and Bottom 80 it is (30, 80).
                drawingData.InsertionPoint = new Point((bounds.Right + bounds.Left) / 2, bounds.Bottom);

                if (this.deviceContentControl != null && this.DataContext is IRiserConnectionOwner)
                {
                    var connectionOwner = (IRiserConnectionOwner)this.DataContext;
                    // One incoming point is needed for each connection the data object reports.
                    var line_in_IOPtCount = connectionOwner.GetConnections().Count();
                    // Attributes whose keys start with L are the incoming points, taken in
                    // enumeration order rather than sorted, and still in canvas units.
                    var line_in_IOPtValues =
                        connectionPoints.Where(keyValue => keyValue.Key.StartsWith("L")).Select(keyValue => keyValue.Value);

                    // Real attribute points are used only when there are enough for every
                    // connection; otherwise all incoming points are made up.
                    if (line_in_IOPtValues.Count() >= line_in_IOPtCount)
                    {
                        for (int count = 0; count < line_in_IOPtCount; count++)
                        {
                            var connectionPoint = new Point(
                                    line_in_IOPtValues.ElementAt(count).X,
                                    line_in_IOPtValues.ElementAt(count).Y);

                            drawingData.ConnectionPoints.Add(
                                new ConnectionPoint(
                                    EndPointType.In,
                                    RiserUtility.TranslatedPoint(deviceCanvas, connectionPoint, topMostParent)));
                        }
                    }
                    else
                    {
                        // The made-up points are spread evenly down the canvas's right edge at Top
                        // + height * (count + 1) / (n + 1); with Top 0, Bottom 100 and 3
                        // connections they sit at 25, 50 and 75. These points are already in
                        // parent coordinates, because bounds was translated.
                        for (var count = 0; count < line_in_IOPtCount; count++)
                        {
                            drawingData.ConnectionPoints.Add(
                            new ConnectionPoint(
                                EndPointType.In,
                                new Point(
                                    bounds.Right,
                                    bounds.Top + ((bounds.Bottom - bounds.Top) * (count + 1) / (line_in_IOPtCount + 1)))));
                        }
                    }

                    // Keys starting with E are the outgoing points, and only the one whose key
                    // sorts highest is used.
                    var line_Out_IOPtValues =
                        connectionPoints
                        .Where(keyValue => keyValue.Key.StartsWith("E"))
                        .OrderByDescending(keyValue => keyValue.Key)
                        .Select(keyValue => keyValue.Value);

                    if (line_Out_IOPtValues.Count() >= 1)
                    {
                        var connectionPoint = new Point(line_Out_IOPtValues.First().X, line_Out_IOPtValues.First().Y);

                        drawingData.ConnectionPoints.Add(
                            new ConnectionPoint(
                                EndPointType.Out,
                                RiserUtility.TranslatedPoint(deviceCanvas, connectionPoint, topMostParent)));
                    }
                    else
                    {
                        // With no E attribute, the single outgoing point is the middle of the
                        // canvas's left edge.
                        drawingData.ConnectionPoints.Add(
                            new ConnectionPoint(EndPointType.Out, new Point(bounds.Left, (bounds.Top + bounds.Bottom) / 2)));
                    }
                }
            }

            return drawingData;
        }

        /// <summary>
        /// Sets the bindings.
        /// </summary>
        private void SetBindings()
        {
            // With no data object, there is nothing to receive the delegate, and
            // GetRiserDrawingDataFunction stays unset.
            if (this.DataContext != null)
            {
                // OneWayToSource copies whatever is assigned to GetRiserDrawingDataFunction into
                // the data object's GetDrawingData property, and never the other way.
                var savedFileBindings = new Binding("GetDrawingData")
                {
                    Source = this.DataContext,
                    Mode = BindingMode.OneWayToSource
                };

                this.SetBinding(GetRiserDrawingDataFunctionProperty, savedFileBindings);
                // Assigning the delegate after the binding exists is what pushes it to the data
                // object, which can call it once layout has produced actual sizes.
                this.GetRiserDrawingDataFunction = this.GetDrawingData;
            }
        }
    }
}
