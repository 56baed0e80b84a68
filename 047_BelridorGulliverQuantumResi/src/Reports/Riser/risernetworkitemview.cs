/*
 * Shows one network device drawing and reports where lines connect to it. The constructor takes a
 * decorator and a page model from a shared cache, both keyed by the hash code of the data's
 * network type, and renders the model to a canvas. It also converts each decorator attribute
 * position into canvas pixels relative to the decorator's bound. The delegate pushed into the data
 * context later translates these points, the view's bounds and a bottom-centre insertion point to
 * the topmost riser parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserNetworkItemView : ContentControl, IRiserView
    {
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
            DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>), typeof(RiserNetworkItemView));
        /// <summary>
        /// Maps an attribute name to its position in the content canvas, filled once by
        /// CreateContent.
        /// </summary>
        private IDictionary<string, Point> connectionPoints;

        public RiserNetworkItemView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            VerticalAlignment = VerticalAlignment.Bottom;
            CreateContent((RiserNetworkViewData)riserViewData);
            HorizontalAlignment = HorizontalAlignment.Right;
            SetBindings();
        }
        public string ViewName { get; private set; }
        public void AddChild(IRiserView childView)
        {
            //Not Implemented
        }

        public void AddChildRange(IEnumerable<IRiserView> childViews)
        {
            //Not Implemented
        }

        public double MinimumWidth
        {
            get { return 0; }
        }
        protected void CreateContent(RiserNetworkViewData riserNetworkData)
        {
            var hashCode = riserNetworkData.NetworkType.GetHashCode();
            var decorator = (NetworkDeviceDecorator)Singleton<RiserDataDxfPageModelsCache>.Instance.GetDecorator(hashCode);
            var dxfModel = Singleton<RiserDataDxfPageModelsCache>.Instance.GetDxfPageModel(hashCode);
            Content = DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(dxfModel, 96, decorator.Bound);
            connectionPoints = new Dictionary<string, Point>();
            foreach (var myKey in decorator.AttributeData.Keys)
            {
                // Each position is offset from the bound's minimum corner and scaled by 96: an X
                // of 1.5 with MinX 1 becomes 48.
                connectionPoints.Add(myKey, new Point((decorator.AttributeData[myKey].X - decorator.Bound.MinX) * 96, (decorator.AttributeData[myKey].Y - decorator.Bound.MinY) * 96));
            }
            
        }
        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }
        private IRiserDrawingData GetDrawingData()
        {
            var top = RiserUtility.GetTopMostRiserParent(this);
            var drawingData = new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(this, new Point(), top), RiserUtility.TranslatedPoint(this, new Point(ActualWidth, ActualHeight), top)));

            // The insertion point is the bottom centre: bounds from x 100 to 160 with bottom 80
            // give (130, 80).
            drawingData.InsertionPoint = new Point((drawingData.Bounds.Right + drawingData.Bounds.Left) / 2, drawingData.Bounds.Bottom);
            var connectionOwner = DataContext as IRiserConnectionOwner;
            if (connectionOwner != null)
            {
                UIElement contentControl = this;
                var connectionCount = connectionOwner.GetConnections().Count();
                // Stored points are in the canvas's coordinates, so they are translated from the
                // content when it is an element.
                if (this.Content is UIElement)
                {
                    contentControl = (UIElement)this.Content;
                }
                // Adds one connection point per connection of the data context. While stored
                // points remain, they are taken from the dictionary's values in reverse order, and
                // every connection beyond them reuses the first value. With stored values a, b and
                // three connections, the points are b, a, a; with none stored, each is the canvas origin.
                for (int i =0; i <  connectionCount;i++)
                {
                    if(i < connectionPoints.Count)
                    drawingData.ConnectionPoints.Add(new ConnectionPoint(EndPointType.Radius,
                                                    RiserUtility.TranslatedPoint(contentControl,
                                                    connectionPoints.Values.Reverse().ElementAtOrDefault(i),
                                                    top)));
                    else
                        drawingData.ConnectionPoints.Add(new ConnectionPoint(EndPointType.Radius,
                                                    RiserUtility.TranslatedPoint(contentControl,
                                                    connectionPoints.Values.FirstOrDefault(),
                                                    top)));

                }
                
            }
            return drawingData;
        }

        /// <summary>
        /// The binding is set before the delegate is assigned so the assignment reaches the data
        /// context; nothing happens without a data context.
        /// </summary>
        private void SetBindings()
        {
            if (DataContext != null)
            {
                var getDrawingDataBinding = new Binding("GetDrawingData");
                getDrawingDataBinding.Mode = BindingMode.OneWayToSource;
                getDrawingDataBinding.Source = DataContext;
                SetBinding(GetRiserDrawingDataFunctionProperty, getDrawingDataBinding);
                GetRiserDrawingDataFunction = new Func<IRiserDrawingData>(
                        GetDrawingData
                       );
            }
        }
    }
}
