/*
 * The project information block of the riser and PoE legends (riserlegendview, RiserDxfLegendView, PoELegendView,
 * PoELegendDxfView): the project's name, its file name, the date and the page, the fields and forms the one-line
 * drawing's title block prints (058 DSizeDrawingHelper.FillFooter: the date as "MMMM dd, yyyy" in the report culture; a
 * page in a report package by its bare number, otherwise "page of count" through PrintPageNumbers). The first commit
 * holds no drawing file for the block, so the lines are drawn into a container of their own, top down, as 058's riser
 * WiringNotesComposer draws its headings (its text height and margin).
 */
using System;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ProjectInformationComposer
    {
        private const string ProjectInformationBlock = "ProjectInformation";
        private const double TextHeight = 0.084;
        private const double MarginWithinSubComponents = 0.2;

        public IDxfPageComponent ComposeComponent(IDxfPageModel model, int pageNumber, int pageCount, bool isPartOfReportPackage)
        {
            IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
            IDxfPageComponent container = dxfDraw.GetContainerDxfPageComponent(ProjectInformationBlock, model, true);
            ProjectModelView project = ProjectModelView.GetInstance;
            string pageText = isPartOfReportPackage
                ? pageNumber.ToString()
                : VisualIdManager.GetManager().GetString(I18NStringKey.PrintPageNumbers, ReportUtilities.ReportCultureInfo, pageNumber.ToString(), pageCount.ToString());
            string[] lines =
            {
                project.Name,
                project.CurrentFileName,
                DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo),
                pageText
            };
            Point insertionPoint = new Point();
            foreach (string line in lines)
            {
                string text = line.ToUpperInvariant();
                dxfDraw.DrawText(text, container, insertionPoint, PageProperties.DefaultFont, TextHeight);
                insertionPoint.Y -= dxfDraw.GetBoundsOfText(text, PageProperties.DefaultFont, TextHeight).Height + MarginWithinSubComponents;
            }
            return container;
        }
    }
}
