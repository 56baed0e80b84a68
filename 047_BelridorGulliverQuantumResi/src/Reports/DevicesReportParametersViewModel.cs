/*
 * Backs the devices report parameter panel: the layout choice, the visible columns and cover page
 * printing. The column flags and the cover page option live in project preferences, while the
 * layout choice lives in the view options parameter of the selected report template. Selecting a
 * report template in the same UI context hooks that parameter, so later Value changes republish.
 * Every change ends in PublishReportParamsChanged for the devices report so that it refreshes.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

#nullable enable

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Fields
        /// <summary>
        /// Set only from ObjectSelectedEvent, and used to obtain the view options parameter.
        /// </summary>
        private ReportTemplateModelView? selectedReportTemplate;
        /// <summary>
        /// Cached copy of the column flags preference, loaded in Initialize; the property setter
        /// writes it back.
        /// </summary>
        private PreferenceEnumerations.DevicesReportColumnOptions selectedColumnOption;
        /// <summary>
        /// Backing field for ViewOptionParameter; it is changed only through
        /// AddRemovePropertyChangeListnerForViewOptionParameter, so the listener always follows it.
        /// </summary>
        private ReportTemplateParameterValueModelView? viewParameter;
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        #endregion

        #region Commands
        public ICommand? UpdateReportViewCommand { get; private set; }
        public ICommand? UpdateReportColumnCommand { get; private set; }
        #endregion

        #region Bindable Properties
        /// <summary>
        /// Gets the ViewOptionParameter
        /// </summary>
        public ReportTemplateParameterValueModelView? ViewOptionParameter
        {
            get
            {
                return viewParameter;
            }
            // Moves the listener to the new parameter, then notifies and republishes.
            private set
            {
                AddRemovePropertyChangeListnerForViewOptionParameter(value);
                OnPropertyChanged(nameof(ViewOptionParameter));
                PublishReportParamsChanged(ReportType.DevicesReport);
            }
        }

        private void OnParameterChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only Value changes matter; changes to other parameter properties do not refresh the
            // report.
            if (eventArgs.Value.PropertyName == nameof(ReportTemplateParameterValueModelView.Value))
                PublishReportParamsChanged(ReportType.DevicesReport);
        }

        /// <summary>
        /// Gets the SelectedColumnOption
        /// </summary>
        public PreferenceEnumerations.DevicesReportColumnOptions SelectedColumnOption
        {
            get { return selectedColumnOption; }
            private set
            {
                // Nothing is written, notified or published when the value is unchanged.
                if (selectedColumnOption != value)
                {
                    selectedColumnOption = value;
                    // Stored as an int under the same group and name that Initialize reads.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue("ShowColumnsOptionsInDevicesReport", "ShowDevicesReportColumnsOptions", (int)selectedColumnOption, PreferenceTypes.Project);
                    OnPropertyChanged(nameof(SelectedColumnOption));
                    PublishReportParamsChanged(ReportType.DevicesReport);
                }
            }
        }

        /// <summary>
        /// Maps one bit of the stored cover page flags; setting or clearing it keeps the other bits
        /// in that preference.
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                return (SelectedPrintCoverPageUserOption & PrintCoverPageUserOptions.DevicesReport) == PrintCoverPageUserOptions.DevicesReport;
            }
            set
            {
                if (PrintCoverPage != value)
                {
                    if (value)
                        SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.DevicesReport;
                    else
                        SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.DevicesReport;
                    OnPropertyChanged(nameof(PrintCoverPage));
                    PublishReportParamsChanged(ReportType.DevicesReport);
                }
            }
        }

        /// <summary>
        /// Has no backing field: every get and set goes straight to the project preference.
        /// </summary>
        private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup,
                            printCoverPagePreferenceName, PreferenceTypes.Project);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup,
                          printCoverPagePreferenceName, (int)value, PreferenceTypes.Project);
            }
        }
        /// <summary>
        /// Gets whether the report view options should be visible
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.GrafikTLite, ProductType.Lepta })]
        public bool IsReportViewOptionsShouldVisible
        {
            get
            {
                return true;
            }
        }
        public ObservableDictionary<string, string>? Layouts { get; set; }

        #endregion

        #region Initializers and Configuration methods
        public override void Initialize()
        {
            // Keys are localized labels and values are DevicesReportViewOptions names as strings.
            Layouts = new ObservableDictionary<string, string>
            {
                { languageManager!.GetString(I18NStringKey.LayoutOnly)!, DevicesReportViewOptions.LayoutOnly.ToString() },
                { languageManager!.GetString(I18NStringKey.LayoutAndDeviceLists)!, DevicesReportViewOptions.LayoutAndDevicesList.ToString() }
            };
            base.Initialize();
            ParametersReportType = ReportType.DevicesReport;
            // Written to the field rather than the property, so loading neither writes the
            // preference back nor publishes a change.
            selectedColumnOption = (PreferenceEnumerations.DevicesReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("ShowColumnsOptionsInDevicesReport", "ShowDevicesReportColumnsOptions", PreferenceTypes.Project);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            UpdateReportViewCommand = new DelegateCommand<string>(UpdateReportView);
            UpdateReportColumnCommand = new DelegateCommand<string>(UpdateReportColumn);
        }

        /// <summary>
        /// Requires a template to have been selected first, since ViewOptionParameter is
        /// dereferenced; a hooked parameter also republishes through OnParameterChanged when its
        /// Value changes.
        /// </summary>
        private void UpdateReportView(string? parameter)
        {
            ViewOptionParameter!.Value = parameter;
            PublishReportParamsChanged(ReportType.DevicesReport);
        }

        /// <summary>
        /// The parameter names one column flag, which is toggled: a selection containing it loses
        /// it, and one without it gains it. Enum.Parse throws on an unknown name.
        /// </summary>
        private void UpdateReportColumn(string? parameter)
        {
            var tempColumn = (PreferenceEnumerations.DevicesReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.DevicesReportColumnOptions), parameter!);
            if ((SelectedColumnOption & tempColumn) == 0)
                SelectedColumnOption |= tempColumn;
            else
                SelectedColumnOption &= ~tempColumn;
            PublishReportParamsChanged(ReportType.DevicesReport);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selections from this view's UI context that carry report template arrays reach
            // the handler.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnReportTemplateSelected, args => args.UIContext == UIContext && args.Data is ReportTemplateModelView[], false);
        }

        /// <summary>
        /// Uses the first selected template and hooks its view options parameter directly, so,
        /// unlike the property setter, no notification or publish happens here.
        /// </summary>
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            if (uiEventArgs.Data is ReportTemplateModelView[] reportTemplates && reportTemplates.Length > 0)
            {
                selectedReportTemplate = reportTemplates[0];
                AddRemovePropertyChangeListnerForViewOptionParameter(
                                      selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.DevicesReportViewOption));
            }
        }

        /// <summary>
        /// Unhooks the old parameter before replacing the field; reversing that order would leave
        /// the old parameter still publishing changes.
        /// </summary>
        private void AddRemovePropertyChangeListnerForViewOptionParameter(ReportTemplateParameterValueModelView? value)
        {
            if (ViewOptionParameter != null)
                RemovePropertyChangeListener(ViewOptionParameter, OnParameterChanged);

            viewParameter = value;

            if (ViewOptionParameter != null)
                AddPropertyChangeListener(ViewOptionParameter, OnParameterChanged);
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Flags the devices report entry for refresh before the base class publishes; this
            // assumes that entry exists in the option list.
            ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.DevicesReport).FirstOrDefault()!.IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }
        #endregion
    }
}
