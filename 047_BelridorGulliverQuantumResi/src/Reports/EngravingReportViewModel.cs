/*
 * Backs the engraving screen: it keeps the print options, the engraving selections and the
 * spelling-error total for the project's area tree, and it reacts to messages from other screens.
 * Print options are stored as user preferences, and each change marks the engraving report for
 * refresh and announces new report parameters. Copy and paste move engraving text between control
 * station devices, or between whole ganged stations, through the shared clipboard. Printing to PDF
 * runs through messages, and the print command doubles as the cancel command while a print is
 * running. Selecting a device builds an input provider and helper, and these are disposed on the
 * next selection or on disposal.
 */
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Engraving;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The view model mediates between the view and Model for the domain context.
    /// </summary>
    [BelridorLogging]
    public class EngravingReportViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Preference group that holds the hide-devices and print-in-colour options, each stored as
        /// the integer 1 for on and 0 for off.
        /// </summary>
        private const string EngravingReportPrintOptionPreferenceGroup = "EngravingReportPrintOptionPreferenceGroup";
        private const string PrintInColorPreferenceName = "PrintInColor";

        /// <summary>
        /// The cover-page preference is an integer bit set of PrintCoverPageUserOptions flags, so
        /// other bits in it must survive when the cover-page bit changes.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        private const string HideDeviceWithoutEngravingPreferenceName = "HideDevicesWithoutEngraving";
        private const string LearnMoreAboutRA3EngravingAddress = "LearnMoreAboutRA3EngravingAddress";
        /// <summary>
        /// Group and name that the consolidated-report setter writes to. The name also serves as
        /// the report-type label that LogEngravingReportTypeToMSAppCenter sends.
        /// </summary>
        private const string ConsolidatedEngravingReportPreferenceGroup = "Reports";
        private const string ConsolidatedTraditionalEngravingReportPreferenceName = "ConsolidatedReport";

        private static ILogger<EngravingReportViewModel> Log => BelridorLogging<EngravingReportViewModel>.Log;

        /// <summary>
        /// Mirror of the hide-devices preference, loaded in Initialize so that reads do not go to
        /// the preference store.
        /// </summary>
        private bool isDevicesWithoutEngravingHidden = false;
        private bool isPrintColorSelected = false;
        private int countOfSpellingMistakes = 0;
        /// <summary>
        /// True from the start of a PDF print until it completes or is cancelled. While it is true,
        /// PrintPDFReport cancels instead of starting a new print.
        /// </summary>
        private bool isReportPrintInProgress = false;
        /// <summary>
        /// Set once a cancel has been requested and cleared when the print ends. The print command
        /// stays disabled meanwhile, so a second cancel cannot be sent.
        /// </summary>
        private bool isCancellingReportPrint = false;

        /// <summary>
        /// Backing field for SelectedCSDModelView. It never goes back to null through the setter.
        /// </summary>
        private ControlStationDeviceModelView selectedControlStationDeviceModelView;

        /// <summary>
        /// Provider and helper for the selected device. Both are disposed before they are replaced
        /// and again in OnDispose.
        /// </summary>
        private IMicroWebControlDataProvider engravingInputDataProvider;
        private EngravingHelper engravingHelper;

        // Listen to various events that take the user to different screens.
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions come first so that these handlers are added on top of them.
            base.ConfigureEventSubscriptions();
            // Print requests from the engraving manager wizard are forwarded to the report view;
            // see PrintEngravingReport.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PrintEngravingReport, QuantumResiUICommunicationType.StartProcessingEngravingReportPrint,
                args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);

            // Only a double-clicked keypad button in this screen's context opens the icon viewer.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnKeyPadButtonDoubleClick, QuantumResiUICommunicationType.OpenEngravingSelectorPopup,
              args => args.Data is KeypadButtonModelView && args.UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(CloseIconSelectorPopup, QuantumResiUICommunicationType.CloseEngravingSelectorPopup,
              args => args.UIContext == UIContext);

            // Completion and start of the interactive PDF print drive IsReportPrintInProgress,
            // which flips the print command between print and cancel.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PrintToPdfCompleteOrCancelled, QuantumResiUICommunicationType.InteractiveViewPrintedToPDF,
              args => args.UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(PrintToPdfStarted, QuantumResiUICommunicationType.InteractiveViewStartedPrintingToPDF,
              args => args.UIContext == UIContext);

            // This subscription filters only on a bool payload and not on the UI context, so it
            // also receives the page-number messages that PublishReportPrintPageNumbersChanged
            // sends to other contexts.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(UpdatePrintPageNumbers, QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged,
              args => args.Data is bool);

            //To allow cancel button, subscribe toUpdate Report Refresh Status event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReportRefreshStatusUpdate, UICommunicationType.UpdateReportRefreshStatus,
              args => args.UIContext == QuantumResiUIContext.ReportCenter);

            // A PDF print requested from the wizard runs through the same PrintPDFReport path as
            // the on-screen command, receiving the event args as its object argument.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PrintPDFReport, QuantumResiUICommunicationType.PrintToPDFInteractiveEngravingReport,
              args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);
        }

        protected override void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            // UpdateSpellingErrorCount is async void and returns at its first await, so
            // base.RefreshReport runs before the spelling count and device locations are
            // recomputed.
            UpdateSpellingErrorCount(eventArgs);
            base.RefreshReport(eventArgs);
        }

        private bool isIconViewerOpen = false;

        /// <summary>
        /// Whether or not the Keypad button layout has to be opened or not.
        /// </summary>
        public bool IsIconViewerOpen
        {
            get => isIconViewerOpen;
            set
            {
                isIconViewerOpen = value;
                // Raises a change on every assignment, even when the value is the same.
                OnPropertyChanged("IsIconViewerOpen");
            }
        }

        /// <summary>
        /// Gets or Sets the EngravingInputDataProvider
        /// </summary>
        public IMicroWebControlDataProvider EngravingInputDataProvider
        {
            get { return engravingInputDataProvider; }
            private set
            {
                engravingInputDataProvider = value;
                RaisePropertyChangedEvent(nameof(EngravingInputDataProvider));
            }
        }

        /// <summary>
        /// Gets or sets the EngravingHelper
        /// </summary>
        public EngravingHelper EngravingHelper
        {
            get { return engravingHelper; }
            private set
            {
                engravingHelper = value;
                RaisePropertyChangedEvent(nameof(EngravingHelper));
            }
        }

        // open the keypad button layout for showing the button placement precisely.
        private void OnKeyPadButtonDoubleClick(UICommunicationEventArgs args)
        {
            IsIconViewerOpen = true;
        }

        private void CloseIconSelectorPopup(UICommunicationEventArgs args)
        {
            IsIconViewerOpen = false;
        }

        /// <summary>
        /// Preference to handle the hide/show of Devices Without Engraving Option.
        /// </summary>
        public bool IsDevicesWithoutEngravingHidden
        {
            get => isDevicesWithoutEngravingHidden;
            set
            {
                // The preference is written and the report refreshed only on a real change, so
                // rebinding the same value costs nothing.
                if (isDevicesWithoutEngravingHidden != value)
                {
                    isDevicesWithoutEngravingHidden = value;
                    if (value)
                    {
                        // Stored as 1/0 because Initialize reads it back with Int32.Parse and
                        // compares it to 1.
                        PreferenceManager.Instance.SetPreferenceValue(
                        EngravingReportPrintOptionPreferenceGroup,
                        HideDeviceWithoutEngravingPreferenceName,
                        1, PreferenceTypes.User);
                    }
                    else
                    {
                        PreferenceManager.Instance.SetPreferenceValue(
                        EngravingReportPrintOptionPreferenceGroup,
                        HideDeviceWithoutEngravingPreferenceName,
                        0, PreferenceTypes.User);
                    }
                    RaisePropertyChangedEvent(nameof(IsDevicesWithoutEngravingHidden));
                    // Marks the engraving report option for refresh and publishes the new
                    // page-number parameters, so the report is rebuilt with or without the devices
                    // that have no engraving.
                    PublishReportParamsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the 'Is Consolidated Report' option is selected
        /// </summary>
        public bool IsConsolidatedReportSelected
        {
            get
            {
                // Read through the ConsolidatedEngravingUI preference and cast to bool. Each
                // access goes to PreferenceManager, because no field caches it.
                return (bool)PreferenceManager.Instance.GetPreference(PreferenceInfoType.ConsolidatedEngravingUI, PreferenceTypes.User).PreferenceValue;
            }
            set
            {
                // Unlike the other print options, a change here does not call
                // PublishReportParamsChanged. It only writes the preference and raises the change
                // event.
                if ((bool)PreferenceManager.Instance.GetPreference(PreferenceInfoType.ConsolidatedEngravingUI, PreferenceTypes.User).PreferenceValue != value)
                {
                    // The value is written as the text True or False under the Reports group, not
                    // as an integer.
                    PreferenceManager.Instance.SetPreferenceValue(
                        ConsolidatedEngravingReportPreferenceGroup,
                        ConsolidatedTraditionalEngravingReportPreferenceName,
                        value ? bool.TrueString : bool.FalseString,
                        PreferenceTypes.User);
                    RaisePropertyChangedEvent(nameof(IsConsolidatedReportSelected));
                }
            }
        }

        /// <summary>
        /// Preference to handle the Print In Color/Black And White .
        /// </summary>
        public bool IsPrintColorSelected
        {
            get => isPrintColorSelected;
            set
            {
                if (isPrintColorSelected != value)
                {
                    isPrintColorSelected = value;
                    if (value)
                    {
                        PreferenceManager.Instance.SetPreferenceValue(
                        EngravingReportPrintOptionPreferenceGroup,
                        PrintInColorPreferenceName,
                        1, PreferenceTypes.User);
                    }
                    else
                    {
                        PreferenceManager.Instance.SetPreferenceValue(
                        EngravingReportPrintOptionPreferenceGroup,
                        PrintInColorPreferenceName,
                        0, PreferenceTypes.User);
                    }
                    RaisePropertyChangedEvent(nameof(IsPrintColorSelected));
                    PublishReportParamsChanged();
                }
            }
        }

        /// <summary>
        /// Preference for to handle the bit status for PrintCoverPage Option.
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                // Tests only the PrintCoverPage bit. For example, a stored value with this bit and
                // one other bit set gives true, whatever the other bit is.
                return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.Engraving) == PreferenceEnumerations.PrintCoverPageUserOptions.Engraving;
            }
            set
            {
                if (PrintCoverPage != value)
                {
                    if (value)
                    {
                        // Setting ORs in the bit and clearing ANDs with its complement, so other
                        // cover-page flags in the same preference stay as they are.
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.Engraving;
                    }
                    else
                    {
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.Engraving;
                    }
                    RaisePropertyChangedEvent(nameof(PrintCoverPage));
                    PublishReportParamsChanged();
                }
            }
        }

        // Get the Selected Print cover page user option to show the status of the print cover page option.
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            // Each get and set goes to the preference store. Setting PrintCoverPage therefore does
            // a read, then a write of the whole integer.
            get => (PreferenceEnumerations.PrintCoverPageUserOptions)PreferenceManager.Instance.GetPreferenceValue(
                printCoverPagePreferenceGroup,
                printCoverPagePreferenceName,
                PreferenceTypes.User);
            set => PreferenceManager.Instance.SetPreferenceValue(
                printCoverPagePreferenceGroup,
                printCoverPagePreferenceName,
                (int)value, PreferenceTypes.User);
        }

        private void PublishReportParamsChanged()
        {
            // Takes the first Engraving entry among all report options and flags it for refresh. A
            // refresh through UpdateSpellingErrorCount recomputes locations and spelling only
            // while this flag is false.
            var reportOption = ReportOption.GetAllOptions().Where(report => report.ReportType == ReportType.Engraving).FirstOrDefault();
            reportOption.IsReportRefreshRequired = true;
            // Calls the base version on purpose, so the override below, which publishes to the two
            // engraving contexts, is skipped here.
            base.PublishReportPrintPageNumbersChanged();
        }

        /// <summary>
        /// Gets the collection of areas to be displayed in the view.
        /// </summary>
        public IEnumerable AreasCollectionView => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection;

        /// <summary>
        /// Gets a value indicating whether we need Project Detail for this UI to work or not. If empty fields are there, the UI is not enabled.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2, ProductType.RadioRA3Lite })]
        public bool NeedProjectDetail => true;

        /// <summary>
        /// Gets a value indicating whether we need to order engraving button or not.
        /// </summary>
        public bool NeedOrderEngraving => GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !FeatureFlagType.ShowReportsUIInPermitGeneration.IsFeatureFlagEnabled();

        /// <summary>
        /// Gets or sets a value indicating the Count Of Spelling Mistakes in Engravings.
        /// </summary>
        public int CountOfSpellingMistakes
        {
            get => countOfSpellingMistakes;
            set
            {
                if (countOfSpellingMistakes != value)
                {
                    countOfSpellingMistakes = value;
                    RaisePropertyChangedEvent(nameof(CountOfSpellingMistakes));
                }
            }
        }

        /// <summary>
        /// Set by the PDF-started and completed-or-cancelled messages. PrintPDFReport reads it to
        /// decide between printing and cancelling.
        /// </summary>
        public bool IsReportPrintInProgress
        {
            get => isReportPrintInProgress;
            set
            {
                if (isReportPrintInProgress != value)
                {
                    isReportPrintInProgress = value;
                    OnPropertyChanged(nameof(IsReportPrintInProgress));
                }
            }
        }

        /// <summary>
        /// The private setter means that only this class starts or ends the cancelling state:
        /// PrintPDFReport sets it, PrintToPdfCompleteOrCancelled clears it.
        /// </summary>
        public bool IsCancellingReportPrint
        {
            get => isCancellingReportPrint;
            private set
            {
                if (isCancellingReportPrint != value)
                {
                    isCancellingReportPrint = value;
                    OnPropertyChanged(nameof(IsCancellingReportPrint));
                }
            }
        }

        /// <summary>
        /// Depends only on the configured product type, so no change event is ever needed.
        /// </summary>
        public bool ShowTotalCreditLink
        {
            get { return GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct(); }
        }

        /// <summary>
        /// Performs tasks that should be done after the domain context is ready.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The stored value is turned to text and parsed as an integer, and only 1 counts as
            // on. The field is set directly, bypassing the setter, so loading writes no preference
            // and publishes no refresh.
            if (Int32.Parse(PreferenceManager.Instance.GetPreferenceValue(EngravingReportPrintOptionPreferenceGroup,
                HideDeviceWithoutEngravingPreferenceName, PreferenceTypes.User).ToString()) == 1)
            {
                isDevicesWithoutEngravingHidden = true;
            }
            else
            {
                isDevicesWithoutEngravingHidden = false;
            }

            if (Int32.Parse(PreferenceManager.Instance.GetPreferenceValue(EngravingReportPrintOptionPreferenceGroup,
                PrintInColorPreferenceName, PreferenceTypes.User).ToString()) == 1)
            {
                isPrintColorSelected = true;
            }
            else
            {
                isPrintColorSelected = false;
            }


            // Watches the project for the spelling-count and refresh-report flags. OnDispose
            // removes this listener.
            AddPropertyChangeListener(ProjectModelView.GetInstance, GetInstance_PropertyChanged);
            ParametersReportType = ReportType.Engraving;

            // Ordered stations and their areas are expanded only for the product types that also
            // show the order-engraving button.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                UpdateOrderedButtonKitsStatusOnInitialize();
                // The pending-update flag is cleared without a recount at load time. A later
                // change back to true makes GetInstance_PropertyChanged recount.
                if (ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated)
                {
                    ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = false;
                }
            }
        }
        /// <summary>
        /// Configures the commands provided on this view.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each command parameter is an object and is matched by type inside the handler, so
            // one command can serve a station row and an area row.
            IncludeExcludeItemFromEngravingReportCommand = new DelegateCommand<object>(IncludeExcludeItemFromEngravingReport);
            SetPalladiomEngravingOrderStyleCommand = new DelegateCommand<object>(SetPalladiomEngravingOrderStyle);
            IncludeExcludeFaceplateItemFromEngravingReportCommand = new DelegateCommand<object>(IncludeExcludeFaceplateItemFromEngravingReport);
            ShowHideDeviceLLocationsWithOutEngravingCommand = new DelegateCommand<object>(UpdateDeviceLocationsWithOutEngraving);
            OrderEngravingCommand = new DelegateCommand<object>(OrderEngraving);
            ViewTotalCreditsLinkCommand = new DelegateCommand<object>(ViewTotalCreditsLink);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            IncludeAllFaceplatesCommand = new DelegateCommand<object>(IncludeAllFaceplates);
            ExcludeAllFaceplatesCommand = new DelegateCommand<object>(ExcludeAllFaceplates);
            // Printing is blocked while any report refresh runs or a cancel is pending.
            // OnReportRefreshStatusUpdate and PrintToPdfCompleteOrCancelled requery this
            // condition.
            PrintPdfReportCommand = new DelegateCommand<object>(PrintPDFReport, argument => !ApplicationViewModel.Instance.IsAnyReportRefreshInProgress && !IsCancellingReportPrint);
            ProjectDetailCommand = new DelegateCommand<object>(ShowProjectDetail);
            // Both copy commands run CopyEngravingData. Only their can-execute checks differ: a
            // single engravable device, or a device inside a ganged station.
            CopyEngravingDataCommand = new DelegateCommand<object>(CopyEngravingData, CanExecuteCopyEngravingData);
            PasteEngravingDataCommand = new DelegateCommand<object>(PasteEngravingData, CanExecutePasteEngravingData);
            CopyGangSetEngravingDataCommand = new DelegateCommand<object>(CopyEngravingData, CanExecuteCopyGangSetEngravingData);
            LearnMoreAboutRA3EngravingCommand = new DelegateCommand<object>(param => { NavigateToLearnMoreAboutRA3Engraving(); });
        }

        /// <summary>
        /// Exactly one template, the project's engraving report template, is supplied to the base
        /// report container.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates => new ReportTemplateModelView[]
        {
            ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.Engraving)
        };

        #region Engravings

        public ControlStationDeviceModelView SelectedCSDModelView
        {
            get => selectedControlStationDeviceModelView;
            set
            {
                // Same value or null is ignored, so the selection can move to another device but
                // cannot be cleared through this setter.
                if (selectedControlStationDeviceModelView != value && value != null)
                {
                    // A change to null is raised before the real value is set, so bound views
                    // always see the selection change even when they compare only by reference.
                    selectedControlStationDeviceModelView = null;
                    RaisePropertyChangedEvent(nameof(SelectedCSDModelView));

                    selectedControlStationDeviceModelView = value;
                    // The old provider and helper are disposed before any new ones are made. They
                    // are replaced only when the new device supports this kind of engraving.
                    DisposePreviousEngravingInputProviderAndHelper();

                    // Only device classes that pass IsPStoreEngravingSupported get a provider and
                    // a helper built on the selected device.
                    if (value.DeviceClassType.IsPStoreEngravingSupported())
                    {
                        EngravingInputDataProvider = EngravingInputProviderContainer.GetPStoreEngravingInputDataProvider();
                        EngravingHelper = new EngravingHelper(EngravingInputDataProvider, selectedControlStationDeviceModelView);
                    }

                    RaisePropertyChangedEvent(nameof(SelectedCSDModelView));
                }
            }
        }

        private void DisposePreviousEngravingInputProviderAndHelper()
        {
            if (EngravingInputDataProvider != null)
            {
                EngravingInputDataProvider.Dispose();
                EngravingInputDataProvider = null;
            }
            if (EngravingHelper != null)
            {
                EngravingHelper.Dispose();
                EngravingHelper = null;
            }
        }

        private bool CanExecuteCopyEngravingData(object parameter)
        {
            // Copy needs a selected device that supports button or faceplate engraving. Nothing
            // about the clipboard is checked here.
            if (SelectedCSDModelView != null)
            {
                if (SelectedCSDModelView.IsButtonEngravingSupported || SelectedCSDModelView.IsFaceplateEngravingSupported)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CanExecutePasteEngravingData(object parameter)
        {
            // A device-to-device paste needs a copied device placed under the CopyEngraving
            // context, a selected device that supports engraving, and a match for the copied
            // device through CanPasteEngraving.
            if (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView &&
                Clipboard.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving &&
                SelectedCSDModelView != null &&
                (SelectedCSDModelView.IsButtonEngravingSupported || SelectedCSDModelView.IsFaceplateEngravingSupported))
            {
                ControlStationDeviceModelView copiedCSD = (ControlStationDeviceModelView)Clipboard.Instance.CurrentClipboardObject;
                if (SelectedCSDModelView.CanPasteEngraving(copiedCSD))
                {
                    return true;
                }
            }

            // If the copied control station device paste is not possible, check for control station paste possibility.
            if (CanExecutePasteGangSetEngravingData(parameter))
            {
                return true;
            }

            return false;
        }

        private bool CanExecuteCopyGangSetEngravingData(object parameter)
        {
            // Gang-set copy is possible only when the selected device's parent is a ganged control
            // station.
            if (SelectedCSDModelView?.ParentModelView is ControlStationModelView parentControlStation && parentControlStation.IsGanged)
            {
                return true;
            }
            return false;
        }

        private bool CanExecutePasteGangSetEngravingData(object parameter)
        {
            bool canPaste = false;
            // A whole-station paste needs the selected device's parent to be ganged and the
            // clipboard to hold a station copied under the CopyEngraving context.
            if (SelectedCSDModelView?.ParentModelView is ControlStationModelView parentControlStationModelView && parentControlStationModelView.IsGanged &&
                Clipboard.Instance.CurrentClipboardObject is ControlStationModelView &&
                Clipboard.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving)
            {
                ControlStationModelView copiedControlStationModelView = (ControlStationModelView)Clipboard.Instance.CurrentClipboardObject;
                // Devices are paired by their position in the two device collections, so both
                // lists keep collection order and ignore other model view types.
                List<ControlStationDeviceModelView> copiedControlStationDevices = copiedControlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();
                List<ControlStationDeviceModelView> selectedControlStationDevices = parentControlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();

                // A station cannot paste onto itself, and the device counts must match. For
                // example, a copied 3-device station can go only onto a different ganged station
                // with 3 devices.
                if (copiedControlStationModelView != parentControlStationModelView && copiedControlStationDevices.Count == selectedControlStationDevices.Count)
                {
                    canPaste = true;
                    // Every pair must pass CanPasteEngraving. The first failing index sets the
                    // result back to false and ends the loop.
                    for (int index = 0; index < copiedControlStationDevices.Count; ++index)
                    {
                        if (!selectedControlStationDevices[index].CanPasteEngraving(copiedControlStationDevices[index]))
                        {
                            canPaste = false;
                            break;
                        }
                    }
                }
            }
            return canPaste;
        }

        /// <summary>
        /// Copies the control station device or control station engraving data to the clipboard.
        /// </summary>
        private void CopyEngravingData(object parameter)
        {
            // Only a device or a station is put on the clipboard, tagged with the CopyEngraving
            // context that the paste checks require. Any other parameter is ignored.
            if (parameter != null)
            {
                if (parameter is ControlStationDeviceModelView || parameter is ControlStationModelView)
                {
                    Clipboard.Instance.SetData(parameter, QuantumResiUIContext.CopyEngraving);
                }
            }
        }

        /// <summary>
        /// Pastes the control station device or control station engraving data to the clipboard.
        /// </summary>
        private void PasteEngravingData(object parameter)
        {
            // The parameter must be the target device. What gets pasted depends on whether the
            // clipboard holds a single device or a whole station.
            if (parameter is ControlStationDeviceModelView)
            {
                if (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
                {
                    // Copy the engraving from control station device to another control station device.
                    ControlStationDeviceModelView currentCSD = (ControlStationDeviceModelView)parameter;
                    ControlStationDeviceModelView copiedCSD = (ControlStationDeviceModelView)Clipboard.Instance.CurrentClipboardObject;
                    // The target device copies the engraving from the clipboard device itself,
                    // through PasteEngraving.
                    currentCSD.PasteEngraving(copiedCSD);
                }
                else if (Clipboard.Instance.CurrentClipboardObject is ControlStationModelView)
                {
                    // Copy the engraving from one ganged control station device to another.
                    ControlStationModelView selectedCSModelView = (parameter as ControlStationDeviceModelView).ParentModelView as ControlStationModelView;
                    // The target station is the parent of the device the command ran on, and
                    // devices are paired by index just as CanExecutePasteGangSetEngravingData
                    // checked them.
                    List<ControlStationDeviceModelView> copiedControlStationDevices = ((ControlStationModelView)Clipboard.Instance.CurrentClipboardObject).DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();
                    List<ControlStationDeviceModelView> selectedControlStationDevices = ((ControlStationModelView)selectedCSModelView).DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();

                    // The loop runs over the copied device count. The paste check has already
                    // required that count to equal the target station's count.
                    for (int index = 0; index < copiedControlStationDevices.Count; ++index)
                    {
                        selectedControlStationDevices[index].PasteEngraving(copiedControlStationDevices[index]);
                    }
                }
            }
        }
        #endregion Engravings

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Flags the engraving report option for refresh before the messages go out, so
            // listeners that rebuild the report see it as stale.
            var reportOption = ReportOption.GetAllOptions().Where((report) => report.ReportType == ReportType.Engraving).FirstOrDefault();

            reportOption.IsReportRefreshRequired = true;

            // Publish event to views other than Report Center view
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged, PrintPageNumbers);
            // The same page-number payload is sent once under the report-center context and once
            // under the engraving-report context, so both views update.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            // Publish event to Engraving report view.
            eventArgs = new UICommunicationEventArgs(
                QuantumResiUIContext.EngravingReport, QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged, PrintPageNumbers);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        /// <summary>
        /// Sets the include/exclude engraving data on model view values for Control Station or Areas.
        /// </summary>
        /// <param name="parameter">Control station or Area model view.</param>
        private void IncludeExcludeItemFromEngravingReport(object parameter)
        {
            // Acts as a toggle. When some engravable kits are not ordered, everything is included;
            // when all are ordered, everything is excluded.
            bool includeAll = false;
            if (parameter is ControlStationModelView)
            {
                ControlStationModelView controlStationModelView = (ControlStationModelView)parameter;
                // For example, 4 engravable kits with 2 ordered sets the station to included,
                // while 4 with 4 ordered sets it to excluded.
                if (controlStationModelView.NumberOfEngravableButtonKits != controlStationModelView.NumberOfOrderedButtonKits)
                {
                    includeAll = true;
                }
                controlStationModelView.IsControlStationOrderedForEngraving = includeAll;
                // The checked flag is set to true whichever way the toggle went.
                controlStationModelView.IsControlStationOrderedChecked = true;
            }
            else if (parameter is AreaModelView)
            {
                AreaModelView parentAreaModelView = (AreaModelView)parameter;
                // The area decides from totals over all its descendants. One area-wide choice is
                // then applied to each single-child engravable station below it.
                if (parentAreaModelView.DescendantOrderedEngravableButtonKitCount < parentAreaModelView.DescendantEngravableButtonKitCount)
                {
                    includeAll = true;
                }

                List<ControlStationModelView> controlStationModelViewList = null;

                //using leaf area loop instead of parentAreaModelView which will be root to reduce looping time of addorupdate method.
                controlStationModelViewList = parentAreaModelView.IsLeaf ?
                    parentAreaModelView.ControlStationModelViewCollection.Where(controlStation => controlStation.IsSingleChildDeviceEngravable).ToList()
                    : parentAreaModelView.GetAllLeafAreas().SelectMany(leafArea => leafArea.ControlStationModelViewCollection.Where(controlStation => controlStation.IsSingleChildDeviceEngravable)).ToList();

                // Only stations with a single engravable child device are changed here; other
                // stations in the area keep their ordering state.
                foreach (ControlStationModelView singleChildDeviceControlStation in controlStationModelViewList)
                {
                    singleChildDeviceControlStation.IsControlStationOrderedForEngraving = includeAll;
                    singleChildDeviceControlStation.IsControlStationOrderedChecked = true;
                }
            }
        }

        private void SetPalladiomEngravingOrderStyle(object parameter)
        {
            bool isSettingOrderEngravingStyleOnKeypadDevices = false;
            if (parameter is ControlStationModelView controlStationTreeView)
            {
                // Reads the style from the first device only. If it is DefaultOrder the station
                // switches to the kit-wise style, otherwise it goes back to the default.
                isSettingOrderEngravingStyleOnKeypadDevices =
                    controlStationTreeView.DeviceModelViewCollection[0].PropertiesModelView.PalladiomEngravingOrderStyle == EngravingOrderStyle.DefaultOrder;

                TogglePalladiomEngravingOrderStyle(controlStationTreeView, isSettingOrderEngravingStyleOnKeypadDevices);
            }
            else if (parameter is AreaModelView areaTreeView)
            {
                // When fewer of the area's keypads of this kind are pre-engraved than exist, all
                // of them get the kit-wise style; when all are pre-engraved, all go back to the
                // default.
                if (areaTreeView.PreEngravedPalladiomKeypadsCount < areaTreeView.PalladiomKeypadsCount)
                {
                    isSettingOrderEngravingStyleOnKeypadDevices = true;
                }

                List<ControlStationModelView> controlStationModelViewList = null;

                //using leaf area loop instead of areaTreeView which will be root to reduce looping time of addorupdate method.
                controlStationModelViewList = areaTreeView.IsLeaf ?
                    areaTreeView.ControlStationModelViewCollection.Where(controlStation => controlStation.IsPalladiomKeypad).ToList()
                    : areaTreeView.GetAllLeafAreas().SelectMany(leafArea => leafArea.ControlStationModelViewCollection.Where(controlStation => controlStation.IsPalladiomKeypad)).ToList();

                // Only stations where IsPalladiomKeypad is true are toggled, gathered from leaf
                // areas when the area is not itself a leaf.
                foreach (ControlStationModelView palladiomKeypad in controlStationModelViewList)
                {
                    TogglePalladiomEngravingOrderStyle(palladiomKeypad, isSettingOrderEngravingStyleOnKeypadDevices);
                }
            }
        }

        /// <summary>
        /// Sets the include/exclude faceplate engraving data on view model values for Control Station or Areas.
        /// </summary>
        /// <param name="parameter">Control station or Area model view.</param>
        private void IncludeExcludeFaceplateItemFromEngravingReport(object parameter)
        {
            bool includeAll = false;
            // The parameter is cast straight to AreaModelView, so this command expects an area
            // row.
            AreaModelView areaModelView = (AreaModelView)parameter;
            // Same toggle rule as for button kits, applied to faceplates: any faceplate not yet
            // ordered means include all, otherwise exclude all.
            if (areaModelView.DescendantOrderedEngravableFaceplateCount < areaModelView.DescendantEngravableFaceplateCount)
            {
                includeAll = true;
            }

            List<ControlStationModelView> controlStationModelViewList = null;

            //using leaf area loop instead of areaModelView which will be root to reduce looping time of addorupdate method.
            controlStationModelViewList = areaModelView.IsLeaf ?
                areaModelView.ControlStationModelViewCollection.Where(controlStation => controlStation.IsSingleChildDeviceEngravable).ToList()
                : areaModelView.GetAllLeafAreas().SelectMany(leafArea => leafArea.ControlStationModelViewCollection.Where(controlStation => controlStation.IsSingleChildDeviceEngravable)).ToList();
            foreach (ControlStationModelView singleChildDeviceControlStation in controlStationModelViewList)
            {
                // Only stations that are supported in the engraving report have their faceplate
                // ordering changed.
                if (singleChildDeviceControlStation.IsSupportedInEngravingReport)
                {
                    singleChildDeviceControlStation.IsFaceplateOrderedForEngraving = includeAll;
                }
            }
        }

        private void UpdateDeviceLocationsWithOutEngraving(object parameter)
        {
            // Rebuilds the project's set of supported stations first, because the filter below
            // reads IsSupportedForEngravingView.
            ProjectModelView.GetInstance.UpdateSupportedControlStationsForEngravingInteractiveView();
            // This query is deferred. The Where below enumerates the leaf areas again after each
            // station has refreshed its engravable child device, so the filter sees the refreshed
            // flags.
            IEnumerable<ControlStationModelView> allControlStations = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().SelectMany(area => area.ControlStationModelViewCollection);
            foreach (ControlStationModelView controlModelView in allControlStations)
            {
                controlModelView.RefreshEngravableChildDevice();
            }

            // Stations that are neither supported in the engraving view nor single-child
            // engravable get their button and faceplate ordering cleared.
            allControlStations = allControlStations.Where(controlStation => !controlStation.IsSupportedForEngravingView && !controlStation.IsSingleChildDeviceEngravable);
            foreach (ControlStationModelView cs in allControlStations)
            {
                cs.IsControlStationOrderedForEngraving = false;
                cs.IsControlStationOrderedChecked = true;
                cs.IsFaceplateOrderedForEngraving = false;
            }
            foreach (AreaModelView areaModelView in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas())
            {
                // Area view updates are queued at background priority, so they run after this
                // method returns, later than the spelling recount below.
                RunOnUIThreadAsync(() => areaModelView.UpdateEngravingView(), DispatcherPriority.Background);
            }

            // The count is recomputed at once, using the shown-in-view flags just updated, not the
            // queued area updates.
            RefreshSpellingErrorCount();
            foreach (var item in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().SelectMany(area => area.ControlStationModelViewCollection))
            {
                // Text is truncated on every station in every leaf area, whatever its support
                // state.
                item.TruncateEngravingText();
            }
        }

        private static void RefreshParentAreaStatusUptilRoot(AreaModelView parentAreaModelView)
        {
            // Recalculates the given area first, then each ancestor. The loop stops when the next
            // parent is the root, so the root itself is never recalculated; the passed area needs
            // a parent chain that reaches a root.
            do
            {
                parentAreaModelView.RecalculateAreAllDevicesOrderedForEngraving();
                parentAreaModelView = parentAreaModelView.ParentAreaModelView;
            }
            while (!parentAreaModelView.IsRoot);
        }

        /// <summary>
        /// Order engravings by placing the engraving reports ordered in the engraving parsers.
        /// </summary>
        /// <param name="parameter">Control station or Area model view.</param>
        private void OrderEngraving(object parameter)
        {
            // The engraving manager wizard dialog is prepared before the order message is
            // published under this screen's context.
            PrepareDialog(QuantumResiUIContext.EngravingManagerWizard.ToString());

            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                UIContext, QuantumResiUICommunicationType.EngravingOrderPlaced);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        private void ViewTotalCreditsLink(object parameter)
        {
            IUserManager userManagerInstance = UserManager.Instance;
            Accounts userAccount = userManagerInstance.GetCurrentUser().Accounts;
            // Stays empty when the user has no account, so the address then ends right after the
            // fixed prefix.
            string userAccountUrl = string.Empty;
            if (userAccount != null)
            {
                // Joins the ship-to number and selling company with a slash. For example, ship-to
                // 123 and company X give 123/X.
                userAccountUrl = string.Format("{0}{1}{2}", userAccount.ShipToNumber, "/", userAccount.BelridorSellingCompany);
            }
            Log.LogInformation("Url for Engraving Credit view :: {EngravingCreditUrl}", "https://orders.example/order#account/" + userAccountUrl);
            // The same address that is logged is then opened through StartProcessWithURL.
            QuantumResiUtilities.StartProcessWithURL("https://orders.example/order#account/" + userAccountUrl);
        }

        private void GetInstance_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Reacts only when a flag turns true. Resetting it to false does nothing here.
            if (e.Value.PropertyName == nameof(ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated))
            {
                if (ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated)
                {
                    RefreshSpellingErrorCount();
                }
            }
            else if (e.Value.PropertyName == nameof(ProjectModelView.GetInstance.RefreshEngravingReport))
            {
                // A project-level refresh request is routed through PublishReportParamsChanged,
                // the same path that the print options use.
                if (ProjectModelView.GetInstance.RefreshEngravingReport)
                {
                    PublishReportParamsChanged();
                }
            }
        }

        protected override void OnDispose()
        {
            // The listener comes off before the provider and helper are disposed, so no spelling
            // or refresh callbacks reach this instance during teardown.
            RemovePropertyChangeListener(ProjectModelView.GetInstance, GetInstance_PropertyChanged);
            DisposePreviousEngravingInputProviderAndHelper();
            base.OnDispose();
        }

        #region Interaction Events 

        // Handles the start of printing the interactive view to PDF.
        private void PrintToPdfStarted(UICommunicationEventArgs args)
        {
            // From here on, the print command acts as cancel; see PrintPDFReport.
            IsReportPrintInProgress = true;
        }

        private void PrintToPdfCompleteOrCancelled(UICommunicationEventArgs args)
        {
            IsReportPrintInProgress = false;
            IsCancellingReportPrint = false;
            // The command's can-execute reads IsCancellingReportPrint, so it has to be requeried
            // after both flags are cleared.
            RaiseCanExecuteChanged(PrintPdfReportCommand);
        }

        protected void NavigateToLearnMoreAboutRA3Engraving()
        {
            // The address is looked up by key through the connection URL provider, not hard-coded.
            QuantumResiUtilities.StartProcessWithURL(BelridorServiceConnectionUrlProvider.GetConnectionString(LearnMoreAboutRA3EngravingAddress));
        }
        #endregion Interaction Events 

        #region Commands
        /// <summary>
        /// Include/exclude engraving data from print.
        /// </summary>
        public ICommand IncludeExcludeItemFromEngravingReportCommand { get; private set; }
        /// <summary>
        /// Include/exclude faceplate engraving data from print.
        /// </summary>
        public ICommand IncludeExcludeFaceplateItemFromEngravingReportCommand { get; private set; }
        /// <summary>
        /// Show and hide devices without engraving option from print.
        /// </summary>
        public ICommand ShowHideDeviceLLocationsWithOutEngravingCommand { get; private set; }
        /// <summary>
        /// Order the engravings using the engraving parsers.
        /// </summary>
        public ICommand OrderEngravingCommand { get; private set; }
        /// <summary>
        /// Navigate to the View Total Credit Link in the web.
        /// </summary>
        public ICommand ViewTotalCreditsLinkCommand { get; private set; }
        /// <summary>
        /// Include all faceplates
        /// </summary>
        public ICommand IncludeAllFaceplatesCommand { get; private set; }
        /// <summary>
        /// Exclude all faceplates
        /// </summary>
        public ICommand ExcludeAllFaceplatesCommand { get; private set; }
        /// <summary>
        /// Print an interactive pdf version of the report.
        /// </summary>
        public ICommand PrintPdfReportCommand { get; private set; }

        /// <summary>
        /// Runs SetPalladiomEngravingOrderStyle with a station or area row as its parameter.
        /// </summary>
        public ICommand SetPalladiomEngravingOrderStyleCommand { get; private set; }
        /// <summary>
        /// Show the Project Detail.
        /// </summary>
        public ICommand ProjectDetailCommand { get; private set; }

        /// <summary>
        /// Select the Control Station device and prepare the control station device data provider
        /// </summary>
        public ICommand SelectControlSationDeviceCommand { get; private set; }

        /// <summary>
        /// Command to Expand All the Areas and Control Stations.
        /// </summary>
        public ICommand ExpandAllCommand { get; private set; }
        private void ToggleExpandAllState(object args)
        {
            // Expanding only sets the flags. Collapsing also refreshes each leaf area's
            // engraved-status flag.
            ToggleExpandCollapseState(true);
        }

        /// <summary>
        /// Command to Collapse All Areas and Control Stations.
        /// </summary>
        public ICommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// Command to copy engraving data from the selected countrol station device.
        /// </summary>
        public ICommand CopyEngravingDataCommand { get; private set; }

        /// <summary>
        /// Command to paste engraving data to the selected control station device.
        /// </summary>
        public ICommand PasteEngravingDataCommand { get; private set; }

        /// <summary>
        /// Command to copy gang set engraving data from the selected countrol station device.
        /// </summary>
        public ICommand CopyGangSetEngravingDataCommand { get; private set; }
        /// <summary>
        /// Command to launch the page to read more about RadioRa3 engraving.
        /// </summary>
        public ICommand LearnMoreAboutRA3EngravingCommand { get; private set; }
        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
            // After the collapse, each leaf area recomputes whether all its devices are completely
            // engraved.
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().ForEach((leafArea) => { leafArea.UpdateIfAllDevicesAreCompletelyEngraved(); });
        }

        /// <summary>
        /// Command to either expand or collapse all Areas and Control Stations.
        /// </summary>
        /// <param name="newState">true to expand all and false to collapse.</param>
        protected void ToggleExpandCollapseState(bool newState)
        {
            //Hide engraving Template group popups if present.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                UIContext, QuantumResiUICommunicationType.CloseEngravingSelectorPopup);
            // Open selector popups are closed first, because their rows may collapse away beneath
            // them.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            // Goes through every area in the domain, leaf or not. Expansion is keyed by this
            // screen's UIContext, so other screens keep their own state.
            foreach (AreaModelView areaModelView in ProjectModelView.GetInstance.DomainModelView.AllAreaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = newState;
                foreach (ControlStationModelView cs in areaModelView.ControlStationModelViewCollection)
                {
                    // Only single-child engravable stations change expansion; other stations keep
                    // their current state.
                    if (cs.IsSingleChildDeviceEngravable)
                    {
                        cs.IsExpanded[UIContext] = newState;
                    }
                }
            }
        }
        #endregion Commands

        #region Print Engraving Reports
        /// <summary>
        /// This event handles the message when "Print" button is clicked in engraving manager wizard
        /// </summary>
        private void PrintEngravingReport(UICommunicationEventArgs args)
        {
            // The wizard's payload is expected to be a printer array. Any other payload reaches
            // the report view as null.
            var printers = args.Data as object[];
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
               QuantumResiUIContext.EngravingReport, QuantumResiUICommunicationType.StartPrintToPdf, printers);
            // The request is re-sent under the engraving-report context as StartPrintToPdf, so
            // printing itself starts in the report view.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }
        #endregion

        #region Spelling Errors Count

        private async void UpdateSpellingErrorCount(UICommunicationEventArgs args)
        {
            // Runs only for the engraving report option and only when no refresh is pending. A
            // pending refresh is left for the rebuild to handle.
            if (args.Data is ReportOption option && option.ReportType == ReportType.Engraving && !option.IsReportRefreshRequired)
            {
                // IsLoaded is false while the recompute runs and true afterwards.
                option.IsLoaded = false;
                // Yields until the dispatcher is idle, so pending layout and input finish before
                // the heavy pass.
                await Dispatcher.Yield(DispatcherPriority.ApplicationIdle);
                // The device-location update and the recount run together on the UI thread, since
                // both touch bound model views.
                await RunOnUIThreadAsync(() =>
                {
                    UpdateDeviceLocationsWithOutEngraving(null);
                    RefreshSpellingErrorCount();
                });
                option.IsLoaded = true;
            }
        }

        //This works only with 500 devices because the control collection are iterated more than 3 times here and this method
        //should not be getting called more than that since report refreshes only when engravings are changed
        public void RefreshSpellingErrorCount()
        {
            // Button engravings are summed from every non-deleted engravable device in all leaf
            // areas. A second sum then adds the faceplate engravings.
            CountOfSpellingMistakes = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                .SelectMany(area => area.EngravableDeviceModelViewCollection.OfType<ControlStationDeviceModelView>().Where(d => !d.IsDeleted))
                .SelectMany(device => device.EngravingDataList.Where(engaving =>
                {
                    // An engraving with no position counts, and so does one whose position is not
                    // deleted. A deleted position always contributes zero.
                    if (engaving.EngravingPosition == null || !engaving.EngravingPosition.IsDeleted)
                    {
                        // Counts only engravings with a valid assigned button group on keypads
                        // that are not homeowner keypads, and only when the parent station is
                        // shown in the engraving view.
                        if (engaving.IsAssignedButtonGroupValid() && !device.IsHomeownerKeypad)
                        {
                            return (device.ParentModelView as ControlStationModelView).IsControlStationShownInEngravingView;
                        }
                    }
                    return false;
                }))
                .Sum(engravingData => engravingData.SpellingErrorCount);

            // Faceplate errors are added to the button total. For example, 2 button errors and 1
            // faceplate error give a count of 3.
            CountOfSpellingMistakes += ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                .SelectMany(area => area.ControlStationModelViewCollection.OfType<ControlStationModelView>()
                .Where(cs => cs.IsFaceplateEngravingSupported && cs.IsControlStationShownInEngravingView))
                .Sum(cs => cs.FaceplateEngravingsData.Values.Sum(engravingData => engravingData.SpellingErrorCount));
        }
        #endregion

        #region Private Apis
        // Retrieves all the Control stations that are selected for engravings. Hence printed in the report as engravable keys/devices.
        private static IEnumerable<ControlStationDeviceModelView> GetAllSelectedEngravableControlStationDevices()
        {
            // Walks every device of every station in the leaf areas and keeps those whose nullable
            // ordered flag is exactly true. Null counts as not ordered.
            return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                                  .SelectMany(area => area.ControlStationModelViewCollection)
                                  .SelectMany(deviceGroup => deviceGroup.DeviceModelViewCollection)
                                  .OfType<ControlStationDeviceModelView>()
                                  .Where(device => device.IsDeviceOrderedForEngraving.HasValue && device.IsDeviceOrderedForEngraving.Value);
        }

        /// <summary>
        /// This method is used to toggle the preference value for EngravingOrderStyle.
        /// </summary>
        private void TogglePalladiomEngravingOrderStyle(ControlStationModelView controlStationModelView, bool isKeypadWithButtonKitEngravingOrder)
        {
            // True selects the button-kit-wise style and false the default style.
            EngravingOrderStyle selectedEngravingStyle = isKeypadWithButtonKitEngravingOrder ? EngravingOrderStyle.ButtonKitWiseOrder : EngravingOrderStyle.DefaultOrder;

            SetEngravingOrderStyleForAllDevices(selectedEngravingStyle, controlStationModelView);

            // Switching to the kit-wise style also orders the station for engraving and marks it
            // as checked. Switching back leaves the ordering as it was.
            if (selectedEngravingStyle == EngravingOrderStyle.ButtonKitWiseOrder)
            {
                controlStationModelView.IsControlStationOrderedForEngraving = true;
                controlStationModelView.IsControlStationOrderedChecked = true;
            }

            // Raised on the station's area so that the pre-engraved count, which
            // SetPalladiomEngravingOrderStyle compares, is read again.
            controlStationModelView.AreaModelView.RaisePropertyChangedEvent("PreEngravedPalladiomKeypadsCount");
        }

        private void SetEngravingOrderStyleForAllDevices(EngravingOrderStyle engravingOrderStyle, ControlStationModelView controlStationModelView)
        {
            foreach (DeviceModelViewBase device in controlStationModelView.DeviceModelViewCollection)
            {
                // Only devices whose style actually changes get the new value and the two change
                // notifications.
                if (device.PropertiesModelView.PalladiomEngravingOrderStyle != engravingOrderStyle)
                {
                    device.PropertiesModelView.PalladiomEngravingOrderStyle = engravingOrderStyle;
                    // Both engraving-support and engraving-type bindings are refreshed, since they
                    // depend on the order style.
                    device.OnPropertyChanged(nameof(device.IsEngravingSupported));
                    device.OnPropertyChanged("SelectedEngravingType");
                }
            }
        }

        private void UpdateOrderedButtonKitsStatusOnInitialize()
        {
            // Finds the distinct stations that own at least one device ordered for engraving. This
            // sequence is deferred and is evaluated twice below.
            IEnumerable<ControlStationModelView> controlStations = GetAllSelectedEngravableControlStationDevices().Select(csd => csd.ParentModelView as ControlStationModelView).Distinct();
            // Those stations are expanded in this screen's context so that ordered devices are
            // visible on load.
            controlStations.ToList().ForEach(controlStation => controlStation.IsExpanded[UIContext] = true);
            // Each distinct parent area recalculates its all-ordered state up its parent chain,
            // once per area rather than once per station.
            controlStations.Select(controlStation => controlStation.ParentModelView as AreaModelView).Distinct().ToList().ForEach(parentArea => RefreshParentAreaStatusUptilRoot(parentArea));
            // Then every area below the root is expanded, whether or not it holds ordered devices.
            ExpandAllAreas(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView);
        }

        private void ExpandAllAreas(AreaModelView parentArea)
        {
            // Recursion expands each descendant area. The area passed in is not expanded itself.
            foreach (AreaModelView areaModelView in parentArea.AreaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = true;
                ExpandAllAreas(areaModelView);
            }
        }

        private void IncludeAllFaceplates(object args)
        {
            // Both commands set the faceplate ordering flag on every single-child engravable
            // station in all leaf areas, without the toggle rule.
            IncludeExcludeAllFaceplates(true);
        }

        private void ExcludeAllFaceplates(object args)
        {
            IncludeExcludeAllFaceplates(false);
        }

        private static void IncludeExcludeAllFaceplates(bool toInclude)
        {
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas().SelectMany(area => area.ControlStationModelViewCollection)
                .Where(controlStation => controlStation.IsSingleChildDeviceEngravable).ToList().ForEach(cs => { cs.IsFaceplateOrderedForEngraving = toInclude; });
        }

        private void OnReportRefreshStatusUpdate(UICommunicationEventArgs args)
        {
            // The print command's can-execute depends on IsAnyReportRefreshInProgress, so each
            // refresh-status message requeries it.
            RaiseCanExecuteChanged<object>(PrintPdfReportCommand);
        }

        private void PrintPDFReport(object args)
        {
            //this is handled this way to avoid losing the cancel command when report refresh starts
            if (IsReportPrintInProgress)
            {
                // Cancel mode: the command is disabled until PrintToPdfCompleteOrCancelled clears
                // the flag, and then the cancellation is requested.
                IsCancellingReportPrint = true;
                RaiseCanExecuteChanged(PrintPdfReportCommand);
                CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.RequestSaveToPdfCancel();
                return;
            }

            // A fresh cancellation token is issued for every print, so a cancel from an earlier
            // print does not affect this one.
            CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.GenerateNewSaveToPdfCancellationToken();

            // Count the number of radio RA3 keypads (new button feel applied)
            int numberOfRadioRa3Keypads = ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas()
                .SelectMany(area => area.GetAllControlStationDevices().Where(c => c.IsRFDartKeypad && c.IsEngraved && c.IsDeviceOrderedForEngraving.GetValueOrDefault())).Count();
            // Counts keypads where IsRFDartKeypad is true and that are engraved and ordered. The
            // message shows half that count rounded up: 3 keypads give 2, and 4 give 2.
            if (numberOfRadioRa3Keypads > 0)
            {
                // Show Mounting Plate message
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Desc_RadiRa3Keypad_MountingPlate, (int)Math.Ceiling(numberOfRadioRa3Keypads * 0.5)));
            }
            // Clears the runtime report cache before the print message goes out.
            RuntimeReportManager.ClearCache();
            LogEngravingReportTypeToMSAppCenter();
            // The print request is published under this screen's context and is handled in the
            // interactive report view.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
               this.UIContext, QuantumResiUICommunicationType.PrintToPDFInteractiveEngravingReport);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        private void LogEngravingReportTypeToMSAppCenter()
        {
            // Sends the consolidated preference-name label or the NonConsolidatedReport label as
            // the single property of the printed-report event.
            string reportType = IsConsolidatedReportSelected ? ConsolidatedTraditionalEngravingReportPreferenceName : "NonConsolidatedReport";
            DaldeVoUtilities.LogAppCenterEvent("Engraving Report Printed", new Dictionary<string, string> { { "EngravingReportTypeSelected", reportType } });
        }

        private void ShowProjectDetail(object args)
        {

            // Project details are shown as a modal dialog with a localized title.
            DialogHandle dialogHandle = PrepareDialog(QuantumResiUIContext.ProjectDetailView.ToString());
            ShowViewAsModalDialog(dialogHandle, true, VisualIdManager.GetManager().GetString(I18NStringKey.Title_ProjectDetail));
        }
        #endregion

    }
}
