/*
 * Builds the legend column of the riser page from three DXF-composed drawings and reports its
 * bounds for export. Each drawing is composed twice. The first time is on a scratch page model,
 * only to measure its content bounds. The second is on a fresh model, shifted by the negated
 * minimum corner so the content starts at the origin, and that model becomes a canvas at a scale
 * of 96. The drawings sit in a DockPanel that OnRender outlines.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserLegendView : ContentControl, IRiserView
    {
        private DockPanel innerPanel;
        /// <summary>
        /// Computed once when the type is first used and upper-cased in the report culture; every
        /// composition function here receives it as the note header.
        /// </summary>
        public static string NoteHeader = VisualIdManager.GetManager().GetString(I18NStringKey.Id25031_GeneralNotes, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo);

        public RiserLegendView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            CreateContent((RiserLegendViewData)riserViewData);
            SetBindings();
        }

        /// <summary>
        /// DockPanel docks children in the order added. Notes go at the top and project information
        /// at the bottom. The services table comes last, so by default it fills the space left
        /// between them, and its top alignment keeps it against the notes.
        /// </summary>
        private void CreateContent(RiserLegendViewData riserViewData)
        {
            innerPanel = new DockPanel();
            var generalNotesControl = GetGeneralNotes();
            DockPanel.SetDock(generalNotesControl, Dock.Top);
            innerPanel.Children.Add(generalNotesControl);

            var projectInfoControl = GetProjectInformation(riserViewData);
            DockPanel.SetDock(projectInfoControl, Dock.Bottom);
            innerPanel.Children.Add(projectInfoControl);
            var serviceArtControl = GetBelridorServices();
            serviceArtControl.VerticalAlignment = VerticalAlignment.Top;
            DockPanel.SetDock(serviceArtControl, Dock.Top);
            innerPanel.Children.Add(serviceArtControl);
            Content = innerPanel;
        }
        private FrameworkElement GetGeneralNotes()
        {
            var dxfGeneralNote = new GeneralNotesComposer();
            return GetContent(dxfGeneralNote.ComposeComponent);
        }

        private FrameworkElement GetProjectInformation(RiserLegendViewData riserLegendViewData)
        {
            var dxfProjectInfo = new ProjectInformationComposer();
            var dxfCreateProject = DxfDrawFactory.GetInstance();
            // Both counts are passed as the stored value plus one: a previous count of 2 and a
            // stored total of 4 give 3 and 5.
            int currentPageCount = riserLegendViewData.RiserReportParameters.PreviousPageCount + 1;
            int totalPageCount = riserLegendViewData.RiserReportParameters.TotalPageCount + 1;
            bool isPartOfReportPackage = riserLegendViewData.RiserReportParameters.IsPartOfReportPackage;
            // The scratch model only measures the header. The header is then composed again on the
            // model that is rendered and shifted, so bounds with MinX 2 and MinY -1 move it by
            // (-2, 1).
            var dummyPageModel = dxfCreateProject.CreatePageModel();
            dxfCreateProject.AddPageComponentToPage(dummyPageModel, dxfProjectInfo.ComposeComponent(dummyPageModel, currentPageCount, totalPageCount, isPartOfReportPackage), null);
            var bounds = dxfCreateProject.GetBoundsOfContentsOfPage(dummyPageModel);
            var shiftValue = new Point(-bounds.MinX, -bounds.MinY);
            var dxfModel = dxfCreateProject.CreatePageModel();
            var header = dxfProjectInfo.ComposeComponent(dxfModel, currentPageCount, totalPageCount, isPartOfReportPackage);
            dxfCreateProject.InsertComponentInPageModel(header, dxfModel, shiftValue);
            return dxfCreateProject.GetCanvasFromDxfModel(dxfModel, 96.0, bounds);
        }

        private FrameworkElement GetBelridorServices()
        {
            // The composer is created once and captured, so the measuring and rendering passes in
            // GetContent draw the same table; the note header in the arguments is not used.
            var tableComposer = new BelridorServicesTableComposer(BelridorServicesTableConfiguration.GetConfigurationForRiser());
            Func<DxfNoteArgs, IDxfPageComponent> func = (noteArgs) =>
            {
                var factory = DxfDrawFactory.GetInstance();
                return factory.GetBelridorTableBlock(tableComposer.BelridorServicesTable, noteArgs.PageModel, 11.31, TableStyle.BelridorServicesTable);
            };
            return GetContent(func);
        }
        /// <summary>
        /// Follows the same measure-then-render sequence as GetProjectInformation, through
        /// CalculateBounds; the composition function runs twice, so it must yield the same content
        /// each time.
        /// </summary>
        private FrameworkElement GetContent(Func<DxfNoteArgs, IDxfPageComponent> compositionFunction)
        {
            var bounds = CalculateBounds(compositionFunction);
            var dummyPointWrtOneLine = new Point(-bounds.MinX, -bounds.MinY);
            var dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            var dxfPageComponent = compositionFunction(new DxfNoteArgs (dxfPageModel, NoteHeader));
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(dxfPageComponent, dxfPageModel, dummyPointWrtOneLine);
            return DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(dxfPageModel, 96.0, bounds);
        }

        /// <summary>
        /// Outlines the inner panel with a frozen one-pixel black pen at the panel's offset within
        /// this control; the content is rendered over this outline.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = new Pen(new SolidColorBrush(Colors.Black), 1);
            pen.Freeze();
            drawingContext.DrawRectangle(null, pen, new Rect(innerPanel.TranslatePoint(new Point(0, 0), this), 
                new Size(innerPanel.ActualWidth, innerPanel.ActualHeight)));
            base.OnRender(drawingContext);
        }
        
        public string ViewName
        {
            get { return "Legend"; }
        }

        public void AddChild(IRiserView childView)
        {
        }

        /// <summary>
        /// Each view passed in is handed to AddChild, whose body is empty, so the legend keeps no
        /// child views.
        /// </summary>
        public void AddChildRange(IEnumerable<IRiserView> childViews)
        {
            foreach (var childView in childViews)
            {
                this.AddChild(childView);
            }
        }

        public double MinimumWidth
        {
            get { return 0; }
        }
        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
            DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>), typeof(RiserLegendView));
        /// <summary>
        /// The rectangle here is the translated top-left corner plus the actual size, rather than
        /// two translated corners as in the grid and device views.
        /// </summary>
        private IRiserDrawingData GetDrawingData()
        {
            var top = RiserUtility.GetTopMostRiserParent(this);
            return new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(this, new Point(), top), new Size(ActualWidth, ActualHeight)));
        }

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
        /// Composes the content on a throwaway page model and returns the bounds of everything on
        /// it. GetContent uses these bounds both for the shift and in the canvas conversion.
        /// </summary>
        public Bounds CalculateBounds(Func<DxfNoteArgs, IDxfPageComponent> composer)
        {
            var dxfComposer = DxfDrawFactory.GetInstance();
            var dxfPageModel = dxfComposer.CreatePageModel();
            dxfComposer.AddPageComponentToPage(dxfPageModel, composer(new DxfNoteArgs(dxfPageModel,NoteHeader)), null);
            return dxfComposer.GetBoundsOfContentsOfPage(dxfPageModel);
        }

    }
}
