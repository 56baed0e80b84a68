/*
 * The view model behind the report container. It exposes the page-number setting as a
 * project-level preference and republishes changes to the report center. On a matching refresh
 * event it reruns the report by publishing its templates. It also raises the refresh-in-progress
 * flag again whenever the project changes. Subclasses supply the report templates and can override
 * the refresh and publish steps.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

using PreferenceEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportContainerViewModel : ViewModelBase
    {
        public ReportType? ParametersReportType { get; protected set; }

        /// <summary>
        /// The value lives in the project preference store, not in a field. Option1 means true, and
        /// any other stored value means false. A write that changes the value stores Option1 or
        /// Option2 and publishes the change. For example, stored Option2 with a value of true
        /// writes Option1 and publishes true, because the payload is read after the write. A change
        /// notification is raised even when the value did not change.
        /// </summary>
        public bool PrintPageNumbers
        {
            get
            {
                return SelectedPrintPageNumbersPageUserOptions == PreferenceEnumerations.PrintPageNumberUserOptions.Print;
            }
            set
            {
                if (PrintPageNumbers != value)
                {
                    if (value) SelectedPrintPageNumbersPageUserOptions = PreferenceEnumerations.PrintPageNumberUserOptions.Print;
                    else SelectedPrintPageNumbersPageUserOptions = PreferenceEnumerations.PrintPageNumberUserOptions.NotPrint;
                    PublishReportPrintPageNumbersChanged();
                }
                OnPropertyChanged("PrintPageNumbers");
            }
        }

        private PreferenceEnumerations.PrintPageNumberUserOptions SelectedPrintPageNumbersPageUserOptions
        {
            get { return (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.Project); }
            set { Singleton<PreferenceManager>.Instance.SetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", (int)value, PreferenceTypes.Project); }
        }

        public ProjectModelView ProjectModelView { get { return ProjectModelView.GetInstance; } }

        public bool ReportRefreshInProgress
        {
            get
            {
                return ApplicationViewModel.Instance.IsAnyReportRefreshInProgress;
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events whose UIContext equals this view model's own, so each
            // container refreshes only its own report.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshReport,
                QuantumResiUICommunicationType.RefreshReport,
                args => args.UIContext == UIContext,
                false);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Any change to the project model view triggers Project_PropertyChanged, which keeps
            // ReportRefreshInProgress current for bindings.
            AddPropertyChangeListener(ProjectModelView, Project_PropertyChanged);
        }

        protected virtual void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            // The report reruns only when the payload is a ReportOption marked visible. Other
            // payloads are ignored.
            if (eventArgs.Data is ReportOption && (eventArgs.Data as ReportOption)!.IsReportVisible)
            {
                UIEventArgs args = new UIEventArgs(UIContext, ReportTemplates);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }

        /// <summary>
        /// The base class returns an empty array, so a refresh publishes no templates unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                return Collections<ReportTemplateModelView>.EMPTY_ARRAY;
            }
        }

        protected virtual void PublishReportPrintPageNumbersChanged()
        {
            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged, PrintPageNumbers);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        /// <summary>
        /// The arguments are ignored. Raising the change makes bound views re-read the stored
        /// preference after another component has changed it.
        /// </summary>
        public void UpdatePrintPageNumbers(UICommunicationEventArgs args)
        {
            OnPropertyChanged("PrintPageNumbers");
        }

        /// <summary>
        /// The property name in the event is not checked. The flag is read from the application
        /// view model on every get, so raising a change notification is enough.
        /// </summary>
        protected virtual void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            OnPropertyChanged("ReportRefreshInProgress");
        }
    }
}
