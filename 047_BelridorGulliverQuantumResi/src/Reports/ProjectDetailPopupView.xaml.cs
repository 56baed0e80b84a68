/*
 * Runs the project-details dialog. Initialize attaches the view model to the shared
 * ProjectModelView, and the open command copies the model's values into the dialog's own fields,
 * which the user then edits. The submit command writes the four text values back to the model,
 * flags the current report for refresh when any of them differ, and sends the chosen phase out as
 * a UI communication event. Changes made to the model from elsewhere are mirrored into the fields
 * through the PropertyChanged handler, and every field change re-evaluates whether submit is
 * enabled.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ProjectDetailViewModel : ViewModelBase
    {
        #region Member Variables

        /// <summary>
        /// The four text fields start empty and their setters reject null, so they never hold null.
        /// </summary>
        private string projectNumber = string.Empty;
        private string quotationNumber = string.Empty;
        private string quotationRevisionId = string.Empty;
        private string documentRevision = string.Empty;
        private ProjectPhaseType projectPhase;
        /// <summary>
        /// Set in Initialize; the string setters call CanSetProperty on it, so Initialize must run
        /// before any of them is assigned.
        /// </summary>
        private ModelViews.ProjectModelView projectModelView;
        #endregion

        /// <summary>
        /// Submit is enabled or disabled by SubmitProjectCanExecute; the open command resets the
        /// fields each time the dialog opens, discarding edits left from a previous opening.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.SubmitProjectDetailCommand = new DelegateCommand<object>(SubmitProjectDetail, SubmitProjectCanExecute);
            this.CloseProjectDetailCommand = new DelegateCommand<object>(CloseProjectDetail);
            this.ProjectDetailViewOpenedCommand = new DelegateCommand<object>(OnPopupOpened);
        }

        public override void Initialize()
        {
            base.Initialize();

            //This is .NET Singleton.
            projectModelView = ModelViews.ProjectModelView.GetInstance;

            // From here on, changes to the shared model flow back into this dialog's fields.
            projectModelView.PropertyChanged += project_PropertyChanged;
        }
        #region Properties
        /// <summary>
        /// SubmitProjectDetailCommand
        /// </summary>


        public System.Windows.Input.ICommand SubmitProjectDetailCommand { get; private set; }

        /// <summary>
        /// CloseProjectDetailCommand
        /// </summary>


        public System.Windows.Input.ICommand CloseProjectDetailCommand { get; private set; }
        /// <summary>
        /// ProjectDetailViewOpenedCommand
        /// </summary>


        public System.Windows.Input.ICommand ProjectDetailViewOpenedCommand { get; private set; }



        #endregion

        #region Command Methods
        private void SubmitProjectDetail(object parameter)
        {
            //If any one of the property  is changed then only Report Genration is required.
            bool isReportGenerationRequired = (projectModelView.Number != ProjectNumber || projectModelView.QuotationNumber != QuotationNumber
                                                || projectModelView.QuotationRevisionId != QuotationRevisionId || projectModelView.DocumentRevision != DocumentRevision);
            projectModelView.Number = ProjectNumber;
            projectModelView.QuotationNumber = QuotationNumber;
            projectModelView.QuotationRevisionId = QuotationRevisionId;
            projectModelView.DocumentRevision = DocumentRevision;
            if (isReportGenerationRequired)
            {
                // The phase is not written to the model here; it travels only as the payload of
                // the event published next.
                PublishReportParamsChanged(ReportType.FromUIContext(UIContext));
            }

            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.SubmitProjectDetail, SelectedProjectPhase);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

            ClosePopupView("ProjectDetailView");
        }

        private bool SubmitProjectCanExecute(object parameter)
        {
            // Design and Bid can be submitted with empty fields; any other phase needs non-blank
            // project number, quotation number and quotation revision, while document revision is
            // never required. For example, with another phase and ProjectNumber set to "  ",
            // submit stays disabled.
            bool canExecute = false;

            if (object.Equals(SelectedProjectPhase, Belridor.Gulliver.DomainObjects.ProjectPhaseType.Design) || object.Equals(SelectedProjectPhase, Belridor.Gulliver.DomainObjects.ProjectPhaseType.Bid) || 
                (!string.IsNullOrWhiteSpace(ProjectNumber) && !string.IsNullOrWhiteSpace(QuotationNumber) && !string.IsNullOrWhiteSpace(QuotationRevisionId)))
            {
                canExecute = true;
            }
            return canExecute;
        }

        /// <summary>
        /// Closes without writing anything back; the next opening reloads values from the model.
        /// </summary>
        private void CloseProjectDetail(object parameter)
        {
            ClosePopupView("ProjectDetailView");
        }

        private void OnPopupOpened(object parameter)
        {
            ResetToInitialValues();
        }

        #endregion

        #region Helper Methods

        private void ResetToInitialValues()
        {
            // Nulls are replaced on the model itself because the setters ignore null; copying a
            // null would otherwise leave the field holding whatever it had from the previous
            // opening.
            if (projectModelView.Number == null) { projectModelView.Number = string.Empty; }
            if (projectModelView.QuotationNumber == null) { projectModelView.QuotationNumber = string.Empty; }
            if (projectModelView.QuotationRevisionId == null) { projectModelView.QuotationRevisionId = string.Empty; }
            if (projectModelView.DocumentRevision == null) { projectModelView.DocumentRevision = string.Empty; }
            ProjectNumber = projectModelView.Number;
            QuotationNumber = projectModelView.QuotationNumber;
            QuotationRevisionId = projectModelView.QuotationRevisionId;
            DocumentRevision = projectModelView.DocumentRevision;
            SelectedProjectPhase = projectModelView.ProjectPhase;
            // Raised explicitly because the setters raise it only when a value actually changes,
            // and here every value may already match.
            RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
        }

        /// <summary>
        /// Property names are compared as strings, so they must match the names the model raises.
        /// Each of the four text values also flags the report for refresh, but a phase change does
        /// not.
        /// </summary>
        private void project_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Number")
            {
                ProjectNumber = projectModelView.Number;
                PublishReportParamsChanged(ReportType.FromUIContext(UIContext));
            }
            else if (e.PropertyName == "QuotationNumber")
            {
                QuotationNumber = projectModelView.QuotationNumber;
                PublishReportParamsChanged(ReportType.FromUIContext(UIContext));
            }
            else if (e.PropertyName == "QuotationRevisionId")
            {
                QuotationRevisionId = projectModelView.QuotationRevisionId;
                PublishReportParamsChanged(ReportType.FromUIContext(UIContext));
            }
            else if(e.PropertyName == "DocumentRevision")
            {
                DocumentRevision = projectModelView.DocumentRevision;
                PublishReportParamsChanged(ReportType.FromUIContext(UIContext));
            }
            else if (e.PropertyName == "ProjectPhase")
            {
                SelectedProjectPhase = projectModelView.ProjectPhase;
            }
        }

        private void PublishReportParamsChanged(ReportType reportType)
        {
            // Uses the first option from GetAllOptions(false) whose report type matches the
            // dialog's UI context; only that option is flagged.
            var report = ReportOption.GetAllOptions(false).Where(data => data.ReportType == reportType).FirstOrDefault();
            report.IsReportRefreshRequired = true;
            // The notification goes to the report center context rather than this dialog's own
            // context.
            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, (UICommunicationType)QuantumResiUICommunicationType.ReportParamsChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
        }

        #endregion
        #region Properties
        public string ProjectNumber
        {
            get
            {
                return this.projectNumber;
            }
            set
            {
                // A value is dropped without notice when it is null, unchanged, or refused by the
                // model's CanSetProperty check for "Number"; the field then keeps its old value.
                if ((null != value) && (this.projectNumber != value) && projectModelView.CanSetProperty("Number", value))
                {
                    this.projectNumber = value;
                    this.OnPropertyChanged("ProjectNumber");
                    RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
                }
            }
        }

        public ProjectPhaseType SelectedProjectPhase
        {
            get
            {
                return this.projectPhase;
            }
            set
            {
                // Only a real change raises notifications, and the submit command is re-evaluated
                // because its rule depends on the phase.
                if (this.projectPhase != value)
                {
                    this.projectPhase = value;
                    this.OnPropertyChanged("SelectedProjectPhase");
                    RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
                }
            }
        }

        public string QuotationNumber
        {
            get
            {
                return this.quotationNumber;
            }
            set
            {
                // Same guard as ProjectNumber, checked against the model's "QuotationNumber" rule.
                if ((null != value) && (this.quotationNumber != value) && projectModelView.CanSetProperty("QuotationNumber", value))
                {
                    this.quotationNumber = value;
                    this.OnPropertyChanged("QuotationNumber");
                    RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
                }
            }
        }
        public string QuotationRevisionId
        {
            get
            {
                return this.quotationRevisionId;
            }
            set
            {
                // Same guard, checked against the model's "QuotationRevisionId" rule.
                if ((null != value) && (this.quotationRevisionId != value) && projectModelView.CanSetProperty("QuotationRevisionId", value))
                {
                    this.quotationRevisionId = value;
                    this.OnPropertyChanged("QuotationRevisionId");
                    RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
                }
            }
        }

        public string DocumentRevision
        {
            get
            {
                return this.documentRevision;
            }
            set
            {
                // Same guard, checked against "DocumentRevision"; the value feeds the refresh
                // check on submit but not the submit rule.
                if ((null != value) && (this.documentRevision != value) && projectModelView.CanSetProperty("DocumentRevision", value))
                {
                    this.documentRevision = value;
                    this.OnPropertyChanged("DocumentRevision");
                    RaiseCanExecuteChanged<object>(SubmitProjectDetailCommand);
                }
            }
        }

        public System.Collections.Generic.IList<ProjectPhaseType> ProjectPhaseList
        {
            // Returns ProjectPhaseType.ProjectPhaseTypeForReports directly on every read rather
            // than a copy.
            get { return ProjectPhaseType.ProjectPhaseTypeForReports; }
        }

        #endregion
    }
}
