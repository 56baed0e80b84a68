/*
 * Backs the parameter panel of the pre-startup checklist report, exposing a print-cover-page
 * checkbox. The checkbox state is one bit of a flags value kept in the preference manager rather
 * than in the view model. Every read goes to the stored preference. Every change writes back,
 * raises PropertyChanged and publishes a report-parameter change for this report type.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports
{

    ///<summary>
    /// Provides a means to interaction with the report parameters view.
    ///</summary>
    public class PreStartupChecklistReportParametersViewModel : ReportParametersViewModelBase
    {
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        public bool PrintCoverPage
        {
            get
            {
                // True only when the PrintQSCoverPage bit is set, whatever other option bits the
                // stored value carries.
                return (SelectedPrintCoverPageUserOption & 
                    PreferenceEnumerations.PrintCoverPageUserOptions.PreStartupCheckListReport)== PreferenceEnumerations.PrintCoverPageUserOptions.PreStartupCheckListReport;
            }
            set
            {
                // Setting the current value does nothing, so no change notice or refresh is
                // published.
                if (this.PrintCoverPage != value)
                {
                    if(value == true)
                    {
                        SelectedPrintCoverPageUserOption = SelectedPrintCoverPageUserOption | PreferenceEnumerations.PrintCoverPageUserOptions.PreStartupCheckListReport;
                    }
                    else
                    {
                        // The OR sets and the AND-NOT clears only this bit, keeping any other
                        // stored options.
                        SelectedPrintCoverPageUserOption = SelectedPrintCoverPageUserOption &~PreferenceEnumerations.PrintCoverPageUserOptions.PreStartupCheckListReport;
                    }
                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.PreStartupChecklist);
                }
            }
        }

        /// <summary>
        /// Static, so all instances share the one stored preference. It is saved as a
        /// persona-version-specific int and cast back to the flags enum.
        /// </summary>
        private static PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.PersonaVersionSpecificPreference);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.PersonaVersionSpecificPreference);
            }

        }

        /// <summary>
        /// Initializes the parameters for the pre-startup checklist report.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ParametersReportType = ReportType.PreStartupChecklist;           
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Marks this report's option as needing a refresh before the base publishes the
            // page-number change. An option of this report type must be in the list, because the
            // FirstOrDefault result is used directly.
            ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.PreStartupChecklist).FirstOrDefault().IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }
    }
}
