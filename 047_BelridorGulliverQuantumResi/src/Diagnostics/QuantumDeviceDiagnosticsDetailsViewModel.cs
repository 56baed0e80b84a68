/*
 * Runs diagnostics for one selected communication link and exports a device report. When Refresh
 * runs, the link and its devices are marked as under analysis, and status, not-in-database and
 * firmware queries are sent. After a fixed wait, any states that are still unresolved are settled.
 * Selection arrives through object-selected events from the diagnostics tree, and the status
 * filter and processor flag arrive through UI communication events. Property listeners on the
 * selected link and on its assignment keep the Refresh command's enabled state current. The same
 * status filter drives a CSV export of every applicable processor link, and the action-summary
 * commands open troubleshooting documents or publish navigation events to other steps.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics;

using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Activate;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Diagnostics;
using System.Text;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Text.RegularExpressions;
using Belridor.Gulliver.DomainObjects.Reports;
using System.IO;

/// <summary>
/// ViewModel for diagnostics
/// </summary>
[BelridorLogging]
public class QuantumDeviceDiagnosticsDetailsViewModel : DiagnosticsViewModelBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    #region Private Fields

    /// <summary>
    /// Backing field for SelectedModelView. Listeners are attached to it only while it holds a
    /// LinkNodeModelView, and only a link node can run diagnostics.
    /// </summary>
    private DomainObjectModelViewBase selectedModelView;
    /// <summary>
    /// One-shot timer armed at the end of SendCommandForDiagnostics. Its callback settles the link
    /// states once replies have had time to arrive, and a new selection disposes it.
    /// </summary>
    private Timer diagnosticsWaitTimer;
    /// <summary>
    /// Milliseconds the timer waits after the last query before DiagnosticsCommandTimeOut runs, so
    /// 5000 gives devices five seconds to answer.
    /// </summary>
    private const int CommandTimeOutInterval = 5000;
    /// <summary>
    /// Starts as true and keeps that value until a CheckSubsystemWithProcessors event supplies the
    /// real one.
    /// </summary>
    private bool isSubsystemWithProcessors = true;
    /// <summary>
    /// Flags mask of the statuses chosen in the view, received through FetchDeviceStatus events.
    /// The export tests each device against it with a bitwise AND.
    /// </summary>
    private DeviceStatus selectedDeviceStatus;

    /// <summary>
    /// Save-dialog filter in the usual "description|pattern" form, which limits the picker to .csv
    /// files.
    /// </summary>
    public const string FileFilter = "Verify Device Export Files (.csv)|*.csv";
    public const string DefaultDeviceDiagnosticsFilename = "Verify Device Export";
    /// <summary>
    /// Troubleshooting document names. Each is combined with the application's read-only files
    /// folder and opened by index from the not-responding action summary.
    /// </summary>
    private const string CommunicationTroubleShootingFileName = "Troubleshooting - Communication Issues.pdf";
    private const string QS_LinksTroubleShootingFileName = "Troubleshooting - QS Links.pdf";
    private const string EcoLinksTroubleShootingFileName = "Troubleshooting - Eco Links.pdf";
    private const string ESN_QS_TroubleShootingFileName = "Troubleshooting - ESN-QS Problem Isolation Techniques.pdf";
    private const string ProcessorConnectionsTroubleShootingFileName = "Troubleshooting - Processor Connections.pdf";
    /// <summary>
    /// A Win32Exception carrying this error code, raised while opening a document, shows the
    /// temp-directory access message instead of the generic invalid-file text.
    /// </summary>
    private const int UAC_ExceptionCode = -2147467259;
    #endregion

    #region Public Members

    /// <summary>
    /// Gets the Refresh Command
    /// </summary>
    public ICommand RefreshCommand { get; private set; }

    /// <summary>
    /// Gets the Symbol Key Toggle Command
    /// </summary>
    public ICommand SymbolKeyToggleCommand { get; private set; }

    /// <summary>
    /// Gets the Mouse Enter Command
    /// </summary>
    public ICommand MouseEnterCommand { get; private set; }

    /// <summary>
    /// Gets the Mouse Leave Command
    /// </summary>
    public ICommand MouseLeaveCommand { get; private set; }

    /// <summary>
    /// Gets custom sorting command
    /// </summary>
    public ICommand CustomSortingCommand { get; private set; }

    /// <summary>
    /// Gets the ShowNotRespondingActionSummaryLink Command
    /// </summary>
    public ICommand ShowNotRespondingActionSummaryLinkCommand { get; private set; }

    /// <summary>
    /// Gets the ShowNotActivatedActionSummaryLink Command
    /// </summary>
    public ICommand ShowNotActivatedActionSummaryLinkCommand { get; private set; }

    /// <summary>
    /// Gets the ShowNotInDatabaseActionSummaryLink Command
    /// </summary>
    public ICommand ShowNotInDatabaseActionSummaryLinkCommand { get; private set; }

    /// <summary>
    /// Gets the DeviceFirmwareUpgrade Command
    /// </summary>
    public ICommand DeviceFirmwareUpgradeCommand { get; private set; }

    /// <summary>
    /// Gets the ExportDeviceDiagnostics Command
    /// </summary>
    public ICommand ExportDeviceDiagnosticsCommand { get; private set; }

    /// <summary>
    /// Gets the OpenMoreInfoLink Command
    /// </summary>
    public ICommand OpenMoreInfoLinkCommand { get; private set; }

    /// <summary>
    /// Bindable flag whose value comes only from CheckSubsystemWithProcessors events.
    /// </summary>
    public bool IsSubsystemWithProcessors
    {
        get
        {
            return isSubsystemWithProcessors;
        }
        set
        {
            isSubsystemWithProcessors = value;
            // Change notification is raised on every set, even when the value is unchanged.
            RaisePropertyChangedEvent(nameof(IsSubsystemWithProcessors));
        }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets or sets the selected model view.
    /// </summary>
    /// <value>
    /// The selected model view.
    /// </value>
    public DomainObjectModelViewBase SelectedModelView
    {
        get
        {
            return this.selectedModelView;
        }

        set
        {
            // Skipping an unchanged value stops listeners from being removed and re-added on the
            // same object.
            if (value != this.selectedModelView)
            {
                // Listeners come off the old selection before the field changes, because
                // RemovePropertyListener reads the field to find what to detach.
                RemovePropertyListener();
                this.selectedModelView = value;
                // Attaches to the new value, covering both the link node and its LinkAssignedTo
                // when the value is a link node.
                AddPropertyListener();
                RaisePropertyChangedEvent(nameof(SelectedModelView));
                // SelectedNodePath is computed from SelectedModelView, so bindings on it must be
                // notified as well.
                RaisePropertyChangedEvent(nameof(SelectedNodePath));
            }
        }
    }

    /// <summary>
    /// Gets the selected node path.
    /// </summary>
    /// <value>
    /// The model view of the selected node path.
    /// </value>
    public DomainObjectModelViewBase SelectedNodePath
    {
        get
        {
            // For the Link node, need to find its grandfather.
            if (this.SelectedModelView is LinkNodeModelView)
            {
                // A link directly under a processor shows the processor as its path. Otherwise the
                // link belongs to a device, and the path shown is the device that owns the
                // matching link node on the controlling processor.
                if (this.SelectedModelView.ParentModelView is ProcessorModelView)
                {
                    return this.SelectedModelView.ParentModelView;
                }
                else
                {
                    return (DomainObjectModelViewBase)((LinkNodeModelView)this.SelectedModelView).DeviceModelView.LinkNodeOnControllingProcessor.DeviceModelView;
                }
            }

            // Any other selection, including null, is returned as its own path.
            return this.SelectedModelView;
        }
    }

    public DeviceStatus SelectedDeviceStatus
    {
        get
        {
            return selectedDeviceStatus;
        }
        set
        {
            // Stored without an equality check. The export reads the mask at the moment it runs,
            // so a later change affects only later exports.
            selectedDeviceStatus = value;
            RaisePropertyChangedEvent(nameof(SelectedDeviceStatus));
        }
    }

    private AreaModelView RootAreaModelView
    {
        get
        {
            // Read through the application singleton on every access, so it always follows the
            // currently selected root area.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
        }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// This method is overridden to register any event subscriptions.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // Register to ObjectSelectedEvent
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.QuantumDeviceDiagnosticsTreeView);

        // Register to UI Communication Events
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnFetchingDeviceStatus, QuantumResiUICommunicationType.FetchDeviceStatus);
        // Both communication events only update bound state on this view model: the status filter
        // mask and the processor flag.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCheckingSubsystemWithProcessors, QuantumResiUICommunicationType.CheckSubsystemWithProcessors);
    }

    /// <summary>
    /// This method is overridden to register/configure the commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        // Refresh is the only command with a CanExecute test. All the other commands are always
        // enabled.
        this.RefreshCommand = new DelegateCommand<object>(this.Refresh, this.CanRefresh);
        this.CustomSortingCommand = new DelegateCommand<DataGridCustomSortCellArgs>(this.CustomSort);
        ShowNotRespondingActionSummaryLinkCommand = new DelegateCommand<object>(ShowNotRespondingActionSummaryLink);
        ShowNotActivatedActionSummaryLinkCommand = new DelegateCommand<object>(ShowNotActivatedActionSummaryLink);
        ShowNotInDatabaseActionSummaryLinkCommand = new DelegateCommand<object>(ShowNotInDatabaseActionSummaryLink);
        DeviceFirmwareUpgradeCommand = new DelegateCommand<object>(ShowDeviceFirmwareUpgradePopup);
        ExportDeviceDiagnosticsCommand = new DelegateCommand<object>(ExportDeviceDiagnostics);
        OpenMoreInfoLinkCommand = new DelegateCommand<object>(OpenMoreInfoLink);
    }
    #region Private Methods
    /// <summary>
    /// Refresh method to refresh the model view.
    /// </summary>
    /// <param name="obj">Object associated to this method.</param>
    private void Refresh(object obj)
    {
        // Resets the UDP sender before each run, then starts the base class's diagnostics command
        // thread. SendCommandForDiagnostics below is the override that sends the queries for the
        // selected link.
        QuantumResiUtilities.ResetUDPSender();
        this.StartDiagnosticsCommandThread();
    }

    /// <summary>
    /// This method checks if the model view can be refreshed.
    /// </summary>
    /// <param name="obj">Either True or False</param>
    /// <returns>Boolean value indicating whether the 'model view' can be refreshed or not.</returns>
    private bool CanRefresh(object obj)
    {
        bool returnValue = false;

        // Refresh is enabled only for a link node whose assignment is not already in
        // DevicesInDatabaseAnalysis. SendCommandForDiagnostics sets that state at the start of a
        // run, so a second run cannot start while one is pending. LinkAssignedTo_PropertyChanged
        // re-evaluates this test when the state changes.
        if (this.SelectedModelView != null &&
            this.SelectedModelView is LinkNodeModelView &&
            ((LinkNodeModelView)this.SelectedModelView).LinkAssignedTo != null &&
            ((LinkNodeModelView)this.SelectedModelView).LinkAssignedTo.DeviceResponseStateWithoutBallasts != DeviceResponseStateEnum.DevicesInDatabaseAnalysis)
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// This method exports the debug report
    /// </summary>
    /// <param name="parameter">parameter.</param>
    private void ExportDeviceDiagnostics(object parameter)
    {
        // A null or empty path from the save dialog ends the command without writing anything.
        string filePath = UtilityFunctions.GetFileNameFromFileService(FileFilter, DefaultDeviceDiagnosticsFilename, true, ".csv");
        if (!string.IsNullOrEmpty(filePath))
        {
            // Write access to the chosen folder is checked first, so an unwritable location gives
            // a readable error message and no export work is done.
            var fileAccessMessage = UtilityFunctions.HasWriteAccessToFolder(filePath);
            if (!fileAccessMessage.Result)
            {
                MessageDialogService.ShowError(fileAccessMessage.Message);
                return;
            }
            // Update the Wait cursor
            UtilityFunctions.SetWaitCursor();
            // The wait cursor covers the whole build and write, because
            // GetDeviceDiagnosticsCSVData walks every applicable link in the project, not only the
            // selected one.
            this.ExportDeviceDiagnostics(filePath);
            UtilityFunctions.SetDefaultCursor();
        }
    }

    /// <summary>
    /// This method exports the debug report
    /// </summary>
    /// <param name="filePath">filePath.</param>
    private void ExportDeviceDiagnostics(string filePath)
    {
        // Builds the complete CSV text in memory, then hands it to the shared CSV utility to write
        // to filePath.
        ImportExportCsvUtility.ExportCSVFile(GetDeviceDiagnosticsCSVData(), filePath);
    }

    /// <summary>
    /// This method gets the path text of a link node
    /// </summary>
    /// <param name="value">The link node model view</param>
    /// <returns>The link node path text</returns>
    private string GetLinkNodePath(object value)
    {
        // Returns an empty string for anything that is not a link node, and for links of a device
        // whose class passes IsDeviceClassForQSM. Callers can therefore always concatenate the
        // result.
        var linkNodepath = string.Empty;
        IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        // When the product type passes IsQuantumOrStandAloneOrMyRoomProduct, the button-style
        // labels below are used; otherwise the link number is followed by its link type.
        bool isButtonForShadeOrBlind = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();
        if ((value is LinkNodeModelView) && (!((LinkNodeModelView)value).DeviceModelView.DeviceClassType.IsDeviceClassForQSM()))
        {
            var linkNodeModelView = value as LinkNodeModelView;

            var buttonText = languageManager.GetString(I18NStringKey.Buttons);

            var processorModelView = (linkNodeModelView.ParentModelView as ProcessorModelView);
            string linkNumber = linkNodeModelView.LinkNumber.ToString();

            // If the link's parent is not a processor, both casts give null, and the
            // enclosure-specific branches are skipped.
            var enclosureModelView = (processorModelView?.ParentModelView as EnclosureModelView);

            // For an EcoNetStick enclosure, the link's description replaces its number and is
            // prefixed with the Buttons text from VisualIdManager.
            if (isButtonForShadeOrBlind && enclosureModelView != null && enclosureModelView.EnclosureType == EnclosureType.EcoNetStick)
            {
                linkNumber = linkNodeModelView.LinkNodeInfo.Description;
                var translatedButtonString = VisualIdManager.GetManager().GetString(I18NStringKey.Buttons);
                linkNodepath = PathProvider.Separator + translatedButtonString + " " + linkNumber;
            }
            else
            {
                // These enclosure types keep the numeric link. For example, link 3 gives the
                // separator, the Buttons text, a space and "3".
                if (isButtonForShadeOrBlind && enclosureModelView != null && (enclosureModelView.EnclosureType == EnclosureType.OrbitalMotionBridge
                    || enclosureModelView.EnclosureType == EnclosureType.EmbeddedKeypad ||
                    enclosureModelView.EnclosureType == EnclosureType.QsDinRailPanel10A ||
                    enclosureModelView.EnclosureType == EnclosureType.QsDinRailPanel20A || enclosureModelView.EnclosureType.IsQSDinRailPanel()))
                {
                    linkNodepath = PathProvider.Separator + buttonText + " " + linkNumber;
                }
                else
                {
                    if (isButtonForShadeOrBlind)
                    {
                        // Links 1 and 2 become the bottom and top button names with no Buttons
                        // prefix. Any other number stays numeric, still with no prefix.
                        if (linkNodeModelView.LinkNumber == 1)
                        {
                            linkNumber = languageManager.GetString(I18NStringKey.BottomButton);
                        }
                        else if (linkNodeModelView.LinkNumber == 2)
                        {
                            linkNumber = languageManager.GetString(I18NStringKey.TopButton);
                        }
                        linkNodepath = PathProvider.Separator + linkNumber;
                    }
                    else
                    {
                        // For other products, the link type's display text is appended. Link 2
                        // yields the separator, the Buttons text, " 2 (", the type text and ")".
                        string linkType = BelridorEnum.GetValueString(linkNodeModelView.LinkType, typeof(I18NInformationAttribute));
                        linkNodepath = PathProvider.Separator + buttonText + " " + linkNumber + " (" + linkType + ")";
                    }
                }
            }
        }
        return linkNodepath;
    }

    /// <summary>
    /// This method gets the current and the available firmware version text
    /// </summary>
    /// <param name="FirmwareRevStatus">The firmware revision status</param>
    private string CombinedFirmwareVersion(FirmwareRevStatus FirmwareRevStatus)
    {
        // Produces the Current label, the current revision, the Available label and the available
        // revision, separated by spaces. A null status leaves both revision slots as empty
        // strings.
        return $"{VisualIdManager.GetManager().GetString(I18NStringKey.Current)} {FirmwareRevStatus?.DisplayProcessorFirmwareRev} {VisualIdManager.GetManager().GetString(I18NStringKey.Available)} {FirmwareRevStatus?.DisplayAvailableFirmwareRev}";
    }

    private string GetDesiredFirmware(FirmwareRevStatus FirmwareRevStatus)
    {
        // A device with no firmware information shows the translated N/A text.
        if (FirmwareRevStatus == null)
        {
            return VisualIdManager.GetManager().GetString(I18NStringKey.N_A);
        }
        else
        {
            // With no upgrade available, only the current revision is reported. With an upgrade,
            // the current and available revisions are both reported.
            if (!FirmwareRevStatus.IsFirmwareUpgradeAvailable)
            {
                return FirmwareRevStatus?.DisplayProcessorFirmwareRev;
            }

            return CombinedFirmwareVersion(FirmwareRevStatus);
        }
    }

    /// <summary>
    /// This method gets the CSV Data
    /// </summary>
    /// <returns>String csv data</returns>
    private string GetDeviceDiagnosticsCSVData()
    {
        // The export has title rows (project name, export time, export type, included statuses), a
        // blank row, a header row, and one row for each device that passes the status filter.
        StringBuilder csvStringBuilder = new StringBuilder();

        // Devices come from every applicable processor link in the project, not just the link
        // selected in the view.
        List<LinkNodeModelView> linksList = this.GetProcessorLinkNodes();

        csvStringBuilder.Append(Project.Fetch().Name);
        csvStringBuilder.AppendLine();

        csvStringBuilder.Append("Export Time");
        csvStringBuilder.Append(',');
        // Month, day and year with 12-hour time and AM/PM, formatted with the report culture so
        // the text does not vary with the user's locale.
        csvStringBuilder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", ReportUtilities.ReportCultureInfo));
        csvStringBuilder.AppendLine();

        csvStringBuilder.Append("Export Type");
        csvStringBuilder.Append(',');
        csvStringBuilder.Append("Verify Devices");
        csvStringBuilder.AppendLine();

        csvStringBuilder.Append("Statuses included");
        csvStringBuilder.Append(',');
        // The labels of the selected statuses are appended on the same row, after the "Statuses
        // included" cell.
        this.AddSelectedDeviceStatuses(csvStringBuilder);
        csvStringBuilder.AppendLine();

        csvStringBuilder.AppendLine();

        // This column list fixes the header order and the order of each row's values, because
        // every row adds one pair per column in this sequence.
        var propertyList = ExportCsvUtility.DeviceDiagnosticsPropertyNames;

        ExportCsvUtility.AddHeadersInCSVFile(csvStringBuilder, propertyList);

        foreach (var linkNodeInfo in linksList)
        {
            // Each entry wraps either a DeviceNotInDatabaseModelView or a LinkNodeModelView, and
            // the two as-casts below decide which branch builds the row.
            foreach (DeviceWithStatusForFirmwareUpdates assignedDevice in linkNodeInfo.LinkAssignedTo.DevicesAssignedAndNotInDatabaseWithFirmwareUpdates)
            {
                DeviceNotInDatabaseModelView deviceNotInDatabaseModelView = assignedDevice.AssignedAndNotInDatabaseDeviceModelView as DeviceNotInDatabaseModelView;
                LinkNodeModelView assignedLinkNodeModelView = assignedDevice.AssignedAndNotInDatabaseDeviceModelView as LinkNodeModelView;
                // Stays empty for devices the filter rejects, and an empty list adds no row at
                // all.
                List<KeyValuePair<string, object>> assignedValues = new List<KeyValuePair<string, object>>();

                if (deviceNotInDatabaseModelView != null)
                {
                    // Devices missing from the project appear only when the NotInDatabase flag is
                    // set, whatever other flags are selected.
                    if ((this.SelectedDeviceStatus & DeviceStatus.NotInDatabase) == DeviceStatus.NotInDatabase)
                    {
                        foreach (var propName in propertyList)
                        {
                            // Columns without a case here, such as Firmware Version and Device
                            // Name, stay null for these rows.
                            object val = null;
                            switch (propName)
                            {
                                case "Location":
                                    val = deviceNotInDatabaseModelView.LinkNumberAndAddress;
                                    break;
                                case "Link Assignment":
                                    // The four slots are joined with no separator: the processor
                                    // system name, the translated Link text, the processor's path
                                    // without the root area, and the link path from
                                    // GetLinkNodePath.
                                    var linkAssignmentopt = "{0}{1}{2}{3}";
                                    var processorModelView = linkNodeInfo.ParentModelView as ProcessorModelView;
                                    var linkAssignmentopt1 = processorModelView.AssignedProcessorSystemModelView.Name;
                                    var translatedLinkString = VisualIdManager.GetManager().GetString(I18NStringKey.Link);
                                    var linkAssignmentopt2 = linkNodeInfo.ParentModelView.GetFullPathWithoutRootArea();
                                    var linkAssignmentopt3 = GetLinkNodePath(linkNodeInfo);
                                    var linkAssignmentvalue = string.Format(linkAssignmentopt, linkAssignmentopt1, translatedLinkString, linkAssignmentopt2, linkAssignmentopt3);
                                    // Removes every character outside U+0000 to U+007F, so "Café"
                                    // becomes "Caf".
                                    val = Regex.Replace(linkAssignmentvalue, @"[^\u0000-\u007F]", string.Empty);
                                    break;
                                case "Serial #":
                                    val = deviceNotInDatabaseModelView.DeviceSerialNumber;
                                    break;
                                case "Device Type":
                                    val = deviceNotInDatabaseModelView.Type;
                                    break;
                                case "Device Status":
                                    //--------------------------Device Status and Action
                                    val = languageManager.GetString(I18NStringKey.DeviceNotInDatabase);
                                    break;
                                case "Action":
                                    val = "Add the device to your project, or if it exists assign it to a link.";
                                    break;
                            }

                            assignedValues.Add(new KeyValuePair<string, object>(propName, val));

                        }
                    }
                }
                else
                {
                    // This branch treats the entry as a LinkNodeModelView. Its device is read both
                    // as a DeviceModelViewBase, for response states, and as an
                    // IActivatableObjectModelView, for activation and serial number.
                    var anyAssignedModelView = assignedLinkNodeModelView.DeviceModelView as DeviceModelViewBase;
                    var anyAssignedModelViewData = assignedLinkNodeModelView.DeviceModelView as IActivatableObjectModelView;
                    if (anyAssignedModelView != null)
                    {
                        // Because && binds tighter than ||, this condition has two cases. A device's
                        // own row is exported when ShouldExportDeviceForSelectedStatus accepts it. Its
                        // firmware row (033 LinkModelView adds a second, FirmwareToolAccess entry for an
                        // activated device) is exported only if RequireFirmwareUpdate is selected, it responds as
                        // Good, and its FirmwareRevStatus reports an available
                        // upgrade. The unbraced foreach below is the body of this if.
                        if ((assignedDevice.DeviceResponseState != DeviceResponseStateEnum.FirmwareToolAccess && this.ShouldExportDeviceForSelectedStatus(anyAssignedModelView))
                            || (assignedDevice.DeviceResponseState == DeviceResponseStateEnum.FirmwareToolAccess &&
                                ((this.SelectedDeviceStatus & DeviceStatus.RequireFirmwareUpdate) == DeviceStatus.RequireFirmwareUpdate))
                                && anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Good
                                && anyAssignedModelView.FirmwareRevStatus != null && anyAssignedModelView.FirmwareRevStatus.IsFirmwareUpgradeAvailable)

                            foreach (var propName in propertyList)
                            {
                                object val = null;
                                switch (propName)
                                {
                                    case "Device Name":
                                        // Non-ASCII characters are removed from the device name,
                                        // in the same way as in the link assignment text.
                                        val = Regex.Replace(anyAssignedModelView.DeviceName, @"[^\u0000-\u007F]", string.Empty);
                                        break;
                                    case "Serial #":
                                        // A zero serial gives an empty cell. Otherwise the serial
                                        // is written as eight upper-case hex digits, so 6699
                                        // becomes "00001A2B".
                                        var serialNumber = Convert.ToUInt32(anyAssignedModelViewData.SerialNumber);
                                        if (serialNumber != 0)
                                        {
                                            val = serialNumber.ToString("X8");
                                        }
                                        else
                                        {
                                            val = string.Empty;
                                        }
                                        break;
                                    case "Location":
                                        // Location is the path of the device's grandparent in the
                                        // model tree, written with the angle separator.
                                        val = assignedLinkNodeModelView.DeviceModelView.ParentModelView.ParentModelView.FullPathWithoutAreaWithAngleSeparator;
                                        break;
                                    case "Link Assignment":
                                        var linkAssignmentopt = "{0}{1}{2}{3}";
                                        // Same four-part text as the not-in-database branch, but
                                        // the system name and path come from the device's
                                        // controlling processor. The link path still comes from
                                        // the link being walked.
                                        var linkAssignmentopt1 = assignedLinkNodeModelView.DeviceModelView.ControllingProcessor.AssignedProcessorSystemModelView.Name;
                                        var translatedLinkString = VisualIdManager.GetManager().GetString(I18NStringKey.Link);
                                        var linkAssignmentopt2 = assignedLinkNodeModelView.DeviceModelView.ControllingProcessor.GetFullPathWithoutRootArea();
                                        var linkAssignmentopt3 = GetLinkNodePath(linkNodeInfo);
                                        var linkAssignmentvalue = string.Format(linkAssignmentopt, linkAssignmentopt1, translatedLinkString, linkAssignmentopt2, linkAssignmentopt3);
                                        val = Regex.Replace(linkAssignmentvalue, @"[^\u0000-\u007F]", string.Empty);
                                        break;
                                    case "Device Type":
                                        // Display text of the device's link type, taken from its
                                        // I18NInformationAttribute.
                                        val = BelridorEnum.GetValueString(anyAssignedModelView.LinkDeviceType, typeof(I18NInformationAttribute));
                                        break;
                                    // Filled with N/A, the current revision, or both the current
                                    // and available revisions, as GetDesiredFirmware decides from
                                    // FirmwareRevStatus.
                                    case "Firmware Version":
                                        //---------------------Device Firmware Version and Available-and-----------------------//
                                        val = GetDesiredFirmware(anyAssignedModelView.FirmwareRevStatus);
                                        break;
                                    // Checks run in priority order. A pending firmware update
                                    // wins. Power panel links report only responding or no
                                    // response. After that come analysis in progress, not
                                    // activated, disconnected, connected, and database-only. Any
                                    // other state leaves the cell null.
                                    case "Device Status":
                                        //----------------------------Device Status and Action--------------------//
                                        if (assignedDevice.DeviceResponseState == DeviceResponseStateEnum.FirmwareToolAccess)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareNotCurrent);
                                        }
                                        else if (assignedLinkNodeModelView.LinkType.IsPowerPanelLink())
                                        {
                                            if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Good)
                                            {
                                                val = languageManager.GetString(I18NStringKey.Responding);
                                            }
                                            else
                                            {
                                                val = VisualIdManager.GetManager().GetString(I18NStringKey.NoResponse);
                                            }
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.DevicesInDatabaseAnalysis)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.DevicesCommunicationAnalyze);
                                        }
                                        else if (!anyAssignedModelViewData.IsActivated && !assignedLinkNodeModelView.LinkType.IsPowerPanelLink())
                                        {
                                            val = languageManager.GetString(I18NStringKey.Unavailable);
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.NotResponding)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.NoResponse);
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Good)
                                        {
                                            val = languageManager.GetString(I18NStringKey.Responding);
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Unknown)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.Unknown);
                                        }
                                        break;
                                    case "Action":
                                        // The action follows the same order as the status.
                                        // Firmware updates, connected devices and devices still
                                        // being analyzed get N/A. Unresponsive power panel links
                                        // and disconnected devices get troubleshooting pointers.
                                        // Inactive devices get an activation step, and devices
                                        // known only from the database get possible causes.
                                        if (assignedDevice.DeviceResponseState == DeviceResponseStateEnum.FirmwareToolAccess)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.N_A);
                                        }
                                        else if (assignedLinkNodeModelView.LinkType.IsPowerPanelLink())
                                        {
                                            if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Good)
                                            {
                                                val = VisualIdManager.GetManager().GetString(I18NStringKey.N_A);
                                            }
                                            else
                                            {
                                                val = "Please refer to troubleshooting tips as follows:  For processor connections.  For communication issues.  For QS Links  For Eco Links.  ESN/QS Problem Isolation Techniques.";
                                            }
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.DevicesInDatabaseAnalysis ||
                                            anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Good)
                                        {
                                            val = VisualIdManager.GetManager().GetString(I18NStringKey.N_A);
                                        }
                                        else if (!anyAssignedModelViewData.IsActivated && !assignedLinkNodeModelView.LinkType.IsPowerPanelLink())
                                        {
                                            val = "Activate devices.";
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.NotResponding)
                                        {
                                            val = "Please refer to troubleshooting tips as follows:  For processor connections.  For communication issues.  For QS Links  For Eco Links.  ESN/QS Problem Isolation Techniques.";
                                        }
                                        else if (anyAssignedModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.Unknown)
                                        {
                                            val = "Possible reasons for this error include:  This processor for this device is not connected.  This device is stuck in boot mode.";
                                        }
                                        break;
                                }

                                assignedValues.Add(new KeyValuePair<string, object>(propName, val));
                            }
                    }
                }
                // AppendLine comes before each row, so it ends the previous line. Rows with no
                // values never reach the builder.
                if (assignedValues.Count > 0)
                {
                    csvStringBuilder.AppendLine();
                    ImportExportCsvUtility.AddCSVData(csvStringBuilder, assignedValues);
                }
            }
        }
        return csvStringBuilder.ToString();
    }

    /// <summary>
    /// Method that determines whether a device should be exported based on the selected eStatus
    /// </summary>
    /// <param name="deviceModelView">The device to be exported</param>
    /// <returns></returns>
    private bool ShouldExportDeviceForSelectedStatus(DeviceModelViewBase deviceModelView)
    {
        var shouldExport = false;

        // Activation is tested first, so an inactive device is controlled only by the NotActivated
        // flag, whatever its response state.
        if (!deviceModelView.IsActivated)
        {
            // If device is not activated, only export the device if NotActivated status has been selected
            if ((this.SelectedDeviceStatus & DeviceStatus.NotActivated) == DeviceStatus.NotActivated)
            {
                shouldExport = true;
            }
        }
        else
        {
            // An active device is matched through its response state, converted by
            // GetDeviceStatus.
            DeviceStatus deviceStatus = this.GetDeviceStatus(deviceModelView.DeviceResponseStateWithoutBallasts);

            // Every bit of the converted status must be present in the selection. For example, a
            // connected device is skipped when the mask holds only NotConnected.
            if ((this.SelectedDeviceStatus & deviceStatus) == deviceStatus)
            {
                shouldExport = true;
            }
        }

        return shouldExport;
    }

    /// <summary>
    /// Method that converts a <see cref="DeviceResponseStateEnum"/> value to a <see cref="DeviceStatus"/> value
    /// </summary>
    /// <param name="deviceResponseState">The state of the device</param>
    /// <returns></returns>
    private DeviceStatus GetDeviceStatus(DeviceResponseStateEnum deviceResponseState)
    {
        // States not listed below, including DevicesInDatabaseAnalysis, map to None.
        var deviceStatus = DeviceStatus.None;

        // Unknown maps to Unknown, matching the Unknown label used for that state in the
        // export rows.
        switch (deviceResponseState)
        {
            case DeviceResponseStateEnum.Good:
                deviceStatus = DeviceStatus.Connected;
                break;

            case DeviceResponseStateEnum.NotResponding:
                deviceStatus = DeviceStatus.NotConnected;
                break;

            case DeviceResponseStateEnum.DevicesNotInDatabase:
                deviceStatus = DeviceStatus.NotInDatabase;
                break;

            case DeviceResponseStateEnum.Unknown:
                deviceStatus = DeviceStatus.Unknown;
                break;
        }

        return deviceStatus;
    }

    /// <summary>
    /// This method adds the selected device statuses to the csv string builder
    /// </summary>
    /// <param name="csvStringBuilder">The csv string builder</param>
    private void AddSelectedDeviceStatuses(StringBuilder csvStringBuilder)
    {
        // Fixed order of the status labels in the title row, independent of the order in which
        // flags were set.
        List<DeviceStatus> allDeviceStatuses = new List<DeviceStatus>
            {
                DeviceStatus.Connected,
                DeviceStatus.NotConnected,
                DeviceStatus.NotActivated,
                DeviceStatus.NotInDatabase,
                DeviceStatus.Unknown,
                DeviceStatus.RequireFirmwareUpdate,
            };

        foreach (var deviceStatus in allDeviceStatuses)
        {
            // Each selected status adds its translated label followed by " : ".
            if ((this.SelectedDeviceStatus & deviceStatus) == deviceStatus)
            {

                switch (deviceStatus)
                {
                    case DeviceStatus.Connected:
                        csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.Responding)));
                        break;
                    case DeviceStatus.NotConnected:
                        csvStringBuilder.Append(string.Format("{0} : ", VisualIdManager.GetManager().GetString(I18NStringKey.NoResponse)));
                        break;
                    case DeviceStatus.NotActivated:
                        csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.Unavailable)));
                        break;
                    case DeviceStatus.NotInDatabase:
                        csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DeviceNotInDatabase)));
                        break;
                    case DeviceStatus.Unknown:
                        csvStringBuilder.Append(string.Format("{0} : ", VisualIdManager.GetManager().GetString(I18NStringKey.Unknown)));
                        break;
                    case DeviceStatus.RequireFirmwareUpdate:
                        csvStringBuilder.Append(string.Format("{0} : ", VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareNotCurrent)));
                        break;
                }
            }
        }

        // removing the trailing separator and space
        if (csvStringBuilder.ToString().EndsWith(" "))
        {
            // Two characters are dropped from a trailing " : ", so "Responding : No Response : "
            // becomes "Responding : No Response ". With no status selected, the builder ends in a
            // comma, the check fails and nothing is removed.
            csvStringBuilder.Length--;
            csvStringBuilder.Length--;
        }
    }
    /// <summary>
    /// This method gets the link node values
    /// </summary>
    /// <returns>List of linknode details at all levels.</returns>
    private List<LinkNodeModelView> GetProcessorLinkNodes()
    {
        // Gathers the top-level leaf areas plus the non-template leaf areas under each non-leaf
        // area, with Union dropping duplicates. It then takes the processors in their enclosures
        // that are assigned to a processor system, and keeps the link nodes that have an
        // assignment and pass IsApplicableForVerifyDevices.
        return RootAreaModelView.InstanceAndNonTemplatedAreaCollection
            .Where(p => p.IsLeaf)
            .ToList()
            .Union(RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList.Where(areaModelview => !areaModelview.IsTemplateArea)))
            .SelectMany(p => p.EnclosureModelViewCollection)
            .SelectMany(p => p.ProcessorModelViewCollection)
            .Where(proc => proc.AssignedProcessorSystemModelView != null)
            .SelectMany(p => p.LinkNodeModelViewCollection)
            .Where(p => p.LinkAssignedTo != null && p.IsApplicableForVerifyDevices)
            .ToList();
    }
    /// <summary>
    /// This method sorts the data in the datagrid, By Default the zero values should not comeup at the beginning of the list
    /// </summary>
    private void CustomSort(DataGridCustomSortCellArgs cellArgs)
    {
        // The sort is set on the default WPF collection view of the selected link's device list.
        // The cast assumes a link node is selected.
        ListCollectionView collection = (ListCollectionView)CollectionViewSource.GetDefaultView((SelectedModelView as LinkNodeModelView).LinkAssignedTo.DevicesAssignedAndNotInDatabaseWithFirmwareUpdates);
        var customSort = new QuantumDiagnosticsCustomSort(cellArgs);
        // Setting CustomSort makes the QuantumDiagnosticsCustomSort comparer order the view,
        // replacing any SortDescriptions on it.
        collection.CustomSort = customSort;
    }

    /// <summary>
    /// Method to handle Click on Device Does Not Responding.
    /// </summary>
    /// <param name="commandArgs">Command Args from Links</param>
    private void ShowNotRespondingActionSummaryLink(object commandArgs)
    {
        // commandArgs must be a boxed int giving the index of the clicked tip. Indices 0 to 4 each
        // open one document, and any other value does nothing.
        var invalidFileMessage = I18NStringKey.InvalidFile;
        // Load the TroubleShoot file based On Link or Enclosure
        try
        {
            switch ((int)commandArgs)
            {
                case 0:
                    // UseShellExecute lets the operating system open each PDF with its associated
                    // viewer.
                    System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, ProcessorConnectionsTroubleShootingFileName), UseShellExecute = true });
                    break;
                case 1:
                    System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, CommunicationTroubleShootingFileName), UseShellExecute = true });
                    break;
                case 2:
                    System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, QS_LinksTroubleShootingFileName), UseShellExecute = true });
                    break;
                case 3:
                    System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, EcoLinksTroubleShootingFileName), UseShellExecute = true });
                    break;
                case 4:
                    System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, ESN_QS_TroubleShootingFileName), UseShellExecute = true });
                    break;
            }
        }
        catch (Win32Exception ex)
        {
            // The error code is compared with UAC_ExceptionCode. Any other code shows the
            // invalid-file text, a blank line and the exception message.
            if (ex.ErrorCode == UAC_ExceptionCode)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.TempDirectoryAccessDenied));
            }
            else
            {
                string message = VisualIdManager.GetManager().GetString(invalidFileMessage) + Environment.NewLine
                    + Environment.NewLine + ex.Message;
                MessageDialogService.ShowError(message);
            }
            // Both Win32Exception paths also pass the exception to the exception processor with
            // Retry severity. A missing file only shows a message.
            ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Retry);
        }
        catch (FileNotFoundException)
        {
            MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.FileNotFound));
        }
    }

    /// <summary>
    /// Method to handle Click on Device Not Activated link.
    /// </summary>
    /// <param name="commandArgs">Command Args from Links</param>
    private void ShowNotActivatedActionSummaryLink(object commandArgs)
    {
        //ActionSelectorChanged publish for Activate with Activation actions
        EventMessenger.PublishEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(new UIEventArgs<ActivateAction>(QuantumResiUIContext.ActivateDevices, ActivateAction.ActivateDevices));
        //Object Selection Propagation for Application
        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, 2));

        // After the activation step is chosen and step 2 selected, the current link, if any, is
        // republished as the selected object under this view model's UIContext.
        var linkNodeModelviewDevice = SelectedModelView as LinkNodeModelView;
        //Object Selection Propagation for Device Diagnostics.
        if (linkNodeModelviewDevice != null)
        {
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, linkNodeModelviewDevice));
        }
    }

    /// <summary>
    /// Method to handle Click on Device not in Database link.
    /// </summary>
    /// <param name="commandArgs">Command Args from Links</param>
    private void ShowNotInDatabaseActionSummaryLink(object commandArgs)
    {
        //commandArgs is the index of the clicked link
        switch ((int)commandArgs)
        {
            // commandArgs must be a boxed int. Both indices first select application step 0, then
            // choose a design action: DefineEquipment for 0, DefineLinkAssignment for 1. Other
            // indices are ignored.
            case 0:
                //Define Equipment
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, 0));
                EventMessenger.PublishEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(new UIEventArgs<DesignAction>(QuantumResiUIContext.DefineEquipment, DesignAction.DefineEquipment));
                break;
            //Link Assignment
            case 1:
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, 0));
                EventMessenger.PublishEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(new UIEventArgs<DesignAction>(QuantumResiUIContext.LinkAssignment, DesignAction.DefineLinkAssignment));
                break;
        }
    }

    /// <summary>
    /// Method to handle Click on Device not up to date firmware.
    /// </summary>
    /// <param name="commandArgs">Command Args from Links</param>
    private void ShowDeviceFirmwareUpgradePopup(object commandArgs)
    {

        // A null argument does nothing.
        if (commandArgs != null)
        {
            //commandArgs is ControlStationModelView Device/LinkDevice
            /**
            * As per QSM specification only GRAFIC Eye Ethernet devices can launch GOS firmware upgrade tool
            * So, for all remaining devices show FirmwareVersionUpgradePopup
            */
            if (commandArgs is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.GraficEyeQsEthernet)
            {
                // Only a ControlStationDeviceModelView whose device type is GraficEyeQsEthernet
                // gets the dedicated upgrade tool popup.
                Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.DisplayQSGOSUpgradeToolPopUp();
            }
            else
            {
                // Every other device uses the link-and-device-type selection dialog. The dialog is
                // prepared, sent an open request through a UI communication event, and then shown
                // modally with the translated title.
                DialogHandle linkAndDeviceTypeSelectionView = this.PrepareDialog("LinkAndDeviceTypeSelectionView");
                UICommunicationEventArgs args = new UICommunicationEventArgs(
                    QuantumResiUIContext.LinkAndDeviceTypeSelectionView, QuantumResiUICommunicationType.OpenLinkAndDeviceTypeSelectionPopup);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                this.ShowViewAsModalDialog(linkAndDeviceTypeSelectionView, ViewModelBase.languageManager.GetString(I18NStringKey.DeviceFirmwareVersionUpgrade));
            }
        }
    }

    /// <summary>
    /// Method to handle Click on More Information Link.
    /// </summary>
    /// <param name="obj">Command Args from Links</param>
    private void OpenMoreInfoLink(object obj)
    {
        // Hands a fixed web address to the shell, which opens it with the default handler.
        System.Diagnostics.Process.Start(new ProcessStartInfo { FileName = "www.maker.example", UseShellExecute = true });
    }

    /// <summary>
    /// This method is called when the 'DomainObject' is selected.
    /// </summary>
    /// <param name="args">object containing event data.</param>
    private void OnObjectSelected(UIEventArgs args)
    {
        // Dispose Diagnostics Timer
        this.DisposeDiagnosticsTimer();

        // Update Status For Link
        if (SelectedModelView != null &&
            !SelectedModelView.IsDeleted &&
            SelectedModelView is LinkNodeModelView)
        {
            // Before the selection changes, any of the old link's states still under analysis are
            // settled. No token is passed, so this update always runs to the end.
            this.UpdateStatusForLink((LinkNodeModelView)SelectedModelView);
            // The running diagnostics task is cancelled only when the previous selection was a
            // live link node.
            CancelTask(cancellationTokenSource);
        }

        // Data that is not a DomainObjectModelViewBase becomes null, and the setter then detaches
        // listeners and clears the selection.
        this.SelectedModelView = ((UIEventArgs<object>)args).Data as DomainObjectModelViewBase;
    }

    /// <summary>
    /// This event handler is invoked when a property gets changed on the 'Model View'.
    /// </summary>
    /// <param name="eventArgs">object representing the eventArgs.</param>
    /// <remarks>This method is invoked by the 'PropertyChange' event handler.</remarks>
    private void SelectedModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
    {
        // Only two property names matter here, and all others are ignored.
        string propertyName = eventArgs.Value.PropertyName;
        switch (propertyName)
        {
            // A link type change re-raises SelectedModelView, so bindings that depend on the link
            // type re-read it.
            case "LinkType":
                this.RaisePropertyChangedEvent(nameof(SelectedModelView));
                break;

            // When the selected link is deleted, its listeners are detached and the selection is
            // cleared, so the view stops showing the deleted node.
            case "IsDeleted":
                this.RemovePropertyListener();
                this.SelectedModelView = null;
                break;
        }
    }

    /// <summary>
    /// This event handler is invoked when a property gets changed on the 'Link Assigned To'.
    /// </summary>
    /// <param name="eventArgs">object representing the eventArgs.</param>
    /// <remarks>This method is invoked by the 'PropertyChange' event handler.</remarks>
    private void LinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
    {
        string propertyName = eventArgs.Value.PropertyName;
        switch (propertyName)
        {
            // A change to this state is what changes CanRefresh's answer, so the command is told
            // to query it again.
            case "DeviceResponseStateWithoutBallasts":
                ((DelegateCommand<object>)this.RefreshCommand).RaiseCanExecuteChanged();
                break;
        }
    }

    #endregion

    /// <summary>
    /// This overridden method is used to send commands for link
    /// </summary>
    protected override void SendCommandForDiagnostics()
    {
        // Does nothing unless communication mode is online.
        try
        {
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                // Cancellation is checked between steps. A cancelled token throws
                // OperationCanceledException, which the catch below logs. A null token source
                // skips the checks.
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                if (this.SelectedModelView != null && this.SelectedModelView is LinkNodeModelView)
                {
                    LinkNodeModelView linkNodeModelView = this.SelectedModelView as LinkNodeModelView;
                    // Marking the link and each device as DevicesInDatabaseAnalysis disables
                    // Refresh through CanRefresh. It also tells UpdateStatusForLink which states
                    // still need settling later.
                    linkNodeModelView.LinkAssignedTo.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.DevicesInDatabaseAnalysis;
                    //Set all the Device assignments status to DeviceInDatabaseAnalysis.
                    foreach (var device in linkNodeModelView.DeviceNodesOnAssignedLink)
                    {
                        cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        var deviceModelViewBase = device.DeviceModelView as DeviceModelViewBase;
                        if (deviceModelViewBase != null)
                        {
                            deviceModelViewBase.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.DevicesInDatabaseAnalysis;
                        }
                    }
                    // Communication is reset if required before the link is asked to refresh its
                    // device states.
                    QuantumResi.CommunicationHelper.ResetCommunicationIfRequired();
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    // Send Diagnostics Message.
                    linkNodeModelView.LinkAssignedTo.RefreshDeviceStateWithoutBallasts(cancellationTokenSource?.Token ?? default);
                    // Send device not in database message
                    if (linkNodeModelView.IsProcessorQSLinkType)
                    {
                        // Only processor QS links get the not-in-database query.
                        // DiagnosticsCommandTimeOut stops listening for its replies.
                        Singleton<DeviceNotInDatabaseCommunicator>.Instance.SendDeviceNotInDatabaseCommand(linkNodeModelView.LinkNode, cancellationTokenSource?.Token ?? default);
                    }
                    // Firmware status is requested only for enclosure devices and control station
                    // devices. Other device kinds are skipped.
                    foreach (var deviceModelView in linkNodeModelView.DeviceNodesOnAssignedLink)
                    {
                        cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        var LinkAssignableModelView = deviceModelView.DeviceModelView;
                        var enclosureDeviceModelView = LinkAssignableModelView as EnclosureDeviceModelView;
                        if (enclosureDeviceModelView != null)
                        {
                            enclosureDeviceModelView.RefreshDeviceFirmwareStatus(cancellationTokenSource?.Token ?? default);
                        }
                        else
                        {
                            var controlStationDeviceModelView = LinkAssignableModelView as ControlStationDeviceModelView;
                            if (controlStationDeviceModelView != null)
                            {
                                controlStationDeviceModelView.RefreshDeviceFirmwareStatus(cancellationTokenSource?.Token ?? default);
                            }
                        }
                    }

                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    // The timer is created without a due time and armed by Change. Because the
                    // period is Timeout.Infinite, it fires once, after CommandTimeOutInterval.
                    this.diagnosticsWaitTimer = new Timer(this.DiagnosticsCommandTimeOut);
                    this.diagnosticsWaitTimer.Change(QuantumDeviceDiagnosticsDetailsViewModel.CommandTimeOutInterval, Timeout.Infinite);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Log Task Cancelled Message
            Log.LogInformation("QuantumDeviceDiagnosticsDetailsViewModel : SendCommandForDiagnostics Task Cancelled!");
        }
    }

    /// <summary>
    /// This method adds a property change listener.
    /// </summary>
    private void AddPropertyListener()
    {
        // Only link nodes get listeners: one on the node itself for LinkType and IsDeleted, and
        // one on its assignment, when present, for the response state.
        if (this.selectedModelView != null && this.selectedModelView is LinkNodeModelView)
        {
            this.AddPropertyChangeListener(this.selectedModelView, this.SelectedModelView_PropertyChanged);

            if (((LinkNodeModelView)this.selectedModelView).LinkAssignedTo != null)
            {
                this.AddPropertyChangeListener(((LinkNodeModelView)this.selectedModelView).LinkAssignedTo, this.LinkAssignedTo_PropertyChanged);
            }
        }
    }

    /// <summary>
    /// This method removes a property change listener.
    /// </summary>
    private void RemovePropertyListener()
    {
        // Must run while the field still holds the old selection, because the listeners to detach
        // are found through it.
        if (this.selectedModelView != null && this.selectedModelView is LinkNodeModelView)
        {
            if (((LinkNodeModelView)this.selectedModelView).LinkAssignedTo != null)
            {
                this.RemovePropertyChangeListener(((LinkNodeModelView)this.selectedModelView).LinkAssignedTo, this.LinkAssignedTo_PropertyChanged);
            }

            this.RemovePropertyChangeListener(this.selectedModelView, this.SelectedModelView_PropertyChanged);
        }
    }

    /// <summary> 
    /// Fired when DiagnosticsCommandTimeOut timeout.
    /// </summary>
    /// <param name="stateObject">The state object</param>
    private void DiagnosticsCommandTimeOut(object stateObject)
    {
        // Runs on a timer thread once CommandTimeOutInterval has passed. It disposes the timer and
        // stops listening for not-in-database replies, then settles states.
        this.DisposeDiagnosticsTimer();
        Singleton<DeviceNotInDatabaseCommunicator>.Instance.UnregisterForCommandReceivedEvent();
        try
        {
            // If the run was cancelled in the meantime, the token throws here and no states are
            // updated.
            cancellationTokenSource?.Token.ThrowIfCancellationRequested();
            if (this.SelectedModelView is LinkNodeModelView)
            {
                LinkNodeModelView linkView = this.SelectedModelView as LinkNodeModelView;
                // Settles the link and device states still under analysis, honoring the same
                // cancellation token.
                this.UpdateStatusForLink(linkView, cancellationTokenSource);
                // Then updates the link's not-in-database collection through
                // DevicesNotInDatabaseHelper.
                DevicesNotInDatabaseHelper.UpdateDeviceNotInDatabaseCollection(linkView);
            }
        }
        catch (OperationCanceledException)
        {
            // Log Task Cancelled Message
            Log.LogInformation("QuantumDeviceDiagnosticsDetailsViewModel : DiagnosticsCommandTimeOut Task Cancelled!");
        }
    }

    /// <summary>
    /// Disposes the diagnosticsWaitTimer
    /// </summary>
    private void DisposeDiagnosticsTimer()
    {
        // Does nothing when no timer has been created yet.
        if (this.diagnosticsWaitTimer != null)
        {
            this.diagnosticsWaitTimer.Dispose();
        }
    }

    /// <summary>
    /// OnFetchingDeviceStatus method.
    /// </summary>
    /// <param name="args">UIFramework Common UIEventArgs</param>
    private void OnFetchingDeviceStatus(UIEventArgs args)
    {
        // The event data must be a boxed DeviceStatus, or the cast throws.
        this.SelectedDeviceStatus = (DeviceStatus)((UIEventArgs<object>)args).Data;
    }

    /// <summary>
    /// OnCheckingSubsystemWithProcessors method.
    /// </summary>
    /// <param name="args">UIFramework Common UIEventArgs</param>
    private void OnCheckingSubsystemWithProcessors(UIEventArgs args)
    {
        // The event data must be a boxed bool, or the cast throws.
        this.IsSubsystemWithProcessors = (bool)((UIEventArgs<object>)args).Data;
    }

    /// <summary>
    /// This method updates the response states of the link and its devices that are still being analyzed.
    /// </summary>
    /// <param name="linkNodeModelView">LinkNodeModelView.</param>
    /// <param name="cancelToken">The cancellation token source.</param>
    private void UpdateStatusForLink(LinkNodeModelView linkNodeModelView, CancellationTokenSource cancelToken = null)
    {
        // Only a link still in DevicesInDatabaseAnalysis is settled. A state that is already
        // settled is left unchanged.
        if (linkNodeModelView.LinkAssignedTo != null &&
            linkNodeModelView.LinkAssignedTo.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.DevicesInDatabaseAnalysis)
        {
            if (cancelToken != null)
            {
                cancelToken.Token.ThrowIfCancellationRequested();
            }

            // If the parent processor does not respond, the link state falls back to the database state.
            if (linkNodeModelView.LinkAssignedTo.ProcessorModelView != null &&
                            linkNodeModelView.LinkAssignedTo.ProcessorModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.NotResponding)
            {
                linkNodeModelView.LinkAssignedTo.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.Unknown;
            }
            else
            {
                // Otherwise the assignment recomputes its own state through
                // UpdateDeviceResponseStateWithoutBallasts.
                linkNodeModelView.LinkAssignedTo.UpdateDeviceResponseStateWithoutBallasts();
            }
        }

        // Cancellation checks run only when a token source is supplied. OnObjectSelected passes
        // none, so its update always completes.
        if (cancelToken != null)
        {
            cancelToken.Token.ThrowIfCancellationRequested();
        }
        //Loop through each Device in the Link Assignment
        foreach (var deviceNodeModelView in linkNodeModelView.DeviceNodesOnAssignedLink)
        {
            if (cancelToken != null)
            {
                cancelToken.Token.ThrowIfCancellationRequested();
            }

            var deviceModelViewBase = deviceNodeModelView.DeviceModelView as DeviceModelViewBase;
            // Devices already settled keep their state. Only devices still marked as under
            // analysis are recomputed.
            if (deviceModelViewBase != null && deviceModelViewBase.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.DevicesInDatabaseAnalysis)
            {
                // Update the DeviceResponseState to what is should be based on all received messages.
                deviceModelViewBase.UpdateDeviceResponseStateWithoutBallasts();
            }
        }
    }
    #endregion
}
