/*
 * Supplies the title-block text for a graphical report page: project details read fresh from the
 * project model view on every get, today's date in the report culture, a file name, and a page
 * number derived from the shared report data and the page collection. Because most values are
 * computed when read, the view refreshes them only when a change is raised. Every property change
 * on the shared report data is relayed under its own name, a change of selected floor plan also
 * re-raises the heading and page number, and any page collection change re-raises the page number.
 * The constructor reads both abstract data properties, so their overrides must work before a
 * derived constructor body runs.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalTitleBlockViewModel : ViewModelBase
    {
        ProjectModelView projectModelView;
 
       protected GraphicalTitleBlockViewModel()
        {
            projectModelView = ModelViews.ProjectModelView.GetInstance;
            AddPropertyChangeListener(ReportCommonData, ReportViewCommonData_PropertyChanged);
            AddCollectionChangeListener(GraphicalLayoutReportData.GraphicalLayoutPages, LoopLayoutPages_CollectionChanged);
        }

        public string ProjectName
        {
            get
            {
                return projectModelView.Name;
            }
        }

        public string Location
        {
            get
            {
                // An empty state display name gives the city alone; otherwise city and state are
                // combined through a localized string in the report culture.
                return string.IsNullOrEmpty(projectModelView.SelectedState.DisplayName) ? projectModelView.SelectedCityName : VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CityNameWithStateCode, ReportUtilities.ReportCultureInfo, projectModelView.SelectedCityName, projectModelView.SelectedState.DisplayName);
            }
        }

        public string ProjectNumber
        {
            get
            {
                return ReportUtility.GetProjectNumber();
            }
        }

        public string CreatedBy
        {
            get
            {
                return projectModelView.CreatedBy;
            }
        }

        public string FileName
        {
            get
            {
                string filename = projectModelView.CurrentFileName;
                // Matches .telneria anywhere in the name, ignoring case: a name containing .TELNERIA is kept
                // with its extension, and any other name is replaced by the project name.
                var regex = new Regex(@"\.telneria", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                if (regex.Match(filename) == Match.Empty)
                {
                    filename = ProjectName;
                }
                return filename;
            }
        }

        public string DocumentRevision
        {
            get
            {
                return projectModelView.DocumentRevision;
            }
        }

        public string Date
        {
            get
            {
                // Read from the clock on each get and formatted as full month name, two-digit day
                // and four-digit year in the report culture.
                return DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo);
            }
        }

        public string PageNumber
        {
            get
            {
                // Empty unless pages exist, a page is selected and the preference asks for page
                // numbers.
                if (GraphicalLayoutReportData.GraphicalLayoutPages.Count > 0 && ReportCommonData.SelectedPage != null && PrintPageNumber)
                {
                    // With 2 pages before, the selection at index 0 of 5 pages and 1 page after,
                    // current is 2 + 0 + 1 = 3 and total is 2 + 5 + 1 = 8; inside a report package
                    // only 3 is shown.
                    int currentPage = ReportCommonData.PagesBefore + GraphicalLayoutReportData.GraphicalLayoutPages.IndexOf(ReportCommonData.SelectedPage) + 1;
                    int totalPages = ReportCommonData.PagesBefore + GraphicalLayoutReportData.GraphicalLayoutPages.Count + ReportCommonData.PagesAfter;
                    if (ReportCommonData.IsPartOfReportPackage)
                        return currentPage.ToString();
                    else
                        return languageManager.GetString(I18NStringKey.PageNumberString, ReportUtilities.ReportCultureInfo, currentPage, totalPages);
                }
                else
                    return string.Empty;
            }
        }

        public bool PrintPageNumber
        {
            get
            {
                // Read from preferences on every get, so the page number follows the setting
                // without caching.
                return (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.Computed) == PreferenceEnumerations.PrintPageNumberUserOptions.Print;
            }
        }

        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get
            {
                return ReportCommonData.SelectedGraphicalFloorPlan;
            }
        }
        public abstract string TitleBlockHeading { get; }

        public string VersionText
        {
            get { return ReportUtility.GetVersionText(); }
        }

        public FloorPlanReportPageInfo SelectedFloorPlanReportPageInfo
        {
            get { return GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo; }
        }

        public LoopLayoutMode LayoutMode
        {
            get
            {
                return ReportCommonData.LayoutMode;
            }

            set
            {
                ReportCommonData.LayoutMode = value;
            }
        }

        public bool IsUserHaveOnlyLSIChannel
        {
            get
            {
                return UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel();
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshReport, QuantumResiUICommunicationType.RefreshReport, query => query.UIContext == UIContext);
        }

        void LoopLayoutPages_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            OnPropertyChanged("PageNumber");
        }

        void ReportViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Relays every shared-data change by name; the heading and page number depend on the
            // selected floor plan, so they are raised too.
            RaisePropertyChangedEvent(e.Value.PropertyName);
            if (e.Value.PropertyName == "SelectedGraphicalFloorPlan")
            {
                OnPropertyChanged("TitleBlockHeading");
                OnPropertyChanged("PageNumber");
            }
        }
       
        protected abstract IGraphicalReportCommonData ReportCommonData
        {
            get;
        }

        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get;
        }
               
        /// <summary>
        /// Subscribed in ConfigureEventSubscriptions for RefreshReport events with this view
        /// model's UIContext; subclasses decide what to re-raise.
        /// </summary>
        protected abstract void RefreshReport(UICommunicationEventArgs eventArgs);       
    }
}
