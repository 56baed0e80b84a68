/*
 * The view model of the send-to-quotes-tool summary, which the first commit names (the view, its popup key and the
 * OpenSendToQuotesToolSummaryPopUp event) but does not hold; written from the code that opens it: the report centre's
 * export to the quotes tool for a user of the hybrid workflow (ReportViewModel.ExportToOQTViaDTDTFlow) saves the
 * project, prepares the popup and publishes the event. Opened, the summary resets one SendToQuotesToolStepResult per
 * step of the send and shows itself; Send uploads the project's bill of materials as a new quote revision of the
 * project's opportunity through SendQuoteManager (the sender the CreateQuote feature flag picks), each step taking the
 * status the manager reports, then the outcome's message and the quote's address.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    public class SendToQuotesToolSummaryViewModel : ViewModelBase
    {
        private const string SummaryViewKey = "SendToQuotesToolSummaryView";

        private ActivityTaskStatus sendStatus;
        private string message = string.Empty;
        private string quoteUrl;

        /// <summary>
        /// The steps of the send after ReadyToPerform, in the order SendQuoteManager runs them.
        /// </summary>
        public ObservableCollection<SendToQuotesToolStepResult> Steps { get; } = new ObservableCollection<SendToQuotesToolStepResult>(
            Enum.GetValues<SendToQuotesToolStep>().Where(step => step != SendToQuotesToolStep.ReadyToPerform).Select(step => new SendToQuotesToolStepResult(step)));

        public ActivityTaskStatus SendStatus
        {
            get => this.sendStatus;
            private set
            {
                this.sendStatus = value;
                this.OnPropertyChanged(nameof(this.SendStatus));
            }
        }

        public string Message
        {
            get => this.message;
            private set
            {
                this.message = value;
                this.OnPropertyChanged(nameof(this.Message));
            }
        }

        public string QuoteUrl
        {
            get => this.quoteUrl;
            private set
            {
                this.quoteUrl = value;
                this.OnPropertyChanged(nameof(this.QuoteUrl));
            }
        }

        public ICommand SendCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.SendCommand = new DelegateCommand<object>(async _ => await this.Send(), _ => this.SendStatus != ActivityTaskStatus.InProgress);
            this.CloseCommand = new DelegateCommand<object>(_ => this.CloseDialog(SummaryViewKey));
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OpenSummary, QuantumResiUICommunicationType.OpenSendToQuotesToolSummaryPopUp);
        }

        private void OpenSummary(UICommunicationEventArgs args)
        {
            foreach (var step in this.Steps)
            {
                step.ResetTaskStatus();
            }

            this.SendStatus = ActivityTaskStatus.Unknown;
            this.Message = string.Empty;
            this.QuoteUrl = null;
            this.ShowViewAsModelessDialog(this.PrepareDialog(SummaryViewKey), VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MaterialDifferenceHeader));
        }

        private async Task Send()
        {
            this.SendStatus = ActivityTaskStatus.InProgress;
            this.RaiseCanExecuteChanged(this.SendCommand);
            using var sendQuoteManager = new SendQuoteManager(TelsaTraContainer.GetMemoryCacheService());
            sendQuoteManager.StatusUpdate += this.OnStatusUpdate;
            var (status, resultMessage, result) = await sendQuoteManager.UploadQuote(new UploadQuoteDataParameters
            {
                RevisionType = RevisionType.N,
                ProjectId = ProjectModelView.GetInstance.Number,
                OpportunityId = Project.Fetch().ProjectQuotationDetails.OpportunityId,
            }, CancellationToken.None);
            sendQuoteManager.StatusUpdate -= this.OnStatusUpdate;

            this.QuoteUrl = result.QuoteUrl;
            this.Message = resultMessage;
            this.SendStatus = status;
            this.RaiseCanExecuteChanged(this.SendCommand);
        }

        private void OnStatusUpdate(SendToQuotesToolStepResult stepResult)
        {
            var step = this.Steps.FirstOrDefault(item => item.SendToQuotesToolStep == stepResult.SendToQuotesToolStep);
            if (step != null)
            {
                step.TaskStatus = stepResult.TaskStatus;
                step.Message = stepResult.Message;
            }
        }
    }
}
