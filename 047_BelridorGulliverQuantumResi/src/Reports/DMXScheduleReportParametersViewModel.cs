/*
 * Backs the DMX schedule report's parameter panel with three settings: the report view, the
 * included columns and whether a cover page prints. Column choices are a flags value kept in a
 * field and written to a project-level preference on each change. The cover-page bit shares its
 * preference with other reports and is read from PreferenceManager on every access. The view
 * choice is written into the selected template's view-option parameter, which this class watches
 * for Value changes. Each change publishes a parameters-changed notice for the DMX schedule report
 * type.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The DMXScheduleReportParametersViewModel class
    /// </summary>
    public class DMXScheduleReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Preference group name to be used for dmx schedule column preference
        /// </summary>
        private const string dmxScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInDMXScheduleReport";

        /// <summary>
        /// Preference name to be used for dmx schedule column preference
        /// </summary>
        private const string dmxScheduleReportColumnsOptionPreferenceName = "ShowDMXScheduleReportColumnsOptions";

        /// <summary>
        /// Preference group name to be used for cover page preference
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        /// <summary>
        /// Preference name to be used for cover page preference
        /// </summary>
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// Holds the seleted report template model view
        /// </summary>
        private ReportTemplateModelView selectedReportTemplate;

        /// <summary>
        /// Describes the DMXScheduleReportColumn that is selected 
        /// </summary>
        private PreferenceEnumerations.DMXScheduleReportColumnOptions selectedColumnOption;

        /// <summary>
        /// Holds the report model parameter value
        /// </summary>
        private ReportTemplateParameterValueModelView viewParameter;

        /// <summary>
        /// Holds the view option's enum name as text, not its localized label; Initialize sets it
        /// to the first entry of Views.
        /// </summary>
        private string selectedValue;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the update report view command.
        /// </summary>
        public ICommand UpdateReportViewCommand { get; private set; }

        /// <summary>
        /// Gets the update report colum command.
        /// </summary>
        public ICommand UpdateReportColumnCommand { get; private set; }

        /// <summary>
        /// Gets or sets the parameter bound with View Options.
        /// </summary>
        public ReportTemplateParameterValueModelView ViewOptionParameter
        {
            get 
            {
                // The private setter stores through the listener swap, so replacing the parameter
                // also moves the PropertyChanged subscription to the new one.
                return viewParameter;
            }
            private set
            {
                AddRemovePropertyChangeListnerForViewOptionParameter(value);
                OnPropertyChanged("ViewOptionParameter");
                PublishReportParamsChanged(ReportType.DMXSchedule);
            }
        }

        /// <summary>
        /// Gets or sets the value of DMX Schedule Report Columns check boxes.
        /// </summary>
        public PreferenceEnumerations.DMXScheduleReportColumnOptions SelectedColumnOption
        {
            get
            {
                return selectedColumnOption;
            }

            private set
            {
                // Only a real change is saved, notified and published, so assigning the current
                // flags again does nothing.
                if (selectedColumnOption != value)
                {
                    selectedColumnOption = value;
                    // The flags are written as an integer straight away, so the column choice
                    // persists for this user in this project.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(dmxScheduleReportColumnsOptionPreferenceGroup, dmxScheduleReportColumnsOptionPreferenceName, (int)selectedColumnOption, PreferenceTypes.ProjectLevelUserPreference);
                    OnPropertyChanged("SelectedColumnOption");
                    PublishReportParamsChanged(ReportType.DMXSchedule);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Cover page of report should be printed along with the report
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                // Tests only the schedule report's bit of the shared cover-page flags; the DMX
                // channel parameters use the same preference with their own bit.
                return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.DMXSchedule) == PreferenceEnumerations.PrintCoverPageUserOptions.DMXSchedule;
            }

            set
            {
                if (PrintCoverPage != value)
                {
                    if (value == true)
                    {
                        // Each compound assignment reads the stored flags, sets or clears this one
                        // bit and writes all of them back, leaving other reports' bits unchanged.
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.DMXSchedule;
                    }
                    else
                    {
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.DMXSchedule;
                    }

                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.DMXSchedule);
                }
            }
        }

        /// <summary>
        /// Gets or sets the print cover page preference.
        /// </summary>
        /// <value>
        /// The selected print cover page user option.
        /// </value>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                // The stored integer is cast directly to the flags enum on every read, so changes
                // made by other reports' panels show up here at once.
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.ProjectLevelUserPreference);
            }

            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.ProjectLevelUserPreference);
            }
        }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                return selectedValue;
            }
            set
            {
                // The field is set before UpdateReportView writes the same text into
                // ViewOptionParameter.Value, so a template must already have been selected for
                // that parameter to exist.
                selectedValue = value.ToString();
                UpdateReportView(selectedValue.ToString());
                OnPropertyChanged("SelectedValue");
            }
        }

        /// <summary>
        /// Gets or sets the views Supported By report.
        /// </summary>
        public ObservableDictionary<string, string> Views
        {
            get;
            set;
        }

        #endregion

        #region Interface Implementation

        #region Application Life-Cycle Methods

        /// <summary>
        /// Invoked when the report parameters view model is initialized.
        /// </summary>
        public override void Initialize()
        {
            // Views maps each localized label to its enum name; the label is what the user sees
            // and the name is what gets stored. Views must be filled before the default selection
            // below reads its first value.
            this.Views = new ObservableDictionary<string, string>();
            Views.Add(languageManager.GetString(I18NStringKey.DMXScheduleReportViewOptionAllChannels), PreferenceEnumerations.DMXScheduleReportViewOptions.AllChannels.ToString());
            Views.Add(languageManager.GetString(I18NStringKey.DMXScheduleReportViewOptionChannelGroups), PreferenceEnumerations.DMXScheduleReportViewOptions.ChannelGroups.ToString());
            base.Initialize();
            // The saved column flags go straight into the field, bypassing the setter, so loading
            // them neither writes the preference back nor publishes a change.
            this.selectedColumnOption = (PreferenceEnumerations.DMXScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(dmxScheduleReportColumnsOptionPreferenceGroup, dmxScheduleReportColumnsOptionPreferenceName, PreferenceTypes.ProjectLevelUserPreference);
            this.ParametersReportType = ReportType.DMXSchedule;
            // The default view is written to the field rather than through SelectedValue, because
            // the setter would call UpdateReportView while no template parameter is set yet. An
            // empty Views gives an empty string.
            selectedValue = Views.Values.Count > 0 ? Views.Values.First() : string.Empty;
        }

        /// <summary>
        /// A method that will be called just before initializing a model view. 
        /// All commands to be registered here
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands take a string: the enum name of a view option or of a single column
            // flag.
            this.UpdateReportViewCommand = new DelegateCommand<string>(this.UpdateReportView);
            this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
        }

        /// <summary>
        /// Updates the selected report view option.
        /// </summary>
        /// <param name="parameter">parameter selected</param>
        private void UpdateReportView(string parameter)
        {
            // ViewOptionParameter must not be null here; the value written is the view's enum name
            // as text.
            ViewOptionParameter.Value = parameter;
            PublishReportParamsChanged(ReportType.DMXSchedule);
        }

        /// <summary>
        /// Toggles the given report column in the selected column options.
        /// </summary>
        /// <param name="parameter">column name</param>
        private void UpdateReportColumn(string parameter)
        {
            // The name must match a column flag, or Enum.Parse throws.
            PreferenceEnumerations.DMXScheduleReportColumnOptions columnName = (PreferenceEnumerations.DMXScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.DMXScheduleReportColumnOptions), parameter);

            // Toggles one flag: if all its bits are clear it is added, otherwise it is removed.
            // With columns X and Y selected, passing Y's name leaves only X, and passing it again
            // restores X and Y.
            if ((SelectedColumnOption & columnName) == PreferenceEnumerations.DMXScheduleReportColumnOptions.None)
            {
                //Add
                SelectedColumnOption |= columnName;
            }
            else
            {
                //Remove
                SelectedColumnOption = SelectedColumnOption & ~columnName;
            }

            // Both branches assign through SelectedColumnOption, whose setter already saves and
            // publishes; this call publishes once more.
            PublishReportParamsChanged(ReportType.DMXSchedule);
        }

        /// <summary>
        /// A method that will be called just before initializing a model view. 
        /// All event subscription etc logic to be written in this method
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToEvent<Gulliver.UIFramework.WpfCore.Events.ObjectSelectedEvent, UIEventArgs>(OnReportTemplateSelected, (Gulliver.UIFramework.WpfCore.Events.UIEventArgs args) =>
            {
                // Only events from this view's own UIContext that carry a template array get
                // through, so selections made in other report views are ignored.
                return args.UIContext == this.UIContext && args.Data is ReportTemplateModelView[];
            }, false);
        }

        /// <summary>
        /// Called when the report template is selected
        /// </summary>
        /// <param name="uiEventArgs">The arguments.</param>
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            ReportTemplateModelView[] modelViews = uiEventArgs.Data as ReportTemplateModelView[];
            if (modelViews != null && modelViews.Length > 0)
            {
                // Only the first template counts. Its view-option parameter becomes the one this
                // class writes to and listens on, replacing any parameter from an earlier
                // template. A null or empty array changes nothing.
                this.selectedReportTemplate = modelViews[0];
                AddRemovePropertyChangeListnerForViewOptionParameter(this.selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.DMXScheduleReportViewOption));
            }
        }

        /// <summary>
        /// Denotes when the parameter value should be changed to listen to property changed event
        /// </summary>
        /// <param name="value">contains property value to be watched</param>
        private void AddRemovePropertyChangeListnerForViewOptionParameter(ReportTemplateParameterValueModelView value)
        {
            // The old parameter's listener is removed before the field is replaced, so a
            // previously selected template no longer triggers publishes. Null on either side is
            // allowed and just skips that step.
            if(ViewOptionParameter != null)
            {
                RemovePropertyChangeListener(ViewOptionParameter, OnParameterChanged);
            }
            viewParameter = value;
            if (ViewOptionParameter != null)
            {
                AddPropertyChangeListener(ViewOptionParameter, OnParameterChanged);
            }
        }

        /// <summary>
        /// Called when the parameter is changed.
        /// </summary>
        /// <param name="eventArgs">Contains arguments from changed event.</param>
        private void OnParameterChanged(PropertyChangeEventArgs eventArgs)
        {
            PropertyChangedEventArgs args = eventArgs.Value;
            // Only changes to the parameter's Value publish; other property changes on it are
            // ignored.
            if (args.PropertyName ==  "Value")
            {
                PublishReportParamsChanged(ReportType.DMXSchedule);
            }
        }

        /// <summary>
        /// Performed the PublishReportPrintPageNumbersChanged operation
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            ReportOption reportOption = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.DMXSchedule).FirstOrDefault();
            // The schedule report option is marked for refresh before the base publish, so
            // anything reacting to the page-number change sees that the report needs rebuilding.
            reportOption.IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }
        #endregion
        #endregion
    }
}
