/*
 * Supplies the text for the riser report title block, drawn from the project model view singleton,
 * the report culture and the current user's preferences. Each property computes its value when it
 * is read. None of them caches a value or raises change notices here.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RiserReportTitleBlockViewModel : ViewModelBase
    {
        private ProjectModelView projectModelView;

        public RiserReportTitleBlockViewModel ()
        {
            // The project view instance is captured once, and every later property reads through
            // it.
            this.projectModelView = ProjectModelView.GetInstance;
        }

        #region Properties
        public CultureInfo ReportCultureInfo { get { return ReportUtilities.ReportCultureInfo; } }

        public string ProjectName { get { return this.projectModelView.Name; } }

        public bool IsProjectInDesignOrBidPhase { get { return this.projectModelView.IsProjectInDesignOrBidPhase; } }

        public string Location
        {
            get
            {
                // Without a state name the location is the city alone. Otherwise a localized
                // format string combines the city and the state.
                if (string.IsNullOrEmpty(this.projectModelView.SelectedState.DisplayName))
                {
                    return this.projectModelView.SelectedCityName;
                }

                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.STR_MV_DIRECTIVE_GROUPING_PARAMETERS_LOCATIONINFO, ReportCultureInfo,
                                                                               this.projectModelView.SelectedCityName,
                                                                               this.projectModelView.SelectedState.DisplayName);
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
            get { return this.projectModelView.CreatedBy; }
        }
        public string FileName
        {
            get
            {
                string result = this.projectModelView.CurrentFileName;
                // The pattern matches ".telneria" anywhere in the name, ignoring case, so "Tower.TELNERIA"
                // is kept, while a name without it falls back to the project name.
                Regex regex = new Regex(@"\.telneria", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                // Regex.Match returns Match.Empty when there is no match, and this comparison
                // relies on that.
                if (regex.Match(result) == Match.Empty)
                {
                    result = this.ProjectName;
                }
                return result;
            }
        }

        public string DocumentRevision
        {
            get { return this.projectModelView.DocumentRevision; }
        }

        public string Date
        {
            // Today's date at the moment of reading, with the month written out in the report
            // culture.
            get { return DateTime.Now.ToString("MMMM dd, yyyy", ReportCultureInfo); }
        }

        public string PageNumber
        {
            get
            {
                string pageNumberText = string.Empty;
                // Empty unless the page number preference is Print. Otherwise a separator and the
                // upper-cased page label are followed by the page value text, formatted here with
                // "1" for both of its arguments.
                if (this.PrintPageNumber)
                {
                    pageNumberText = string.Format(" | {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.STR_REPORTING_PAGENUMBERREPORT, ReportCultureInfo).ToUpper(ReportCultureInfo));
                    pageNumberText += VisualIdManager.GetManager().GetString(I18NStringKey.STR_2_SHADES_OPEN_1_SHADES_CLOSE_FORMAT_REPORTING_PAGENUMBERVALUE, ReportUtilities.ReportCultureInfo, "1", "1");
                }

                return pageNumberText;
            }
        }

        public bool PrintPageNumber
        {
            get
            {
                // True only for the Print option; any other stored option hides page numbers.
                return ((PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.PREFERENCE_CURRENT_USER) == PreferenceEnumerations.PrintPageNumberUserOptions.Print);
            }
        }
        #endregion
    }
}
