/*
 * View model for the keypad programming report options pane. It reads and writes the cover-page
 * and column choices directly in user preferences, so the stored preference is the only state and
 * the properties keep no copies. Every real change raises a property notification and then
 * publishes a report-parameters-changed event for the keypad programming report. It also wires a
 * column-update command that only republishes, and it tracks report template selections from its
 * own UI context. When page numbering changes, it flags the keypad report for refresh.
 */
using Utilities = Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using PreferenceEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class KeypadProgrammingReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Private Variables
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        private ReportTemplateModelView selectedReportTemplate;
        #endregion

        #region Private Properties

        /// <summary>
        /// Cover-page choices are stored as an int holding PrintCoverPageUserOptions flags in a
        /// user preference group. Every get and set goes through the PreferenceManager.
        /// </summary>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PreferenceEnumerations.PrintCoverPageUserOptions)PreferenceManager.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User);
            }
            set
            {
                PreferenceManager.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User);
            }
        }
        #endregion

        #region Public Properties

        public bool PrintCoverPage
        {
            get
            {
                // True only when the PrintCoverPage bit is set; other flags in the stored value do
                // not affect the result.
                return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.KeypadProgramming) == PreferenceEnumerations.PrintCoverPageUserOptions.KeypadProgramming;
            }
            set
            {
                // Setting the current value again returns early, so no notification or publish
                // happens.
                if (PrintCoverPage != value)
                {
                    if (value)
                    {
                        // Sets or clears only the PrintCoverPage bit. Each compound assignment
                        // reads the preference, changes that one bit and writes it back, so the
                        // other flags keep their stored values.
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.KeypadProgramming;
                    }
                    else
                    {
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.KeypadProgramming;
                    }

                    this.OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.KeypadProgramming);
                }
            }
        }
        public bool DevicesColumnOption
        {
            get
            {
                bool result = false;
                // The ShowDevicesColumn value is read only when the DeviceType preference exists;
                // otherwise the option reads as false.
                if (PreferenceManager.Instance.DoesPreferenceExist(Utilities.PreferenceInfoType.DeviceType))
                {
                    result = Convert.ToBoolean(PreferenceManager.Instance.GetPreference(Utilities.PreferenceInfoType.ShowProgrammedDevicesColumnOptions, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User).PreferenceValue);
                }
                return result;
            }
            private set
            {
                if (DevicesColumnOption != value)
                {
                    // The write is skipped when the DeviceType preference is missing, but the
                    // notification and publish still run.
                    if (PreferenceManager.Instance.DoesPreferenceExist(Utilities.PreferenceInfoType.DeviceType))
                    {
                        PreferenceManager.Instance.SetPreferenceValue(Utilities.PreferenceInfoType.ShowProgrammedDevicesColumnOptions, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User, value);
                    }
                    this.OnPropertyChanged("DevicesColumnOption");
                    PublishReportParamsChanged(ReportType.KeypadProgramming);
                }
            }
        }
        public bool TimeclocksColumnOption
        {
            get
            {
                bool result = false;
                if (PreferenceManager.Instance.DoesPreferenceExist(Utilities.PreferenceInfoType.DeviceType))
                {
                    // Reads the DeviceType preference itself as the timeclocks flag. A null
                    // preference leaves the result false. Convert.ToBoolean accepts values such as
                    // a bool, a nonzero number or the string "True".
                    var preferenceBase = PreferenceManager.Instance.GetPreference(Utilities.PreferenceInfoType.DeviceType, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User);
                    if (preferenceBase != null)
                    {
                        result = Convert.ToBoolean(preferenceBase.PreferenceValue);
                    }
                }
                return result;
            }
            private set
            {
                if (TimeclocksColumnOption != value)
                {
                    if (PreferenceManager.Instance.DoesPreferenceExist(Utilities.PreferenceInfoType.DeviceType))
                    {
                        // Uses the same existence guard as the devices option: with no preference
                        // there is no write, but listeners are still notified.
                        PreferenceManager.Instance.SetPreferenceValue(Utilities.PreferenceInfoType.DeviceType, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User, value);
                    }
                    this.OnPropertyChanged("TimeclocksColumnOption");
                    PublishReportParamsChanged(ReportType.KeypadProgramming);
                }
            }
        }

        /// <summary>
        /// Gets the command to update columns in the parameter panel.
        /// </summary>
        public ICommand UpdateReportColumnCommand { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method to initilize the KeypadProgrammingReportParametersView.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Marks these parameters as belonging to the keypad programming report once base
            // initialization has run.
            this.ParametersReportType = ReportType.KeypadProgramming;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configures the Command object for the KeypadProgrammingReport options.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command takes a string parameter, which UpdateReportColumn ignores; the command
            // only republishes the parameters.
            UpdateReportColumnCommand = new DelegateCommand<string>(UpdateReportColumn);
        }

        /// <summary>
        /// Configures subscriptions to the EventAggregator.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter accepts only selection events from this view model's UIContext whose data
            // is a ReportTemplateModelView array, so selections from other panes are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnReportTemplateSelected, (args) => args.UIContext == this.UIContext && args.Data is ReportTemplateModelView[], false);
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Flags the keypad programming report option for refresh before the base publishes.
            // This expects an option with that report type to exist among GetAllOptions(false); if
            // none exists, FirstOrDefault yields null and the assignment throws.
            ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.KeypadProgramming).FirstOrDefault().IsReportRefreshRequired= true;
            base.PublishReportPrintPageNumbersChanged();
        }
        #endregion

        /// <summary>
        /// Updated the report whenever the selected column in UI are changed.
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateReportColumn(string parameter)
        {
            // Column changes need no stored state here. Republishing the parameters lets listeners
            // rebuild the report.
            PublishReportParamsChanged(ReportType.KeypadProgramming);
        }
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            var reportTemplates = uiEventArgs.Data as ReportTemplateModelView[];
            // Keeps the first template of a non-empty array. A null or empty array leaves the
            // previous selection in place.
            if (reportTemplates != null && reportTemplates.Length != 0)
            {
                selectedReportTemplate = reportTemplates[0];
            }
        }
    }
}
