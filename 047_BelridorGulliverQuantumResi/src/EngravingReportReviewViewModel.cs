/*
 * Backs the engraving report review dialog with the single Engraving report template and a command
 * that closes the dialog.
 */
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public class EngravingReportReviewViewModel : ReportContainerViewModel
    {

        public ICommand CloseEngravingReportReviewViewCommand { get; private set; }

        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                ProjectModelView currentProject = ProjectModelView.GetInstance;

                ReportTemplateModelView engravingReportTemplateModelView = currentProject.GetReportTemplate(ReportFunctionType.Engraving);

                return new ReportTemplateModelView[]
                {
                engravingReportTemplateModelView,
                };
            }
        }

        /// <summary>
        /// The body is empty, so RefreshReport calls made on this view model do nothing.
        /// </summary>
        protected override void RefreshReport(UICommunicationEventArgs eventArgs)
        {
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseEngravingReportReviewViewCommand = new DelegateCommand<object>(CloseReportReviewView);
        }

        /// <summary>
        /// This closes the popup named "EngravingReportReviewView", the name the submission view
        /// model passes to PrepareDialog, so both must change together.
        /// </summary>
        private void CloseReportReviewView(object parameter)
        {
            base.ClosePopupView("EngravingReportReviewView");
        }

    }
}
