/*
 * Backs the one-line report's settings panel. Each boolean option reads and writes a personal
 * preference through the PreferenceManager singleton instead of a field, so a getter always shows
 * the stored value and a setter compares against it before writing. Every real change raises
 * OnPropertyChanged for the binding, then PublishReportParamsChanged(ReportType.OneLine). The
 * cover-page option is one bit in a flags preference that the panel schedule view model also uses,
 * so both read and write the same stored integer. License and service selection events re-check
 * whether the services-summary option is enabled, and reset that preference to true when it is
 * not.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using AddOnServiceType = Belridor.Gulliver.InfoObjects.ModelInfo.AddOnServiceType;

    /// <summary>
    /// The Parameter ViewModel for the One Line Report.
    /// </summary>
    public class OneLineReportParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// The Cover Page preference group name.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        /// <summary>
        /// The Cover Page preference name.
        /// </summary>
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// get contains true if D_Size page used.
        /// </summary>        
        private bool printOnDSizepage;

        /// <summary>
        /// Gets or sets a value indicating whether Print Cover Page is selected by user.
        /// </summary>
        /// <value><c>true</c> if Print Cover Page is selected; otherwise, <c>false</c>.</value>
        public bool PrintCoverPage
        {
            get
            {
                // Tests only the one-line bit. For example, stored flags holding both the one-line
                // and panel-schedule bits give true here, and so does the one-line bit on its own.
                return ((SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.OneLine) == PreferenceEnumerations.PrintCoverPageUserOptions.OneLine);
            }

            set
            {
                // Comparing with the current stored state means assigning the same value writes
                // nothing and raises no notification or report refresh.
                if (this.PrintCoverPage != value)
                {
                    if (value)
                    {
                        // Each compound assignment reads the whole flags value from the
                        // preference, changes this bit and writes it back, so the panel schedule's
                        // cover-page bit keeps its state.
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.OneLine;
                    }
                    else
                    {
                        // Clearing with the complement removes only the one-line bit and leaves
                        // every other bit as stored.
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.OneLine;
                    }

                    this.OnPropertyChanged("PrintCoverPage");
                    // The refresh is published only after the binding has been told about the new
                    // value, and only on a real change.
                    this.PublishReportParamsChanged(ReportType.OneLine);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Show Device Numbering is to be used.
        /// </summary>
        /// <value><c>true</c> if Show Device Numbering is selected; otherwise, <c>false</c>.</value>
        public bool ShowDeviceNumbering
        {
            get
            {
                // Convert.ToBoolean turns the stored object into a bool: a null stored value gives
                // false, and a string that is not "True" or "False" throws.
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PrintDeviceNumbering, PreferenceTypes.PersonalPreference));
            }

            set
            {
                if (this.ShowDeviceNumbering != value)
                {
                    // The value goes straight into the personal preference, and no copy is kept in
                    // this class, so the getter re-reads it on every access.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PrintDeviceNumbering, PreferenceTypes.PersonalPreference, value);

                    this.OnPropertyChanged("ShowDeviceNumbering");
                    this.PublishReportParamsChanged(ReportType.OneLine);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Show ECO DALI Ballasts is selected.
        /// </summary>
        /// <value><c>true</c> if ECO DALI Ballasts is selected; otherwise, <c>false</c>.</value>
        public bool ShowEcoDaliBallasts
        {
            get
            {
                // PrintOnDSizepage also writes this preference: it forces it to true when
                // switching away from D-size and restores a saved choice when switching back.
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PrintEcoDaliBallasts, PreferenceTypes.PersonalPreference));
            }

            set
            {
                if (this.ShowEcoDaliBallasts != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PrintEcoDaliBallasts, PreferenceTypes.PersonalPreference, value);

                    this.OnPropertyChanged("ShowEcoDaliBallasts");
                    this.PublishReportParamsChanged(ReportType.OneLine);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Belridor Services summary should be shown.
        /// </summary>
        /// <value><c>true</c> if Belridor Services Summary should be shown; otherwise, <c>false</c>.</value>
        public bool ShowBelridorServicesSummary
        {
            get
            {
                // The stored value is read only when asked for; IsBelridorServicesOptionEnabled
                // decides whether the user may change it.
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OnelineReport_ShowBelridorServices, PreferenceTypes.PersonalPreference));
            }

            set
            {
                if (this.ShowBelridorServicesSummary != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.OnelineReport_ShowBelridorServices, PreferenceTypes.PersonalPreference, value);
                    this.OnPropertyChanged("ShowBelridorServicesSummary");
                    this.PublishReportParamsChanged(ReportType.OneLine);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the "Include Belridor Services Summary?" option should be enabled.
        /// </summary>
        /// <value><c>true</c> if the option should be enabled; otherwise, <c>false</c>.</value>
        public bool IsBelridorServicesOptionEnabled
        {
            get
            {
                // Enabled only when the product type check passes and none of these hold: a
                // maintenance service, prorated years, or an add-on service. Any one of them
                // disables it. The value is recomputed from the project and license state on each
                // read, so the binding must be told to re-read it, as
                // OnLicensesAndServicesSelected does.
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                       !ContainsValidMaintenanceServices() &&
                       !Project.Fetch().IsProratedYearsSelected &&
                       !ContainsValidBelridorServices();
            }
        }

        /// <summary>
        /// Contains the valid Maintenance services checks.
        /// </summary>
        /// <returns>
        /// true if it contains valid Maintenance services; otherwise, false.
        /// </returns>
        private static bool ContainsValidMaintenanceServices()
        {
            // True as soon as any one of these license-manager selections is set; ||
            // short-circuits, so later checks run only while the earlier ones are false.
            return QuantumLicenseManager.Instance.IsSMAServiceSelected ||
                   QuantumLicenseManager.Instance.IsAnyMaintenanceServiceSelected ||
                   QuantumLicenseManager.Instance.IsAnyTSPServiceSelected ||
                   QuantumLicenseManager.Instance.IsPreventiveMaintenanceServiceSelected() ||
                   QuantumLicenseManager.Instance.IsAuditWarrantyServiceSelected;
        }

        /// <summary>
        /// Contains the valid Belridor services checks.
        /// </summary>
        /// <returns>
        /// true if it contains valid Belridor services; otherwise, false.
        /// </returns>
        private static bool ContainsValidBelridorServices()
        {
            // The project is fetched once so that every flag test below reads the same
            // AddOnServiceType value.
            var projectObj = Project.Fetch();     
            // Each term tests one bit of the AddOnServiceType flags, and any one of these thirteen
            // bits is enough. For example, a project with only the project-support bit set returns
            // true, while one whose flags hold only bits not listed here returns false.
            return ((projectObj.AddOnServiceType & AddOnServiceType.HostedPanelOption) == AddOnServiceType.HostedPanelOption ||
                    (projectObj.AddOnServiceType & AddOnServiceType.FullSystemCommissioningSupport) == AddOnServiceType.FullSystemCommissioningSupport ||
                    (projectObj.AddOnServiceType & AddOnServiceType.VolumeLicensing) == AddOnServiceType.VolumeLicensing ||
                    (projectObj.AddOnServiceType & AddOnServiceType.RemoteSystemInterface) == AddOnServiceType.RemoteSystemInterface ||
                    (projectObj.AddOnServiceType & AddOnServiceType.ProjectSupport) == AddOnServiceType.ProjectSupport ||
                    (projectObj.AddOnServiceType & AddOnServiceType.RemoteSystemCommissioning) == AddOnServiceType.RemoteSystemCommissioning ||
                    (projectObj.AddOnServiceType & AddOnServiceType.ETACommissioning) == AddOnServiceType.ETACommissioning ||
                    (projectObj.AddOnServiceType & AddOnServiceType.DistributedPanelBoardingFirmwareSupport) == AddOnServiceType.DistributedPanelBoardingFirmwareSupport ||
                    (projectObj.AddOnServiceType & AddOnServiceType.InstallationSupportServiceOnsite) == AddOnServiceType.InstallationSupportServiceOnsite ||
                    (projectObj.AddOnServiceType & AddOnServiceType.InstallationSupportServiceRemote) == AddOnServiceType.InstallationSupportServiceRemote ||
                    (projectObj.AddOnServiceType & AddOnServiceType.InstallationSupportServiceOpenDraft) == AddOnServiceType.InstallationSupportServiceOpenDraft ||
                    (projectObj.AddOnServiceType & AddOnServiceType.InstallationSupportServiceOpenConstruction) == AddOnServiceType.InstallationSupportServiceOpenConstruction ||
                    (projectObj.AddOnServiceType & AddOnServiceType.InstallationSupportServiceMyRoom) == AddOnServiceType.InstallationSupportServiceMyRoom);
        }

        /// <summary>
        /// Gets or sets a value indicating whether Show Wireless Inputs is selected.
        /// </summary>
        /// <value><c>true</c> if Wireless Inputs is selected; otherwise, <c>false</c>.</value>
        public bool ShowWirelessInputs
        {
            get
            {
                // Read fresh from the preference each time; PrintOnDSizepage saves and restores
                // this value when switching page size.
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OnelineReport_ShowWirelessInputs, PreferenceTypes.PersonalPreference));
            }

            set
            {
                if (this.ShowWirelessInputs != value)
                {
                    // Written only on a real change, so the restore in PrintOnDSizepage writes
                    // nothing when the saved value already matches.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.OnelineReport_ShowWirelessInputs, PreferenceTypes.PersonalPreference, value);

                    this.OnPropertyChanged("ShowWirelessInputs");
                    this.PublishReportParamsChanged(ReportType.OneLine);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Print On D-size sheet is selected.
        /// </summary>
        /// <value>Always <c>true</c>.</value>
        public bool PrintOnDSizepage
        {
            get
            {
                // The getter ignores the backing field and always returns true, so a binding
                // always sees this option as selected, whatever the setter last stored.
                return true;
            }

            set
            {
                // The field keeps the value passed in, and the rest of the setter branches on that
                // field rather than on the getter.
                printOnDSizepage = value;

                // To print on D_Size page, Print cover page should be false
                if (printOnDSizepage)
                {
                    // Going through PrintCoverPage clears only the one-line bit, and raises that
                    // property's own notification and refresh only if the bit was set.
                    PrintCoverPage = false;
                }

                this.OnPropertyChanged("PrintOnDSizepage");

                // The page-size preference stores this choice as 1 for D-size and 0 otherwise.
                var printOnDesizepage = this.printOnDSizepage ? 1 : 0;

                // The group and name are given here as literals rather than as a
                // PreferenceInfoType.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue("ReportCenterUserOptions", "PageSizeTypePreferenceName", printOnDesizepage, PreferenceTypes.PersonalPreference);
                if (this.printOnDSizepage)
                {
                    // Switching to D-size restores the wireless-input and ballast choices held in
                    // the fields. Each setter writes and publishes only if the restored value
                    // differs from the stored one.
                    this.ShowWirelessInputs = this.showWirelessInputs;
                    this.ShowEcoDaliBallasts = this.showEcoDaliBallasts;
                }
                else
                {
                    // Switching away first saves the current stored choices into the fields and
                    // only then forces both options to true; in the reverse order, true would be
                    // saved and the user's choice lost. For example, wireless false and ballasts
                    // true give fields false/true and preferences true/true, and a later switch
                    // back restores false/true.
                    this.showEcoDaliBallasts = this.ShowEcoDaliBallasts;
                    this.showWirelessInputs = this.ShowWirelessInputs;
                    this.ShowWirelessInputs = true;
                    this.ShowEcoDaliBallasts = true;
                }

                // Published on every assignment, whether or not anything above changed.
                this.PublishReportParamsChanged(ReportType.OneLine);
            }
        }

        /// <summary>
        /// Gets or sets the available page sizes.
        /// </summary>
        /// <value>The page sizes.</value>
        public ObservableDictionary<string, bool> PageSizes { get; set; }

        /// <summary>
        /// Gets or sets the selected print cover page user option.
        /// </summary>
        /// <value>The selected print cover page user option.</value>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                // The stored integer is cast straight to the flags enum. Both report view models
                // use this group and name, so this one value carries the cover-page bits for both
                // reports.
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.PersonalPreference);
            }

            set
            {
                // Stored as an int, so the flags survive as a plain number in the preference
                // store.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.PersonalPreference);
            }
        }

        /// <summary>
        /// Called when the object is initialized.
        /// </summary>
        public override void Initialize()
        {
            // A new dictionary is built on every Initialize and replaces any earlier one; it
            // always holds exactly one entry, set to true.
            this.PageSizes = new ObservableDictionary<string, bool>();
            // The single entry's label is the A3 text when the metric system is enabled and the
            // D-size text otherwise, so both unit systems show one option under different names.
            this.PageSizes.Add(
                ViewModelBase.languageManager.GetString(ProjectModelView.Instance.IsMetricSystemEnabled
                    ? I18NStringKey.ReportA3PageSizeText
                    : I18NStringKey.ReportDsizeText), true);

            base.Initialize();
            // The report type is assigned only after base.Initialize returns, while PageSizes is
            // already filled before it runs.
            this.ParametersReportType = ReportType.OneLine;
        }

        /// <summary>
        /// Publish ReportParams  changed event with starting page number changed type.
        /// </summary>
        protected override void PublishReportStartingPageNumberChanged()
        {
            (from report in ReportOption.GetAllOptions(false)
                where report.ReportType == ReportType.OneLine
                select report).FirstOrDefault().IsReportRefreshRequired = true;

            // The option for the one-line report has just been marked for refresh. The starting
            // page number is now sent twice, once to the report center context and once to the
            // one-line report context, so listeners in either one get it.
            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ReportParamsWithStartingPageNumberChanged, this.StartingPageNumber);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            // The same variable is reused for the second event; the first has already been
            // published at this point.
            eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.OneLineReport, QuantumResiUICommunicationType.ReportParamsWithStartingPageNumberChanged, this.StartingPageNumber);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are set up first, and this class then adds its own two.
            base.ConfigureEventSubscriptions();
            // Any licenses-and-services selection reaches OnLicensesAndServicesSelected, with no
            // filter.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnLicensesAndServicesSelected, QuantumResiUICommunicationType.LicensesAndServicesSelected);
            // The filter lets through only refresh events whose data is a ReportOption for the
            // one-line report, and only while a feature flag is enabled; other refresh events
            // never reach OnReportRefreshed.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnReportRefreshed,
                QuantumResiUICommunicationType.RefreshReport,
                args => args.Data is ReportOption option && option.ReportType == ReportType.OneLine && FeatureFlagType.WHITEBOX_130_PROGRESS_ELEMENT.IsFeatureFlagEnabled());
        }

        /// <summary>
        /// Event Delegate for Licenses And Services Selected action.
        /// </summary>
        /// <param name="args">Event args.</param>
        private void OnLicensesAndServicesSelected(UIEventArgs args)
        {
            // The enabled state is recomputed on each read, so this notification makes the binding
            // re-evaluate it against the new license and service selection.
            this.OnPropertyChanged("IsBelridorServicesOptionEnabled");

            // if the services get removed, reset the value to default true
            if (!this.IsBelridorServicesOptionEnabled)
            {
                // Runs whenever the option comes out disabled. The preference is written directly,
                // without the setter's comparison, so it is set to true and a refresh is published
                // even if it was already true.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.OnelineReport_ShowBelridorServices, PreferenceTypes.PersonalPreference, true);
                this.OnPropertyChanged("ShowBelridorServicesSummary");
                this.PublishReportParamsChanged(ReportType.OneLine);
            }
        }

        /// <summary>
        /// Event Delegate for Report Refresh action.
        /// </summary>
        /// <param name="args">Event args.</param>
        private void OnReportRefreshed(UICommunicationEventArgs args)
        {
            // Only refresh events that passed the subscription filter reach this call.
            this.RefreshUnpoweredShadesOnLink();
        }

        /// <summary>
        /// Wireless Inputs preference value used to revert back after switching from metric to imperial or vice - versa.
        /// </summary>
        private bool showWirelessInputs = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OnelineReport_ShowWirelessInputs, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.PersonalPreference));

        /// <summary>
        /// Eco DALI preference value used to revert back after switching from metric to imperial or vice - versa.
        /// </summary>
        private bool showEcoDaliBallasts = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PrintEcoDaliBallasts, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.PersonalPreference));
    }
}
