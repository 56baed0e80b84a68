/*
 * Backs the BACnet report parameters with one option, whether to print the BACnet cloud cover
 * page, kept as a single flag bit in a shared cover-page preference. Reads and writes go straight
 * to the preference manager, so every instance sees the same value, and a change notifies bindings
 * and publishes a BACnet parameter change.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BACnetReportParametersViewModel : ReportParametersViewModelBase
    {
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        public bool PrintCoverPage
        {
            get
            {
                return ((SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.BACnetReport) == PreferenceEnumerations.PrintCoverPageUserOptions.BACnetReport);
            }
            set
            {
                // Acts only on a real change, so setting the same value raises no events.
                if (PrintCoverPage != value)
                {
                    // Only the cloud cover-page bit is set or cleared; the other bits of the
                    // stored value are kept.
                    if (value)
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.BACnetReport;
                    else
                        SelectedPrintCoverPageUserOption &= ~(PreferenceEnumerations.PrintCoverPageUserOptions.BACnetReport);

                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.BACnet);
                }
            }
        }

        private static PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                // The stored number is cast back to the flags type; the setter stores it as an
                // int.
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.RealValue);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.RealValue);
            }
        }
        public override void Initialize()
        {
            base.Initialize();

            ParametersReportType = ReportType.BACnet;
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Needs a BACnet entry among the options, otherwise FirstOrDefault returns null and
            // the next line throws; the refresh flag is set before the base publish.
            ReportOption System = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.BACnet).FirstOrDefault();
            System.IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }
    }
}
