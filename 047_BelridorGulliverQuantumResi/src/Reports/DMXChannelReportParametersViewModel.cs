/*
 * Backs the DMX channel report's parameter panel. It holds the cover-page choice and records which
 * report template is selected. The cover-page choice is one bit inside a flags value stored as a
 * project-level user preference. That value is read and written through PreferenceManager on every
 * access, so nothing is cached here. Each real change raises PropertyChanged and then publishes a
 * parameters-changed notice for the DMX channel report type. Template selection arrives as an
 * ObjectSelectedEvent filtered to this view model's UIContext.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The DMXChannelReportParametersViewModel class
    /// </summary>
    public class DMXChannelReportParametersViewModel : ReportParametersViewModelBase
    {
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
        /// Gets or sets a value indicating whether Cover page of report should be printed along with the report
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                // True only when the DMX channel cover-page bit is set, whatever else is stored.
                // For example, if the stored flags hold this bit and the schedule report's bit,
                // masking keeps this bit and the comparison passes.
                return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.DMXChannel) == PreferenceEnumerations.PrintCoverPageUserOptions.DMXChannel;
            }

            set
            {
                // Comparing against the currently stored state means setting the same value again
                // neither writes the preference nor publishes a change.
                if (this.PrintCoverPage != value)
                {
                    if (value == true)
                    {
                        // The same preference group and name also hold the schedule report's
                        // cover-page bit, so only this report's bit is set or cleared. Each
                        // compound assignment reads the stored flags, changes one bit and writes
                        // the whole value back.
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.DMXChannel;
                    }
                    else
                    {
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.DMXChannel;
                    }

                    // Notification follows the preference write, so a listener that re-reads
                    // PrintCoverPage sees the new value.
                    this.OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.DMXChannel);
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
                // The stored integer is cast straight to the flags enum; a stored value with no
                // bits set makes PrintCoverPage false.
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.ProjectLevelUserPreference);
            }

            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.ProjectLevelUserPreference);
            }
        }

        /// <summary>
        /// A method that will be called when report parameter model view will be initialized
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Ties these parameters to the DMX channel report type; the publish calls in this
            // class name the same type explicitly.
            this.ParametersReportType = ReportType.DMXChannel;
        }

        /// <summary>
        /// A method that will be called just before configuring events
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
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
            // A null or empty array leaves the previous selection as it was; from a multi-item
            // selection only the first template is kept.
            if (modelViews != null && modelViews.Length > 0)
            {
                this.selectedReportTemplate = modelViews[0];
            }
        }

        /// <summary>
        /// Performed the PublishReportPrintPageNumbersChanged operation
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            ReportOption reportOption = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.DMXChannel).FirstOrDefault();
            // The refresh flag on the DMX channel report option is set before the base publish
            // runs, so anything reacting to the page-number change finds the report already marked
            // for rebuild.
            reportOption.IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }
    }
}
