/*
 * Draws the wiring notes and legend block as a fixed picture. It composes the notes for the
 * configured wiring types into a DXF page model, shifts the content so its bounding box starts at
 * the origin, and hosts the resulting canvas as its only child. It accepts no child views. Like
 * the panel views, it binds a delegate back into its data object so its on-screen rectangle can be
 * read later. It also records its scale factor in the shared renderer whenever its size changes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserWiringNotesView : StackPanel, IRiserView
    {
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
          DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>), typeof(RiserWiringNotesView));

        public RiserWiringNotesView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            CreateContent(riserViewData);
            SetBindings();
        }

        private void CreateContent(IRiserViewData riserViewData)
        {
            if (riserViewData.DrawingConfiguration != null)
                Margin = riserViewData.DrawingConfiguration.Margin;
            // The data must be RiserWiringNotesViewData; the cast supplies the wiring types that
            // decide which notes are composed.
            var wiringNotesComposer = new WiringNotesComposer((riserViewData as RiserWiringNotesViewData).WiringNotesTypes);
            // The component is composed twice: once into a scratch page only to measure its
            // extent, then again into the page that is shown. Translating by the negated minimum
            // corner places the content's top-left at the origin; for example, bounds starting at
            // (-5, 12) are moved by (5, -12).
            Bounds bounds = CalculateBounds(wiringNotesComposer.ComposeComponent);
            Point translation = new Point(-bounds.MinX, -bounds.MinY);
            IDxfPageModel pageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            IDxfPageComponent component = wiringNotesComposer.ComposeComponent(pageModel);
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(component, pageModel, translation);
            Children.Add(DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96, bounds));
            
        }

        public string ViewName
        {
            get
            {
                return "WiringNotesAndLegend";
            }
        }

        public void AddChild(IRiserView childView)
        {
            throw new NotSupportedException();
        }

        public void AddChildRange(IEnumerable<IRiserView> childViews)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Zero keeps this block from widening a parent that takes the largest of its children's
        /// minimum widths.
        /// </summary>
        public double MinimumWidth
        {
            get
            {
                return 0;
            }
        }

        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }

        /// <summary>
        /// Unlike the panel views, this reports only a rectangle, with no connection, annotation or
        /// text points.
        /// </summary>
        private IRiserDrawingData GetDrawingData()
        {
            var topMostRiserParent = RiserUtility.GetTopMostRiserParent(this);
            return new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(this, new Point(0, 0), topMostRiserParent)
                , new Size(this.ActualWidth, this.ActualHeight)));
        }

        private void SetBindings()
        {
            if (DataContext != null)
            {
                Binding drawingDataBinding = new Binding("GetDrawingData");
                drawingDataBinding.Source = DataContext;
                drawingDataBinding.Mode = BindingMode.OneWayToSource;
                SetBinding(GetRiserDrawingDataFunctionProperty, drawingDataBinding);
                GetRiserDrawingDataFunction = GetDrawingData;
            }
        }

        /// <summary>
        /// Every size change overwrites the shared wiring notes scale factor with this view's
        /// current one.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Singleton<RiserRenderer>.Instance.RiserWiringNotesScaleFactor = RiserUtility.GetScaleFactor(this);
            base.OnRenderSizeChanged(sizeInfo);
        }

        private Bounds CalculateBounds(Func<IDxfPageModel, IDxfPageComponent> composer)
        {
            IDxfDraw instance = DxfDrawFactory.GetInstance();
            IDxfPageModel pageModel = instance.CreatePageModel();
            instance.AddPageComponentToPage(pageModel, composer(pageModel));
            return instance.GetBoundsOfContentsOfPage(pageModel);
        }
    }

}
