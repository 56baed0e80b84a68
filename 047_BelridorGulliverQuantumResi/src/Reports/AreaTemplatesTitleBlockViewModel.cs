/*
 * Supplies the title block text for the area templates report and tells bindings to re-read it
 * when a visible report refreshes. The heading depends on the selected page type: general-notes
 * pages get a longer heading naming the level and page, and all others get just the localized
 * report title. Data comes from the view singletons through overridable properties, which the
 * export subclass replaces with export data.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>View model for title block content - [ Outer Most ]</summary>
    public class AreaTemplatesTitleBlockViewModel : GraphicalTitleBlockViewModel
    {
        #region GraphicalTitleBlockViewModel implementation

        /// <summary>Gets Title block content heading.</summary>
        public override string TitleBlockHeading
        {
            get
            {
                // For example, on a general-notes page whose selected page is a sheet named Sheet
                // 1 on a floor named Ground, the heading is the report title, the level word and
                // then Ground/Sheet 1, separated by spaces.
                if (this.GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.GeneralNotes)
                {
                    var graphicalSheet = this.ReportCommonData.SelectedPage as GraphicalSheet;
                    string sheetName = string.Empty;
                    if (graphicalSheet != null)
                    {
                        // Writing the floor name before the sheet name makes sheets with the same
                        // name on different floors read differently.
                        sheetName = string.Format("{0}/{1}", graphicalSheet.ParentFloor.Name, graphicalSheet.Name);
                    }
                    else
                    {
                        // A selected page that is not a GraphicalSheet is cast to IGraphicsNotice,
                        // and this explicit cast throws InvalidCastException if the page is
                        // neither.
                        sheetName = ((IGraphicsNotice)this.ReportCommonData.SelectedPage).GetCultureSpecificName(ReportUtilities.ReportCultureInfo);
                    }

                    // Each part is read in the report culture so the heading matches the language
                    // of the report.
                    return string.Format("{0} {1} {2}",
                        languageManager.GetString(I18NStringKey.C28666_AreaTemplates, ReportUtilities.ReportCultureInfo),
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.C8013_Level, ReportUtilities.ReportCultureInfo),
                        sheetName);
                }

                return languageManager.GetString(I18NStringKey.C28666_AreaTemplates, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Get common data for report</summary>
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance; }
        }

        /// <summary>Gets graphical report data.</summary> 
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        /// <summary>Refreshes report.</summary>
        /// <param name="eventArgs">The report event args.</param>
        protected override void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            var reportOption = eventArgs.Data as ReportOption;
            // Only a visible ReportOption triggers notifications, and a hidden or missing option
            // leaves bindings untouched.
            if ((eventArgs.Data as ReportOption) != null && reportOption.IsReportVisible)
            {
                // Raising a change notice for every title block property makes bound fields call
                // their getters again, so the heading and the project fields show values for the
                // current page.
                this.OnPropertyChanged("TitleBlockHeading");
                this.OnPropertyChanged("ProjectName");
                this.OnPropertyChanged("Location");
                this.OnPropertyChanged("ProjectNumber");
                this.OnPropertyChanged("CreatedBy");
                this.OnPropertyChanged("FileName");
                this.OnPropertyChanged("DocumentRevision");
                this.OnPropertyChanged("Date");
                this.OnPropertyChanged("PageNumber");
                this.OnPropertyChanged("PrintPageNumber");
                this.OnPropertyChanged("SelectedFloorPlanReportPageInfo");
            }
        }
        #endregion
    }
}
