/*
 * View model for the integration report's parameter panel; it holds two options stored as
 * application preferences. PrintCoverPage has no field: it reads and writes one bit of a shared
 * cover-page flags preference, leaving the other bits untouched. DisplayComponentInformation keeps
 * a field that Initialize loads from its preference, stored as 1 or 0, and the setter writes back.
 * Both setters act only on a real change, then raise PropertyChanged and publish a parameters
 * change for ReportType.Integration. The field starts false, so the getter reflects the stored
 * preference only after Initialize has run.
 */
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    
    /// <summary>
    /// The View Model for Integration Report Parameters View
    /// </summary>
    public class IntegrationReportParametersViewModel : ReportParametersViewModelBase
    {
        #region private_members

        /// <summary>
        /// Group and name of the shared cover-page flags value; this view model changes only its
        /// IntegrationReportCoverPage bit.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        /// <summary>
        /// Cached copy of the component information preference; Initialize loads it and the setter
        /// keeps the field and the preference in step.
        /// </summary>
        private bool displayComponentInformation = false;
        private const string integrationReportPreferenceGroup = "IntegrationReportPreferences";
        private const string displayComponentInformationPreference = "DisplayIntegrationReportComponentInformation";

        #endregion private_members

        #region Public_Properties

        /// <summary>
        /// Gets or sets a value indicating whether to print the Cover Page
        /// </summary>
        /// <value>Value indicating whether to print the Cover Page</value>
        public bool PrintCoverPage
        {
            get 
            { 
                // True only when the IntegrationReportCoverPage bit is set; the other bits in the
                // stored value do not matter.
                return ((int)this.SelectedPrintCoverPageUserOption &
                    (int)PreferenceEnumerations.PrintCoverPageUserOptions.Integration )
                    == (int)PreferenceEnumerations.PrintCoverPageUserOptions.Integration;
            }

            set
            {
                // The getter re-reads the preference, so setting the current value skips the write
                // and both notifications.
                if (this.PrintCoverPage != value)
                {
                    if (value)
                    {
                        // OR sets only this bit and AND with the complement clears only this bit,
                        // so every other flag in the preference keeps its value.
                        this.SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.Integration;
                    }
                    else
                    {
                        this.SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.Integration;
                    }

                    // Notification follows the preference write, so a listener that re-reads
                    // PrintCoverPage sees the new value.
                    this.RaisePropertyChangedEvent("PrintCoverPage");
                    this.PublishReportParamsChanged(ReportType.Integration);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Component Information will be shown in the Integration Report
        /// </summary>
        /// <value>Value indicating whether Component Information will be shown</value>
        public bool DisplayComponentInformation
        {
            get
            {
                return this.displayComponentInformation;
            }

            set
            {
                if (this.displayComponentInformation != value)
                {
                    // The field changes before the preference write and the notifications, so
                    // handlers reading the property see the new value.
                    this.displayComponentInformation = value;

                    if (value)
                    {
                        // True is stored as the integer 1 and false as 0, the encoding that
                        // Initialize parses.
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        IntegrationReportParametersViewModel.integrationReportPreferenceGroup,
                        displayComponentInformationPreference,
                        1, PreferenceTypes.Application);
                    }
                    else
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        IntegrationReportParametersViewModel.integrationReportPreferenceGroup,
                        displayComponentInformationPreference,
                        0, PreferenceTypes.Application);
                    }

                    this.RaisePropertyChangedEvent("DisplayComponentInformation");
                    this.PublishReportParamsChanged(ReportType.Integration);
                }
            }
        }

        #endregion Public_Properties

        #region Commands

        /// <summary>
        /// OpenIntegrationProtocolPDF
        /// </summary>
        /// <value>Opens the Integration Protocol PDF</value>
        public ICommand OpenIntegrationProtocolPDFCommand { get; private set; }

        #endregion Commands

        #region private_properties

        /// <summary>
        /// Gets or sets the Selected Print Cover Page User Option
        /// </summary>
        /// <value>the selected print cover page options</value>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                // Every read fetches the preference again and casts it to the flags enum; nothing
                // is cached.
                return
                    (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    IntegrationReportParametersViewModel.printCoverPagePreferenceGroup,
                    printCoverPagePreferenceName,
                    PreferenceTypes.Application);
            }

            set
            {
                // The whole flags value is written as an int, so callers must pass the full
                // combination, not a single bit.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                    IntegrationReportParametersViewModel.printCoverPagePreferenceGroup,
                    printCoverPagePreferenceName,
                    (int)value,
                    PreferenceTypes.Application);
            }
        }
        #endregion private_properties

        #region public_methods

        /// <summary>
        /// Initialization logic for this ViewModel
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.ParametersReportType = ReportType.Integration;

            var selectedDisplayComponentInformation = Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                integrationReportPreferenceGroup,
                displayComponentInformationPreference,
                PreferenceTypes.Application);

            // The stored value is parsed from its text: exactly 1 means true, any other integer
            // means false, and text that is not an integer makes int.Parse throw.
            if (int.Parse(selectedDisplayComponentInformation.ToString()) == 1)
            {
                this.displayComponentInformation = true;
            }
            else
            {
                this.displayComponentInformation = false;
            }
        }

        #endregion public_methods

        #region protected_methods

        /// <summary>
        /// Configures the commands of this ViewModel.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Created after the base commands; the command's argument is ignored by
            // OpenIntegrationProtocolPDF.
            this.OpenIntegrationProtocolPDFCommand = new DelegateCommand<object>(OpenIntegrationProtocolPDF);
        }

        /// <summary>
        /// Publish report print page numbers changed
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Marks the Integration entry from ReportOption.GetAllOptions(false) as needing a
            // refresh before the base publishes the page-number change.
            ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.Integration).FirstOrDefault().IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }

        #endregion protected_methods

        private void OpenIntegrationProtocolPDF(object args)
        {
            // Prepares a dialog for the IntegrationProtocolPDFKey key and shows it modeless,
            // passing the localized Warning_CharactersNotDisplayed string.
            var dlgHandle = this.PrepareDialog("IntegrationProtocolPDFKey");
            this.ShowViewAsModelessDialog(dlgHandle, languageManager.GetString(I18NStringKey.Warning_CharactersNotDisplayed));
        }
    }
}
