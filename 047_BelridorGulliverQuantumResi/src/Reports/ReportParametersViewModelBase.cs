/*
 * Exposes report page-numbering settings to WPF bindings and keeps reports in step with project
 * changes. StartingPageNumber and PrintPageNumbers read and write quote-level preferences through
 * the PreferenceManager singleton, then raise a property change and call a virtual publish hook.
 * Initialize must run before project edits reach Project_PropertyChanged, which flags the report
 * of ParametersReportType for refresh when a numbering or revision property changes. The
 * subscription made in ConfigureEventSubscriptions re-raises PrintPageNumbers whenever a
 * bool-carrying page-numbers event is published, so every instance re-reads the shared preference
 * after any instance changes it.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;
using PreferenceTypes = Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using CoreInfrastructure;
    using DomainObjects;
    using InfoObjects;
    using ModelViews;
    using DomainObjects.Preferences;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Abstract base class for report parameters
    /// </summary>
    public abstract class ReportParametersViewModelBase : ViewModelBase
    {
        #region Data Members

        #region Private Data Members

        /// <summary>
        /// current unpowered shades on link 
        /// </summary>
        private ObservableCollection<ILinkAssignable> _unpoweredShadesOnLink = new ObservableCollection<ILinkAssignable>();

        /// <summary>
        /// Gets or sets the unpowered shades on link.
        /// </summary>
        /// <value>The unpowered shades on link.</value>
        public ObservableCollection<ILinkAssignable> UnpoweredShadesOnLink
        {
            get
            {
                return _unpoweredShadesOnLink;
            }
            set
            {
                // Compares references, so only assigning a different collection instance replaces
                // the field and notifies; changes inside the collection raise nothing here.
                if (_unpoweredShadesOnLink != value)
                {
                    _unpoweredShadesOnLink = value;
                    OnPropertyChanged(nameof(UnpoweredShadesOnLink));
                }
            }
        }

        /// <summary>
        /// Refills UnpoweredShadesOnLink, when a report is refreshed, with the project's shade devices on a link that
        /// draw power and that no output powers (the test of 007's TLinkNode.IsUnpoweredDrawingDeviceTLinkNode).
        /// </summary>
        protected void RefreshUnpoweredShadesOnLink()
        {
            UnpoweredShadesOnLink = new ObservableCollection<ILinkAssignable>(Project.Fetch().GetRootArea().GetAllEnclosures()
                .SelectMany(enclosure => enclosure.ObservableEnclosureDevices)
                .Where(device => device.IsShadeEnclosureDevice() && device.LinkToCommunicationsMasterDevice != null
                    && device.ModelInfo.PowerSupplyInfo == null && device.PowerSupplyOutputAssignedTo == null));
        }

        #endregion

        #region Protected Data Members

        /// <summary>
        /// Type of the report.
        /// </summary>
        public ReportType ParametersReportType { get; protected set; }

        #endregion

        #endregion

        #region Common Properties

        public int StartingPageNumber
        {
            get
            {
                // The untyped preference value is unboxed to int on every read, so nothing is
                // cached and the quote preference is always the source of truth.
                return (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("StartingSheetNumberUserOptions",
                                                                                      "StartingSheetNumberOptions",
                                                                                      PreferenceTypes.Quote);
            }
            set
            {
                // There is no equality check, so assigning the current value still writes the
                // preference and raises both notifications.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue("StartingSheetNumberUserOptions",
                                                                         "StartingSheetNumberOptions",
                                                                         value,
                                                                         PreferenceTypes.Quote);

                OnPropertyChanged(nameof(StartingPageNumber));
                // The base hook does nothing; derived reports override it to announce the change.
                PublishReportStartingPageNumberChanged();
            }
        }

        public bool PrintPageNumbers
        {
            get
            {
                // Only the Print option maps to true; NotPrint or any other stored option reads as false.
                bool selectedVal = SelectedPrintPageNumbersPageUserOptions ==
                                   PreferenceEnumerations.PrintPageNumberUserOptions.Print;
            return selectedVal;
            }
            set
            {
                // Compares against the stored preference, so assigning the value already held
                // writes nothing and publishes nothing.
                if (PrintPageNumbers != value)
                {
                    if (value)
                    {
                        SelectedPrintPageNumbersPageUserOptions = PreferenceEnumerations.PrintPageNumberUserOptions.Print;
                    }
                    else
                    {
                        SelectedPrintPageNumbersPageUserOptions = PreferenceEnumerations.PrintPageNumberUserOptions.NotPrint;
                    }
                    OnPropertyChanged(nameof(PrintPageNumbers));
                    // Publishing after the preference is stored means receivers that read
                    // PrintPageNumbers see the new value.
                    PublishReportPrintPageNumbersChanged();
                }
            }
        }

        private PreferenceEnumerations.PrintPageNumberUserOptions SelectedPrintPageNumbersPageUserOptions
        {
            get
            {
                return (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    "PrintPageNumbersUserOptions",
                    "PrintPageNumbersOptions",
                    PreferenceTypes.Quote);
            }
            set
            {
                // The enum is stored as its int value, and the getter casts it back to the enum.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                    "PrintPageNumbersUserOptions",
                    "PrintPageNumbersOptions",
                    (int)value,
                    PreferenceTypes.Quote);
            }
        }

        /// <summary>
        /// Gets the project model view.
        /// </summary>
        /// <value>The project model view.</value>
        public ProjectModelView ProjectModelView
        {
            // Every access returns the shared instance, which is the same object Initialize
            // attaches its listener to.
            get { return ProjectModelView.GetInstance; }
        }

        public bool ReportRefreshInProgress
        {
            // Reads an application-wide flag, so a refresh of any report, not only this one, makes
            // this true.
            get { return ApplicationViewModel.Instance.IsAnyReportRefreshInProgress; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Marks the report of the given type as requiring a refresh and notifies the report center.
        /// </summary>
        /// <param name="reportType">Type of the report.</param>
        protected void PublishReportParamsChanged(ReportType reportType)
        {
            // Picks the first option whose type matches; when none matches, nothing is flagged and
            // no event is sent.
            var reportOption = ReportOption.GetAllOptions(false).Where(r => r.ReportType == reportType).FirstOrDefault();
            if (reportOption == null)
            {
                return;
            }
            // The flag is set before publishing so the report center already sees it when it
            // handles the event.
            reportOption.IsReportRefreshRequired = true;
            var args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter,
                QuantumResiUICommunicationType.ReportParamsChanged);
            EventMessenger.PublishUICommunicationEvent(args);

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter admits only events whose Data is a bool, which is what
            // PublishReportPrintPageNumbersChanged sends.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(UpdatePrintPageNumbers,
                (UICommunicationType)QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged,
                filter: args => args.Data is bool);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Without this listener, project number or revision edits would never mark the report
            // for refresh.
            AddPropertyChangeListener(ProjectModelView, Project_PropertyChanged);
        }

        protected virtual void PublishReportStartingPageNumberChanged()
        {
            // Do nothing 
        }

        protected virtual void PublishReportPrintPageNumbersChanged()
        {
            // The current PrintPageNumbers value travels as event data so the bool filter in
            // ConfigureEventSubscriptions lets it through.
            var args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter,
              QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged,
              PrintPageNumbers);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void UpdatePrintPageNumbers(UICommunicationEventArgs args)
        {
            // The event data is ignored; bindings re-read the getter, which goes back to the
            // stored preference.
            OnPropertyChanged(nameof(PrintPageNumbers));
        }

        protected virtual void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only these four properties flag the report; for example, a QuotationRevisionId
            // change flags the report of ParametersReportType, while any other property change
            // only refreshes ReportRefreshInProgress.
            if (eventArgs.Value.PropertyName == "Number" ||
               eventArgs.Value.PropertyName == "QuotationNumber" ||
               eventArgs.Value.PropertyName == "QuotationRevisionId" ||
               eventArgs.Value.PropertyName == "DocumentRevision")
            {
                PublishReportParamsChanged(ParametersReportType);
            }

            // Raised on every project change, because this property gets no notification of its
            // own when the application flag changes.
            OnPropertyChanged(nameof(ReportRefreshInProgress));
        }
        #endregion
    }
}
