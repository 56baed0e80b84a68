/*
 * Drives the quote window. It opens on a UI communication event that carries a mode, then fetches
 * the quote project and its revisions for the searched opportunity or project ID. The user can
 * then compare the current design's bill of materials with a chosen revision, blanket or change
 * order. Floor, sheet, material-category and unordered-change-order filters are kept as observable
 * DTO collections, and their change handlers refresh command states and line-item counts.
 * Comparison runs on a thread-pool task that builds a design option DTO and asks the difference
 * calculator for BOM differences, while uploads go through a SendQuoteManager whose progress and
 * status events are attached only for the length of one upload. Fetching, comparing and uploading
 * share one lazily recreated cancellation token source, and closing the window cancels it and
 * clears every filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CommonServices;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Serialization;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Configuration = Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ChangeOrderDataService;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes;

/// <summary>
/// The single view model for the quote window. ConfigureCommands and ConfigureEventSubscriptions
/// wire it up. Initialize must run before any property that reads sendQuoteManager is evaluated,
/// because that field starts out null.
/// </summary>
[BelridorLogging]
public class QuoteViewModel : ViewModelBase
{
    #region Members

    /// <summary>
    /// Built once per instance from the current culture's long time pattern, so a later culture
    /// change does not alter the refreshed-time text. The text prints as abbreviated month, day and
    /// four-digit year, followed by the long time.
    /// </summary>
    private readonly string lastRefreshedTimestampFormat = "MMM d, yyyy " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

    private OqtQuoteProjectData oqtQuoteProjectData;

    private OqtQuoteRevisionData selectedQuoteRevisionData;

    private OqtQuoteRevisionData selectedChangeOrderData;

    private bool isQuoteCompared;

    /// <summary>
    /// Backing field for the lazily created CancellationTokenSource property. CancelTask and
    /// OnDispose dispose it and set it to null, so the next token request builds a fresh source.
    /// </summary>
    private System.Threading.CancellationTokenSource cancellationTokenSource;

    private bool showOnlyDifferences;

    private bool showOQTModels;

    private string opportunityOrProjectIdSearch;

    private string description;

    private IEnumerable<MaterialDifference> materialDifferenceData;

    private ActivityTaskStatus quoteGenerationStatus;

    private ActivityTaskStatus fetchDesignOptionsStatus;

    private string failureMessage;

    private string designOptionsFailureMessage;

    private string failureDetailsMessage;

    private ActivityTaskStatus compareDesignOptionsStatus;

    private double uploadProgress;

    /// <summary>
    /// Restarted each time the window opens and stopped when it closes. Its elapsed time is
    /// reported in the QuoteWindowClosed analytics event.
    /// </summary>
    private Stopwatch quoteWindowOpenStopwatch;

    private string lastRefreshedTimestamp;

    /// <summary>
    /// Limit that GetCopiedFileName applies to the whole save path length after the current base
    /// name is swapped for the copied file's name.
    /// </summary>
    private const int MaxCharAllowedInFileName = 255;

    /// <summary>
    /// Mode the window was opened with. It stays fixed until the next open and decides the upload
    /// parameters, which analytics event is sent, and whether unordered change orders are offered.
    /// </summary>
    private QuoteOrDiffModeType initialQuoteOrDiffModeType;

    /// <summary>
    /// Mode currently shown. SwitchBetweenCompareAndDiffView flips it between DiffView and the
    /// initial mode, and HeaderString reads it.
    /// </summary>
    private QuoteOrDiffModeType currentQuoteOrDiffModeType;

    private ReportGroupBy selectedGroupBy;

    private bool canEditOpportunityId;

    private bool canEditOpportunityOrProjectIdSearch;

    private bool changeOpportunityHelperTextIsOpen;

    private ActivityTaskStatus exportToCSVStatus;

    /// <summary>
    /// When false, GenerateMaterialDifference still builds the design option DTO but skips fetching
    /// differences, and an empty material filter list is not raised as an error.
    /// </summary>
    private bool canFetchMaterialDifference;

    /// <summary>
    /// OpenQuoteWindow resets this to empty on every open. If it is still empty at upload time,
    /// FormatQuoteLabel supplies the label instead.
    /// </summary>
    private string quoteLabel = "";

    #endregion

    #region Commands

    public ICommand CompareDesignOptionCommand { get; private set; }

    public ICommand RefreshDifferenceCommand { get; private set; }

    public ICommand RefreshMaterialFilterCommand { get; private set; }

    public ICommand CloseQuoteWindowCommand { get; private set; }

    public ICommand GenerateQuoteCommand { get; private set; }

    public ICommand CancelQuoteGenerationCommand { get; private set; }

    public ICommand SelectAllMaterialsCommand { get; set; }

    public ICommand ClearAllMaterialsCommand { get; set; }

    public ICommand SelectAllFloorsAndSheetsCommand { get; set; }

    public ICommand ClearAllFloorsAndSheetsCommand { get; set; }

    public ICommand SelectAllUnorderedChangeOrdersCommand { get; set; }

    public ICommand ClearAllUnorderedChangeOrdersCommand { get; set; }

    public ICommand SwitchBetweenCompareAndDiffViewCommand { get; private set; }

    public ICommand SwitchToInitialViewCommand { get; private set; }

    public ICommand ToggleCanEditOpportunityIdCommand { get; private set; }

    public ICommand ToggleCanEditOpportunityOrProjectIdSearchCommand { get; set; }

    public ICommand ToggleStateForChangeOpportunityHelperTextCommand { get; private set; }

    public ICommand CompareWithSelectedRevisionCommand { get; private set; }

    public ICommand GenerateQuoteWithSelectedOpportunityCommand { get; private set; }

    public ICommand GenerateChangeOrderWithSelectedOpportunityCommand { get; private set; }

    public ICommand ExportMaterialDifferenceGridToCSVCommand { get; private set; }

    public ICommand ExportAdditionalInformationToCSVCommand { get; private set; }

    public ICommand OpenLicensesAndServicesCommand { get; private set; }

    public ICommand OpenQuoteCommand { get; private set; }

    public ICommand ShowQuoteInfoCommand { get; private set; }

    /// <summary>
    /// Compare, refresh and switch commands are enabled only while a quote revision is selected.
    /// Select-all and clear-all commands are enabled only while some row differs from the target
    /// state. SwitchToInitialViewCommand runs the same toggle as
    /// SwitchBetweenCompareAndDiffViewCommand but without the selection guard, so it can leave the
    /// diff view even when no revision is selected.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        this.CloseQuoteWindowCommand = new DelegateCommand<object>(this.CloseQuoteWindow);
        this.GenerateQuoteCommand = new DelegateCommand<object>(async _ => await GenerateQuote());
        // Cancels the shared token source that the current fetch, comparison or upload took its
        // token from.
        this.CancelQuoteGenerationCommand = new DelegateCommand<object>(_ => CancelTask());
        this.CompareDesignOptionCommand = new DelegateCommand<object>(async _ => await CompareDesignOptionAsync(), _ => CanGenerateMaterialDifference());
        this.RefreshDifferenceCommand = new DelegateCommand<object>(_ => RefreshDifference(), _ => CanGenerateMaterialDifference());
        this.RefreshMaterialFilterCommand = new DelegateCommand<object>(_ => RefreshMaterialFilter());
        this.SelectAllMaterialsCommand = new DelegateCommand<object>(_ => SelectClearAllMaterials(true), _ => CanExecuteSelectClearAllMaterials(true));
        this.ClearAllMaterialsCommand = new DelegateCommand<object>(_ => SelectClearAllMaterials(false), _ => this.CanExecuteSelectClearAllMaterials(false));
        this.SelectAllFloorsAndSheetsCommand = new DelegateCommand<object>(_ => SelectClearAllFloorsAndSheets(true), _ => CanExecuteSelectClearAllFloorsAndSheets(true));
        this.ClearAllFloorsAndSheetsCommand = new DelegateCommand<object>(_ => SelectClearAllFloorsAndSheets(false), _ => CanExecuteSelectClearAllFloorsAndSheets(false));
        this.SelectAllUnorderedChangeOrdersCommand = new DelegateCommand<object>(_ => SelectClearAllUnorderedChangeOrders(true), _ => CanExecuteSelectClearAllUnorderedChangeOrders(true));
        this.ClearAllUnorderedChangeOrdersCommand = new DelegateCommand<object>(_ => SelectClearAllUnorderedChangeOrders(false), _ => CanExecuteSelectClearAllUnorderedChangeOrders(false));
        this.SwitchBetweenCompareAndDiffViewCommand = new DelegateCommand<object>(_ => SwitchBetweenCompareAndDiffView(), _ => CanGenerateMaterialDifference());
        this.SwitchToInitialViewCommand = new DelegateCommand<object>(_ => SwitchBetweenCompareAndDiffView());
        this.ToggleCanEditOpportunityIdCommand = new DelegateCommand<object>(_ => this.CanEditOpportunityId = !this.CanEditOpportunityId);
        this.ToggleCanEditOpportunityOrProjectIdSearchCommand = new DelegateCommand<object>(_ => ToggleCanEditOpportunityOrProjectIdSearch());
        this.ToggleStateForChangeOpportunityHelperTextCommand = new DelegateCommand<object>(_ => this.ChangeOpportunityHelperTextIsOpen = !this.ChangeOpportunityHelperTextIsOpen);
        this.CompareWithSelectedRevisionCommand = new DelegateCommand<object>(CompareWithSelectedRevision);
        this.GenerateQuoteWithSelectedOpportunityCommand = new DelegateCommand<object>(GenerateQuoteWithSelectedOpportunity);
        this.GenerateChangeOrderWithSelectedOpportunityCommand = new DelegateCommand<object>(GenerateChangeOrderWithSelectedOpportunity);
        this.ExportMaterialDifferenceGridToCSVCommand = new DelegateCommand<object>(async _ => await this.ExportMaterialDifferenceToCSV());
        this.ExportAdditionalInformationToCSVCommand = new DelegateCommand<object>(async _ => await ExportAdditionalInformationToCSV());
        this.OpenLicensesAndServicesCommand = new DelegateCommand<object>(OpenLicensesAndServices);
        this.OpenQuoteCommand = new DelegateCommand<object>(OpenQuote);
        this.ShowQuoteInfoCommand = new DelegateCommand<object>(_ => ShowQuoteInfo());
    }

    #endregion

    #region Overriden methods

    /// <summary>
    /// Creates the SendQuoteManager that label validation, line-item thresholds and uploads all
    /// read. Floors starts as an empty collection, so InitializeFloorsAndSheetSelection always
    /// takes its filtering branch.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        this.sendQuoteManager = new SendQuoteManager(TelsaTraContainer.GetMemoryCacheService());
        this.quoteWindowOpenStopwatch = new Stopwatch();
        Floors = [];
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only events whose payload is a QuoteOrDiffModeType open the window, which lets
        // OpenQuoteWindow cast the payload directly. Closing is handled only when the modeless
        // dialog being closed is tagged QuoteView, the same tag used by PrepareDialog and
        // ClosePopupView.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OpenQuoteWindow, UICommunicationType.OpenQuoteWindow, args => args.Data is QuoteOrDiffModeType, false);
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnClosingQuoteWindow, UICommunicationType.ClosingModelessDialog, args => args.Data != null && args.Data.ToString() == "QuoteView", false);
    }

    protected override void OnDispose()
    {
        // UploadProgress is unsubscribed here as well as after every upload, and this happens
        // before the manager is disposed. The token source is disposed without being cancelled
        // first.
        if (this.sendQuoteManager != null)
        {
            this.sendQuoteManager.UploadProgress -= this.Quote_UploadProgress;
            this.sendQuoteManager.Dispose();
        }

        if (this.cancellationTokenSource != null)
        {
            this.cancellationTokenSource.Dispose();
            this.cancellationTokenSource = null;
        }

        base.OnDispose();
    }
    #endregion

    #region Properties

    public string QuoteLabel
    {
        get => this.quoteLabel;
        set
        {
            if (this.quoteLabel != value)
            {
                this.quoteLabel = value;
                // IsQuoteInfoValid depends on the label, so both notifications are raised
                // together.
                this.OnPropertyChanged(nameof(this.QuoteLabel));
                this.OnPropertyChanged(nameof(this.IsQuoteInfoValid));
            }
        }
    }

    /// <summary>
    /// True when the manager lists QuoteLabel, by property name, among its required properties. In
    /// that case IsQuoteInfoValid needs a non-blank label; otherwise any label, blank included, is
    /// valid.
    /// </summary>
    public bool IsQuoteLabelRequired => this.sendQuoteManager.GetRequiredProperties().Any(prop => string.Equals(prop, nameof(this.QuoteLabel)));

    public bool IsQuoteInfoValid => !this.IsQuoteLabelRequired || !string.IsNullOrWhiteSpace(this.QuoteLabel);

    /// <summary>
    /// Returns the current source, or makes a new one when none exists or the previous one was
    /// cancelled. A cancelled fetch, comparison or upload therefore never hands an
    /// already-cancelled token to the next operation. Every async call in this class reads its
    /// token through here at the moment it starts.
    /// </summary>
    private CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (this.cancellationTokenSource == null || this.cancellationTokenSource.IsCancellationRequested)
            {
                this.cancellationTokenSource = new CancellationTokenSource();
            }

            return this.cancellationTokenSource;
        }
    }

    /// <summary>
    /// Gets the upload progress of the quote.
    /// </summary>
    public double UploadProgress
    {
        get => this.uploadProgress;

        private set
        {
            if (value != this.uploadProgress)
            {
                this.uploadProgress = value;
                this.OnPropertyChanged(nameof(this.UploadProgress));
            }
        }
    }

    /// <summary>
    /// Can user go via Async quote flow.
    /// </summary>
    public bool UseAsyncQuoteFlow => this.sendQuoteManager.UseAsyncQuoteFlow();

    /// <summary>
    /// Gets current Quote generation status.
    /// </summary>
    public ActivityTaskStatus QuoteGenerationStatus
    {
        get => this.quoteGenerationStatus;
        private set
        {
            if (this.quoteGenerationStatus != value)
            {
                this.quoteGenerationStatus = value;
                this.OnPropertyChanged(nameof(this.QuoteGenerationStatus));
                // HeaderString switches to the success text once generation succeeds, so it is
                // re-raised together with the status.
                this.OnPropertyChanged(nameof(this.HeaderString));
            }
        }
    }

    /// <summary>
    /// Gets or sets the FetchDesignOptions task status.
    /// </summary>
    public ActivityTaskStatus FetchDesignOptionsStatus
    {
        get => this.fetchDesignOptionsStatus;
        set
        {
            if (this.fetchDesignOptionsStatus != value)
            {
                this.fetchDesignOptionsStatus = value;
                this.OnPropertyChanged(nameof(this.FetchDesignOptionsStatus));
            }
        }
    }

    /// <summary>
    /// Gets or sets the CompareDesignOptions task status.
    /// </summary>
    public ActivityTaskStatus CompareDesignOptionsStatus
    {
        get => this.compareDesignOptionsStatus;
        set
        {
            if (this.compareDesignOptionsStatus != value)
            {
                this.compareDesignOptionsStatus = value;
                this.OnPropertyChanged(nameof(this.CompareDesignOptionsStatus));
                // HeaderString is re-raised here as well, so the header follows comparison
                // progress.
                this.OnPropertyChanged(nameof(this.HeaderString));
            }
        }
    }

    public bool IsQuoteCompared
    {
	   get => this.isQuoteCompared;

	   set
	   {
		   if (this.isQuoteCompared != value)
		   {
			   this.isQuoteCompared = value;
                  this.OnPropertyChanged(nameof(this.IsQuoteCompared));
		   }
	   }
    }

    public string DesignOptionsFailureMessage
    {
        get => this.designOptionsFailureMessage;
        private set
        {
            if (this.designOptionsFailureMessage != value)
            {
                this.designOptionsFailureMessage = value;
                this.OnPropertyChanged(nameof(this.DesignOptionsFailureMessage));
            }
        }
    }

    public string FailureDetailsMessage
    {
        get => this.failureDetailsMessage;
        private set
        {
            if (this.failureDetailsMessage != value)
            {
                this.failureDetailsMessage = value;
                this.OnPropertyChanged(nameof(this.FailureDetailsMessage));
            }
        }
    }

    /// <summary>
    /// Gets or sets the approval description.
    /// </summary>
    public string Description
    {
        get => this.description;

        set
        {
            if (this.description != value)
            {
                this.description = value;
                this.OnPropertyChanged(nameof(this.Description));
                RaiseCanExecuteChanged(this.GenerateQuoteCommand);
            }
        }
    }

    /// <summary>
    /// Gets or sets the show only differences.
    /// </summary>
    public bool ShowOnlyDifferences
    {
        get => this.showOnlyDifferences;

        set
        {
            if (this.showOnlyDifferences != value)
            {
                this.showOnlyDifferences = value;
                this.OnPropertyChanged(nameof(this.ShowOnlyDifferences));
                // Records the toggle in analytics. The workflow is labelled Change Order only in
                // GenerateChangeOrderView and Generate Quote in every other mode.
                DaldeVoUtilities.LogAppCenterEvent("Show Diff Only Selected", new Dictionary<string, string>() { { "From Workflow", this.currentQuoteOrDiffModeType == QuoteOrDiffModeType.GenerateChangeOrderView ? "Change Order" : "Generate Quote" }, { "Show Diff Only Selected", this.showOnlyDifferences ? "Yes" : "No" } });
            }
        }
    }

    /// <summary>
    /// Gets the DisplayPerFloor.
    /// </summary>
    public bool DisplayPerFloor
    {
        // Only grouping by Category gives a flat list. Every other ReportGroupBy value is treated
        // as per-floor when differences are grouped and exported.
        get => this.SelectedGroupBy != ReportGroupBy.Category;
    }

    /// <summary>
    /// Gets or sets the selected group by option.
    /// </summary>
    public ReportGroupBy SelectedGroupBy
    {
        get => this.selectedGroupBy;

        set
        {
            if (this.selectedGroupBy != value)
            {
                this.selectedGroupBy = value;
                this.OnPropertyChanged(nameof(this.SelectedGroupBy));
                // The category map computes the line-item count from floors, materials and
                // grouping, so a grouping change re-raises the count and both threshold flags. For
                // example, with a warning threshold of 500 and an error threshold of 1000, a count
                // of 600 shows only the warning and 1200 shows only the error.
                this.OnPropertyChanged(nameof(this.LineItemsSelectedCount));
                this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
                this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
            }
        }
    }

    /// <summary>
    /// Gets the group by types.
    /// </summary>
    public ReadOnlyCollection<ReportGroupBy> GroupByTypes
    {
        // Built fresh on every read. It holds all ReportGroupBy values except None, ordered by
        // GetSortingOrder rather than by declaration order.
        get => Enum.GetValues(typeof(ReportGroupBy)).Cast<ReportGroupBy>().Where(type => type != ReportGroupBy.Unknown).OrderBy(type => type.GetSortingOrder()).ToList().AsReadOnly();
    }

    /// <summary>
    /// Gets or sets the material difference data.
    /// </summary>
    public IEnumerable<MaterialDifference> MaterialDifferenceData
    {
        get => this.materialDifferenceData;

        private set
        {
            this.materialDifferenceData = value;
            // Unless a blanket revision is being compared for a change order, every incoming item
            // with a non-zero released quantity has it set to zero. The released-quantity column
            // therefore only carries numbers in the blanket case. Unlike most setters here, this
            // one assigns and notifies even when the value has not changed.
            if (this.materialDifferenceData != null && !this.IsBlanketSelectedForChangeOrder)
            {
                this.materialDifferenceData.Where(x => x.TargetReleasedQuantity != 0).ForEach(x => x.TargetReleasedQuantity = 0);
            }

            this.OnPropertyChanged(nameof(this.MaterialDifferenceData));
            // The OQT-model flag and the per-floor display both depend on the data, so they are
            // re-raised with it.
            this.OnPropertyChanged(nameof(this.IsOQTModelPresentInDiff));
            OnPropertyChanged(nameof(DisplayPerFloor));
        }
    }

    /// <summary>
    /// Gets the design option data.
    /// </summary>
    public OqtQuoteProjectData OqtQuoteProjectData
    {
        get => this.oqtQuoteProjectData;
        private set
        {
            if (this.oqtQuoteProjectData != value)
            {
                this.oqtQuoteProjectData = value;
                // Any new value, null included, marks the fetch as Succeeded. Callers that clear
                // the data set FetchDesignOptionsStatus back to Unknown right afterwards, and a
                // failed fetch sets Failed in its catch block.
                this.FetchDesignOptionsStatus = ActivityTaskStatus.Succeeded;
                this.OnPropertyChanged(nameof(this.OqtQuoteProjectData));
                this.OnPropertyChanged(nameof(this.OpportunitiesWithRevisions));
                this.OnPropertyChanged(nameof(this.OpportunitiesWithNonBlanketTypeRevisions));
                this.OnPropertyChanged(nameof(this.OpportunitiesWithoutRevisions));
                this.OnPropertyChanged(nameof(this.QuoteRevisionDatas));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether Material Difference can be fetched.
    /// </summary>
    public bool CanFetchMaterialDifference
    {
        get => this.canFetchMaterialDifference;
        private set
        {
            // Raises the notification even when the value is unchanged, unlike most setters in
            // this class.
            this.canFetchMaterialDifference = value;
            this.OnPropertyChanged("CanFetchMaterialDifference");
        }
    }

    /// <summary>
    /// Gets the opportunities with at least one revision.
    /// </summary>
    public IEnumerable<OqtQuoteOpportunityData> OpportunitiesWithRevisions => this.OqtQuoteProjectData?.Opportunities?.Where(opp => opp.Revisions != null && opp.Revisions.Any());

    /// <summary>
    /// Gets the OpportunitiesWithNonBlanketTypeRevisions.
    /// </summary>
    public IEnumerable<OqtQuoteOpportunityData> OpportunitiesWithNonBlanketTypeRevisions => this.OpportunitiesWithRevisions?.Where(opp => opp.Revisions.Any(revision => revision.RevisionType != RevisionType.BL)).Select(opportunity => new OqtQuoteOpportunityData
    {
        OpportunityId = opportunity.OpportunityId,
        OpportunityName = opportunity.OpportunityName,
        QuoteId = opportunity.QuoteId,
        Revisions = opportunity.Revisions.Where(revision => revision.RevisionType != RevisionType.BL).ToList()
    });

    /// <summary>
    /// Gets the opportunities without any revision.
    /// </summary>
    public IEnumerable<OqtQuoteOpportunityData> OpportunitiesWithoutRevisions => this.OqtQuoteProjectData?.Opportunities?.Where(opp => opp.Revisions == null || !opp.Revisions.Any());

    /// <summary>
    /// Gets the quote revision.
    /// </summary>
    public IEnumerable<OqtQuoteRevisionData> QuoteRevisionDatas => this.OqtQuoteProjectData?.Opportunities?.Where(opp => opp.Revisions != null).SelectMany(opp => opp.Revisions);

    /// <summary>
    /// Gets the selected quote ID.
    /// </summary>
    public string SelectedQuoteID => this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault(opportuntiy => opportuntiy.OpportunityId == this.OpportunityId).QuoteId;

    /// <summary>
    /// Gets a value indicating whether opportunity without revision.
    /// </summary>
    public bool IsOpportunityWithoutRevision => this.OpportunitiesWithoutRevisions?.Any(oppy => oppy.OpportunityId == this.OpportunityId) ?? false;

    /// <summary>
    /// A search made only of digits is treated as a project ID, and anything else as an opportunity
    /// ID. A null search gives false. The OpportunityId setter rejects all-digit values for the
    /// same reason.
    /// </summary>
    public bool IsProjectIdSearched => this.OpportunityOrProjectIdSearch?.All(char.IsDigit) == true;

    /// <summary>
    /// Gets or sets the selected quote revision.
    /// </summary>
    public OqtQuoteRevisionData SelectedQuoteRevisionData
    {
        get => this.selectedQuoteRevisionData;

        set
        {
            if (this.selectedQuoteRevisionData != value)
            {
                // Selecting a revision also adopts its opportunity. Through OnOpportunityIdChanged
                // this locks opportunity editing and rebuilds the unordered change-order filters
                // before the revision-change handling runs. Setting null leaves the opportunity as
                // it was.
                this.selectedQuoteRevisionData = value;
                if (this.selectedQuoteRevisionData != null)
                {
                    this.OpportunityId = this.selectedQuoteRevisionData.OpportunityId;
                }

                this.OnSelectedQuoteRevisionDataChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets SelectedChangeOrderData.
    /// </summary>
    public OqtQuoteRevisionData SelectedChangeOrderData
    {
        get => this.selectedChangeOrderData;
        set
        {
            if (this.selectedChangeOrderData != value)
            {
                // Also switches OpportunityId to the change order's opportunity; null leaves the
                // opportunity unchanged. GetUploadQuoteDataParameters reads this as the parent
                // revision for change orders and updates.
                this.selectedChangeOrderData = value;
                if (this.selectedChangeOrderData != null)
                {
                    this.OpportunityId = this.selectedChangeOrderData.OpportunityId;
                }

                this.OnPropertyChanged(nameof(this.SelectedChangeOrderData));
            }
        }
    }

    /// <summary>
    /// Gets the material difference header.
    /// </summary>
    public string MaterialDifferenceTargetHeader
    {
        get
        {
            // A normal revision shows its design option name, the word Rev and the revision ID, so
            // Option A with RevisionId 3 gives Option A Rev 3. A blanket shows just its design
            // option name. It shows the localized change-order quantity header instead when it is
            // compared for a change order with at least one unordered change order ticked.
            var designOptionName = string.Empty;

            if (this.SelectedQuoteRevisionData != null)
            {
                designOptionName = this.SelectedQuoteRevisionData.DesignOptionName + " Rev " + this.SelectedQuoteRevisionData.RevisionId;

                if (this.SelectedQuoteRevisionData.RevisionType == RevisionType.BL)
                {
                    designOptionName = this.IsBlanketSelectedForChangeOrder && this.AnyChangeOrderFilterSelected
                        ? ViewModelBase.languageManager.GetString(I18NStringKey.QVM_ChangeOrderQtyHeader)
                        : this.SelectedQuoteRevisionData.DesignOptionName;
                }
            }

            return designOptionName;
        }
    }

    /// <summary>
    /// Gets the material difference sub header.
    /// </summary>
    public string MaterialDifferenceTargetSubHeader
    {
        get
        {
            // Defaults to the localized revision label. For a blanket it becomes the
            // corresponding-revision quantity text in the ticked change-order case, and otherwise
            // the blanket's own design option description.
            var designOptionDescription = ViewModelBase.languageManager.GetString(I18NStringKey.QVM_Revision);

            if (this.SelectedQuoteRevisionData?.RevisionType == RevisionType.BL)
            {
                designOptionDescription = this.IsBlanketSelectedForChangeOrder && this.AnyChangeOrderFilterSelected
                    ? ViewModelBase.languageManager.GetString(I18NStringKey.QVM_CorrespondingRevQty)
                    : this.SelectedQuoteRevisionData?.DesignOptionDescription;
            }

            return designOptionDescription;
        }
    }

    /// <summary>
    /// Gets the tool tip for Material Diff Target Header.
    /// </summary>
    public string MaterialDiffTargetHeaderToolTip
    {
        get
        {
            var toolTipText = string.Empty;

            // Built only for a blanket compared for a change order. The first part is a localized
            // heading followed by the current opportunity's ordered non-blanket revision IDs, so
            // revisions 1 and 2 give the heading, a new line and 1, 2. When unordered change
            // orders are ticked, their heading and IDs follow on new lines, even if the first part
            // is empty.
            if (this.IsBlanketSelectedForChangeOrder)
            {
                var selectedOpportunity = this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault(opportuntiy => opportuntiy.OpportunityId == this.OpportunityId);
                if (selectedOpportunity != null)
                {
                    toolTipText = string.Join(", ", selectedOpportunity.Revisions
                        .Where(rev => rev.RevisionType != RevisionType.BL && rev.Status == OrderStatus.Ordered)
                        .Select(rev => rev.RevisionId));
                    if (!string.IsNullOrWhiteSpace(toolTipText))
                    {
                        toolTipText = ViewModelBase.languageManager.GetString(I18NStringKey.OrderedRevision) + Environment.NewLine + toolTipText;
                    }
                }

                if (this.AnyChangeOrderFilterSelected)
                {
                    toolTipText = toolTipText + Environment.NewLine + ViewModelBase.languageManager.GetString(I18NStringKey.UnorderedChangeOrders) + Environment.NewLine + string.Join(", ", this.UnorderedChangeOrderRevisions.Where(changeOrderRev => changeOrderRev.IsIncluded).Select(changeOrderRev => changeOrderRev.RevisionId));
                }
            }

            return toolTipText;
        }
    }

    /// <summary>
    /// Gets the failure message.
    /// </summary>
    public string FailureMessage
    {
        get => this.failureMessage;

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

    /// <summary>
    /// Gets or sets the material filters.
    /// </summary>
    public ObservableCollection<DesignOptionQuoteFilterDto> MaterialFilters { get; private set; }

    /// <summary>
    /// Gets or sets the floor filters.
    /// </summary>
    public ObservableCollection<DesignOptionQuoteFilterDto> Floors { get; private set; }

    /// <summary>
    /// Filter rows for the current opportunity's unordered change orders.
    /// InitializeUnorderedChangeOrderRevisions rebuilds the list, and
    /// ResetUnorderedChangeOrderFilters sets it to null.
    /// </summary>
    public ObservableCollection<RevisionFilterDto> UnorderedChangeOrderRevisions { get; private set; }

    /// <summary>
    /// True when at least one change-order row is ticked. It controls the blanket headers, the
    /// tooltip and whether change-order revision IDs are sent.
    /// </summary>
    public bool AnyChangeOrderFilterSelected => UnorderedChangeOrderRevisions.Any(changeOrderRev => changeOrderRev.IsIncluded);

    /// <summary>
    /// Written only by OpenQuoteWindow, so it keeps the opening mode while the current mode
    /// changes.
    /// </summary>
    public QuoteOrDiffModeType InitialQuoteOrDiffModeType { get => this.initialQuoteOrDiffModeType; private set { if (this.initialQuoteOrDiffModeType != value) { this.initialQuoteOrDiffModeType = value; this.OnPropertyChanged(nameof(this.InitialQuoteOrDiffModeType)); } } }

    /// <summary>
    /// True when the window was opened straight into the diff view, skipping opportunity and
    /// revision selection.
    /// </summary>
    public bool SkippedOpportunitySelection => this.initialQuoteOrDiffModeType == QuoteOrDiffModeType.DiffView;

    /// <summary>
    /// HeaderString reads this mode, so it is re-raised whenever the mode changes.
    /// </summary>
    public QuoteOrDiffModeType CurrentQuoteOrDiffModeType { get => this.currentQuoteOrDiffModeType; private set { if (this.currentQuoteOrDiffModeType != value) { this.currentQuoteOrDiffModeType = value; this.OnPropertyChanged(nameof(this.CurrentQuoteOrDiffModeType)); this.OnPropertyChanged(nameof(this.HeaderString)); } } }

    /// <summary>
    /// Gets or sets the opportunity id search.
    /// </summary>
    public string OpportunityOrProjectIdSearch
    {
        get => this.opportunityOrProjectIdSearch;

        set
        {
            // Input is trimmed before the comparison, so spaces around the same ID do not start a
            // new search. Clearing the text drops the fetched project and the selected revision.
            // Any other change starts a fresh revision fetch through ResetQuoteRevisions.
            value = value?.Trim();
            if (this.opportunityOrProjectIdSearch != value)
            {
                this.opportunityOrProjectIdSearch = value;
                this.OnPropertyChanged(nameof(this.OpportunityOrProjectIdSearch));
                this.OnPropertyChanged(nameof(this.IsProjectIdSearched));
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.OqtQuoteProjectData = null;
                    this.FetchDesignOptionsStatus = ActivityTaskStatus.Unknown;
                    this.SelectedQuoteRevisionData = null;
                }
                else
                {
                    this.ResetQuoteRevisions();
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the opportunity id.
    /// </summary>
    public string OpportunityId
    {
        // Stored on the project's quotation details rather than in this view model, so the value
        // is shared with the project and survives closing the window.
        get => ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId;
        set
        {
            // Blank or all-digit values are rejected with an exception, because all-digit text is
            // the project ID form. Callers must pass an opportunity ID taken from fetched data.
            if (string.IsNullOrWhiteSpace(value) || value.All(char.IsDigit))
            {
                throw new ArgumentNullException(nameof(this.OpportunityId));
            }

            if (this.OpportunityId != value)
            {
                // The change handler runs only for a different value, so reselecting a revision of
                // the same opportunity keeps the existing change-order ticks.
                ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId = value;
                this.OnPropertyChanged(nameof(this.OpportunityId));
                this.OnOpportunityIdChanged();
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether opportunity ID can be changed.
    /// </summary>
    public bool CanEditOpportunityId
    {
        get => this.canEditOpportunityId;

        private set
        {
            if (this.canEditOpportunityId != value)
            {
                this.canEditOpportunityId = value;
                this.OnPropertyChanged(nameof(this.CanEditOpportunityId));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether opportunity ID search can be changed.
    /// </summary>
    public bool CanEditOpportunityOrProjectIdSearch
    {
        get => this.canEditOpportunityOrProjectIdSearch;

        set
        {
            if (this.canEditOpportunityOrProjectIdSearch != value)
            {
                this.canEditOpportunityOrProjectIdSearch = value;
                this.OnPropertyChanged(nameof(this.CanEditOpportunityOrProjectIdSearch));
            }
        }
    }

    public bool ChangeOpportunityHelperTextIsOpen
    {
        get => this.changeOpportunityHelperTextIsOpen;
        set
        {
            if (this.changeOpportunityHelperTextIsOpen != value)
            {
                this.changeOpportunityHelperTextIsOpen = value;
                this.OnPropertyChanged(nameof(this.ChangeOpportunityHelperTextIsOpen));
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether OQT Model is present in Material Difference.
    /// </summary>
    public bool IsOQTModelPresentInDiff
    {
        get
        {
            var IsOQTModelPresent = false;
            // False while there is no comparison result; otherwise true if any row is flagged as
            // an OQT model.
            if (this.MaterialDifferenceData != null)
            {
                IsOQTModelPresent = this.MaterialDifferenceData.Any(diff => diff.IsOQTModel);
            }

            return IsOQTModelPresent;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether OQT Model is shown.
    /// </summary>
    public bool ShowOQTModels
    {
        get => this.showOQTModels;
        set
        {
            // Raises even when the value is unchanged. OpenQuoteWindow sets it to true on every
            // open.
            this.showOQTModels = value;
            this.OnPropertyChanged(nameof(this.ShowOQTModels));
        }
    }

    /// <summary>
    /// True only for a blanket revision outside ExistingQuoteRevisionView. This is the change-order
    /// comparison case that keeps released quantities, sends ticked change orders and adds
    /// change-order columns to the CSV.
    /// </summary>
    public bool IsBlanketSelectedForChangeOrder => this.InitialQuoteOrDiffModeType != QuoteOrDiffModeType.ExistingQuoteRevisionView && this.SelectedQuoteRevisionData?.RevisionType == RevisionType.BL;
    /// <summary>
    /// Gets whether all the material filters are selected.
    /// </summary>
    public bool AreAllMaterialFiltersSelected => this.MaterialFilters.All(category => category.IsIncluded.HasValue && category.IsIncluded.Value);

    /// <summary>
    /// Gets the number of selected line items.
    /// </summary>
    public int LineItemsSelectedCount => Singleton<ModelToCategoryMap>.Instance.GetCount(new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy));

    /// <summary>
    /// Gets the warning threshold for the number of line items.
    /// </summary>
    public int LineItemsWarningThreshold => this.sendQuoteManager.LineItemsWarningThreshold;

    /// <summary>
    /// Gets the maximum error threshold for the number of line items.
    /// </summary>
    public int LineItemsErrorThreshold => this.sendQuoteManager.LineItemsErrorThreshold;

    /// <summary>
    /// Gets if a warning should be displayed to the user for the number of line items.
    /// </summary>
    public bool ShouldDisplayLineItemsWarning => this.LineItemsSelectedCount > this.LineItemsWarningThreshold && !(this.LineItemsSelectedCount > this.LineItemsErrorThreshold);

    /// <summary>
    /// Gets if the number of line items will cause the quote to not be generated.
    /// </summary>
    public bool ShouldDisplayLineItemsError => this.LineItemsSelectedCount > this.LineItemsErrorThreshold;

    /// <summary>
    /// Gets whether all the floor filters are selected.
    /// </summary>
    public bool AreAllFloorFiltersSelected => this.Floors.All(floor => floor.IsIncluded.HasValue && floor.IsIncluded.Value);

    /// <summary>
    /// Gets the text for the header.
    /// </summary>
    public string HeaderString
    {
        get
        {
            // Any mode other than DiffView shows the quote-option title. In DiffView, a successful
            // generation shows the generation success message. A view that was skipped to without
            // comparing (IsQuoteCompared false) shows the skipped-comparison text. Otherwise the
            // material-difference grid header is used.
            string text;
            if (this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.DiffView)
            {
                text = ViewModelBase.languageManager.GetString(I18NStringKey.QVM_QuoteOption);
            }
            else if (this.QuoteGenerationStatus == ActivityTaskStatus.Succeeded)
            {
                text = this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.GenerateChangeOrderView ? ViewModelBase.languageManager.GetString(I18NStringKey.GenerateChangeOrderSuccessMessage) : ViewModelBase.languageManager.GetString(I18NStringKey.QuoteGenerationSuccessMessage);
            }
            else if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.ExistingQuoteRevisionView || this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.UpdateQuoteView)
            {
                text = ViewModelBase.languageManager.GetString(I18NStringKey.FullQuote);
            }
            else if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.DiffView && !this.IsQuoteCompared)
            {
                text = ViewModelBase.languageManager.GetString(I18NStringKey.QVM_SkipedQuoteComparision);
            }
            else
            {
                text = ViewModelBase.languageManager.GetString(I18NStringKey.MaterialDifferenceGridHeader);
            }

            return text;
        }
    }

    /// <summary>
    /// Line-item errors from the last upload, held by the manager, which stays null until
    /// Initialize runs. The additional-information CSV export writes one row per entry.
    /// </summary>
    public ObservableCollection<DomainObjects.ErrorResponse> ErrorResponses
    {
        get => this.sendQuoteManager?.ErrorResponses;
    }

    /// <summary>
    /// Resolved from the service container on every access rather than cached.
    /// </summary>
    private IChangeOrderDataService ChangeOrderDataService => PlaceDataServicesContainer.GetChangeOrderDataService();

    public UploadQuoteResult QuoteGenerationResult
    {
        get
        {
            return this.quoteGenerationResult;
        }
        set
        {
            this.quoteGenerationResult = value;
            this.OnPropertyChanged(nameof(this.QuoteGenerationResult));
        }
    }

    /// <summary>
    /// The opportunity field is shown only when the manager lists OpportunityId among its required
    /// properties.
    /// </summary>
    public bool ShowOpportunityId => this.sendQuoteManager.GetRequiredProperties().Any(p => string.Equals(p, nameof(this.OpportunityId)));

    /// <summary>
    /// Shown only when the current user's flag checked here is false and the analytics manager
    /// reports custom devices. OnSuccessfulQuoteCreation re-raises it after an upload.
    /// </summary>
    public bool ShowCustomDeviceNote => !UserManager.Instance.GetCurrentUser().IsBelridorUser && Singleton<QuoteAnalyticsManager>.Instance.HasCustomDevices;

    public ActivityTaskStatus ExportToCSVStatus
    {
        get => this.exportToCSVStatus;
        set { this.exportToCSVStatus = value; this.OnPropertyChanged("ExportToCSVStatus"); }
    }

    public string LastRefreshedTimestamp
    {
        get { return this.lastRefreshedTimestamp; }
        set { this.lastRefreshedTimestamp = value; this.OnPropertyChanged("LastRefreshedTimestamp"); }
    }
    /// <summary>
    /// Created in Initialize. Several properties read it directly, so they need Initialize to have
    /// run.
    /// </summary>
    private SendQuoteManager sendQuoteManager;

    private UploadQuoteResult quoteGenerationResult;

    #endregion

    #region Command Methods

    private void OpenLicensesAndServices(object parameter)
    {
        var dialogHandle = this.PrepareDialog("LicensesAndServicesView");
        this.ShowViewAsModalDialog(dialogHandle, true, ViewModelBase.languageManager.GetString(I18NStringKey.ApplyingLicensesTitle));
    }

    /// <summary>
    /// Opens the URL from the last upload result. QuoteGenerationResult is set only after an upload
    /// finishes.
    /// </summary>
    private void OpenQuote(object parameter)
    {
        QuantumResiUtilities.StartProcessWithURL(this.QuoteGenerationResult.QuoteUrl, null);
    }

    private void ShowQuoteInfo()
    {
        var dialogHandle = this.PrepareDialog("QuoteInfoView");
        this.ShowViewAsModalDialog(dialogHandle, true, ViewModelBase.languageManager.GetString(I18NStringKey.GeneratingQuote));
    }

    private void LogAppCenterEvent(string eventName, string eventPropertyName, string eventPropertyValue) => DaldeVoUtilities.LogAppCenterEvent(eventName, new Dictionary<string, string>() { { eventPropertyName, eventPropertyValue } });

    /// <summary>
    /// When a comparison result exists, changing the revision discards it, clears the shared
    /// model-to-category map and rebuilds the material filters from scratch. Header texts, the
    /// blanket flag and the compare and refresh commands all depend on the selected revision, so
    /// they are re-raised afterwards.
    /// </summary>
    private void OnSelectedQuoteRevisionDataChanged()
    {
        if (this.MaterialDifferenceData != null)
        {
            this.MaterialDifferenceData = null;
            Singleton<ModelToCategoryMap>.Cleanup();
            this.ResetMaterialFilters();
            this.InitializeMaterialFilterSelection();
        }

        this.OnPropertyChanged(nameof(this.SelectedQuoteRevisionData));
        this.RaiseCanExecuteChanged(this.CompareDesignOptionCommand);
        this.OnPropertyChanged(nameof(this.MaterialDifferenceTargetHeader));
        this.OnPropertyChanged(nameof(this.MaterialDifferenceTargetSubHeader));
        this.OnPropertyChanged(nameof(this.MaterialDiffTargetHeaderToolTip));
        this.OnPropertyChanged(nameof(this.IsBlanketSelectedForChangeOrder));
        this.RaiseCanExecuteChanged(this.RefreshDifferenceCommand);
    }

    /// <summary>
    /// A new opportunity locks the ID field and rebuilds the unordered change-order filters before
    /// the quote ID and no-revision flags are re-raised. Outside GenerateChangeOrderView an
    /// analytics event records the screen. It is named Diff View when a comparison result exists
    /// and Generate Quote otherwise.
    /// </summary>
    private void OnOpportunityIdChanged()
    {
        this.CanEditOpportunityId = false;
        this.InitializeUnorderedChangeOrderRevisions();
        this.OnPropertyChanged(nameof(this.SelectedQuoteID));
        this.OnPropertyChanged(nameof(this.IsOpportunityWithoutRevision));
        if (this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.GenerateChangeOrderView)
        {
            var currentMode = "Compare";
            if (this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.ExistingQuoteRevisionView || this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.UpdateQuoteView)
            {
                if (this.MaterialDifferenceData != null)
                {
                    currentMode = "Diff View";
                }
                else
                {
                    currentMode = "Generate Quote";
                }
            }

            this.LogAppCenterEvent("Opportunity ID Entered", "From Screen", currentMode);
        }
    }

    private async Task CompareDesignOptionAsync()
    {
        // The main window is disabled before any work starts. GenerateMaterialDifference clears it
        // again in its finally block.
        this.RaiseEventToDisableMainWindow(true);
        if (this.currentQuoteOrDiffModeType != QuoteOrDiffModeType.GenerateChangeOrderView)
        {
            this.CurrentQuoteOrDiffModeType = QuoteOrDiffModeType.DiffView;
        }

        // Needs a selected revision, which the command's can-execute predicate and
        // CompareWithSelectedRevision both ensure. The revision type is logged as Change Order,
        // Blanket or Quote Revision. QuoteGenerationStatus is reset so HeaderString no longer
        // shows an earlier success.
        var selectedRevisionType = this.SelectedQuoteRevisionData.RevisionType == RevisionType.C ? "Change Order" : this.SelectedQuoteRevisionData.RevisionType == RevisionType.BL ? "Blanket" : "Quote Revision";
        this.LogAppCenterEvent("Quote File Comparision", "File Compared With", selectedRevisionType);
        this.LogAppCenterEvent("Skip Quote Comparision", "Skip Quote Comparision", "No");
        this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
        await this.GenerateMaterialDifference();
    }

    private void CompareWithSelectedRevision(object obj)
    {
        // Clicking a revision always enables difference fetching. Outside GenerateChangeOrderView
        // the revision becomes the comparison target. In UpdateQuoteView its description is also
        // copied into Description, and a change order there is compared through its opportunity's
        // blanket with the view switched. Every other case compares directly with the revision. In
        // GenerateChangeOrderView the clicked revision is stored as the change order and compared
        // against the blanket.
        if (obj is OqtQuoteRevisionData revision)
        {
            this.CanFetchMaterialDifference = true;
            if (this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.GenerateChangeOrderView)
            {
                this.RefreshDiffAndQuoteGenerationView();
                this.SelectedQuoteRevisionData = revision;
                if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.UpdateQuoteView)
                {
                    this.Description = revision.DesignOptionDescription;
                    if (this.SelectedQuoteRevisionData.RevisionType == RevisionType.C)
                    {
                        this.SelectedChangeOrderData = revision;
                        // CompareWithBlanketAsync replaces SelectedQuoteRevisionData with the
                        // current opportunity's blanket revision. After this path the selected
                        // revision is the blanket, and the change order is kept in
                        // SelectedChangeOrderData.
                        UtilityFunctions.RunAsyncMethod(this.CompareWithBlanketAsync());
                        this.SwitchBetweenCompareAndDiffView();
                    }
                    else
                    {
                        UtilityFunctions.RunAsyncMethod(this.CompareDesignOptionAsync());
                    }
                }
                else
                {
                    UtilityFunctions.RunAsyncMethod(this.CompareDesignOptionAsync());
                }
            }
            else
            {
                this.RefreshDiffAndQuoteGenerationView();
                this.SelectedChangeOrderData = revision;
                UtilityFunctions.RunAsyncMethod(this.CompareWithBlanketAsync());
                this.SwitchBetweenCompareAndDiffView();
            }
        }
    }

    /// <summary>
    /// Starts a quote for an opportunity without comparing. Any result is cleared, the opportunity
    /// adopted and the view switched to DiffView with IsQuoteCompared false. Fetching is then
    /// disabled, so a later refresh only rebuilds the design option DTO.
    /// </summary>
    private void GenerateQuoteWithSelectedOpportunity(object obj)
    {
        if (obj is OqtQuoteOpportunityData opportunity)
        {
            this.MaterialDifferenceData = null;
            this.RefreshDiffAndQuoteGenerationView();
            this.OpportunityId = opportunity.OpportunityId;
            this.SwitchBetweenCompareAndDiffView();
            this.CanFetchMaterialDifference = false;
        }
    }

    private void GenerateChangeOrderWithSelectedOpportunity(object obj)
    {
        // Adopts the opportunity, compares its blanket revision in the background, switches the
        // view and re-enables difference fetching. The opportunity is passed explicitly so the
        // blanket lookup uses it rather than the stored ID.
        if (obj is OqtQuoteOpportunityData opportunity)
        {
            this.RefreshDiffAndQuoteGenerationView();
            this.OpportunityId = opportunity.OpportunityId;
            UtilityFunctions.RunAsyncMethod(this.CompareWithBlanketAsync(opportunity));
            this.SwitchBetweenCompareAndDiffView();
            this.CanFetchMaterialDifference = true;
        }
    }

    /// <summary>
    /// Clears the earlier failure text and both statuses so the header and status panels start
    /// blank before a new comparison or switch.
    /// </summary>
    private void RefreshDiffAndQuoteGenerationView()
    {
        this.FailureMessage = null;
        this.CompareDesignOptionsStatus = ActivityTaskStatus.Unknown;
        this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
    }

    private void RefreshDifference()
    {
        UtilityFunctions.RunAsyncMethod(this.RefreshDifferenceAsync());
    }

    /// <summary>
    /// Floors and sheets are re-read from the project before comparing, so changes made since the
    /// window opened are picked up. The timestamp is set after the comparison ends, whether it
    /// succeeded or failed.
    /// </summary>
    private async Task RefreshDifferenceAsync()
    {
        this.RaiseEventToDisableMainWindow(true);
        this.RefreshDiffAndQuoteGenerationView();
        this.InitializeFloorsAndSheetSelection();

        await this.RefreshMaterialDifference();
        this.LastRefreshedTimestamp = DateTime.Now.ToString(this.lastRefreshedTimestampFormat);
        var selectedSheets = this.Floors.SelectMany(f => f.Children);
        // A floor whose IsIncluded is null counts in Floors Selected and also in Floors
        // Deselected. A sheet with a null IsIncluded counts in neither sheet figure.
        DaldeVoUtilities.LogAppCenterEvent("Refresh Compare Diff Options", new Dictionary<string, string>()
        {
            {
                "From Workflow", this.currentQuoteOrDiffModeType == QuoteOrDiffModeType.GenerateChangeOrderView ? "Change Order" : "Generate Quote"
            },
            {
                "Total Floors", this.Floors.Count.ToString()
            },
            {
                "Floors Selected", this.Floors.Count(f => (f.IsIncluded ?? true)).ToString()
            },
            {
                "Floors Deselected", this.Floors.Count(f => !(f.IsIncluded ?? false)).ToString()
            },
            {
                "Sheets Selected", selectedSheets.Count(s => s.IsIncluded ?? false).ToString()
            },
            {
                "Sheets Deselected", selectedSheets.Count(s => !(s.IsIncluded ?? true)).ToString()
            }
        });
    }

    /// <summary>
    /// Clears the shared category map and refills the material filters. Rows whose names are still
    /// in the map keep their ticks.
    /// </summary>
    private void RefreshMaterialFilter()
    {
        Singleton<ModelToCategoryMap>.Cleanup();
        this.InitializeMaterialFilterSelection();
    }

    private async Task RefreshMaterialDifference()
    {
        // The result is cleared first, so the grid empties and the dependent flags are re-raised
        // while the new comparison runs.
        this.MaterialDifferenceData = null;
        await this.GenerateMaterialDifference();
    }

    private async Task GenerateMaterialDifference()
    {
        try
        {
            // The work runs on a thread-pool task. Afterwards FillMaterialFilters is dispatched to
            // the UI thread, because it replaces collections bound to the view.
            await Task.Run(async () =>
            {
                // With no material filters at all and fetching enabled there is nothing to
                // compare. A not-found failure is raised and reported through
                // SetComparisonFailureErrorMessage.
                if (!this.MaterialFilters.Any() && this.CanFetchMaterialDifference)
                {
                    throw new ServiceRequestFailureException(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoFiltersTheApplication), ServiceRequestFailureType.ResourceNotFound);
                }

                this.CompareDesignOptionsStatus = ActivityTaskStatus.InProgress;
                // The shared map is cleared before the DTO is built. The filter snapshot reflects
                // floors, materials and grouping as they stand at this moment.
                Singleton<ModelToCategoryMap>.Cleanup();
                var filters = new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy);
                var designOptionDto = await this.CreateDesignOptionDto(filters);
                // Without fetching, only the DTO is built and then dropped, yet the status still
                // ends as Succeeded.
                if (this.CanFetchMaterialDifference)
                {
                    await this.FetchMaterialDifference(designOptionDto, filters);
                }

                this.CompareDesignOptionsStatus = ActivityTaskStatus.Succeeded;
                this.FailureMessage = null;
            });

            UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, this.FillMaterialFilters);
        }
        catch (Exception exception)
        {
            // Any failure, cancellation through the shared token included, marks the comparison
            // Failed, empties the result and sets the failure text. The main window is cleared in
            // finally in every case.
            this.CompareDesignOptionsStatus = ActivityTaskStatus.Failed;
            this.MaterialDifferenceData = null;
            Log.LogError(exception);
            this.SetComparisonFailureErrorMessage(exception);
        }
        finally
        {
            this.RaiseEventToClearMainWindow(true);
        }
    }

    private async Task<DesignOptionDto> CreateDesignOptionDto(DesignOptionQuoteFilters filters)
    {
        var designOptionDto = await PlaceDataServicesContainer.GetDesignOptionDataService().CreateDesignOptionDtoAsync(this.CancellationTokenSource.Token, "", filters);
        return designOptionDto;
    }

    private async Task FetchMaterialDifference(DesignOptionDto designOptionDto, DesignOptionQuoteFilters filters)
    {
        // The selected revision supplies the target RID, revision type and design option ID, so a
        // revision must be selected before this runs. Change-order revision IDs are sent only for
        // a blanket compared with ticked unordered change orders, and null otherwise. The
        // calculator's BOM differences become display rows, which pass through the
        // MaterialDifferenceData setter and its released-quantity rule.
        var parameters = new DifferenceRequestDataParameters()
        {
            DesignOptionDto = designOptionDto,
            RevisionRID = this.SelectedQuoteRevisionData.RevisionRID,
            RevisionType = this.SelectedQuoteRevisionData.RevisionType,
            TargetDesignOptionId = this.SelectedQuoteRevisionData.DesignOptionId,
            ChangeOrderRevisionIds = this.GetSelectedUnorderedChangeOrderRevisionIds(),
            FilterDtos = filters
        };
        var designOptionDifferencErxpons = await Singleton<DesignOptionDifferenceCalculator>.Instance.GetDifferencesWithLatestDesignOption(parameters, this.CancellationTokenSource.Token);
        this.MaterialDifferenceData = PlaceDataServicesContainer.GetQuotesMaterialDifferenceDataService().GetQuoteMaterialDifference(designOptionDifferencErxpons.BOMDifferences);
    }

    private void RaiseEventToClearMainWindow(bool isRefreshingMaterialDifference)
    {
        // With true, the clear event carries no mode, as used around comparisons. With false, it
        // carries the current mode, as used around uploads. RaiseEventToDisableMainWindow follows
        // the same rule, so each disable is paired with a clear of the same kind.
        var clearEvent = isRefreshingMaterialDifference ? new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ClearModalDialog) : new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ClearModalDialog, this.currentQuoteOrDiffModeType);
        this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(clearEvent);
    }

    /// <summary>
    /// Guards the compare, refresh and switch commands.
    /// </summary>
    private bool CanGenerateMaterialDifference() => this.SelectedQuoteRevisionData != null;

    private void OpenQuoteWindow(UICommunicationEventArgs obj)
    {
        // Resets every per-open state in order: the statuses, the result, the description and
        // label, and opportunity editing, which is open only when no opportunity ID is stored.
        // Grouping goes back to Category, and both modes are set to the requested one.
        this.quoteWindowOpenStopwatch.Restart();

        var quoteOrDiffModeType = (QuoteOrDiffModeType)obj.Data;
        this.CompareDesignOptionsStatus = ActivityTaskStatus.Unknown;
        this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
        this.MaterialDifferenceData = null;
        this.Description = string.Empty;
        this.QuoteLabel = string.Empty;
        this.CanEditOpportunityId = string.IsNullOrWhiteSpace(this.OpportunityId);
        this.ShowOQTModels = true;
        this.SelectedGroupBy = ReportGroupBy.Category;
        this.SelectedChangeOrderData = null;
        this.InitialQuoteOrDiffModeType = quoteOrDiffModeType;
        this.CurrentQuoteOrDiffModeType = quoteOrDiffModeType;
        // A search that is already present fetches revisions again. An empty one is filled from
        // the project number first, else from the stored opportunity ID, and the setter starts the
        // fetch. With neither, no fetch runs and the search field stays open for editing.
        if (!string.IsNullOrWhiteSpace(this.OpportunityOrProjectIdSearch))
        {
            this.ResetQuoteRevisions();
        }
        else if (string.IsNullOrWhiteSpace(this.OpportunityOrProjectIdSearch))
        {
            if (!string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.Number))
            {
                this.OpportunityOrProjectIdSearch = ProjectModelView.GetInstance.Number;
            }
            else if (!string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId))
            {
                this.OpportunityOrProjectIdSearch = ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId;
            }
        }

        this.CanEditOpportunityOrProjectIdSearch = string.IsNullOrWhiteSpace(this.OpportunityOrProjectIdSearch);
        // Floor and material filters are prepared before the dialog is shown, so the first render
        // already has them.
        this.InitializeFloorsAndSheetSelection();
        this.InitializeMaterialFilterSelection();
        var dialogHandle = this.PrepareDialog("QuoteView");
        this.ShowViewAsModelessDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MaterialDifferenceHeader));
    }

    private void RaiseEventToDisableMainWindow(bool isRefreshingMaterialDifference)
    {
        var disableEvent = isRefreshingMaterialDifference ? new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ShowingModalDialog) : new UICommunicationEventArgs(QuantumResiUIContext.Quote, UICommunicationType.ShowingModalDialog, this.currentQuoteOrDiffModeType);
        this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(disableEvent);
    }

    private void ResetQuoteRevisions()
    {
        // Clearing the project data first makes FillOqtQuoteRevisionDatas take its fetch path. The
        // fetch is started without being awaited, so callers return before revisions arrive.
        this.OqtQuoteProjectData = null;
        this.FetchDesignOptionsStatus = ActivityTaskStatus.Unknown;
        this.SelectedQuoteRevisionData = null;
        UtilityFunctions.RunAsyncMethod(this.FillOqtQuoteRevisionDatas());
    }

    /// <summary>
    /// Fetches the quote project for the search text and logs whether a project or an opportunity
    /// was searched and found. It then checks the mode: outside DiffView a missing project fails,
    /// ExistingQuoteRevisionView needs at least one opportunity, UpdateQuoteView needs a
    /// non-blanket revision, and GenerateChangeOrderView needs an opportunity with revisions.
    /// </summary>
    private async Task FillOqtQuoteRevisionDatas()
    {
        try
        {
            if (this.OqtQuoteProjectData == null)
            {
                this.FetchDesignOptionsStatus = ActivityTaskStatus.InProgress;
                this.OqtQuoteProjectData = await this.ChangeOrderDataService.GetRevisionsAsync(this.OpportunityOrProjectIdSearch, this.CancellationTokenSource.Token);
                if (this.IsProjectIdSearched)
                {
                    DaldeVoUtilities.LogAppCenterEvent("Project ID Search", new Dictionary<string, string>() { { "Project Found", this.OqtQuoteProjectData != null ? "Yes" : "No" }, { "New Opportunity", string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.Number) ? "Yes" : "No" } });
                }
                else
                {
                    DaldeVoUtilities.LogAppCenterEvent("Opportunity ID Searched", new Dictionary<string, string>() { { "Opportunity Found", this.OqtQuoteProjectData != null ? "Yes" : "No" }, { "New Opportunity", string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.ProjectQuotationDetails.OpportunityId) ? "Yes" : "No" } });
                }

                if (this.CurrentQuoteOrDiffModeType != QuoteOrDiffModeType.DiffView && this.OqtQuoteProjectData == null)
                {
                    throw new ServiceRequestFailureException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OqtQuote_QuoteIdNotPresentInOqt), ServiceRequestFailureType.ResourceNotFound);
                }

                if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.ExistingQuoteRevisionView && (this.OpportunitiesWithRevisions == null || !this.OpportunitiesWithRevisions.Any()) && (this.OpportunitiesWithoutRevisions == null || !this.OpportunitiesWithoutRevisions.Any()))
                {
                    throw new ServiceRequestFailureException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Oqt_QuoteIdNoRevisionPresentInOqt), ServiceRequestFailureType.ResourceNotFound);
                }

                if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.UpdateQuoteView && (this.OpportunitiesWithNonBlanketTypeRevisions == null || !this.OpportunitiesWithNonBlanketTypeRevisions.Any()))
                {
                    throw new ServiceRequestFailureException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Oqt_OppAllRevisionBlankets), ServiceRequestFailureType.ResourceNotFound);
                }

                if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.GenerateChangeOrderView && (this.OpportunitiesWithRevisions == null || !this.OpportunitiesWithRevisions.Any()))
                {
                    throw new ServiceRequestFailureException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Oqt_QuoteIdNoRevisionPresentInOqt), ServiceRequestFailureType.ResourceNotFound);
                }
            }

            // The default selection is the last revision of the first opportunity. When that
            // revision belongs to the opportunity already stored, the change-order filters are
            // rebuilt here, because the OpportunityId setter does not fire for an unchanged value.
            // Otherwise selecting the revision changes the opportunity, and that rebuilds them.
            var lastOpportunityQuoteRevisionData = this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault()?.Revisions?.LastOrDefault();
            if (this.OpportunityId == lastOpportunityQuoteRevisionData?.OpportunityId)
            {
                this.InitializeUnorderedChangeOrderRevisions();
            }

            this.SelectedQuoteRevisionData = lastOpportunityQuoteRevisionData;
        }
        catch (Exception exception)
        {
            // Fetch failures are shown through DesignOptionsFailureMessage, not FailureMessage,
            // and leave the status Failed.
            this.FetchDesignOptionsStatus = ActivityTaskStatus.Failed;
            this.SetRevisionsFetchFailureErrorMessage(exception);
            Log.LogError(exception);
        }
    }

    private async Task CompareWithBlanketAsync(OqtQuoteOpportunityData oqtQuoteOpportunityData = null)
    {
        // Without an argument, the blanket is looked up for the current opportunity. The blanket
        // becomes the selected revision. If the lookup throws, the catch sets a failure message.
        // If no blanket exists the selection becomes null. In both cases no comparison runs.
        var blanketOppId = oqtQuoteOpportunityData == null ? this.OpportunityId : oqtQuoteOpportunityData.OpportunityId;
        this.RaiseEventToDisableMainWindow(true);
        this.LogAppCenterEvent("Change Order Compare with Project blanket", "Change Order Compare with Project blanket", "Yes");
        try
        {
            this.CompareDesignOptionsStatus = ActivityTaskStatus.InProgress;
            this.SelectedQuoteRevisionData = this.OpportunitiesWithRevisions.FirstOrDefault(opportunity => opportunity?.OpportunityId == blanketOppId).Revisions.FirstOrDefault(revision => revision.RevisionType == RevisionType.BL);
            // Clearing the old fetch message lets the check below judge only this lookup.
            this.DesignOptionsFailureMessage = null;
        }
        catch (Exception exception)
        {
            this.SetRevisionsFetchFailureErrorMessage(exception);
            Log.LogError(exception);
        }

        // The main window was disabled above. On success, RefreshMaterialDifference clears it
        // through GenerateMaterialDifference, so the failure branch clears it itself. It also
        // falls back to the compare-to-quote error when there is no failure text.
        if (string.IsNullOrEmpty(this.DesignOptionsFailureMessage) && this.SelectedQuoteRevisionData != null)
        {
            await this.RefreshMaterialDifference();
        }
        else
        {
            this.RaiseEventToClearMainWindow(true);
            this.CompareDesignOptionsStatus = ActivityTaskStatus.Failed;
            this.FailureMessage = !string.IsNullOrEmpty(this.DesignOptionsFailureMessage) ? this.DesignOptionsFailureMessage : ViewModelBase.languageManager.GetString(I18NStringKey.QVM_CompareToQuoteError);
        }
    }

    private void SetRevisionsFetchFailureErrorMessage(Exception exception)
    {
        // Uses the shared service failure text when there is one. Otherwise a resource-not-found
        // failure maps to the project-not-found message, and everything else to the generic fetch
        // error.
        this.DesignOptionsFailureMessage = Common.CommonServicesUtilities.GetCommonServiceFailureErrorMessage(exception);
        if (string.IsNullOrEmpty(this.DesignOptionsFailureMessage))
        {
            if (exception is ServiceRequestFailureException commonServiceFailureException
                && commonServiceFailureException.FailureType == ServiceRequestFailureType.ResourceNotFound)
            {
                this.DesignOptionsFailureMessage = ViewModelBase.languageManager.GetString(I18NStringKey.ProjectNotFoundError);
            }
            else
            {
                this.DesignOptionsFailureMessage = ViewModelBase.languageManager.GetString(I18NStringKey.FilteredDesignsGetError);
            }
        }
    }

    private void SetComparisonFailureErrorMessage(Exception exception)
    {
        // Clears any earlier details text, then uses the shared service failure text or, when that
        // is empty, the generic comparison error.
        this.FailureDetailsMessage = null;
        this.FailureMessage = Common.CommonServicesUtilities.GetCommonServiceFailureErrorMessage(exception);
        if (string.IsNullOrEmpty(this.FailureMessage))
        {
            this.FailureMessage = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ComparisonFetchError);
        }
    }

    private void InitializeUnorderedChangeOrderRevisions()
    {
        // Old rows are unsubscribed before the collection is replaced, so no discarded row raises
        // filter changes. Rows are built only when the full-quote feature flag is on and the
        // window was not opened for an existing quote revision. They cover the current
        // opportunity's unordered change orders, newest CreatedOn first.
        this.ResetUnorderedChangeOrderFilters();
        this.UnorderedChangeOrderRevisions = [];
        if (FeatureFlagType.FullQuote.IsFeatureFlagEnabled() && this.InitialQuoteOrDiffModeType != QuoteOrDiffModeType.ExistingQuoteRevisionView)
        {
            var unorderedChangeOrders = this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault(opportuntiy => opportuntiy.OpportunityId == this.OpportunityId)?.Revisions?
                .Where(rev => rev.RevisionType == RevisionType.C && rev.Status == OrderStatus.Open).OrderByDescending(rev => rev.CreatedOn);
            if (unorderedChangeOrders != null && unorderedChangeOrders.Any())
            {
                foreach (var rev in unorderedChangeOrders)
                {
                    var changeOrderRevisionFilter = new RevisionFilterDto(rev);
                    changeOrderRevisionFilter.PropertyChanged += this.UnorderedChangeOrderFilter_PropertyChanged;
                    this.UnorderedChangeOrderRevisions.Add(changeOrderRevisionFilter);
                }
            }
        }

        this.OnPropertyChanged(nameof(this.UnorderedChangeOrderRevisions));
    }

    private List<int> GetSelectedUnorderedChangeOrderRevisionIds()
    {
        // Returns null rather than an empty list unless a blanket is compared and at least one row
        // is ticked. The list then holds the RevisionRID of each ticked row in display order, so
        // ticked rows with RIDs 41 and 37 give 41, 37.
        List<int> selectedChangeOrderRevisionIds = null;
        if (this.IsBlanketSelectedForChangeOrder && this.AnyChangeOrderFilterSelected)
        {
            selectedChangeOrderRevisionIds = [];
            foreach (var changeOrderRev in this.UnorderedChangeOrderRevisions)
            {
                if (changeOrderRev.IsIncluded)
                {
                    selectedChangeOrderRevisionIds.Add(changeOrderRev.RevisionRID);
                }
            }
        }

        return selectedChangeOrderRevisionIds;
    }

    private void UnorderedChangeOrderFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsIncluded changes matter; they refresh the select-all and clear-all command
        // states.
        if (e.PropertyName == "IsIncluded")
        {
            this.OnUnorderedChangeOrderFilterChanged();
        }
    }

    private void ResetUnorderedChangeOrderFilters()
    {
        if (this.UnorderedChangeOrderRevisions != null)
        {
            this.UnorderedChangeOrderRevisions.ForEach(changeOrderRev => changeOrderRev.PropertyChanged -= this.UnorderedChangeOrderFilter_PropertyChanged);
            this.UnorderedChangeOrderRevisions = null;
        }
    }

    private void SelectClearAllUnorderedChangeOrders(bool isIncluded)
    {
        // Sets every row at once. Each row's own handler fires too, and the final call refreshes
        // the commands even for an empty list.
        foreach (var changeOrderRev in this.UnorderedChangeOrderRevisions)
        {
            changeOrderRev.IsIncluded = isIncluded;
        }

        this.OnUnorderedChangeOrderFilterChanged();
    }

    private bool CanExecuteSelectClearAllUnorderedChangeOrders(bool isIncluded)
    {
        // Select all is enabled while any row is unticked, and clear all while any row is ticked.
        // Both are disabled when the list is empty.
        return this.UnorderedChangeOrderRevisions.Any(changeOrderRev => changeOrderRev.IsIncluded != isIncluded);
    }

    private void OnUnorderedChangeOrderFilterChanged()
    {
        this.RaiseCanExecuteChanged(this.SelectAllUnorderedChangeOrdersCommand);
        this.RaiseCanExecuteChanged(this.ClearAllUnorderedChangeOrdersCommand);
    }

    private void InitializeFloorsAndSheetSelection()
    {
        // Area-type groups that have a parent floor are grouped by that floor's parent floor
        // object. Floors are matched to existing rows by name, so the user's ticks survive a
        // refresh. Rows whose floor is gone are dropped, and new floors get a fresh row with a
        // change handler.
        Project.Fetch().InitializeAreaGroups();
        var floorAreaGroupsGrouping = Project.Fetch().ObservableAreaGroups
            .Where(areaGroup => areaGroup.GroupType == AreaGroupType.ParentArea && areaGroup.DefaultParentFloor != null)
            .GroupBy(areaGroup => areaGroup.DefaultParentFloor.AssociatedDomainObject.GetParentFloor());

        var allFloorNames = floorAreaGroupsGrouping.Select(floorAreaGroupGroup => floorAreaGroupGroup.Key.Name);
        if (this.Floors == null)
        {
            this.Floors = new ObservableCollection<DesignOptionQuoteFilterDto>();
        }
        else
        {
            this.Floors = new ObservableCollection<DesignOptionQuoteFilterDto>(this.Floors.Where(floorDto => allFloorNames.Contains(floorDto.Name)));
        }

        foreach (var floorAreaGroupGrouping in floorAreaGroupsGrouping)
        {
            var floorDto = this.Floors.FirstOrDefault(floorFilters => floorFilters.Name == floorAreaGroupGrouping.Key.Name);
            if (floorDto == null)
            {
                floorDto = new DesignOptionQuoteFilterDto { Name = floorAreaGroupGrouping.Key.Name, Id = floorAreaGroupGrouping.Key.Id, CloudObjectId = floorAreaGroupGrouping.Key.GetCloudSyncableObjectDetails()?.CloudObjectId };
                floorDto.PropertyChanged += this.FloorFilter_PropertyChanged;
                this.Floors.Add(floorDto);
            }

            // A sheet row stays only while an area group on this floor still has its name.
            floorDto.Children.RemoveAll(sheetDto => !floorAreaGroupGrouping.Any(areaGroup => areaGroup.Name == sheetDto.Name));

            foreach (var areaGroup in floorAreaGroupGrouping)
            {
                if (!floorDto.Children.Any(sheetDto => sheetDto.Name == areaGroup.Name))
                {
                    // A new sheet row is added only when the group's first area association
                    // resolves to a sheet. Its ID and cloud object ID come from that area, not
                    // from the group.
                    var area = areaGroup.ObservableAreaGroupAreaAssociations?.FirstOrDefault()?.AssociatedArea.DefaultParentFloor.AssociatedDomainObject;
                    if (area?.IsSheet() == true)
                    {
                        var sheetDto = new DesignOptionQuoteFilterDto { Name = areaGroup.Name, Id = area.Id, CloudObjectId = area.GetCloudSyncableObjectDetails()?.CloudObjectId, Parent = floorDto };
                        floorDto.Children.Add(sheetDto);
                    }
                }
            }
        }

        // Floors was replaced rather than edited in place, so the view is told to rebind before
        // counts and commands refresh.
        this.OnPropertyChanged(nameof(this.Floors));
        this.OnFloorFilterChanged();
    }

    private void FloorFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsIncluded")
        {
            this.OnFloorFilterChanged();
        }
    }

    private void SelectClearAllFloorsAndSheets(bool isIncluded)
    {
        // Only floor rows are set by this loop; sheet rows are not touched here.
        foreach (var floor in this.Floors)
        {
            floor.IsIncluded = isIncluded;
        }

        this.OnFloorFilterChanged();
    }

    private bool CanExecuteSelectClearAllFloorsAndSheets(bool isIncluded)
    {
        // Enabled while any floor differs from the target. A floor with a null IsIncluded differs
        // from both true and false, so it keeps both commands enabled.
        return this.Floors.Any(floor => floor.IsIncluded != isIncluded);
    }

    private void OnFloorFilterChanged()
    {
        // Any floor or sheet change can alter the line-item count, so the count and both threshold
        // flags are re-raised along with the command states.
        this.RaiseCanExecuteChanged(this.SelectAllFloorsAndSheetsCommand);
        this.RaiseCanExecuteChanged(this.ClearAllFloorsAndSheetsCommand);

        this.OnPropertyChanged(nameof(this.AreAllFloorFiltersSelected));

        this.OnPropertyChanged(nameof(this.LineItemsSelectedCount));
        this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
        this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
    }

    private void InitializeMaterialFilterSelection()
    {
        // Area DTOs are created from the project's root area before the filters are filled.
        // FillMaterialFilters then reads categories from the shared model-to-category map.
        PlaceDataServicesContainer.GetAreaDataService().CreateAreaDtos(Project.Fetch().GetRootArea(), null);
        this.FillMaterialFilters();
        this.LastRefreshedTimestamp = DateTime.Now.ToString(this.lastRefreshedTimestampFormat);
    }

    private void FillMaterialFilters()
    {
        // Each map entry is a category with its sub-models, and the Unknown category is never
        // offered. Existing rows are kept by name so ticks survive, rows for missing categories
        // are dropped, and new categories are inserted at their map position with a change handler
        // attached.
        var allModelToCategoriesMap = Singleton<ModelToCategoryMap>.Instance.AllModelToCategoriesMap;
        if (this.MaterialFilters == null)
        {
            this.MaterialFilters = [];
        }
        else
        {
            this.MaterialFilters = new ObservableCollection<DesignOptionQuoteFilterDto>(this.MaterialFilters.Where(materialFilter => allModelToCategoriesMap.Keys.Contains(materialFilter.Name)));
        }

        foreach (var map in allModelToCategoriesMap.Where(map => map.Key != "Unknown"))
        {
            var categoryDto = this.MaterialFilters.FirstOrDefault(category => category.Name == map.Key);
            if (categoryDto == null)
            {
                categoryDto = this.CreateAndInsertFilterIntoCorrectPosition(this.MaterialFilters, map.Key);
                categoryDto.PropertyChanged += this.MaterialFilter_PropertyChanged;
            }

            // Sub-model rows no longer in the category are removed. Only sub-models whose map flag
            // is false are offered as rows, and Except skips those already present.
            categoryDto.Children.RemoveAll(childDTO => !map.Value.Keys.Contains(childDTO.Name));

            var allSubModelInDiff = map.Value.Where(keyValuePair => !keyValuePair.Value).Select(keyValuePair => keyValuePair.Key);
            var subModelsUsedInQuote = categoryDto.Children.Select(childDTO => childDTO.Name);

            foreach (string subModel in allSubModelInDiff.Except(subModelsUsedInQuote))
            {
                this.CreateAndInsertFilterIntoCorrectPosition(categoryDto.Children, subModel, categoryDto);
            }
        }

        this.OnPropertyChanged(nameof(this.MaterialFilters));
        this.OnMaterialFilterChanged();
    }

    private DesignOptionQuoteFilterDto CreateAndInsertFilterIntoCorrectPosition(IList<DesignOptionQuoteFilterDto> filterDtos, string filterName, DesignOptionQuoteFilterDto parent = null)
    {
        // Top-level rows take the category index from the map; child rows take the sub-model's
        // index within its category. An index of -1, or one past the end, appends: with two rows
        // and an index of 3 the new row goes last. Any other index inserts the row at that
        // position.
        var index = (parent == null) ? Singleton<ModelToCategoryMap>.Instance.GetCategoryIndex(filterName) : Singleton<ModelToCategoryMap>.Instance.AllModelToCategoriesMap[parent.Name].IndexOfKey(filterName);
        var dto = new DesignOptionQuoteFilterDto { Name = filterName, Parent = parent };
        if (index == -1 || index >= filterDtos.Count)
        {
            filterDtos.Add(dto);
        }
        else
        {
            filterDtos.Insert(index, dto);
        }

        return dto;
    }

    private void ResetMaterialFilters()
    {
        // Unsubscribes every category row before dropping the collection, so FillMaterialFilters
        // starts again from an empty list.
        if (this.MaterialFilters != null)
        {
            this.MaterialFilters.ForEach(category => category.PropertyChanged -= this.MaterialFilter_PropertyChanged);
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
        foreach (var category in this.MaterialFilters)
        {
            category.IsIncluded = isIncluded;
        }

        this.OnMaterialFilterChanged();
    }

    private bool CanExecuteSelectClearAllMaterials(bool isIncluded)
    {
        // Select all is enabled while any category is not fully ticked, and clear all while any is
        // not fully cleared; a null state keeps both enabled.
        return this.MaterialFilters.Any(category => category.IsIncluded != isIncluded);
    }

    private void OnMaterialFilterChanged()
    {
        this.RaiseCanExecuteChanged(this.SelectAllMaterialsCommand);
        this.RaiseCanExecuteChanged(this.ClearAllMaterialsCommand);
        this.OnPropertyChanged(nameof(this.AreAllMaterialFiltersSelected));
        this.OnPropertyChanged(nameof(this.LineItemsSelectedCount));
        this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsWarning));
        this.OnPropertyChanged(nameof(this.ShouldDisplayLineItemsError));
    }

    private IEnumerable<MaterialDifferenceCSVSerializeDto> GetCSVContentFromMaterialDifference()
    {
        List<MaterialDifferenceCSVSerializeDto> materialDifferenceCsvDto = [];
        var i = 1;
        var previousGroupHeader = string.Empty;
        // Rows are grouped by the data service using the per-floor, differences-only and OQT-model
        // switches. Serial numbers start at 1. The previous row's group header is passed to
        // ShouldDisplayProperty to decide the Location column. Released and change-order
        // quantities are written only for a blanket compared for a change order, and are null
        // elsewhere.
        var materialDifference = PlaceDataServicesContainer.GetQuotesMaterialDifferenceDataService().GroupMaterialDifferences(this.MaterialDifferenceData, this.DisplayPerFloor, this.ShowOnlyDifferences, this.ShowOQTModels);
        foreach (var md in materialDifference)
        {
            materialDifferenceCsvDto.Add(new MaterialDifferenceCSVSerializeDto
            {
                SerialNumber = i++,
                Location = md.ShouldDisplayProperty(md => md.GroupHeader, previousGroupHeader) ? md.GroupHeader : string.Empty,
                Category = md.CategoryType,
                TargetModelNumber = md.ShouldDisplayProperty(md => md.TargetModelNumber) ? md.TargetModelNumberWithName : null,
                TargetQuantity = md.ShouldDisplayProperty(md => md.TargetQuantity) ? md.TargetQuantity : null,
                TargetReleasedQty = (this.IsBlanketSelectedForChangeOrder && md.ShouldDisplayProperty(md => md.TargetReleasedQuantity)) ? md.TargetReleasedQuantity : null,
                SourceModelNumber = md.ShouldDisplayProperty(md => md.SourceModelNumber) ? md.SourceModelNumberWithName : null,
                SourceQuantity = md.ShouldDisplayProperty(md => md.SourceQuantity) ? md.SourceQuantity : null,
                Difference = md.QuantityDifferenceText,
                ChangeOrderQty = this.IsBlanketSelectedForChangeOrder ? md.ChangeOrderQuantityText : null
            });
            previousGroupHeader = md.GroupHeader;
        }

        return materialDifferenceCsvDto;
    }

    private async Task ExportMaterialDifferenceToCSV()
    {
        try
        {
            // An empty path from the file dialog means the user cancelled, and nothing else
            // happens. Rows are built on a thread-pool task, written by the CSV serializer, and
            // the file is then opened. Any failure is logged and shown in an error dialog with the
            // exception text.
            var exportCSVPath = UtilityFunctions.GetFileNameFromFileService("CSV files | *.csv", this.GetDefaultCSVFileName());
            if (!string.IsNullOrEmpty(exportCSVPath))
            {
                this.ExportToCSVStatus = ActivityTaskStatus.InProgress;

                var csvContentFromMaterialDifference = await Task.Run(this.GetCSVContentFromMaterialDifference);
                await new DomainObjectCSVSerializer().SerializeToFile<MaterialDifferenceCSVSerializeDto>(csvContentFromMaterialDifference, exportCSVPath);

                UtilityFunctions.OpenFile(exportCSVPath);
                this.ExportToCSVStatus = ActivityTaskStatus.Succeeded;
            }
        }
        catch (Exception exception)
        {
            this.ExportToCSVStatus = ActivityTaskStatus.Failed;
            Log.LogError(exception);
            this.MessageDialogService.ShowError(exception.Message);
        }
    }

    private IEnumerable<AdditionalInformationCSVSerializeDto> GetCSVContentFromAdditionalInformation()
    {
        List<AdditionalInformationCSVSerializeDto> additionalInformationCsvDtos = [];

        foreach (DomainObjects.ErrorResponse errorResponse in this.ErrorResponses)
        {
            additionalInformationCsvDtos.Add(new AdditionalInformationCSVSerializeDto
            {
                Index = errorResponse.Index,
                LineItemIdentifier = errorResponse.LineItemIdentifier,
                Quantity = errorResponse.Quantity,
                ErrorDetails = errorResponse.Error
            });
        }

        return additionalInformationCsvDtos;
    }

    private async Task ExportAdditionalInformationToCSV()
    {
        try
        {
            // The suggested name is the current project file name without its extension. Otherwise
            // this follows the material-difference export flow, writing one row per error
            // response.
            var exportCSVPath = UtilityFunctions.GetFileNameFromFileService("CSV files | *.csv", Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName));
            if (!string.IsNullOrEmpty(exportCSVPath))
            {
                this.ExportToCSVStatus = ActivityTaskStatus.InProgress;

                var csvContentFromAdditionalInformation = await Task.Run(this.GetCSVContentFromAdditionalInformation);
                await new DomainObjectCSVSerializer().SerializeToFile<AdditionalInformationCSVSerializeDto>(csvContentFromAdditionalInformation, exportCSVPath);

                UtilityFunctions.OpenFile(exportCSVPath);
                this.ExportToCSVStatus = ActivityTaskStatus.Succeeded;
            }
        }
        catch (Exception exception)
        {
            this.ExportToCSVStatus = ActivityTaskStatus.Failed;
            Log.LogError(exception);
            this.MessageDialogService.ShowError(exception.Message);
        }
    }

    private string GetDefaultCSVFileName()
    {
        // Needs both project data and a selected revision. With project ID P10, quote ID Q5 and
        // revision 3, the name starts P10_Q5_3, followed by the project name, the words Qty
        // Comparison and the current local time in d-MMM-yy-H-m-s format. An empty revision ID
        // drops its part.
        var oppTokens = this.OqtQuoteProjectData.QuoteProjectId + "_" + this.SelectedQuoteID;
        if (!string.IsNullOrEmpty(this.SelectedQuoteRevisionData.RevisionId))
        {
            oppTokens += "_" + this.SelectedQuoteRevisionData.RevisionId;
        }

        return $"{oppTokens} - {this.OqtQuoteProjectData.QuoteProjectName} - Qty Comparison - {DateTime.Now:d-MMM-yy-H-m-s}";
    }

    private static ILogger<QuoteViewModel> Log => BelridorLogging<QuoteViewModel>.Log;
    #endregion

    private bool CanGenerateQuote()
    {
        var canGenerateQuote = true;
        // Generation needs a saved project. Without a save path the user is asked; a yes publishes
        // a save request, and a no or a cancelled save stops generation.
        if (string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath))
        {
            var messageBoxResult = this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.CannotGenerateQuoteNoSavePath), CustomDialogIcons.Question, null, true);
            if (messageBoxResult == CustomDialogResults.Yes)
            {
                var args = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                // Cancel is read right after publishing, so only a handler that sets it during the
                // publish call can stop generation.
                if (args.Cancel)
                {
                    canGenerateQuote = false;
                }
            }
            else
            {
                canGenerateQuote = false;
            }
        }

        return canGenerateQuote;
    }

    private UploadQuoteDataParameters GetUploadQuoteDataParameters()
    {
        // A window opened straight into the diff view sends only the label, description, filters
        // and line count.
        if (this.InitialQuoteOrDiffModeType == QuoteOrDiffModeType.DiffView)
        {
            return new UploadQuoteDataParameters
            {
                QuoteLabel = this.QuoteLabel,
                DesignOptionDescription = this.Description,
                FilterDtos = new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy),
                LineItems = this.LineItemsSelectedCount
            };
        }
        else
        {
            // A new quote revision is the default. ProjectId prefers the fetched quote project ID
            // and falls back to the selected revision's opportunity ID, while the opportunity ID
            // is read from the project's quotation details.
            var uploadQuoteDataParameters = new UploadQuoteDataParameters
            {
                RevisionType = RevisionType.N,
                ParentRevisionId = 0,
                RevisionId = 0,
                ChangeOrderRevisionIds = this.GetSelectedUnorderedChangeOrderRevisionIds(),
                DesignOptionDescription = this.Description,
                FilterDtos = new DesignOptionQuoteFilters(this.Floors, this.MaterialFilters, this.SelectedGroupBy),
                ProjectId = (!string.IsNullOrEmpty(this.OqtQuoteProjectData?.QuoteProjectId)) ? this.OqtQuoteProjectData?.QuoteProjectId : this.SelectedQuoteRevisionData?.OpportunityId,
                OpportunityId = DomainObjects.Project.Fetch().ProjectQuotationDetails.OpportunityId,
                OqtProjectData = this.OqtQuoteProjectData,
                LineItems = this.LineItemsSelectedCount
            };
            // Change orders use the selected change order as parent. Updates reuse the selected
            // change order or, failing that, the selected revision as both parent and revision. A
            // compared quote uses the compared revision as parent, and an uncompared quote uses
            // the opportunity's newest quote revision, or 0 when it has none.
            if (this.InitialQuoteOrDiffModeType == QuoteOrDiffModeType.GenerateChangeOrderView)
            {
                uploadQuoteDataParameters.RevisionType = RevisionType.C;
                if (this.SelectedChangeOrderData != null)
                {
                    uploadQuoteDataParameters.ParentRevisionId = this.SelectedChangeOrderData.RevisionRID;
                }
            }
            else if (this.InitialQuoteOrDiffModeType == QuoteOrDiffModeType.UpdateQuoteView)
            {
                if (this.SelectedChangeOrderData != null)
                {
                    uploadQuoteDataParameters.RevisionType = this.SelectedChangeOrderData.RevisionType;
                    uploadQuoteDataParameters.ParentRevisionId = this.SelectedChangeOrderData.RevisionRID;
                    uploadQuoteDataParameters.RevisionId = this.SelectedChangeOrderData.RevisionRID;
                }
                else
                {
                    uploadQuoteDataParameters.RevisionType = this.SelectedQuoteRevisionData.RevisionType;
                    uploadQuoteDataParameters.ParentRevisionId = this.SelectedQuoteRevisionData.RevisionRID;
                    uploadQuoteDataParameters.RevisionId = this.SelectedQuoteRevisionData.RevisionRID;
                }
            }
            else if (this.IsQuoteCompared)
            {
                uploadQuoteDataParameters.ParentRevisionId = this.SelectedQuoteRevisionData.RevisionRID;
            }
            else
            {
                var quoteProject = this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault(opportunity => string.Equals(opportunity.OpportunityId, this.OpportunityId))?.Revisions?.OrderByDescending(rev => rev.CreatedOn).FirstOrDefault(rev => rev.RevisionType == RevisionType.N);
                if (quoteProject != null)
                {
                    uploadQuoteDataParameters.ParentRevisionId = quoteProject.RevisionRID;
                }
            }

            // A label typed by the user wins. Otherwise FormatQuoteLabel builds one from the
            // project ID, quote ID and next revision number.
            uploadQuoteDataParameters.QuoteLabel = !string.IsNullOrEmpty(this.QuoteLabel) ? this.QuoteLabel : this.FormatQuoteLabel(uploadQuoteDataParameters);
            return uploadQuoteDataParameters;
        }
    }

    private async Task GenerateQuote()
    {
        try
        {
            // The steps run in order: save check, closing the info dialog, marking the task in
            // progress, resetting quote analytics and model counts, disabling the main window,
            // attaching handlers, then a timed upload. Each outcome sets its messages. The
            // project's cloud identity is then reset and the file saved before status, result and
            // analytics are published.
            if (this.CanGenerateQuote())
            {
                this.CloseDialog("QuoteInfoView");

                this.QuoteGenerationStatus = ActivityTaskStatus.InProgress;

                Singleton<QuoteAnalyticsManager>.Cleanup();
                Singleton<ModelToCategoryMap>.Instance.ResetModelCount();

                this.RaiseEventToDisableMainWindow(false);
                this.sendQuoteManager.UploadProgress += this.Quote_UploadProgress;
                this.sendQuoteManager.StatusUpdate += this.Quote_StatusUpdate;

                var quoteGenerationWatch = new Stopwatch();
                quoteGenerationWatch.Start();
                Log.LogInformation("Upload BOM to QTT via DTDT started. Operation Type: {OperationType}. Is Change Order revision selected: {IsChangeOrderSelected}", this.InitialQuoteOrDiffModeType, this.SelectedChangeOrderData != null);
                var (quotaGenerationStatus, failureMessage, quotaGenerationResult) = await this.sendQuoteManager.UploadQuote(this.GetUploadQuoteDataParameters(), this.CancellationTokenSource.Token);
                quoteGenerationWatch.Stop();

                // Elapsed time in seconds with three decimals, so 12,345 ms becomes 12.345. The
                // text follows the current culture.
                var quoteGenerationTimeLapsed = Math.Round(quoteGenerationWatch.ElapsedMilliseconds / 1000d, 3).ToString();
                var quoteGenerationStatus = quotaGenerationStatus.ToString();
                if (quotaGenerationStatus == ActivityTaskStatus.Succeeded)
                {
                    this.OnSuccessfulQuoteCreation();
                    // Success with line-item errors is reported as Partial and clean success as
                    // Pass. Failure is reported as Failed, while a cancellation keeps the enum
                    // name.
                    quoteGenerationStatus = this.ErrorResponses.Any() ? "Partial" : "Pass";
                }
                else if (quotaGenerationStatus == ActivityTaskStatus.Failed)
                {
                    this.OnQuoteCreationFailure(failureMessage);
                    quoteGenerationStatus = "Failed";
                }
                else if (quotaGenerationStatus == ActivityTaskStatus.Cancelled)
                {
                    this.OnQuoteCreationTimeout();
                }

                this.ResetCloudDataAndSave();
                this.QuoteGenerationStatus = quotaGenerationStatus;
                this.QuoteGenerationResult = quotaGenerationResult;
                this.SendAnalyticsForQuoteGeneration(quoteGenerationStatus, quoteGenerationTimeLapsed);
            }
        }
        catch (Exception exception)
        {
            // The exception is logged and rethrown. The finally block still detaches the handlers
            // and clears the main window.
            Log.LogError(exception);
            throw;
        }
        finally
        {
            this.sendQuoteManager.UploadProgress -= this.Quote_UploadProgress;
            this.sendQuoteManager.StatusUpdate -= this.Quote_StatusUpdate;
            this.RaiseEventToClearMainWindow(false);
        }
    }

    private void ResetCloudDataAndSave()
    {
        // Cloud data is reset first, then a SaveAsProject request targets the current save path.
        // The save request is skipped in test mode.
        Project.Fetch().ResetGUIDAndCloudDataForNonTemplatedProject();

        if (!DomainObjectUtilities.IsInTestMode)
        {
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.UIContext, UICommunicationType.SaveAsProject, ProjectModelView.GetInstance.ProjectSavePath));
        }
    }

    private string FormatQuoteLabel(UploadQuoteDataParameters quoteDetails)
    {
        // For example, project ID P10, quote ID Q5 and revisions 1, 3 and a non-numeric one give
        // P10.Q5.4. Non-numeric IDs are ignored and the highest number plus one is appended. With
        // no numeric revision the suffix is .0. Without a matching opportunity nothing is appended
        // and the quote ID part is empty.
        var opportunityData = this.OqtQuoteProjectData?.Opportunities?.FirstOrDefault(opportunity => string.Equals(opportunity.OpportunityId, this.OpportunityId));
        var appendIdentifier = string.Empty;
        if (opportunityData != null)
        {
            var maximumRevId = -1;
            foreach (var revision in opportunityData.Revisions ?? [])
            {
                if (revision != null && int.TryParse(revision.RevisionId, out var revId))
                {
                    maximumRevId = Math.Max(maximumRevId, revId);
                }
            }

            appendIdentifier = '.' + (maximumRevId + 1).ToString();
        }

        return quoteDetails.ProjectId + '.' + opportunityData?.QuoteId + appendIdentifier;
    }

    private void SendAnalyticsForQuoteGeneration(string quoteGenerationStatus, string quoteGenerationTimeLapsed)
    {
        // Sends one event per mode: a fresh quote from the existing-revision view, a new change
        // order, or an update named by the selected revision type. Windows opened in DiffView log
        // no generation event here. Panel ID and custom-device analytics are sent in every case.
        switch (this.InitialQuoteOrDiffModeType)
        {
            case QuoteOrDiffModeType.ExistingQuoteRevisionView:
                // Floors and sheets with a null IsIncluded count as quoted. Is Opportunity First
                // Quote is Yes when the opportunity had no revisions in the data fetched before
                // this upload.
                DaldeVoUtilities.LogAppCenterEvent("Quote Generated", new Dictionary<string, string>()
                {
                    {
                        "Is Project's First Quote", "No"
                    },
                    {
                        "Are Multiple Opp IDs Used", "No"
                    },
                    {
                        "Is Compared Before Quoting", this.MaterialDifferenceData != null ? "Yes" : "No"
                    },
                    {
                        "Is Whole File Quoted", this.AreAllFloorFiltersSelected ? "Yes" : "No"
                    },
                    {
                        "Services Included", "Yes"
                    },
                    {
                        "Are Floors Deselected", this.Floors.Any(f => f.IsIncluded.HasValue && !f.IsIncluded.Value) ? "Yes" : "No"
                    },
                    {
                        "Are Sheets Deselected", !this.AreAllFloorFiltersSelected ? "Yes" : "No"
                    },
                    {
                        "Total Floors Quoted", this.Floors.Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                    },
                    {
                        "Total Sheets Quoted", this.Floors.SelectMany(f => f.Children).Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                    },
                    {
                        "Quote Generation Status", quoteGenerationStatus
                    },
                    {
                        "Quote Generation Time", quoteGenerationTimeLapsed
                    },
                    {
                        "Are Models Deselected", "No"
                    },
                    {
                        "Quote System Type", Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes()
                    },
                    {
                        "Is Opportunity First Quote", this.OpportunitiesWithRevisions.Any(oppData => oppData.OpportunityId == this.OpportunityId) ? "No" : "Yes"
                    },
                    {
                        "Has Custom Devices", Singleton<QuoteAnalyticsManager>.Instance.HasCustomDevices ? "Yes" : "No"
                    }
                });
                break;
            case QuoteOrDiffModeType.GenerateChangeOrderView:
                DaldeVoUtilities.LogAppCenterEvent("Change Order Generated", new Dictionary<string, string>()
                {
                    {
                        "Is Whole File Quoted", this.AreAllFloorFiltersSelected ? "Yes" : "No"
                    },
                    {
                        "Services Included", "Yes"
                    },
                    {
                        "Are Floors Deselected", this.Floors.Any(f => f.IsIncluded.HasValue && !f.IsIncluded.Value) ? "Yes" : "No"
                    },
                    {
                        "Are Sheets Deselected", !this.AreAllFloorFiltersSelected ? "Yes" : "No"
                    },
                    {
                        "Total Floors Quoted", this.Floors.Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                    },
                    {
                        "Total Sheets Quoted", this.Floors.SelectMany(f => f.Children).Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                    },
                    {
                        "Change Order Generation Status", quoteGenerationStatus
                    },
                    {
                        "Change Order Generation Time", quoteGenerationTimeLapsed
                    },
                    {
                        "Are Models Deselected", "No"
                    },
                    {
                        "Quote System Type", Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes()
                    },
                    {
                        "Has Custom Devices", Singleton<QuoteAnalyticsManager>.Instance.HasCustomDevices ? "Yes" : "No"
                    }
                });
                break;
            case QuoteOrDiffModeType.UpdateQuoteView:
                // UpdateQuoteView picks the event from the selected revision's type; any type
                // other than Quote or ChangeOrder logs nothing.
                if (this.SelectedQuoteRevisionData.RevisionType == RevisionType.N)
                {
                    DaldeVoUtilities.LogAppCenterEvent("Quote Revision Updated", new Dictionary<string, string>()
                    {
                        {
                            "Is Whole File Quoted", this.AreAllFloorFiltersSelected ? "Yes" : "No"
                        },
                        {
                            "Services Included", "Yes"
                        },
                        {
                            "Are Floors Deselected", this.Floors.Any(f => f.IsIncluded.HasValue && !f.IsIncluded.Value) ? "Yes" : "No"
                        },
                        {
                            "Are Sheets Deselected", !this.AreAllFloorFiltersSelected ? "Yes" : "No"
                        },
                        {
                            "Total Floors Quoted", this.Floors.Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                        },
                        {
                            "Total Sheets Quoted", this.Floors.SelectMany(f => f.Children).Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                        },
                        {
                            "Quote Generation Status", quoteGenerationStatus
                        },
                        {
                            "Quote Generation Time", quoteGenerationTimeLapsed
                        },
                        {
                            "Are Models Deselected", "No"
                        },
                        {
                            "Quote System Type", Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes()
                        },
                        {
                            "Has Custom Devices", Singleton<QuoteAnalyticsManager>.Instance.HasCustomDevices ? "Yes" : "No"
                        }
                    });
                }
                else if (this.SelectedQuoteRevisionData.RevisionType == RevisionType.C)
                {
                    DaldeVoUtilities.LogAppCenterEvent("Change Order Updated", new Dictionary<string, string>()
                    {
                        {
                            "Is Whole File Quoted", this.AreAllFloorFiltersSelected ? "Yes" : "No"
                        },
                        {
                            "Services Included", "Yes"
                        },
                        {
                            "Are Floors Deselected", this.Floors.Any(f => f.IsIncluded.HasValue && !f.IsIncluded.Value) ? "Yes" : "No"
                        },
                        {
                            "Are Sheets Deselected", !this.AreAllFloorFiltersSelected ? "Yes" : "No"
                        },
                        {
                            "Total Floors Quoted", this.Floors.Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                        },
                        {
                            "Total Sheets Quoted", this.Floors.SelectMany(f => f.Children).Count(f => !f.IsIncluded.HasValue || f.IsIncluded.Value).ToString()
                        },
                        {
                            "Change Order Generation Status", quoteGenerationStatus
                        },
                        {
                            "Change Order Generation Time", quoteGenerationTimeLapsed
                        },
                        {
                            "Are Models Deselected", "No"
                        },
                        {
                            "Quote System Type", Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes()
                        },
                        {
                            "Has Custom Devices", Singleton<QuoteAnalyticsManager>.Instance.HasCustomDevices ? "Yes" : "No"
                        }
                    });
                }

                break;
        }

        Singleton<QuoteAnalyticsManager>.Instance.SendAnalyticsForPanelID();
        Singleton<QuoteAnalyticsManager>.Instance.SendAnalyticsForCustomDevices();
    }

    private void OnQuoteCreationTimeout()
    {
        // A cancelled upload is reported as a timeout, with its header and details shown in an
        // error dialog on the active window.
        this.FailureMessage = ViewModelBase.languageManager.GetString(I18NStringKey.QuoteGenerationTimeoutMessageHeader);
        this.FailureDetailsMessage = ViewModelBase.languageManager.GetString(I18NStringKey.QuoteGenerationTimeoutMessage);
        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDialogBoxOnActiveWindow(this.FailureDetailsMessage, this.FailureMessage, CustomDialogButtons.OK, CustomDialogIcons.Stop);
    }

    private void OnQuoteCreationFailure(string Message)
    {
        this.FailureMessage = ViewModelBase.languageManager.GetString(I18NStringKey.QuoteGenerationErrorMessageHeader);
        // Shows the service's message when there is one, and otherwise a generic generation error.
        if (string.IsNullOrWhiteSpace(Message))
        {
            this.FailureDetailsMessage = ViewModelBase.languageManager.GetString(I18NStringKey.QuoteGenerationErrorMessage);
        }
        else
        {
            this.FailureDetailsMessage = Message;
        }

        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDialogBoxOnActiveWindow(this.FailureDetailsMessage, this.FailureMessage, CustomDialogButtons.OK, CustomDialogIcons.Stop);
    }

    private void OnSuccessfulQuoteCreation()
    {
        this.FailureMessage = null;
        // The saved project is copied next to itself under the name from GetCopiedFileName. The
        // post-generation message, which names the save path, is set only when the copy reports
        // success.
        if (SendQuoteManager.CopyFileAndClearDetails(Path.Combine(Path.GetDirectoryName(ProjectModelView.GetInstance.ProjectSavePath), this.GetCopiedFileName())))
        {
            this.PostQuoteGenerationSuccessMessage = ViewModelBase.languageManager.GetString(I18NStringKey.AfterQuoteGenerationMessage, ProjectModelView.GetInstance.ProjectSavePath);
        }
        else
        {
            this.PostQuoteGenerationSuccessMessage = null;
        }

        this.OnPropertyChanged(nameof(this.PostQuoteGenerationSuccessMessage));
        this.OnPropertyChanged(nameof(this.ShowCustomDeviceNote));
    }

    private string GetCopiedFileName()
    {
        // The returned name includes the default project extension. Path length is estimated as
        // the save path length plus the change in name length. If that exceeds 255, the current
        // base name is shortened from its end by the excess. For example, 250 plus a 20-character
        // new name minus a 10-character old name gives 260, so 5 characters are cut.
        var initialPathLength = ProjectModelView.GetInstance.ProjectSavePath.Length;
        var previousFileNameWithoutExtension = Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName);
        var projectQuotationDetails = DomainObjects.Project.Fetch().ProjectQuotationDetails;

        var newFileNameWithoutExtension = $"{Path.GetFileNameWithoutExtension(ProjectModelView.GetInstance.CurrentFileName)}_{projectQuotationDetails.ProjectNumber}_{projectQuotationDetails.QuotationNumber}_{projectQuotationDetails.QuotationRevisionId}{Configuration.ProjectDatabaseFileExtension.GetDefaultExtension()}";
        initialPathLength += newFileNameWithoutExtension.Length - previousFileNameWithoutExtension.Length;
        if (initialPathLength > MaxCharAllowedInFileName)
        {
            var maxCharLenNeeded = initialPathLength - MaxCharAllowedInFileName;
            newFileNameWithoutExtension = $"{previousFileNameWithoutExtension[..^maxCharLenNeeded]}_{projectQuotationDetails.ProjectNumber}_{projectQuotationDetails.QuotationNumber}_{projectQuotationDetails.QuotationRevisionId}{Configuration.ProjectDatabaseFileExtension.GetDefaultExtension()}";
        }

        return newFileNameWithoutExtension;
    }

    private void Quote_UploadProgress(uint uploadProgress)
    {
        // The manager reports whole-number progress, which is stored as a double for binding.
        this.UploadProgress = uploadProgress;
    }

    private void Quote_StatusUpdate(SendToQuotesToolStepResult currentStep)
    {
        // In the async flow, the main window is released as soon as bill-of-material preparation
        // succeeds, so the user can keep working while the upload continues. GenerateQuote clears
        // it again in its finally block.
        if (this.sendQuoteManager.UseAsyncQuoteFlow() &&
            currentStep.SendToQuotesToolStep == SendToQuotesToolStep.PreparingBillOfMaterialData &&
            currentStep.TaskStatus == ActivityTaskStatus.Succeeded)
        {
            this.RaiseEventToClearMainWindow(false);
        }
    }

    private void CancelTask()
    {
        // Cancels only when the token supports cancellation, then disposes and forgets the source,
        // so the next CancellationTokenSource read creates a new one.
        if (this.cancellationTokenSource != null)
        {
            if (this.cancellationTokenSource.Token.CanBeCanceled)
            {
                this.cancellationTokenSource.Cancel();
            }

            this.cancellationTokenSource.Dispose();
            this.cancellationTokenSource = null;
        }
    }

    private void OnClosingQuoteWindow(UICommunicationEventArgs obj)
    {
        // Cancels running work, stops the open timer and resets selection, messages, progress and
        // status. It then unsubscribes and clears the floor rows and drops the change-order and
        // material filters, so the next open rebuilds them. Analytics record whether a comparison
        // existed, how long the window stayed open and in which mode.
        this.CancelTask();
        this.quoteWindowOpenStopwatch.Stop();
        this.SelectedQuoteRevisionData = null;
        this.FailureMessage = null;
        this.DesignOptionsFailureMessage = null;
        this.UploadProgress = 0;
        this.QuoteGenerationStatus = ActivityTaskStatus.Unknown;
        Singleton<ModelToCategoryMap>.Cleanup();
        this.ResetUnorderedChangeOrderFilters();
        if (this.Floors != null)
        {
            this.Floors.ForEach(floor => floor.PropertyChanged -= this.FloorFilter_PropertyChanged);
            this.Floors.Clear();
        }

        this.ResetMaterialFilters();

        if (this.MaterialDifferenceData != null && this.QuoteGenerationStatus == ActivityTaskStatus.Unknown)
        {
            this.LogAppCenterEvent("QuoteComparedAndCanceled", "Back To Screen", "Main Window");
        }

        DaldeVoUtilities.LogAppCenterEvent("QuoteWindowClosed", new Dictionary<string, string>()
        {
            {
                "Time Elapsed With Quote Window Open", this.quoteWindowOpenStopwatch.Elapsed.ToString()
            },
            {
                "Active Screen Before Closing", this.CurrentQuoteOrDiffModeType.ToString()
            }
        });
    }

    private void CloseQuoteWindow(object parameter)
    {
        this.ClosePopupView("QuoteView");
    }

    private void ToggleCanEditOpportunityOrProjectIdSearch()
    {
        // Locking the search field is allowed only when it holds text; unlocking is always
        // allowed.
        if (!string.IsNullOrWhiteSpace(this.OpportunityOrProjectIdSearch) || !this.CanEditOpportunityOrProjectIdSearch)
        {
            this.CanEditOpportunityOrProjectIdSearch = !this.CanEditOpportunityOrProjectIdSearch;
        }
    }

    private void SwitchBetweenCompareAndDiffView()
    {
        // Leaving DiffView returns to the initial mode, clears the change order and description,
        // and marks the quote as compared. Entering DiffView from any other mode marks it as not
        // compared. HeaderString and the upload's parent-revision choice both read that flag.
        if (this.CurrentQuoteOrDiffModeType == QuoteOrDiffModeType.DiffView)
        {
            this.SelectedChangeOrderData = null;
            this.IsQuoteCompared = true;
            this.Description = string.Empty;
            this.CurrentQuoteOrDiffModeType = this.InitialQuoteOrDiffModeType;
            this.LogAppCenterEvent("QuoteComparedAndCanceled", "Back To Screen", "Compare");
        }
        else
        {
            this.IsQuoteCompared = false;
            this.CurrentQuoteOrDiffModeType = QuoteOrDiffModeType.DiffView;
            this.LogAppCenterEvent("Skip Quote Comparision", "Skip Quote Comparision", "Yes");
        }
    }
}
