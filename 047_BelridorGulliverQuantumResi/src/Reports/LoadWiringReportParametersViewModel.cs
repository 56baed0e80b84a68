/*
 * Backs the load wiring report's parameter panel. Its cover-page flag is kept as one bit of an
 * application-wide persisted preference, not in the view model itself. Reading PrintCoverPage
 * tests the PrintGraphicalCoverPage bit. Setting it changes only that bit, raises property change
 * and publishes a parameters-changed notice for the load wiring report. A change to the
 * page-number setting marks the load wiring report option as needing a refresh before the base
 * class publishes.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
/// Report Parameters ViewModel for Load Wiring Report
/// </summary>
public class LoadWiringReportParametersViewModel : ReportParametersViewModelBase
{
    #region Public properties

    /// <summary>
    /// Whether we should print the cover page or not
    /// </summary>
    public bool PrintCoverPage
    {
        // Masking isolates the one bit, so other flags stored in the same value never affect the
        // result.
        get => (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.LoadWiring) == PreferenceEnumerations.PrintCoverPageUserOptions.LoadWiring;

        set
        {
            // The guard skips the preference write and both notifications when the value is
            // unchanged.
            if (PrintCoverPage != value)
            {
                if (value)
                {
                    SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.LoadWiring;
                }
                else
                {
                    // Clearing with AND-NOT leaves every other option bit as it was. For example,
                    // a stored value holding the graphical bit plus another flag keeps only the
                    // other flag.
                    SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.LoadWiring;
                }

                OnPropertyChanged(nameof(PrintCoverPage));
                //Notify other parts of the application
                PublishReportParamsChanged(ReportType.LoadWiring);
            }
        }
    }

    #endregion

    #region Preference methods

    /// <summary>
    /// Gets or sets the print cover page.
    /// </summary>
    private static PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
    {
        // The property is static, so every instance reads and writes the same preference entry.
        // The stored int is cast back to the flags enum.
        get => (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName);

        set => Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value); // cast to int for persisting to DB
    }

    private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
    private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

    #endregion

    #region Overrides
    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        ParametersReportType = ReportType.LoadWiring;    
    }

    /// <summary>
    /// Publishes the report parameter property [PrintPageNumbers] modified event
    /// </summary>
    protected override void PublishReportPrintPageNumbersChanged()
    {
        // The option is flagged before the base call, so the load wiring report is already marked
        // for refresh when the notice goes out.
        ReportOption report = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.LoadWiring).FirstOrDefault();
        report.IsReportRefreshRequired = true;

        base.PublishReportPrintPageNumbersChanged();
    }

    #endregion
}
