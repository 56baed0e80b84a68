/*
 * Runs the ballast diagnostics panel. It follows the link chosen in the ballast left view, polls
 * that link's ballasts and lamps, and lets the user flash a DMX link, export statuses or open
 * troubleshooting PDFs. Selecting an object moves the property listeners to it, settles the old
 * link's statuses and cancels its pending work. A refresh marks every ballast as verifying, asks
 * the live system for fresh states, then arms a one-shot timer whose callback settles the final
 * statuses. A status filter arrives by event and decides both which rows the CSV export writes and
 * which statuses its preamble lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Diagnostics.Helper;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [BelridorLogging]
    public class DiagnosticsBallastRightViewModel : DiagnosticsViewModelBase
    {
        #region Member Variable

        /// <summary>
        /// Backing field for SelectedModelView. AddPropertyListener and RemovePropertyListener read
        /// this field directly, so it must still hold the old view when listeners are removed and
        /// the new view when they are added.
        /// </summary>
        DomainObjectModelViewBase selectedModelView;
        /// <summary>
        /// One-shot timer created by each refresh. Its callback settles statuses after
        /// CommandTimeOutInterval, and it is disposed on timeout and whenever a new object is
        /// selected.
        /// </summary>
        Timer diagnosticsWaitTimer;
        /// <summary>
        /// Delay in milliseconds before DiagnosticsCommandTimeOut runs. It is passed as the due
        /// time to Timer.Change with an infinite period, so the timer fires once and does not
        /// repeat.
        /// </summary>
        private const int CommandTimeOutInterval = 6000;
        /// <summary>
        /// Starts true and changes only when the CheckSubsystemWithProcessors event delivers a
        /// value.
        /// </summary>
        private bool isSubsystemWithProcessors = true;
        private BallastStatus selectedBallastStatus;
        /// <summary>
        /// Compared with Win32Exception.ErrorCode when opening a troubleshooting PDF fails. A match
        /// shows the UAC message instead of the generic failure text.
        /// </summary>
        private const int UAC_ExceptionCode = -2147467259;

        #endregion

        #region Properties
        public ICommand FlashDMXOutputLinkCommand { get; private set; }

        public ICommand RefreshCommand { get; private set; }

        public ICommand ShowHardwareFailureActionSummaryLinkCommand { get; private set; }

        public ICommand ShowLampFailureActionSummaryLinkCommand { get; private set; }

        public ICommand ShowNotAddressedActionSummaryLinkCommand { get; private set; }

        public ICommand ExportBallastDiagnosticsCommand { get; private set; }

        //directly bind to two / three limits indicator which is within wrongsubsystem / qsindigital view in xaml since we dont want to create a seperate view model to share
        public bool IsSubsystemWithProcessors
        {
            get
            {
                return isSubsystemWithProcessors;
            }
            // Raises the change notification on every set, even when the value is unchanged.
            set
            {
                isSubsystemWithProcessors = value;
                RaisePropertyChangedEvent("IsSubsystemWithProcessors");
            }
        }

        public DomainObjectModelViewBase SelectedModelView
        {
            get
            {
                return selectedModelView;
            }
            set
            {
                // An equal value returns early, so listeners are not attached twice. Otherwise
                // listeners come off the old view before the field changes and go onto the new one
                // after. SelectedNodePath is raised too, because it is computed from this
                // selection.
                if (value != selectedModelView)
                {
                    RemovePropertyListener();
                    selectedModelView = value;
                    AddPropertyListener();
                    RaisePropertyChangedEvent("SelectedModelView");
                    RaisePropertyChangedEvent("SelectedNodePath");
                }
            }
        }

        /// <summary>
        /// Path shown for the selection. A link node whose parent is a processor gives that
        /// processor. Any other link node gives the device view behind the link node on its
        /// controlling processor. Anything else, null included, is returned as is.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                if (SelectedModelView is LinkNodeModelView)
                {
                    if (((LinkNodeModelView)SelectedModelView).ParentModelView is ProcessorModelView)
                    {
                        return SelectedModelView.ParentModelView;
                    }
                    else
                    {
                        // Assumes that a link node not placed directly under a processor has
                        // LinkNodeOnControllingProcessor set.
                        var parent = ((LinkNodeModelView)SelectedModelView).DeviceModelView.LinkNodeOnControllingProcessor
                        .DeviceModelView;
                        return (DomainObjectModelViewBase)parent;
                    }
                }
                return SelectedModelView;
            }
        }

        public BallastStatus SelectedBallastStatus
        {
            get
            {
                return selectedBallastStatus;
            }
            // Set from the FetchBallastStatus event. ShouldExportBallastForSelectedStatus and
            // AddSelectedBallastStatuses read it as a bit mask of selected statuses.
            set
            {
                selectedBallastStatus = value;
                RaisePropertyChangedEvent("SelectedBallastStatus");
            }
        }

        public bool IsLinkNodeSupported
        {
            get
            {
                // True only for a link node whose link is a ballast type or WhisperLink. The value
                // is computed on each read, so OnObjectSelected raises its change notification by
                // hand.
                var selectedLinkNode = SelectedModelView as LinkNodeModelView;
                return selectedLinkNode != null && (selectedLinkNode.IsLinkTypeBallast || selectedLinkNode.LinkType == LinkType.WhisperLink);
            }
        }

        private AreaModelView RootAreaModelView
        {
            get
            {
                // Root area of the area chosen in the application. GetBallastNodesInProject walks
                // every area below it.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }

        private static ILogger<DiagnosticsBallastRightViewModel> Log
        {
            get
            {
                return BelridorLogging<DiagnosticsBallastRightViewModel>.Log;
            }
        }

        #endregion

        #region Command Handling
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selections published for the ballast left view context reach OnObjectSelected.
            // The two communication events feed the status filter and the subsystem flag.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected,
                (args) => args.UIContext == QuantumResiUIContext.DiagnosticsBallastLeftView, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFetchingBallastStatus, QuantumResiUICommunicationType.FetchBallastStatus, null, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCheckingSubsystemWithProcessors, QuantumResiUICommunicationType.CheckSubsystemWithProcessors, null, false);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Refresh is gated by CanRefresh, which LinkAssignedTo_PropertyChanged re-queries
            // whenever the assigned link's response state changes. The other commands are always
            // enabled.
            RefreshCommand = new DelegateCommand<object>(Refresh, CanRefresh);
            ShowHardwareFailureActionSummaryLinkCommand = new DelegateCommand<object>(ShowHardwareFailureActionSummaryLink);
            ShowLampFailureActionSummaryLinkCommand = new DelegateCommand<object>(ShowLampFailureActionSummaryLink);
            ShowNotAddressedActionSummaryLinkCommand = new DelegateCommand<object>(ShowNotAddressedActionSummaryLink);
            ExportBallastDiagnosticsCommand = new DelegateCommand<object>(ExportBallastDiagnostics);
            FlashDMXOutputLinkCommand = new DelegateCommand<object>(FlashDMXOutputLink);
        }

        private void FlashDMXOutputLink(object obj)
        {
            // Expects the selection to be a link node. The parameter's string form must be a
            // FlashRate member name or number, or Enum.Parse throws. The parsed value is narrowed
            // to ushort and sent as a flash command straight away.
            var linkModelView = SelectedModelView as LinkNodeModelView;
            var flashRate = (FlashRate)Enum.Parse(typeof(FlashRate), obj.ToString());
            IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateDMXOutputLinkFlashCommand(linkModelView.LinkNode, (ushort)flashRate);
            dataTransferCommand.Execute();
        }

        private void Refresh(object obj)
        {
            StartDiagnosticsCommandThread();
        }

        private bool CanRefresh(object obj)
        {
            // Allows refresh only for a ballast link node whose assigned link is not already
            // communicating, so a second refresh cannot start while one runs. A null selection or
            // any other kind of selection returns false.
            bool isActiveSelectedLink = false;

            if (SelectedModelView != null && SelectedModelView is LinkNodeModelView)
            {
                var linkNode = (LinkNodeModelView)SelectedModelView;
                if (linkNode.IsLinkTypeBallast)
                {
                    // LinkAssignedTo is read without a null check, so a ballast link node is
                    // expected to have an assigned link here.
                    if (linkNode.LinkAssignedTo.DeviceResponseStateForBallasts != DeviceResponseStateEnum.CommunicationInProgress)
                    {
                        isActiveSelectedLink = true;
                    }
                }
            }
            return isActiveSelectedLink;
        }

        private void ExportBallastDiagnostics(object parameter)
        {
            // Asks for a .csv path. An empty or null name, as from a cancelled dialog, does
            // nothing. A folder without write access stops the export with an error dialog.
            // Otherwise the whole file is built and written while the wait cursor shows.
            var filename = UtilityFunctions.GetFileNameFromFileService(FileFilter, DefaultBallastDiagnosticsFilename, true, ".csv");
            if (!string.IsNullOrEmpty(filename))
            {
                ActionResult<bool> ballastExportResult = UtilityFunctions.HasWriteAccessToFolder(filename);

                if (!ballastExportResult.Result)
                {
                    MessageDialogService.ShowError(ballastExportResult.Message);
                    return;
                }

                UtilityFunctions.SetWaitCursor();
                ExportBallastDiagnostics(filename);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        private void ExportBallastDiagnostics(string filePath)
        {
            // Builds the complete CSV text in memory first, then hands it to ExportCSVFile
            // together with the chosen path.
            DomainObjects.ImportExportCsvUtility.ExportCSVFile(GetBallastDiagnosticsCSVData(), filePath);
        }

        /// <summary>
        /// Method to only return link node path
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetLinkNodePath(object value)
        {
            var nodePath = string.Empty;
            var instance = BelridorI18NReader.GetReader().GetInstance();

            // Quantum-family products take the branches below that use localized link names or
            // descriptions; other products show the link number together with its link type.
            bool isQuantumProduct = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();

            // Returns an empty string for anything that is not a link node, and for a link node
            // whose device class is a QSM class. Otherwise the path starts with a separator and a
            // label taken from the controlling link, and may gain device segments below.
            if (value is LinkNodeModelView view && !view.DeviceModelView.DeviceClassType.IsDeviceClassForQSM())
            {
                var linkNode = value as LinkNodeModelView;
                LinkNodeModelView controllingLink;
                string ganderLampTxt = instance.GetString(I18NStringKey.DIA_LBL_GanderLampTxt);
                ProcessorModelView processorModelView;
                EnclosureModelView enclosureModelView;
                bool isSaberSuiteDevice = false;

                // A link directly under a processor is its own controlling link. For any other
                // link, the controlling link and its processor come from the device's link node on
                // the controlling processor.
                if (linkNode.ParentModelView is ProcessorModelView)
                {
                    processorModelView = linkNode.ParentModelView as ProcessorModelView;
                    controllingLink = linkNode;
                }
                else
                {
                    controllingLink = linkNode.DeviceModelView.LinkNodeOnControllingProcessor;
                    processorModelView = controllingLink.DeviceModelView as ProcessorModelView;
                }

                // The default label is the controlling link's number. Some enclosure cases below
                // replace it with a description or a localized link name.
                string linkId = controllingLink.LinkNumber.ToString();
                enclosureModelView = processorModelView.ParentModelView as EnclosureModelView;

                // SaberSuite enclosures in Quantum-family products use the link node's own
                // description as the label instead of a number.
                if (isQuantumProduct && enclosureModelView != null && enclosureModelView.EnclosureType == EnclosureType.SaberSuite)
                {
                    linkId = linkNode.LinkNodeInfo.Description;
                    string saberSuite = VisualIdManager.GetManager().GetString(I18NStringKey.DIA_LBL_GanderLampTxt);
                    nodePath = PathProvider.Separator + saberSuite + " " + linkId;
                    isSaberSuiteDevice = true;
                }//Quantum_Export_CSV and RS3_Export_CSV : Antenna Link Assignment Uses description
                else
                {
                    if (isQuantumProduct)
                    {
                        // These enclosure types keep the numbered label after the localized
                        // prefix. Any other enclosure maps link numbers 1 and 2 to localized
                        // names. Other numbers stay numeric with no prefix, so link 3 gives only a
                        // separator followed by "3".
                        bool isQSLinkResiDinRailAnyProcessor = enclosureModelView != null
                                                                    && (enclosureModelView.EnclosureType == EnclosureType.QSResiEnclosure
                                                                        || enclosureModelView.EnclosureType == EnclosureType.SSRJ
                                                                        || enclosureModelView.EnclosureType == EnclosureType.QSInDinRailPanel
                                                                        || enclosureModelView.EnclosureType == EnclosureType.RS3LBDDinRailPanel || enclosureModelView.EnclosureType.IsQSDinRailPanel());

                        if (isQSLinkResiDinRailAnyProcessor)
                        {
                            nodePath = PathProvider.Separator + ganderLampTxt + " " + linkId;
                        }
                        else
                        {
                            if (linkNode.LinkNumber == 1)
                            {
                                linkId = instance.GetString(I18NStringKey.DIA_LBL_GR_Link1_Txt);
                            }
                            else if (linkNode.LinkNumber == 2)
                            {
                                linkId = instance.GetString(I18NStringKey.DIA_LBL_GR_Link2_Txt);
                            }
                            nodePath = PathProvider.Separator + linkId;
                        }
                    }
                    else
                    {
                        // Outside Quantum-family products, the localized link type is added in
                        // parentheses after the number.
                        string linkType = BelridorEnum.GetValueString(controllingLink.LinkType, typeof(I18NInformationAttribute));
                        nodePath = PathProvider.Separator + ganderLampTxt + " " + linkId + " (" + linkType + ")";
                    }
                }

                //Check for MAHA Mounting Module connected to link
                if (!isSaberSuiteDevice && controllingLink.LinkType == LinkType.MAHA)
                {
                    // For a MAHA controlling link, the part of the device name after its first
                    // separator is appended, trimmed. A name without a separator appends an empty
                    // segment, so the path ends in a separator.
                    var devName = string.Empty;

                    var deviceName = linkNode.DeviceModelView.DeviceName;

                    var index = deviceName.IndexOf(PathProvider.Separator);

                    if (index > -1)
                    {
                        devName = deviceName.Substring(index + 1).Trim();
                    }

                    nodePath = nodePath + PathProvider.Separator + devName;
                }
                else if (linkNode.LinkType.IsLinkTypeBallast())
                {
                    // Ballast links add the name of the parent view's parent. They then add a
                    // localized connector label formatted with this link node's zero-based index
                    // among its device's link nodes.
                    nodePath += PathProvider.Separator + linkNode.ParentModelView.ParentModelView.Name;

                    var index = linkNode.DeviceModelView.LinkNodeModelViewCollection.IndexOf(linkNode);

                    nodePath += PathProvider.Separator + instance.GetString(I18NStringKey.DIA_LBL_Connector_Name_Txt, index);
                }
                else if (linkNode.DeviceModelView is EnclosureDeviceModelView)
                {
                    // For enclosure devices, only the listed Ecosystem classes and HomeWorks DALI
                    // classes add the grandparent name. Every other class leaves the path
                    // unchanged.
                    var enclDeviceClass = linkNode.DeviceModelView.DeviceClassType;
                    switch (enclDeviceClass)
                    {
                        case DeviceClass.Ecosystem_QS4DCL:
                        case DeviceClass.Ecosystem_QS4U:
                        case DeviceClass.Ecosystem_QS8DCL:
                        case DeviceClass.Ecosystem_QS8U:
                        case var _ when enclDeviceClass.IsHomeWorksDali():
                            nodePath += PathProvider.Separator + linkNode.ParentModelView.ParentModelView.Name;
                            break;
                    }
                }
            }
            return nodePath;
        }

        /// <summary>
        /// Method to build the csv content of the ballast diagnostics export
        /// </summary>
        /// <returns>string</returns>
        private string GetBallastDiagnosticsCSVData()
        {
            StringBuilder exportCsvStringBuilder = new StringBuilder();
            List<LinkNodeModelView> ballastNodes = GetBallastNodesInProject();

            // Writes a preamble of project name, export time, export type and selected statuses,
            // then a blank line, before the header row.
            exportCsvStringBuilder.Append(Project.Fetch().Name);
            exportCsvStringBuilder.AppendLine();
            exportCsvStringBuilder.Append("Export Time");
            exportCsvStringBuilder.Append(',');
            // The time is written as month/day/year on a 12-hour clock with an AM/PM designator,
            // in the report culture.
            exportCsvStringBuilder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", ReportUtilities.ReportCultureInfo));
            exportCsvStringBuilder.AppendLine();
            exportCsvStringBuilder.Append("Export Type");
            exportCsvStringBuilder.Append(',');
            exportCsvStringBuilder.Append("Verify Ballasts");
            exportCsvStringBuilder.AppendLine();
            exportCsvStringBuilder.Append("Statuses included");
            exportCsvStringBuilder.Append(',');
            AddSelectedBallastStatuses(exportCsvStringBuilder);
            exportCsvStringBuilder.AppendLine();
            exportCsvStringBuilder.AppendLine();

            // The same name list drives the header row and the switch below, so column order in
            // the rows matches the header.
            List<string> propertyNames = ExportCsvUtility.BallastDiagnosticsPropertyNames;
            ExportCsvUtility.AddHeadersInCSVFile(exportCsvStringBuilder, propertyNames);

            foreach (LinkNodeModelView linkNode in ballastNodes)
            {
                var rowData = new List<KeyValuePair<string, object>>();
                // A row is built only when the node's status passes the filter. Rows appear in
                // GetBallastNodesInProject order, and each one is preceded by a line break.
                if (ShouldExportBallastForSelectedStatus(linkNode.BallastStatus))
                {
                    foreach (string propertyName in propertyNames)
                    {
                        object propertyValue = null;
                        // A property name with no case here gets a null value in its cell.
                        switch (propertyName)
                        {
                            case "Address":
                                propertyValue = linkNode.AddressOnLink;
                                break;
                            case "Driver Type":
                                propertyValue = BelridorEnum.GetValueString(linkNode.AssignedLoadModelView.LoadType, typeof(I18NInformationAttribute));
                                break;
                            case "Model Information":
                                // Both device columns cast the device view to
                                // EnclosureDeviceModelView, so ballast nodes are expected to sit
                                // on enclosure devices.
                                propertyValue = SetModelInformationPropertyValue((EnclosureDeviceModelView)linkNode.DeviceModelView);
                                break;
                            case "Firmware":
                                propertyValue = SetFirmwarePropertyValue((EnclosureDeviceModelView)linkNode.DeviceModelView);
                                break;
                            case "Location":
                                propertyValue = linkNode.AssignedLoadModelView.FullPathWithoutAreaWithAngleSeparator;
                                break;
                            case "Link Assignment":
                                {
                                    // Reaches the controlling processor through the assigned
                                    // link's owner link node. The cell joins the processor system
                                    // name, a localized separator, the processor's path without
                                    // the root area, and GetLinkNodePath for that owner link node.
                                    var controllingProcessor = ((EnclosureDeviceModelView)linkNode.LinkAssignedTo.OwnerLinkNode.DeviceModelView).ControllingProcessor;
                                    string linkAssignment = string.Format("{0}{1}{2}{3}",
                                        controllingProcessor.AssignedProcessorSystemModelView.Name,
                                        VisualIdManager.GetManager().GetString(I18NStringKey.DIA_LBL_LinkAssignmentSeparator_Txt),
                                        controllingProcessor.GetFullPathWithoutRootArea(),
                                        GetLinkNodePath(linkNode.LinkAssignedTo.OwnerLinkNode));
                                    // Removes every character outside the ASCII range 0 to 127
                                    // from the joined text before it goes into the cell.
                                    propertyValue = Regex.Replace(linkAssignment, "[^\\u0000-\\u007F]", "");
                                }
                                break;
                            case "Device Status":
                                propertyValue = SetDevicesStatusPropertyValue(linkNode);
                                break;
                            case "Action":
                                // Statuses that need no action share the invalid-state text. The
                                // others get fixed English advice strings. A status not listed
                                // here leaves the cell null.
                                switch (linkNode.BallastStatus)
                                {
                                    case BallastStatus.Indeterminate:
                                    case BallastStatus.Connected:
                                    case BallastStatus.VerificationInProgress:
                                        propertyValue = VisualIdManager.GetManager().GetString(I18NStringKey.DIA_TXT_InvalidState);
                                        break;
                                    case BallastStatus.HardwareFailure:
                                        propertyValue = "Refer to troubleshooting tips for ballasts and drivers.";
                                        break;
                                    case BallastStatus.LampFailure:
                                        propertyValue = "Please refer troubleshooting information as follows:  For pre-mature lamp  failure.  For lamps not striking.  For lamps that turn off quickly.";
                                        break;
                                    case BallastStatus.NotAddressed:
                                        propertyValue = "Activate and address ballasts.";
                                        break;
                                    case BallastStatus.MIA:
                                        propertyValue = "Possible reasons for this status include:  This ballast has become disconnected from the link.  The ballast controller is not connected.";
                                        break;
                                }
                                break;
                        }
                        // Each pair carries its column name so AddCSVData can place the value.
                        // Null values, from unmatched names or unlisted statuses, are added as
                        // well.
                        rowData.Add(new KeyValuePair<string, object>(propertyName, propertyValue));
                    }
                }

                // Nodes that fail the filter leave rowData empty and write nothing, not even a
                // line break.
                if (rowData.Count > 0)
                {
                    exportCsvStringBuilder.AppendLine();
                    DomainObjects.ImportExportCsvUtility.AddCSVData(exportCsvStringBuilder, rowData);
                }
            }
            return exportCsvStringBuilder.ToString();
        }

        /// <summary>
        /// Method to get device status property value
        /// </summary>
        /// <param name="linkNode">LinkNodeModelView</param>
        /// <returns>string</returns>
        private string SetDevicesStatusPropertyValue(LinkNodeModelView linkNode)
        {
            StringBuilder deviceStatusBuilder = new StringBuilder();
            // Maps the ballast status to one localized phrase. VerificationInProgress reads its
            // text from VisualIdManager, the others from languageManager. An unlisted status gives
            // an empty string.
            switch (linkNode.BallastStatus)
            {
                case BallastStatus.Connected:
                    deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_DeviceStatus_OK));
                    break;
                case BallastStatus.HardwareFailure:
                    deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_LINK_InputLoadOnBallast));
                    String failureReason = null;
                    var deviceModelViewBase = linkNode.DeviceModelView as DeviceModelViewBase;
                    // For HardwareFailure, a device whose model info equals the string "0xFFFFFFFF" also
                    // gets the level-failed text formatted with the bootloader upgrade reason.
                    if (deviceModelViewBase != null && deviceModelViewBase.FirmwareRevStatus != null && deviceModelViewBase.FirmwareRevStatus.ModelInfo.Equals("0xFFFFFFFF"))
                    {
                        failureReason = ViewModelBase.languageManager.GetString(I18NStringKey.DIA_LBL_UpgradeBootloaderFirmware_Txt);
                        deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_LevelOnBallastFailed, failureReason));
                    }
                    else
                    {
                        if (linkNode.BallastCurrentLevel != null)
                        {
                            failureReason = BallastFailureHelper.GetBallastFailure(linkNode.BallastCurrentLevel.Value);
                            deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_LevelOnBallastFailed, failureReason));
                        }
                    }
                    break;
                case BallastStatus.LampFailure:
                    deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_LampFailedOutputIsOff));
                    break;
                case BallastStatus.Indeterminate:
                case BallastStatus.MIA:
                    deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_Devicestatus_NoResponse));
                    break;
                case BallastStatus.NotAddressed:
                    deviceStatusBuilder.Append(ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_NotAddressed));
                    break;
                case BallastStatus.VerificationInProgress:
                    deviceStatusBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_TXT_VerificationInProgress));
                    break;
            }
            return deviceStatusBuilder.ToString();
        }

        /// <summary>
        /// Method to get Model Information property value
        /// </summary>
        /// <param name="deviceModelView">DeviceModelViewBase</param>
        /// <returns>string</returns>
        private string SetModelInformationPropertyValue(DeviceModelViewBase deviceModelView)
        {
            StringBuilder modelInfoPropertyBuilder = new StringBuilder();
            // Three model-info cases. "0xFFFFFFFF" gives only the bootloader text. "0x00000000"
            // gives the model number plus a bootloader-upgrade message. Any other value gives the
            // model number followed directly by the model info. With no firmware status, only the
            // model number is written.
            if (deviceModelView.FirmwareRevStatus != null)
            {
                if (deviceModelView.FirmwareRevStatus.ModelInfo.Equals("0xFFFFFFFF"))
                {
                    modelInfoPropertyBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_TXT_QuantityDevicesWithUnitsDialog_Quantity_BootLoader_onProgram));
                }
                else if (deviceModelView.FirmwareRevStatus.ModelInfo.Equals("0x00000000"))
                {
                    modelInfoPropertyBuilder.Append(deviceModelView.ModelNumber);
                    modelInfoPropertyBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_MessageLog_Firmware_Upgrade_bootloader));
                }
                else
                {
                    modelInfoPropertyBuilder.Append(deviceModelView.ModelNumber);
                    modelInfoPropertyBuilder.Append(deviceModelView.FirmwareRevStatus.ModelInfo);
                }
            }
            else
            {
                modelInfoPropertyBuilder.Append(deviceModelView.ModelNumber);
            }
            return modelInfoPropertyBuilder.ToString();
        }

        /// <summary>
        /// Method to get firmware property value
        /// </summary>
        /// <param name="deviceModelView">DeviceModelViewBase</param>
        /// <returns>string</returns>
        private string SetFirmwarePropertyValue(DeviceModelViewBase deviceModelView)
        {
            StringBuilder firmwarePropertyBuilder = new StringBuilder();
            // No firmware status, or model info "0xFFFFFFFF", gives the invalid-state text. Any
            // other case writes the revision as DisplayProcessorFirmwareRev, sometimes followed by
            // " / " and a second value.
            if (deviceModelView.FirmwareRevStatus != null && !(deviceModelView.FirmwareRevStatus.ModelInfo.Equals("0xFFFFFFFF")))
            {
                if (!string.IsNullOrEmpty(deviceModelView.FirmwareRevStatus.AvailableFirmwareRev))
                {
                    // An upgrade, or an available revision lower than the processor's, gives
                    // "installed / available". An up-to-date device gives just the installed
                    // revision. If none of the three flags hold, the cell stays empty.
                    if (deviceModelView.FirmwareRevStatus.IsAvailableFirmwareRevLessThanProcessorFirmwareRev || deviceModelView.FirmwareRevStatus.IsFirmwareUpgradeAvailable)
                    {
                        firmwarePropertyBuilder.Append(deviceModelView.FirmwareRevStatus.DisplayProcessorFirmwareRev);
                        firmwarePropertyBuilder.Append(" / ");
                        firmwarePropertyBuilder.Append(deviceModelView.FirmwareRevStatus.DisplayAvailableFirmwareRev);
                    }
                    else if (deviceModelView.FirmwareRevStatus.IsFirmwareUptodate)
                    {
                        firmwarePropertyBuilder.Append(deviceModelView.FirmwareRevStatus.DisplayProcessorFirmwareRev);
                    }
                }
                else
                {
                    // With no available revision known, the cell reads as the installed revision,
                    // then " / ", then the localized not-available text.
                    firmwarePropertyBuilder.Append(deviceModelView.FirmwareRevStatus.DisplayProcessorFirmwareRev);
                    firmwarePropertyBuilder.Append(" / ");
                    firmwarePropertyBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_TXT_FirmwareNotAvailable));
                }
            }
            else
            {
                firmwarePropertyBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_TXT_InvalidState));
            }
            return firmwarePropertyBuilder.ToString();
        }

        /// <summary>
        /// helper method to verify if the ballast with specified status should be exported
        /// </summary>
        /// <param name="ballastStatus"></param>
        /// <returns></returns>
        private bool ShouldExportBallastForSelectedStatus(BallastStatus ballastStatus)
        {
            bool shouldExport = false;
            // Treats BallastStatus as flags: a status passes when all its bits are set in
            // SelectedBallastStatus, and VerificationInProgress never passes. A filter holding Connected
            // and LampFailure passes Connected and LampFailure nodes but not HardwareFailure ones.
            if (ballastStatus != BallastStatus.VerificationInProgress && (SelectedBallastStatus & ballastStatus) == ballastStatus)
            {
                shouldExport = true;
            }
            return shouldExport;
        }

        /// <summary>
        /// helper method to add the selected statuses for the export in csv file
        /// </summary>
        /// <param name="csvStringBuilder"></param>
        private void AddSelectedBallastStatuses(StringBuilder csvStringBuilder)
        {
            // Only these five statuses are checked, in this order. The preamble therefore lists
            // labels in this order, however the flags were combined.
            List<BallastStatus> ballastStatusCollection = new List<BallastStatus> { BallastStatus.Connected, BallastStatus.HardwareFailure, BallastStatus.LampFailure, BallastStatus.NotAddressed, BallastStatus.MIA };
            foreach (var ballast in ballastStatusCollection)
            {
                if ((SelectedBallastStatus & ballast) == ballast)
                {
                    switch (ballast)
                    {
                        case BallastStatus.VerificationInProgress:
                            break;
                        case BallastStatus.Connected:
                            csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_DeviceStatus_OK)));
                            break;
                        case BallastStatus.HardwareFailure:
                            csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DIA_LINK_InputLoadOnBallast)));
                            break;
                        case BallastStatus.LampFailure:
                            csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_LampFailedOutputIsOff)));
                            break;
                        case BallastStatus.NotAddressed:
                            csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_NotAddressed)));
                            break;
                        // MIA and Indeterminate share the no-response label.
                        case BallastStatus.MIA:
                        case BallastStatus.Indeterminate:
                            csvStringBuilder.Append(string.Format("{0} : ", ViewModelBase.languageManager.GetString(I18NStringKey.DIA_TXT_Devicestatus_NoResponse)));
                            break;
                        default:
                            continue;
                    }
                }
            }
            // Each label ends in " : ", so any selected status leaves the builder ending in a
            // space, and two characters are cut. "A : B : " becomes "A : B ". With no status
            // selected, the builder still ends in the comma after the label, so nothing is cut.
            if (csvStringBuilder.ToString().EndsWith(" "))
            {
                csvStringBuilder.Length--;
                csvStringBuilder.Length--;
            }  
        }

        private List<LinkNodeModelView> GetBallastNodesInProject()
        {
            var ballastNodes = new List<LinkNodeModelView>();

            // Starts from leaf areas, plus the non-template leaf areas below non-leaf areas,
            // de-duplicated by Union. Keeps processors with an assigned processor system. From
            // those, takes QS, MyRoom-plus-QS or MAHA links that have an assigned link, and the
            // ballast-controlling devices on them. Returns the assigned device nodes, behind those
            // devices' assigned ballast links, whose device is a Ballast or a single-channel 0-10V
            // dimming type.
            ballastNodes = RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => p.IsLeaf)
                                            .Union(RootAreaModelView.InstanceAndNonTemplatedAreaCollection.Where(p => !p.IsLeaf)
                                                                    .SelectMany(p => p.ChildLeafAreaModelViewList)
                                                                    .Where(areaModelView => !areaModelView.IsTemplateArea))
                                            .SelectMany(p => p.EnclosureModelViewCollection)
                                            .SelectMany(p => p.ProcessorModelViewCollection)
                                            .Where(proc => proc.AssignedProcessorSystemModelView != null)
                                            .SelectMany(p => p.LinkNodeModelViewCollection)
                                            .Where(p => (p.LinkType.IsQSOrMyRoomPlusQSLink() || p.LinkType == LinkType.MAHA)
                                                        && p.LinkAssignedTo != null)
                                            .SelectMany(p => p.DeviceNodesOnAssignedLink)
                                            .Where(p => p.DeviceModelView is DeviceModelViewBase device
                                                        && device.EnclosureDeviceInfo != null
                                                        && device.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice())
                                            .Select(p => p.DeviceModelView)
                                            .Cast<EnclosureDeviceModelView>()
                                            .SelectMany(device => device.LinkNodeModelViewCollection)
                                            .Where(linkNode => linkNode.LinkAssignedTo != null && linkNode.IsLinkTypeBallast)
                                            .SelectMany(q => q.LinkAssignedTo.AssignedDeviceNodes)
                                            .Where(p => p.DeviceModelView is DeviceModelViewBase device
                                                        && device.EnclosureDeviceInfo != null
                                                        && (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Ballast
                                                            || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Generic0_10VDimmingSingleChannel)).ToList();

            return ballastNodes;
        }

        /// <summary>
        /// Invoked on click of 'Not Addressed' Summary link
        /// </summary>
        /// <param name="commandArgs"></param>
        void ShowNotAddressedActionSummaryLink(object commandArgs)
        {
            //Switch user to Activate left view.
            EventMessenger.PublishEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(new UIEventArgs<ActivateAction>(QuantumResiUIContext.ActivateBallasts, ActivateAction.ActivateBallasts));
            //Switch user to Activate right view.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext.Application, 2));
        }

        /// <summary>
        /// Default name offered in the save dialog. The .csv extension is passed separately when
        /// the dialog is shown.
        /// </summary>
        public const string DefaultBallastDiagnosticsFilename = "Verify Ballast Export";
        /// <summary>
        /// Dialog filter in the "description|pattern" form, which limits the list to .csv files.
        /// </summary>
        public const string FileFilter = "Verify Ballast Export Files (.csv)|*.csv";

        /// <summary>
        /// PDF names, combined with the application's read-only files folder when a troubleshooting
        /// link is clicked.
        /// </summary>
        const string PrematureLampFailureTroubleShootingFileName = "Troubleshooting - Premature Lamp Failure.pdf";
        const string LampNotStrikingTroubleShootingFileName = "Troubleshooting - Lamp Not Striking.pdf";
        const string LampTurnOffTroubleShootingFileName = "Troubleshooting - Lamps Turn Off Too Quickly.pdf";
        const string BallastsTroubleShootingFileName = "Troubleshooting - Ballasts.pdf";

        void ShowHardwareFailureActionSummaryLink(object commandArgs)
        {
            // Opens the ballast troubleshooting PDF with the shell's default handler. A
            // Win32Exception shows either the UAC message, or the localized failure text, a blank
            // line and the exception message; in both cases it is then passed to
            // ExceptionProcessor. A missing file shows only a dialog.
            var localizationKey = I18NStringKey.GEN_BTN_ShowFailureReason;
            try
            { 
                Process process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles,
                                                BallastsTroubleShootingFileName),
                        UseShellExecute = true
                    }
                };
                // Only StartInfo is taken from the Process object; the static Process.Start
                // creates a separate process from it.
                Process.Start(process.StartInfo);
            }
            catch(System.ComponentModel.Win32Exception exception)
            {
                if (exception.ErrorCode == UAC_ExceptionCode)
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_ErrorCode_UAC_Message));
                }
                else
                {
                    var message = $"{VisualIdManager.GetManager().GetString(localizationKey)}{Environment.NewLine}{Environment.NewLine}{exception.Message}";
                    MessageDialogService.ShowError(message);
                }
                ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Medium);
            }
            catch (FileNotFoundException)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_ErrorCode_FileNotFoundException_Message));
            }
        }

        void ShowLampFailureActionSummaryLink(object commandArgs)
        {
            var localizationKey = I18NStringKey.GEN_BTN_ShowFailureReason;

            try
            {
                // The command argument must be a boxed int. Values 0, 1 and 2 open the premature
                // failure, not striking and turn-off-too-quickly PDFs. Any other int opens
                // nothing. A non-int argument throws InvalidCastException, which neither catch
                // block handles.
                switch ((int)commandArgs)
                {
                    case 0:
                        // process is declared in case 0 and reused by the later cases, which C#
                        // allows because all switch sections share one scope.
                        Process process = new Process();
                        {
                            process.StartInfo.FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, PrematureLampFailureTroubleShootingFileName);
                            process.StartInfo.UseShellExecute = true;
                        }
                        Process.Start(process.StartInfo);
                        break;

                    case 1:
                        process = new Process();
                        {
                            process.StartInfo.FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, LampNotStrikingTroubleShootingFileName);
                            process.StartInfo.UseShellExecute = true;
                        }
                        Process.Start(process.StartInfo);
                        break;

                    case 2:
                        process = new Process();
                        {
                            process.StartInfo.FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, LampTurnOffTroubleShootingFileName);
                            process.StartInfo.UseShellExecute = true;
                        }
                        Process.Start(process.StartInfo);
                        break;
                }
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                // Errors are handled the same way as in ShowHardwareFailureActionSummaryLink: UAC
                // message or generic text, then ExceptionProcessor.
                if (exception.ErrorCode == UAC_ExceptionCode)
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_ErrorCode_UAC_Message));
                }
                else
                {
                    var message = $"{VisualIdManager.GetManager().GetString(localizationKey)}{Environment.NewLine}{Environment.NewLine}{exception.Message}";
                    MessageDialogService.ShowError(message);
                }

                ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Medium);
            }
            catch (FileNotFoundException)
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.DIA_ErrorCode_FileNotFoundException_Message));
            }
        }
        #endregion

        #region Event Handlers
        private void OnObjectSelected(UIEventArgs args)
        {
            // Before switching, stops the pending timeout timer. It then settles the previous
            // link's statuses so they do not stay in progress, and cancels that link's running
            // diagnostics task. A null or deleted previous selection skips both steps.
            DisposeDiagnosticsTimer();

            //Adding null object model check to avoid exception while hitting refresh.
            if (SelectedModelView != null && !SelectedModelView.IsDeleted)
            {
                if (SelectedModelView is LinkNodeModelView)
                {
                    //Clear Old Link Status
                    UpdateStatusForLink(SelectedModelView as LinkNodeModelView);
                    CancelTask(cancellationTokenSource);
                }
            }
            // The event data becomes the new selection. A payload that is not a model view becomes
            // null through the as cast, and the setter still moves the listeners.
            SelectedModelView = ((UIEventArgs<object>)args).Data as DomainObjectModelViewBase;
            RaisePropertyChangedEvent("IsLinkNodeSupported");
        }

        private void SelectedModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // A LinkType change re-raises SelectedModelView so bindings read it again. A deletion
            // detaches the listeners and clears the selection, and the setter then runs
            // RemovePropertyListener once more on the deleted view.
            switch (eventArgs.Value.PropertyName)
            {
                case "LinkType":
                    RaisePropertyChangedEvent("SelectedModelView");
                    break;

                case "IsDeleted":
                    RemovePropertyListener();
                    SelectedModelView = null;
                    break;
            }
        }

        private void LinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Re-queries CanRefresh whenever the assigned link's ballast response state changes.
            // Refresh is therefore disabled while communication is in progress and enabled again
            // afterwards.
            switch (eventArgs.Value.PropertyName)
            {
                case "DeviceResponseStateForBallasts":
                    ((DelegateCommand<object>)RefreshCommand).RaiseCanExecuteChanged();
                    break;
            }
        }

        private void OnFetchingBallastStatus(UIEventArgs args)
        {
            // The event data must be a boxed BallastStatus, or the cast throws.
            SelectedBallastStatus = (BallastStatus)((UIEventArgs<object>)args).Data;
        }

        private void OnCheckingSubsystemWithProcessors(UIEventArgs args)
        {
            //directly set to two / three limits indicator which is within in xaml since we dont want to create a seperate view model to share 
            IsSubsystemWithProcessors = (bool)((UIEventArgs<object>)args).Data;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Send command for fetching log of all the links in the subsystem
        /// </summary>
        protected override void SendCommandForDiagnostics()
        {
            try
            {
                // Does nothing offline, or unless the selection is a ballast link node. The link
                // is marked in progress, which disables Refresh, and every assigned node shows
                // VerificationInProgress before any request is sent.
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
                {
                   
                    // Cancellation is checked between steps, so a new selection stops the work
                    // early; the OperationCanceledException that follows is only logged. A null
                    // source means no cancellation, and a default CancellationToken is passed
                    // instead.
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    if (SelectedModelView != null && SelectedModelView is LinkNodeModelView)
                    {
                        var attachedLinkToTree = (LinkNodeModelView)SelectedModelView;
                        cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        if (attachedLinkToTree.IsLinkTypeBallast)
                        {
                            attachedLinkToTree.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.CommunicationInProgress;
                            foreach (LinkNodeModelView linkNode in attachedLinkToTree.LinkAssignedTo.AssignedDeviceNodes)
                            {
                                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                                linkNode.BallastStatus = BallastStatus.VerificationInProgress;
                            }

                            // The reset comes before the requests, so the link's state refresh and
                            // each node's ballast and lamp refresh all run on whatever
                            // communication remains after it.
                            CommunicationHelper.ResetCommunicationIfRequired();

                            attachedLinkToTree.LinkAssignedTo.RefreshBallastState(cancellationTokenSource?.Token ?? new CancellationToken());

                            foreach (LinkNodeModelView linkNode in attachedLinkToTree.LinkAssignedTo.AssignedDeviceNodes)
                            {
                                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                                linkNode.RefreshBallastAndLampStatus(cancellationTokenSource?.Token ?? new CancellationToken());
                            }

                            cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                            // Each refresh replaces the field with a new timer, created disarmed
                            // and armed once through Change. DiagnosticsCommandTimeOut then runs
                            // on a thread-pool thread after CommandTimeOutInterval milliseconds.
                            diagnosticsWaitTimer = new Timer(DiagnosticsCommandTimeOut);
                            _ = diagnosticsWaitTimer.Change(CommandTimeOutInterval, Timeout.Infinite);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log.LogInformation("DiagnosticsBallastRightViewModel : SendCommandForDiagnostics Task Cancelled!");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Add Property change listener.
        /// </summary>
        private void AddPropertyListener()
        {
            // Listens to the selected link node, and to its assigned link when there is one. The
            // listener on the assigned link is removed first, so repeated calls cannot attach it
            // twice.
            if (selectedModelView != null && selectedModelView is LinkNodeModelView linkNodeModelView)
            {
                AddPropertyChangeListener(linkNodeModelView, SelectedModelView_PropertyChanged);

                if (linkNodeModelView.LinkAssignedTo != null)
                {
                    RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                    AddPropertyChangeListener(linkNodeModelView.LinkAssignedTo,LinkAssignedTo_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Remove Property change listener.
        /// </summary>
        private void RemovePropertyListener()
        {
            // Mirrors AddPropertyListener, and must run while selectedModelView still holds the
            // view whose listeners are being removed.
            if (selectedModelView != null && selectedModelView is LinkNodeModelView linkNodeModelView)
            {
                if (linkNodeModelView.LinkAssignedTo != null)
                {
                    RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                }
                RemovePropertyChangeListener(linkNodeModelView, SelectedModelView_PropertyChanged);
            }
        }

        /// <summary>
        /// Reset Diagnostics view for the links
        /// </summary>
        /// <param name="stateObject">state object</param>
        private void DiagnosticsCommandTimeOut(object stateObject)
        {
            // Runs once when the refresh timer fires. It disposes the timer, then settles the
            // statuses if the selection is still a ballast link node. A cancelled token stops
            // the update, and the cancellation is only logged.
            DisposeDiagnosticsTimer();

            if (SelectedModelView is LinkNodeModelView linkNodeModelView)
            {
                if (linkNodeModelView.IsLinkTypeBallast)
                {
                    try
                    {
                        cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        UpdateStatusForLink(linkNodeModelView, cancellationTokenSource);
                    }
                    catch (OperationCanceledException)
                    {
                        Log.LogInformation("DiagnosticsBallastRightViewModel : DiagnosticsCommandTimeOut Task Cancelled!");
                    }
                }
            }
        } //Communication Timeout

        /// <summary>
        /// Dispose timer objects used for diagnostics communication
        /// </summary>
        private void DisposeDiagnosticsTimer()
        {
            // Disposes the timer without clearing the field; disposing an already disposed Timer
            // has no further effect.
            diagnosticsWaitTimer?.Dispose();
        }

        /// <summary>
        /// Update diagnostics status for the given link
        /// </summary>
        /// <param name="linkNodeModelView">LinkNodeModelView</param>
        private void UpdateStatusForLink(LinkNodeModelView linkNodeModelView, CancellationTokenSource cancellationTokenSource = null)
        {
            // Does nothing for a link node with no assigned link. A link still marked in progress
            // is reset to None when its controlling processor's ballast communication failed;
            // otherwise its response state is recomputed.
            if (linkNodeModelView.LinkAssignedTo != null)
            {
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                if (linkNodeModelView.LinkAssignedTo.DeviceResponseStateForBallasts == DeviceResponseStateEnum.CommunicationInProgress)
                {
                    if (linkNodeModelView.DeviceModelView.ControllingProcessor != null
                        && linkNodeModelView.DeviceModelView.ControllingProcessor.DeviceResponseStateForBallasts
                            == DeviceResponseStateEnum.CommunicationFailed)
                    {
                        linkNodeModelView.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.None;
                    }
                    else
                    {
                        linkNodeModelView.LinkAssignedTo.UpdateDeviceResponseStateForBallasts();
                    }
                }
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                // After the link state is settled, every assigned node whose device is a ballast
                // updates its own status. Other nodes keep whatever status they had, including
                // VerificationInProgress.
                foreach (LinkNodeModelView linkNode in linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes)
                {
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    if (linkNode.DeviceModelView is DeviceModelViewBase deviceModelView && deviceModelView.IsBallast)
                    {
                        linkNode.UpdateBallastStatus();
                    }
                }
            }
        }

        #endregion
    }
}
