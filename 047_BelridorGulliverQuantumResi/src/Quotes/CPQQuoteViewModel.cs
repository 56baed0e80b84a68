/*
 * Drives the quote dialog from opening to upload. The open event resets the dialog state, loads
 * the currencies and builds two filter trees: floors with their sheets, and material categories
 * with their models. The dialog is then shown as a modeless window. Every filter or grouping
 * change re-raises the selected line-item count, which is computed by the ModelToCategoryMap
 * singleton, along with its warning and error flags. GenerateQuote checks that the project has
 * been saved, then uploads through sendQuoteManager while listening to its progress and step
 * events. It maps the returned status to a success path that copies the project file, a failure
 * dialog or a timeout dialog. The close event cancels any running upload and tears the filters
 * down. Rejected line items kept in ErrorResponses can then be written to a CSV file.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Serialization;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
  /// <summary>
  /// View-model behind the CPQQuoteView dialog. It is opened and closed only through the UI
  /// communication events subscribed in ConfigureEventSubscriptions.
  /// </summary>
  [BelridorLogging]
  public class CPQQuoteViewModel : ViewModelBase
  {
    /// <summary>
    /// Created on demand by the CancellationTokenSource property. CancelTask cancels it, disposes
    /// it and sets it to null, so the next read creates a new source.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource;
    private string description;
    private ActivityTaskStatus quoteGenerationStatus;
    private string failureMessage;
    private string failureDetailsMessage;
    /// <summary>
    /// Holds the uint values reported by sendQuoteManager, widened to double for binding. It is
    /// reset to 0 only when the dialog closes.
    /// </summary>
    private double uploadProgress;
    /// <summary>
    /// GetCopiedFileName checks this cap against the whole save path after the file name is
    /// replaced, not against the file name alone.
    /// </summary>
    private const int MaxCharAllowedInFileName = 255; // Reference : https://docs.microsoft.com/en-us/windows/win32/fileio/maximum-file-path-limitation/
    /// <summary>
    /// Built once per instance: abbreviated month, day and year, followed by the current culture's
    /// long time pattern.
    /// </summary>
    private readonly string lastRefreshedTimestampFormat = $"MMM d, yyyy {CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern}";
    private string lastRefreshedTimestamp;
    /// <summary>
    /// Starts as an empty string rather than null and is cleared to empty again on every open.
    /// </summary>
    private string quoteLabel = "";
    /// <summary>
    /// Taken from the open event's data. The disable and clear events carry it unless they are
    /// raised for a material-difference refresh.
    /// </summary>
    private QuoteOrDiffModeType currentQuoteOrDiffModeType;
    private ReportGroupBy selectedGroupBy;
    private ActivityTaskStatus exportToCSVStatus;

    /// <summary>
    /// Every member logs through this shared static logger.
    /// </summary>
    private static ILogger<CPQQuoteViewModel> Log
    {
      get
      {
        return BelridorLogging<CPQQuoteViewModel>.Log;
      }
    }

    /// <summary>
    /// Configures the command objects used in the view-model
    /// </summary>
    /// <remarks>
    /// Called in constructor in base class.  This allows us to set them up
    /// prior to loading the data, as the data may want to enable/disable
    /// the commands (which is not possible if they are not yet created)
    /// </remarks>
    protected override void ConfigureCommands()
    {
      base.ConfigureCommands();
      this.CloseQuoteWindowCommand = new DelegateCommand<object>(this.CloseQuoteWindow);
      // The command does not await GenerateQuote. The task is stored in GenerateQuoteTask, so its
      // completion and any exception rethrown by GenerateQuote can be observed there.
      this.GenerateQuoteCommand = new DelegateCommand<object>(x => this.GenerateQuoteTask = this.GenerateQuote());
      this.RefreshMaterialFilterCommand = new DelegateCommand<object>(x => this.RefreshMaterialFilter());
      // The can-execute predicates receive the target state, so Select All is disabled once every
      // category already has that state.
      this.SelectAllMaterialsCommand = new DelegateCommand<object>(x => this.SelectClearAllMaterials(true), x => this.CanExecuteSelectClearAllMaterials(true));
      this.ClearAllMaterialsCommand = new DelegateCommand<object>(x => this.SelectClearAllMaterials(false), x => this.CanExecuteSelectClearAllMaterials(false));
      this.SelectAllFloorsAndSheetsCommand = new DelegateCommand<object>(x => this.SelectClearAllFloorsAndSheets(true), x => this.CanExecuteSelectClearAllFloorsAndSheets(true));
      this.ClearAllFloorsAndSheetsCommand = new DelegateCommand<object>(x => this.SelectClearAllFloorsAndSheets(false), x => this.CanExecuteSelectClearAllFloorsAndSheets(false));
      // The async lambda runs as a fire-and-forget handler, which is why
      // ExportAdditionalInformationToCSV catches and reports its own exceptions.
      this.ExportAdditionalInformationToCSVCommand = new DelegateCommand<object>(async x => await this.ExportAdditionalInformationToCSV());
      this.OpenLicensesAndServicesCommand = new DelegateCommand<object>(this.OpenLicensesAndServices);
      this.NavigateToQuoteUrlCommand = new DelegateCommand<object>(this.NavigateToQuoteUrl);
      this.ShowQuoteInfoCommand = new DelegateCommand<object>(x => this.ShowQuoteInfo());
    }

    private void OpenLicensesAndServices(object parameter)
    {
      var dialogHandle = this.PrepareDialog("LicensesAndServicesView");
      this.ShowViewAsModalDialog(dialogHandle, true, languageManager.GetString(I18NStringKey.LicensesAndServices_DialogTitle));
    }

    private void NavigateToQuoteUrl(object url)
    {
      // The command parameter is converted with ToString, so a null parameter throws before any
      // process is started.
      QuantumResiUtilities.StartProcessWithURL(url.ToString());
    }

    private void ShowQuoteInfo()
    {
      var dialogHandle = this.PrepareDialog("QuoteInfoView");
      // The returned task is discarded, so this command does not wait for the popup to close.
      _ = this.ShowViewAsModalDialogAsync(dialogHandle, true, languageManager.GetString(I18NStringKey.Quote_Info_Popup_Title));
    }

    private void RefreshMaterialFilter()
    {
      // The category map is cleaned up first, so both filter trees are rebuilt from the project's
      // current contents. Filters that still match keep their selections.
      ModelToCategoryMap.Cleanup();
      this.InitializeFloorsAndSheetSelection();
      this.InitializeMaterialFilterSelection();
    }

    private void RaiseEventToClearMainWindow(bool isRefreshingMaterialDifference)
    {
      // Both branches publish ClearModalDialog. Only the non-refresh branch attaches the current
      // mode type as event data. Every caller in this class passes false.
      UICommunicationEventArgs clearArgs = isRefreshingMaterialDifference
        ? new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ClearModalDialog)
        : new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ClearModalDialog, this.currentQuoteOrDiffModeType);
      this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(clearArgs);
    }

    #region View Management

    private void OpenQuoteWindow(UICommunicationEventArgs obj)
    {
      // The cast cannot fail, because the subscription filter only lets events through whose Data
      // is a QuoteOrDiffModeType.
      QuoteOrDiffModeType data = (QuoteOrDiffModeType)obj.Data;
      this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
      this.Description = string.Empty;
      this.QuoteLabel = string.Empty;
      // Grouping goes back to vendor part number on every open, so a choice made in an earlier
      // session does not carry over.
      this.SelectedGroupBy = ReportGroupBy.ByVendorPartNumber;
      this.currentQuoteOrDiffModeType = data;

      this.SelectedQuoteCurrency = sendQuoteManager.QuoteCurrencies?.DefaultCurrency;
      // When the manager has no currency data, the selection is null and the list is an empty
      // collection instead of null.
      this.AvailableQuoteCurrencies = sendQuoteManager.QuoteCurrencies?.AvailableCurrencies ?? [];

      // Floors are built before materials. Both steps end by re-raising the count and threshold
      // properties, so the view shows up-to-date numbers before the dialog appears.
      this.InitializeFloorsAndSheetSelection();
      this.InitializeMaterialFilterSelection();

      var dialogHandle = this.PrepareDialog("CPQQuoteView");
      this.ShowViewAsModelessDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Quote_Title));
    }

    private void RaiseEventToDisableMainWindow(bool isRefreshingMaterialDifference)
    {
      UICommunicationEventArgs eventArgs = isRefreshingMaterialDifference
        ? new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ShowingModalDialog)
        : new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ShowingModalDialog, this.currentQuoteOrDiffModeType);
      this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(eventArgs);
    }

    private void OnClosingQuoteWindow(UICommunicationEventArgs obj)
    {
      // Cancels the token handed to an UploadQuote call that may still be running. The field is
      // set to null, so a later generation gets a new source.
      this.CancelTask();
      this.FailureMessage = null;
      this.UploadProgress = 0;
      this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
      ModelToCategoryMap.Cleanup();

      // Handlers are detached before the DTOs are dropped so that they no longer notify this
      // instance. Floors stays an empty collection, so the next open creates every floor afresh.
      if (this.Floors != null)
      {
        this.Floors.ForEach(floor => floor.PropertyChanged -= this.FloorFilter_PropertyChanged);
        this.Floors.Clear();
      }

      // Sets MaterialFilters to null, so the next FillMaterialFilters starts a new collection
      // instead of reconciling the old one.
      this.ResetMaterialFilters();
    }

    private void CloseQuoteWindow(object parameter)
    {
      this.ClosePopupView("CPQQuoteView");
    }

    #endregion View Management

    #region Quote generation

    public string QuoteLabel
    {
      get
      {
        return this.quoteLabel;
      }

      set
      {
        if (this.quoteLabel != value)
        {
          this.quoteLabel = value;
          this.OnPropertyChanged(nameof(this.QuoteLabel));
          // IsQuoteInfoValid depends on the label text, so it is re-raised with every change to
          // the label.
          this.OnPropertyChanged(nameof(this.IsQuoteInfoValid));
        }
      }
    }

    public bool IsQuoteLabelRequired
    {
      get
      {
        // Re-evaluated on every read against the manager's list of required property names. The
        // match is an exact, case-sensitive comparison with "QuoteLabel".
        return this.sendQuoteManager.GetRequiredProperties().Any(prop => string.Equals(prop, nameof(this.QuoteLabel)));
      }
    }

    public bool IsQuoteInfoValid
    {
      get
      {
        // Example: when the label is required and holds only spaces, the result is false. When the
        // label is not required, the result is true even for an empty label.
        return !this.IsQuoteLabelRequired || !string.IsNullOrWhiteSpace(this.QuoteLabel);
      }
    }

    private bool CanGenerateQuote()
    {
      bool enableQuote = true;
      // A project that has already been saved returns true straight away. Only an unsaved project
      // triggers the prompt and the save request.
      if (string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath))
      {
        var result = this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.P2Q_Requires_Save), CustomDialogIcons.Information);

        if (result == CustomDialogResults.Yes)
        {
          // This will send an event back to main window to click Save Menu.Need to launch Save project window.
          var eventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
          // Cancel is read right after publishing, so a handler that aborts the save must set it
          // on this same args object while the event is being published.
          this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

          if (eventArgs.Cancel)
          {
            enableQuote = false;
          }
        }
        else
        {
          // Do not save the project, Don't proceed with Quote
          enableQuote = false;
        }
      }

      return enableQuote;
    }

    private UploadQuoteDataParameters GetUploadQuoteDataParameters()
    {
      // Captured when the upload starts. LineItems is the count at that moment, computed from the
      // same floors, materials and grouping passed in FilterDtos.
      return new UploadQuoteDataParameters
      {
        QuoteLabel = this.QuoteLabel,
        DesignOptionDescription = this.Description,
        FilterDtos = new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy),
        LineItems = this.LineItemsSelectedCount,
        QuoteCurrency = this.SelectedQuoteCurrency,
      };
    }

    /// <summary>
    /// Set by GenerateQuoteCommand each time it runs, replacing the previous task.
    /// </summary>
    internal Task GenerateQuoteTask { get; private set; }

    /// <summary>
    /// Calls services to send quote and shows the corresponding User Interface
    /// </summary>
    private async Task GenerateQuote()
    {
      // On every path, including when the user declines to save, the finally block detaches both
      // handlers and publishes the clear event that re-enables the main window.
      try
      {
        if (this.CanGenerateQuote())
        {
          this.CloseDialog("QuoteInfoView");
          this.QuoteGenerationStatus = ActivityTaskStatus.InProgress;
          // Analytics state and model counts are reset before uploading, so the values sent
          // afterwards come only from this run.
          Singleton<QuoteAnalyticsManager>.Cleanup();
          Singleton<ModelToCategoryMap>.Instance.ResetModelCount();

          this.RaiseEventToDisableMainWindow(false);
          // These handlers are attached only for the duration of this upload. They are removed in
          // finally, so repeated generations never stack subscriptions.
          this.sendQuoteManager.UploadProgress += this.Quote_UploadProgress;
          this.sendQuoteManager.StatusUpdate += this.Quote_StatusUpdate;

          (ActivityTaskStatus status, string message, UploadQuoteResult quoteGenerationResult) = await this.sendQuoteManager.UploadQuote(this.GetUploadQuoteDataParameters(), this.CancellationTokenSource.Token);

          // Cancelled is reported to the user as a timeout. Any other status only updates
          // QuoteGenerationStatus and sends no dialog.
          if (status == ActivityTaskStatus.Succeeded)
          {
            this.OnSuccessfulQuoteCreation();
          }
          else if (status == ActivityTaskStatus.Failed)
          {
            this.OnQuoteCreationFailure(message);
          }
          else if (status == ActivityTaskStatus.Cancelled)
          {
            this.OnQuoteCreationTimeout();
          }

          // The status changes only after the outcome handler has run. HeaderString switches to
          // the success text only when the status here is Succeeded.
          this.QuoteGenerationStatus = status;
          this.QuoteGenerationResult = quoteGenerationResult;

          // Analytics are sent for every completed upload, whatever its status.
          this.SendAnalyticsForQuoteGeneration();
        }
      }
      catch (Exception e)
      {
        Log.LogError(e);
        // Rethrowing makes GenerateQuoteTask fault after the finally block has restored the main
        // window.
        throw;
      }
      finally
      {
        this.sendQuoteManager.UploadProgress -= this.Quote_UploadProgress;
        this.sendQuoteManager.StatusUpdate -= this.Quote_StatusUpdate;
        // Also runs after Quote_StatusUpdate has already cleared the window in the async flow, so
        // the same clear event can be published twice.
        this.RaiseEventToClearMainWindow(false);
      }
    }

    private void SendAnalyticsForQuoteGeneration()
    {
      Singleton<QuoteAnalyticsManager>.Instance.SendAnalyticsForPanelID();
      Singleton<QuoteAnalyticsManager>.Instance.SendAnalyticsForCustomDevices();
    }

    /// <summary>
    /// Reached for any Cancelled status. That includes a cancellation caused by CancelTask on
    /// close, if the manager reports it as Cancelled.
    /// </summary>
    private void OnQuoteCreationTimeout()
    {
      this.FailureMessage = languageManager.GetString(I18NStringKey.Quote_Timeout_DialogWindow_Header);
      this.FailureDetailsMessage = languageManager.GetString(I18NStringKey.Quote_Timeout_DialogWindow_Contents);
      var messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
      messageDialogService.ShowDialogBoxOnActiveWindow(this.FailureDetailsMessage, this.FailureMessage, CustomDialogButtons.OK, CustomDialogIcons.Stop);
    }

    private void OnQuoteCreationFailure(string Message)
    {
      this.FailureMessage = languageManager.GetString(I18NStringKey.Quote_FailureDialogWindow_Header);
      // A blank service message falls back to the generic localized contents. Otherwise the
      // service's own text is shown as the details.
      if (string.IsNullOrWhiteSpace(Message))
      {
        this.FailureDetailsMessage = languageManager.GetString(I18NStringKey.Quote_FailureDialogWindow_Contents);
      }
      else
      {
        this.FailureDetailsMessage = Message;
      }
      var messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
      messageDialogService.ShowDialogBoxOnActiveWindow(this.FailureDetailsMessage, this.FailureMessage, CustomDialogButtons.OK, CustomDialogIcons.Stop);
    }

    private void OnSuccessfulQuoteCreation()
    {
      // After the quote is created successfully and return the quote creation session id to Core Sales for load quote
      // in Project to Quote component, we create another copy of current project file with the specific file name,
      // and remove the quotation detail from the copied project file.
      this.FailureMessage = null;
      // The copy is written next to the saved project under the name from GetCopiedFileName. When
      // the copy fails, the message is null and the view has nothing extra to show.
      if (SendQuoteManager.CopyFileAndClearDetails(Path.Combine(Path.GetDirectoryName(ProjectModelView.GetInstance.ProjectSavePath), this.GetCopiedFileName())))
      {
        // The localized text is filled in with the original project's save path.
        this.PostQuoteGenerationSuccessMessage = languageManager.GetString(I18NStringKey.Quote_CheckQuoteFilesForSheetAndProject, ProjectModelView.GetInstance.ProjectSavePath);
      }
      else
      {
        this.PostQuoteGenerationSuccessMessage = null;
      }

      // PostQuoteGenerationSuccessMessage is an auto-property, so its change is raised here by
      // hand.
      this.OnPropertyChanged(nameof(this.PostQuoteGenerationSuccessMessage));
    }

    private string GetCopiedFileName()
    {
      // Starts from the length of the full save path and adjusts it by the difference between the
      // new and old names, giving the length the copied file's path will have.
      var currentFileNameLength = ProjectModelView.GetInstance.ProjectSavePath.Length;
      var originalPrjFileName = Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName);
      var details = Project.Fetch().ProjectQuotationDetails;
      // The form is "<original name>_<ProjectNumber>_<QuotationNumber>_<QuotationRevisionId>" plus
      // the default project extension, not the current file's extension.
      string copiedFileName = $"{Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName)}_{details.ProjectNumber}_{details.QuotationNumber}_{details.QuotationRevisionId}{ProjectDatabaseFileExtension.GetDefaultExtension()}";
      currentFileNameLength += copiedFileName.Length - originalPrjFileName.Length;

      // The max allowable length of file path + file name + file extension on windows PC is 260 characters.
      // Hard add a max number 255 characters for file name to understand the concequence  from totally disk operation failure and permission issue.
      // Provide additional information if the overall length will exceed MaxCharAllowedInFileName.
      if (currentFileNameLength > CPQQuoteViewModel.MaxCharAllowedInFileName)
      {
        // Example: save path 240 characters, original name 30 and copied name 50. That gives 240 +
        // 50 - 30 = 260, which is 5 over 255, so the original name is cut to 25 characters.
        var overLengthOffset = currentFileNameLength - CPQQuoteViewModel.MaxCharAllowedInFileName;
        var oCopiedFileName = originalPrjFileName.Substring(0, Math.Max(0, originalPrjFileName.Length - overLengthOffset));
        // Only the original-name part is shortened. The project, quotation and revision suffix and
        // the extension are always kept whole.
        copiedFileName = $"{oCopiedFileName}_{details.ProjectNumber}_{details.QuotationNumber}_{details.QuotationRevisionId}{ProjectDatabaseFileExtension.GetDefaultExtension()}";
      }

      return copiedFileName;
    }

    private void Quote_UploadProgress(uint uploadProgress)
    {
      // The setter raises a change only when the value differs, so repeated equal progress reports
      // do not refresh the view.
      this.UploadProgress = uploadProgress;
    }

    /// <summary>
    /// This method is used to check for the current step status and publish an event telling the
    /// main window to enable itself if the quote is not going to be generated right away.
    /// </summary>
    private void Quote_StatusUpdate(SendToQuotesToolStepResult currentStep)
    {
      // Applies only in the asynchronous flow, and only when bill-of-material preparation has
      // succeeded. The user gets the main window back while the rest of the upload continues.
      if (this.sendQuoteManager.UseAsyncQuoteFlow() && currentStep.SendToQuotesToolStep == SendToQuotesToolStep.PreparingBillOfMaterialData && currentStep.TaskStatus == ActivityTaskStatus.Succeeded)
      {
        this.RaiseEventToClearMainWindow(false);
      }
    }

    private void CancelTask()
    {
      if (this.cancellationTokenSource != null)
      {
        // Cancel is called only for a token that can be cancelled. The source is disposed either
        // way.
        if (this.cancellationTokenSource.Token.CanBeCanceled)
        {
          this.cancellationTokenSource.Cancel();
        }

        this.cancellationTokenSource.Dispose();
        this.cancellationTokenSource = null;
      }
    }
    #endregion Quote generation

    #region Properties and Fields
    /// <summary>
    /// Token used to cancel  Refresh and Generate  Task
    /// </summary>
    private CancellationTokenSource CancellationTokenSource
    {
      get
      {
        // A source that has already been cancelled is never reused, so an upload started after
        // closing and reopening gets a live token.
        if (this.cancellationTokenSource == null || this.cancellationTokenSource.IsCancellationRequested)
        {
          this.cancellationTokenSource = new CancellationTokenSource();
        }

        return this.cancellationTokenSource;
      }
    }

    public double UploadProgress
    {
      get
      {
        return this.uploadProgress;
      }

      private set
      {
        if (value != this.uploadProgress)
        {
          this.uploadProgress = value;
          this.OnPropertyChanged("UploadProgress");
        }
      }
    }

    public ActivityTaskStatus QuoteGenerationStatus
    {
      get
      {
        return this.quoteGenerationStatus;
      }

      private set
      {
        if (this.quoteGenerationStatus != value)
        {
          this.quoteGenerationStatus = value;
          this.OnPropertyChanged(nameof(this.QuoteGenerationStatus));
          // HeaderString is derived from this status, so both properties are raised together.
          this.OnPropertyChanged(nameof(this.HeaderString));
        }
      }
    }

    public string FailureDetailsMessage
    {
      get { return this.failureDetailsMessage; }
      private set
      {
        if (this.failureDetailsMessage != value)
        {
          this.failureDetailsMessage = value;
          this.OnPropertyChanged(nameof(this.FailureDetailsMessage));
        }
      }
    }

    public string Description
    {
      get
      {
        return this.description;
      }

      set
      {
        if (this.description != value)
        {
          this.description = value;
          // Description is sent to the service as the design-option description.
          this.OnPropertyChanged("Description");
          this.RaiseCanExecuteChanged(this.GenerateQuoteCommand);
        }
      }
    }

    public ReportGroupBy SelectedGroupBy
    {
      get
      {
        return this.selectedGroupBy;
      }

      set
      {
        if (this.selectedGroupBy != value)
        {
          // Grouping is part of the DesignOptionQuoteFilters used for counting, so the count and
          // both threshold flags are re-raised along with it.
          this.selectedGroupBy = value;
          this.OnPropertyChanged("SelectedGroupBy");
          this.OnPropertyChanged("LineItemsSelectedCount");
          this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
          this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
        }
      }
    }

    public ReadOnlyCollection<ReportGroupBy> GroupByTypes
    {
      get
      {
        // Builds a new list on every read. None is left out, and the order comes from
        // GetSortingOrder rather than the enum's numeric values.
        return Enum.GetValues(typeof(ReportGroupBy))
          .Cast<ReportGroupBy>()
          .Where(type => type != ReportGroupBy.Unknown)
          .OrderBy(type => type.GetSortingOrder())
          .ToList().AsReadOnly();
      }
    }

    #endregion

    #region Commands declaration
    public ICommand RefreshMaterialFilterCommand { get; private set; }

    /// <summary>
    /// Gets the close command.
    /// </summary>
    /// <value>The CLOSE window popup command.</value>
    public ICommand CloseQuoteWindowCommand { get; private set; }

    /// <summary>
    /// Gets the Generate Quote Command.
    /// </summary>
    /// <value>The generate quote command.</value>
    public ICommand GenerateQuoteCommand { get; private set; }

    public string FailureMessage
    {
      get
      {
        return this.failureMessage;
      }

      private set
      {
        if (this.failureMessage != value)
        {
          this.failureMessage = value;
          this.OnPropertyChanged(nameof(this.FailureMessage));
        }
      }
    }

    public string PostQuoteGenerationSuccessMessage { get; private set; }
    private SendQuoteManager sendQuoteManager;
    private UploadQuoteResult quoteGenerationResult;
    private string selectedQuoteCurrency;
    private List<string> availableQuoteCurrencies;

    public override void Initialize()
    {
      // sendQuoteManager is created here. IsQuoteLabelRequired and the threshold properties read
      // it without a null check, so they rely on Initialize having run.
      base.Initialize();
      this.sendQuoteManager = new SendQuoteManager(TelsaTraContainer.GetMemoryCacheService());
      this.Floors = [];
    }

    protected override void ConfigureEventSubscriptions()
    {
      base.ConfigureEventSubscriptions();

      // The open handler runs only when the event carries a mode type. The close handler runs only
      // when the closing view's name is "CPQQuoteView".
      this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OpenQuoteWindow, UICommunicationType.OpenQuoteWindow, args => args.Data is QuoteOrDiffModeType);
      this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnClosingQuoteWindow, UICommunicationType.ClosingModelessDialog, args => args.Data != null && args.Data.ToString() == "CPQQuoteView");
    }

    protected override void OnDispose()
    {
      if (this.sendQuoteManager != null)
      {
        // Only UploadProgress is detached here. GenerateQuote's finally block already removes both
        // handlers after each upload.
        this.sendQuoteManager.UploadProgress -= this.Quote_UploadProgress;
        this.sendQuoteManager.Dispose();
      }

      if (this.cancellationTokenSource != null)
      {
        // Disposed without being cancelled first, unlike CancelTask.
        this.cancellationTokenSource.Dispose();
        this.cancellationTokenSource = null;
      }

      base.OnDispose();
    }

    /// <summary>
    /// Gets the select all materials command.
    /// </summary>
    /// <value>The SELECT ALL command.</value>
    public ICommand SelectAllMaterialsCommand { get; set; }

    /// <summary>
    /// Gets the clear all materials command.
    /// </summary>
    /// <value>The CLEAR ALL command.</value>
    public ICommand ClearAllMaterialsCommand { get; set; }

    /// <summary>
    /// Gets the select all floors and sheets command.
    /// </summary>
    /// <value>The SELECT ALL command.</value>
    public ICommand SelectAllFloorsAndSheetsCommand { get; set; }

    /// <summary>
    /// Gets the clear all floors and sheets command.
    /// </summary>
    /// <value>The CLEAR ALL command.</value>
    public ICommand ClearAllFloorsAndSheetsCommand { get; set; }

    /// <summary>
    /// Gets the command to export the additional information to a csv file.
    /// </summary>
    /// <value>The EXPORT ADDITIONAL INFORMTION TO CSV command.</value>
    public ICommand ExportAdditionalInformationToCSVCommand { get; private set; }

    public ICommand OpenLicensesAndServicesCommand { get; private set; }

    public ICommand NavigateToQuoteUrlCommand { get; private set; }

    public ICommand ShowQuoteInfoCommand { get; private set; }

    #endregion

    #region Methods regarding Floor and sheet filters.

    private void InitializeFloorsAndSheetSelection()
    {
      Project project = Project.Fetch();
      // InitializeAreaGroups sets up the area groups on the project; only those are used below.
      project.InitializeAreaGroups();

      // Keeps only groups of type AreaGroup that have a default parent floor and buckets them by
      // the floor that owns that parent. Each bucket becomes one floor filter.
      IEnumerable<IGrouping<Area, AreaGroup>> validFloorGroups = project.ObservableAreaGroups
        .Where(areaGroup => areaGroup.GroupType == AreaGroupType.ParentArea && areaGroup.DefaultParentFloor != null)
        .GroupBy(areaGroup => areaGroup.DefaultParentFloor!.AssociatedDomainObject.GetParentFloor());
      IEnumerable<string> allFloorNames = validFloorGroups.Select(floorAreaGroupGroup => floorAreaGroupGroup.Key.Name);

      if (this.Floors == null)
      {
        this.Floors = [];
      }
      else
      {
        // Floors are matched by name. A retained DTO keeps its IsIncluded choice and its handler,
        // while a renamed floor is dropped and added again as a new entry.
        this.Floors = new ObservableCollection<DesignOptionQuoteFilterDto>(this.Floors.Where(floorDto => allFloorNames.Contains(floorDto.Name)));
      }

      foreach (var floorAreaGroupGrouping in validFloorGroups)
      {
        DesignOptionQuoteFilterDto floorFilters = this.Floors.FirstOrDefault(floorFilters => floorFilters.Name == floorAreaGroupGrouping.Key.Name);
        if (floorFilters == null)
        {
          floorFilters = new DesignOptionQuoteFilterDto
          {
            Name = floorAreaGroupGrouping.Key.Name,
            Id = floorAreaGroupGrouping.Key.Id,
            CloudObjectId = floorAreaGroupGrouping.Key.GetCloudSyncableObjectDetails()?.CloudObjectId
          };

          // A handler is attached only to newly created floors. Retained floors already have one,
          // so none is ever subscribed twice.
          floorFilters.PropertyChanged += this.FloorFilter_PropertyChanged;
          this.Floors.Add(floorFilters);
        }

        // Removes sheets whose area group no longer belongs to this floor's bucket. The match is
        // again by name.
        floorFilters.Children.RemoveAll(sheetDto => !floorAreaGroupGrouping.Any(areaGroup => areaGroup.Name == sheetDto.Name));
        foreach (var areaGroup in floorAreaGroupGrouping)
        {
          if (!floorFilters.Children.Any(sheetDto => sheetDto.Name == areaGroup.Name))
          {
            // The sheet area comes from the first association's area's default parent floor. A
            // group whose first association does not resolve to a sheet gets no child filter.
            Area sheetArea = areaGroup.ObservableAreaGroupAreaAssociations?.FirstOrDefault()?.AssociatedArea.DefaultParentFloor?.AssociatedDomainObject;
            if (sheetArea != null && sheetArea.IsSheet())
            {
              var sheetFilter = new DesignOptionQuoteFilterDto
              {
                Name = areaGroup.Name,
                Id = sheetArea.Id,
                CloudObjectId = sheetArea?.GetCloudSyncableObjectDetails()?.CloudObjectId,
                Parent = floorFilters
              };

              floorFilters.Children.Add(sheetFilter);
            }
          }
        }
      }

      // Floors may have been replaced by a new collection instance, so the binding has to be told
      // explicitly.
      this.OnPropertyChanged(nameof(this.Floors));
      this.OnFloorFilterChanged();
    }

    private void FloorFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only changes to IsIncluded affect the count or the select and clear commands. Other
      // property changes are ignored.
      if (e.PropertyName == "IsIncluded")
      {
        this.OnFloorFilterChanged();
      }
    }

    private void SelectClearAllFloorsAndSheets(bool isIncluded)
    {
      foreach (DesignOptionQuoteFilterDto floor in this.Floors)
      {
        floor.IsIncluded = isIncluded;
      }

      this.OnFloorFilterChanged();
    }

    private bool CanExecuteSelectClearAllFloorsAndSheets(bool isIncluded)
    {
      // IsIncluded is nullable. A partially selected floor (null) differs from both true and
      // false, so it enables both Select All and Clear All.
      return this.Floors.Any(floor => floor.IsIncluded != isIncluded);
    }

    private void OnFloorFilterChanged()
    {
      this.RaiseCanExecuteChanged(this.SelectAllFloorsAndSheetsCommand);
      this.RaiseCanExecuteChanged(this.ClearAllFloorsAndSheetsCommand);
      this.OnPropertyChanged(nameof(this.AreAllFloorFiltersSelected));
      this.OnPropertyChanged("LineItemsSelectedCount");
      this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
      this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
    }

    #endregion

    #region Methods regarding Material filters.
    public string LastRefreshedTimestamp
    {
      get
      {
        return this.lastRefreshedTimestamp;
      }

      set
      {
        // The setter always raises, even for an equal value, so the timestamp text refreshes on
        // every rebuild.
        this.lastRefreshedTimestamp = value;
        this.OnPropertyChanged(nameof(this.LastRefreshedTimestamp));
      }
    }

    public string SelectedQuoteCurrency
    {
      get { return this.selectedQuoteCurrency; }
      set
      {
        if (this.selectedQuoteCurrency == value)
        {
          return;
        }

        this.selectedQuoteCurrency = value;
        this.OnPropertyChanged(nameof(SelectedQuoteCurrency));
      }
    }

    public List<string> AvailableQuoteCurrencies
    {
      get { return this.availableQuoteCurrencies; }
      set
      {
        if (this.availableQuoteCurrencies == value)
        {
          return;
        }

        this.availableQuoteCurrencies = value;
        this.OnPropertyChanged(nameof(AvailableQuoteCurrencies));
      }
    }

    private void InitializeMaterialFilterSelection()
    {
      IAreaDataService areaDataService = PlaceDataServicesContainer.GetAreaDataService();
      // Area DTOs are rebuilt from the project's root area before FillMaterialFilters reads the
      // category map.
      areaDataService.CreateAreaDtos(Project.Fetch().GetRootArea(), null);
      this.FillMaterialFilters();

      // Uses local time in the format held by lastRefreshedTimestampFormat.
      this.LastRefreshedTimestamp = DateTime.Now.ToString(lastRefreshedTimestampFormat);
    }

    private void FillMaterialFilters()
    {
      // Maps category names to their models, each model with a flag. Only models whose flag is
      // false become child filters.
      var allModelToCategoriesMap = ModelToCategoryMap.Instance.AllModelToCategoriesMap;

      if (this.MaterialFilters == null)
      {
        this.MaterialFilters = [];
      }
      else
      {
        // Only remove material filters that are no longer applicable, but not add new ones or overwrite existing filters that match
        this.MaterialFilters = new ObservableCollection<DesignOptionQuoteFilterDto>(this.MaterialFilters.Where(materialFilter => allModelToCategoriesMap.Keys.Contains(materialFilter.Name)));
      }

      // The "Unknown" category never gets a filter, so its models never show up as selectable
      // materials.
      foreach (var map in allModelToCategoriesMap.Where(map => map.Key != "Unknown"))
      {
        var existingMaterialFilter = this.MaterialFilters.FirstOrDefault(category => category.Name == map.Key);
        if (existingMaterialFilter == null)
        {
          existingMaterialFilter = this.CreateAndInsertFilterIntoCorrectPosition(this.MaterialFilters, map.Key);
          existingMaterialFilter.PropertyChanged += this.MaterialFilter_PropertyChanged;
        }

        existingMaterialFilter.Children.RemoveAll(childDTO => !map.Value.Keys.Contains(childDTO.Name));
        // Except drops names that are already children, so only new models are inserted and
        // existing child DTOs are never replaced.
        foreach (string newModelName in map.Value.Where(keyValuePair => !keyValuePair.Value).Select(keyValuePair => keyValuePair.Key).Except(existingMaterialFilter.Children.Select(childDTO => childDTO.Name)))
        {
          this.CreateAndInsertFilterIntoCorrectPosition(existingMaterialFilter.Children, newModelName, existingMaterialFilter);
        }
      }

      this.OnPropertyChanged(nameof(this.MaterialFilters));
      this.OnMaterialFilterChanged();
    }

    private DesignOptionQuoteFilterDto CreateAndInsertFilterIntoCorrectPosition(IList<DesignOptionQuoteFilterDto> filterDtos, string filterName, DesignOptionQuoteFilterDto parent = null)
    {
      // Top-level filters take their position from the category's index in the map. Children take
      // the model's index within their parent category.
      int indexOfNewMaterialFilter = parent == null ?
        ModelToCategoryMap.Instance.GetCategoryIndex(filterName) :
        ModelToCategoryMap.Instance.AllModelToCategoriesMap[parent.Name].IndexOfKey(filterName);

      var filterDto = new DesignOptionQuoteFilterDto { Name = filterName, Parent = parent };
      // An index of -1, or one past the current count, appends. Example: index 3 in a list of 2
      // filters appends, while index 1 inserts before the current second entry.
      if (indexOfNewMaterialFilter == -1 || indexOfNewMaterialFilter >= filterDtos.Count)
      {
        filterDtos.Add(filterDto);
      }
      else
      {
        filterDtos.Insert(indexOfNewMaterialFilter, filterDto);
      }

      return filterDto;
    }

    private void ResetMaterialFilters()
    {
      if (this.MaterialFilters != null)
      {
        this.MaterialFilters.ForEach(category => category.PropertyChanged -= this.MaterialFilter_PropertyChanged);
        // The subscription is removed from each category first, so discarded DTOs stop calling
        // back before the collection is dropped.
        this.MaterialFilters = null;
      }
    }

    private void MaterialFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsIncluded")
      {
        this.OnMaterialFilterChanged();
      }
    }

    private void SelectClearAllMaterials(bool isIncluded)
    {
      foreach (DesignOptionQuoteFilterDto category in this.MaterialFilters)
      {
        category.IsIncluded = isIncluded;
      }

      this.OnMaterialFilterChanged();
    }

    private bool CanExecuteSelectClearAllMaterials(bool isIncluded)
    {
      // As with floors, a null IsIncluded enables both commands.
      return this.MaterialFilters.Any(category => category.IsIncluded != isIncluded);
    }

    private void OnMaterialFilterChanged()
    {
      this.RaiseCanExecuteChanged(this.SelectAllMaterialsCommand);
      this.RaiseCanExecuteChanged(this.ClearAllMaterialsCommand);
      this.OnPropertyChanged(nameof(this.AreAllMaterialFiltersSelected));
      this.OnPropertyChanged("LineItemsSelectedCount");
      this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
      this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
    }
    #endregion

    /// <summary>
    /// Replaced wholesale by FillMaterialFilters and set to null by ResetMaterialFilters. Readers
    /// outside the fill path assume it is not null.
    /// </summary>
    public ObservableCollection<DesignOptionQuoteFilterDto> MaterialFilters { get; private set; }

    public ObservableCollection<DesignOptionQuoteFilterDto> Floors { get; private set; }

    public bool AreAllMaterialFiltersSelected
    {
      get
      {
        // An empty collection returns true. A null IsIncluded counts as not selected.
        return this.MaterialFilters.All(category => category.IsIncluded.HasValue && category.IsIncluded.Value);
      }
    }

    public int LineItemsSelectedCount
    {
      get
      {
        // Recomputed on every read from the current floors, materials and grouping. Nothing is
        // cached between change notifications.
        return Singleton<ModelToCategoryMap>.Instance.GetCount(new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy));
      }
    }

    public int LineItemsWarningThreshold
    {
      get
      {
        return this.sendQuoteManager.LineItemsWarningThreshold;
      }
    }

    public int LineItemsErrorThreshold
    {
      get
      {
        return this.sendQuoteManager.LineItemsErrorThreshold;
      }
    }

    public bool ShouldDisplayLineItemsWarning
    {
      get
      {
        // Example with thresholds of 100 and 500: a count of 300 shows the warning, 600 shows only
        // the error, and exactly 100 shows neither, because both comparisons are strict.
        return this.LineItemsSelectedCount > this.LineItemsWarningThreshold && !(this.LineItemsSelectedCount > this.LineItemsErrorThreshold);
      }
    }

    public bool ShouldDisplayLineItemsError
    {
      get
      {
        return this.LineItemsSelectedCount > this.LineItemsErrorThreshold;
      }
    }

    public bool AreAllFloorFiltersSelected
    {
      get
      {
        return this.Floors.All(floor => floor.IsIncluded.HasValue && floor.IsIncluded.Value);
      }
    }

    public string HeaderString
    {
      get
      {
        string header;
        // Any status other than Succeeded, including Failed and Cancelled, shows the ongoing
        // header.
        if (this.QuoteGenerationStatus == ActivityTaskStatus.Succeeded)
        {
          header = languageManager.GetString(I18NStringKey.Quote_Dialog_Header_Success);
        }
        else
        {
          header = languageManager.GetString(I18NStringKey.Quote_Ongoing);
        }

        return header;
      }
    }

    #region Additional Information Data

    public ObservableCollection<ErrorResponse>? ErrorResponses
    {
      get
      {
        // Null until Initialize has created the manager.
        return this.sendQuoteManager?.ErrorResponses;
      }
    }

    public UploadQuoteResult QuoteGenerationResult
    {
      get => this.quoteGenerationResult;
      set
      {
        this.quoteGenerationResult = value;
        this.OnPropertyChanged(nameof(this.QuoteGenerationResult));
      }
    }

    #endregion

    public ActivityTaskStatus ExportToCSVStatus
    {
      get => this.exportToCSVStatus;
      set
      {
        this.exportToCSVStatus = value;
        this.OnPropertyChanged(nameof(this.ExportToCSVStatus));
      }
    }

    /// <summary>
    /// Get all the entries in additional information and serialize them into the estimate csv file.
    /// </summary>
    private IEnumerable<AdditionalInformationCSVSerializeDto> GetCSVContentFromAdditionalInformation()
    {
      // Copies every ErrorResponse field-for-field into a DTO, keeping the order of the
      // collection. Error becomes ErrorDetails.
      var content = new List<AdditionalInformationCSVSerializeDto>();
      foreach (ErrorResponse errorResponse in this.ErrorResponses)
      {
        content.Add(new AdditionalInformationCSVSerializeDto()
        {
          Index = errorResponse.Index,
          LineItemIdentifier = errorResponse.LineItemIdentifier,
          Quantity = errorResponse.Quantity,
          ErrorDetails = errorResponse.Error,
          Url = errorResponse.Url
        });
      }

      return content;
    }

    private async Task ExportAdditionalInformationToCSV()
    {
      try
      {
        // A null or empty path means the user cancelled the file dialog. Nothing is written and
        // ExportToCSVStatus is left unchanged.
        string exportCSVPath = UtilityFunctions.GetFileNameFromFileService("CSV files | *.csv", Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName));
        if (!string.IsNullOrEmpty(exportCSVPath))
        {
          this.ExportToCSVStatus = ActivityTaskStatus.InProgress;
          // The DTOs are built on a thread-pool thread and the file is then written
          // asynchronously. The UI thread stays free during the export.
          IEnumerable<AdditionalInformationCSVSerializeDto> content = await Task.Run(this.GetCSVContentFromAdditionalInformation);
          DomainObjectCSVSerializer domainObjectCSVSerializer = new ();
          await domainObjectCSVSerializer.SerializeToFile<AdditionalInformationCSVSerializeDto>(content, exportCSVPath);
          // The written file is opened only after serialization has finished. Status becomes
          // Succeeded only after the open call returns.
          UtilityFunctions.OpenFile(exportCSVPath);
          this.ExportToCSVStatus = ActivityTaskStatus.Succeeded;
        }
      }
      catch (Exception ex)
      {
        // A failure at any step, from the file dialog through opening the file, sets Failed, is
        // logged and shows the exception message to the user.
        this.ExportToCSVStatus = ActivityTaskStatus.Failed;
        Log.LogError(ex);
        this.MessageDialogService.ShowError(ex.Message);
      }
    }
  }
}
