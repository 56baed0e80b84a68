/*
 * Legend for the area-templates report. It lists the templates used on the selected floor plan and
 * keeps the legend's width, height and column count on that floor plan's GraphicalSheet, so each
 * plan has its own layout. The selection comes from ReportCommonData, which the export subclass
 * swaps for the export-side singleton. When the page type changes, the legend layout is reset on
 * every floor plan.
 */
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using I18NStringKey = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class AreaTemplatesLegendViewModel : GraphicalLegendViewModel
    {
        /// <summary>
        /// A new list is built on every get. It keeps the project's templates in their collection
        /// order, but only those with at least one assigned area on the selected floor plan. If
        /// none qualify, the list is empty.
        /// </summary>
        public override ICollection LegendCollection
        {
            get
            {
                var legendCollection = new List<AreaTemplate>();

                foreach (var item in Project.Fetch().ObservableAreaTemplates)
                {
                    if (item.GetAssignedAreaCount(SelectedGraphicalFloorPlan) > 0)
                    {
                        legendCollection.Add(item);
                    }
                }

                return legendCollection;
            }
        }
        public string LegendLabel => languageManager.GetString(I18NStringKey.GraphicalAreaTemplatesReportLegendLabel, Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance.ReportCultureInfo);

        /// <summary>
        /// Read through ReportCommonData, so the export subclass resolves the export-side
        /// selection.
        /// </summary>
        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get
            {
                return ReportCommonData.SelectedGraphicalFloorPlan;
            }
        }

        public override double LegendColumnWidth
        {
            get
            {
                var floorPlan = SelectedGraphicalFloorPlan;
                // Both 0 and -1 mean no width is stored, and the page's title-block content width
                // is used instead. For example, a stored 0 with a content width of 300 gives 300,
                // and a stored 180 gives 180.
                if ((floorPlan.AreaTemplatesLegendColumnWidth != 0) && (floorPlan.AreaTemplatesLegendColumnWidth != -1))
                    return floorPlan.AreaTemplatesLegendColumnWidth;
                return GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
            }
            set
            {
                SelectedGraphicalFloorPlan.AreaTemplatesLegendColumnWidth = value;
            }
        }

        /// <summary>
        /// Height and column count pass straight through to the selected floor plan.
        /// </summary>
        public override double LegendHeight
        {
            get
            {
                return SelectedGraphicalFloorPlan.AreaTemplatesLegendHeight;
            }
            set
            {
                SelectedGraphicalFloorPlan.AreaTemplatesLegendHeight = value;
            }
        }


        public override int LegendColumnCount
        {
            get
            {
                return SelectedGraphicalFloorPlan.AreaTemplatesLegendColumnCount;
            }
            set
            {
                SelectedGraphicalFloorPlan.AreaTemplatesLegendColumnCount = value;
            }
        }
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance; }
        }
        /// <summary>
        /// Only a change of SelectedFloorPlanReportPageType matters here. It resets every
        /// floor-plan sheet, not just the selected one: width becomes the new page's content width,
        /// there is one column, and height, left and top are zero.
        /// </summary>
        protected override void ReportData_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "SelectedFloorPlanReportPageType")
            {
                var currentProject = Project.Fetch();
                foreach (var graphicalSheet in currentProject.GetFloorPlanGraphicalItems())
                {
                    // The cast throws if an item is not a GraphicalSheet.
                    var sheet = (GraphicalSheet)graphicalSheet;

                    sheet.AreaTemplatesLegendColumnWidth = GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
                    sheet.AreaTemplatesLegendColumnCount = 1;
                    sheet.AreaTemplatesLegendHeight = 0;
                    sheet.AreaTemplatesLegendLeft = 0;
                    sheet.AreaTemplatesLegendTop = 0;
                }
            }
        }
    }

    /// <summary>
    /// Same legend, but selection and floor-plan data come from the export-side common data.
    /// </summary>
    public class AreaTemplatesLegendViewModelForExport : AreaTemplatesLegendViewModel
    {
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForExport>.Instance; }
        }
    }
}
