/*
 * Draws the legend block of the riser page. General notes are anchored at the bottom-left of the
 * legend bounds and project information at the top-left. The services table is placed offset by
 * both measured heights, and a continuous frame is drawn around the bounds. Any section whose
 * height decides later placement is first composed into a scratch page model to measure it, then
 * composed again into the real page model and inserted. Page numbering comes from
 * RiserReportParameters.
 */
using System;
using System.Drawing;

using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

using Belridor.Gulliver.OneLineDrawLibrary;
using Report = Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

using System.Windows;
using System.Windows.Media.TextFormatting;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDxfLegendView : RiserDxfViewBase
    {
        public RiserDxfLegendView(IRiserViewData riserViewData) : base(riserViewData)
        {
            // Expects a RiserLegendViewData; any other type gives null here.
            CreateDxfLegendBlock(riserViewData as RiserLegendViewData);
        }

        private void CreateDxfLegendBlock(RiserLegendViewData riserLegendViewData)
        {
            var drawingData = riserLegendViewData.GetDrawingData();
            var bounds = RiserTransformationGroup.TransformBounds(drawingData.Bounds);
            var notesComposer = new GeneralNotesComposer();
            var notesBlock = notesComposer.ComposeComponent(new DxfNoteArgs(this.DxfPageModel, RiserLegendView.NoteHeader));

            DxfDrawFactory.GetInstance().InsertComponentInPageModel(notesBlock, DxfPageModel, bounds.BottomLeft);

            var projectInfoBounds = ComposeProjectInformationSection(bounds, riserLegendViewData);

            var belridorServicesComposer = new BelridorServicesTableComposer(BelridorServicesTableConfiguration.GetConfigurationForRiser());

            // The table is wrapped in a function of the page so it can be built once for measuring
            // and once for the real page; 11.31 is passed through as given, and the table takes the services table's style, as the
            // legend view draws the same table.
            Func<IDxfPageModel, IDxfPageComponent> composer1 = (page) => DxfDrawFactory.GetInstance().GetBelridorTableBlock(belridorServicesComposer.BelridorServicesTable, page, 11.31, TableStyle.BelridorServicesTable);

            var tempBelridorServicesSectionBounds = CalculateBounds(composer1);
            var belridorServicesSection = composer1.Invoke(DxfPageModel);

            // Y is the top plus the project information height plus the table's own height; for
            // example, top 100, info height 40 and table height 25 give 165.
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(belridorServicesSection, DxfPageModel, new System.Windows.Point(bounds.TopLeft.X, bounds.TopLeft.Y + projectInfoBounds.Height + tempBelridorServicesSectionBounds.Height));


            // The frame is drawn last, around the full transformed legend bounds.
            dxfDrawUtility.DrawRectangle(bounds, DxfPageModel, Report.LineType.Solid, null);
        }

        private Belridor.Gulliver.OneLineDrawLibrary.Renderer.Bounds ComposeProjectInformationSection(Rect rectangleData, RiserLegendViewData riserLegendViewData)
        {
            var projectInfoComposer = new ProjectInformationComposer();
            var riserReportParameters = riserLegendViewData.RiserReportParameters;

            // Both counts add one to the stored values; for example, PreviousPageCount 2 and
            // TotalPageCount 4 give page 3 of 5.
            var pageCount = riserReportParameters.PreviousPageCount + 1;
            var totalPageCount = riserReportParameters.TotalPageCount + 1;
            bool isPartOfReportPackage = riserReportParameters.IsPartOfReportPackage;
          
            // The scratch page model holds a throwaway copy used only for measuring, so the
            // returned bounds belong to that copy, not to the inserted component.
            var myPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            DxfDrawFactory.GetInstance().AddPageComponentToPage(myPageModel, 
                projectInfoComposer.ComposeComponent(myPageModel, pageCount, totalPageCount, isPartOfReportPackage),
                null);
            var projectInfoBounds = DxfDrawFactory.GetInstance().GetBoundsOfContentsOfPage(myPageModel);

            var projectInformationComponent = projectInfoComposer.ComposeComponent(DxfPageModel, pageCount, totalPageCount, isPartOfReportPackage);
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(projectInformationComponent, DxfPageModel, rectangleData.TopLeft);

            return projectInfoBounds;
        }

        /// <summary>
        /// Measures any composer by drawing it onto a fresh page model and reading the content
        /// bounds, leaving the real page untouched.
        /// </summary>
        public Belridor.Gulliver.OneLineDrawLibrary.Renderer.Bounds CalculateBounds(Func<IDxfPageModel, IDxfPageComponent> composer)
        {
            var instance = DxfDrawFactory.GetInstance();
            var pageModel = instance.CreatePageModel();
            instance.AddPageComponentToPage(pageModel, composer.Invoke(pageModel), null);

            return instance.GetBoundsOfContentsOfPage(pageModel);
        }
    }
}
