/*
 * Drives the main screen's tab strip and task selectors. It tracks the selected main tab and
 * design action, republishes every change as selection events on the shared event messenger, and
 * reacts to activation, transfer, selection and live-edit events published elsewhere.
 * ConfigureCommands and ConfigureEventSubscriptions wire up the commands and handlers; Initialize
 * then enables the tabs and picks the first processor system as the root area. Live editing is a
 * round trip: the command disables the UI and requests entry, and a later entered or failed event
 * re-enables it. Leaving the mode (by command, by switching away from the Program tab, or after
 * the processor stops responding) clears the project flag, may offer a transfer, and publishes an
 * exit event. Subsystem editing is gated by a flag that addressing and activation verification
 * turn off and on, and the selected design action is saved to and restored from a shared
 * view-state store when the application view switches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// Class which holds the view model data
/// for the Classic Mode View
/// </summary>
[BelridorLogging]
public class ClassicContentViewModel : ViewModelBase
{
    #region Private Fields

    /// <summary>
    /// Cache of tab descriptors, created on the first read of TabsNotificationInfo and reused for
    /// the life of the instance. DesignActionChanged and TelneriaEliOnPanelLinkWithoutEmergencyLoads
    /// search it by design action.
    /// </summary>
    private IList<TabNotificationInfo> tabsNotificationInfo;

    /// <summary>
    /// Location where the transfer tab is present when it is visible..
    /// </summary>
    private const int transferTabIndex = 3;

    /// <summary>
    /// Indicates if Edit Live is available for the project
    /// </summary>
    /// <remarks>
    /// This is a nullable bool to make sure that the first time we acccess this property, we do not reset the Edit Live ability.
    /// The ability is cached after first querying, and hence no reason to reset.
    /// </remarks>
    private bool? isEditLiveSupported;

    /// <summary>
    /// Index of the selected application main tab
    /// </summary>
    private int selectedApplicationMainTabIndex;

    /// <summary>
    /// The selected design action
    /// </summary>
    private DesignAction selectedAction;

    /// <summary>
    /// True if editing processor subsystems is allowed. (It is disabled during addressing.)
    /// </summary>
    private bool canEditSubSystems = true;

    /// <summary>
    /// The subtype selected for bridging (WH/Green Mode)
    /// </summary>
    private ButtonGroupProgrammingType buttonGroupProgrammingType = ButtonGroupProgrammingType.Bridging;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ClassicContentViewModel class
    /// </summary>
    public ClassicContentViewModel()
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets selected application main tab index
    /// </summary>
    public int SelectedApplicationMainTabIndex
    {
        get
        {
            return this.selectedApplicationMainTabIndex;
        }
        set
        {
            // Runs only on a real change, so assigning the current index again publishes and logs
            // nothing. Order matters: deselection is published for the tab being left, then the
            // index is stored, then BeforeObjectSelection, the application-wide SelectedTab and
            // ObjectSelected all describe the new tab.
            if (this.selectedApplicationMainTabIndex != value)
            {
                //Log application events for Tag Opened.
                ApplicationMainTab tabOpenedEvent = ApplicationMainTab.FromOrdinal(value);
                // The tab name logged here is the tab being opened, read from the incoming index.
                DaldeVoUtilities.LogAppCenterEvent("Tab Opened",
                    new Dictionary<string, string> { { "Tab Name", tabOpenedEvent.Name } });

                // Despite its name this holds the incoming index; it is written to the field only
                // after deselection of the current tab has been published.
                var oldIndex = value;
                // Built from the field before it changes, so ObjectDeSelectedEvent carries the tab
                // being left; for example, a change from ordinal 0 to 3 deselects the tab at
                // ordinal 0.
                var eventArgs = new UIEventArgs(this.UIContext, ApplicationMainTab.FromOrdinal(this.selectedApplicationMainTabIndex));
                this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(eventArgs);
                this.selectedApplicationMainTabIndex = oldIndex;
                eventArgs = new UIEventArgs(this.UIContext, ApplicationMainTab.FromOrdinal(this.selectedApplicationMainTabIndex));
                this.EventMessenger.PublishEvent<BeforeObjectSelectionEvent, UIEventArgs>(eventArgs);
                // Update selected main tab type to app view model, foreseeing objects changes when tab switches.
                ApplicationViewModel.Instance.SelectedTab = ApplicationMainTab.FromOrdinal(this.selectedApplicationMainTabIndex);
                // A fresh args object is created for ObjectSelectedEvent, so changes a subscriber
                // made to the BeforeObjectSelection args do not carry over to it.
                eventArgs = new UIEventArgs(this.UIContext, ApplicationMainTab.FromOrdinal(this.selectedApplicationMainTabIndex));
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                // Raised last, after every subscriber has already seen the new tab.
                this.RaisePropertyChangedEvent("SelectedApplicationMainTabIndex");
            }
        }
    }

    /// <summary>
    /// Gets the communication mode.
    /// </summary>
    /// <value>The communication mode.</value>
    public static string CommunicationMode
    {
        get
        {
            I18NStringKey communicationModeKey = I18NStringKey.CommunicationMode;
            // Case-insensitive, ordinal match of the configured mode string against the name
            // of TransferMode.Offline. On a match the label switches to the TransferMode text key;
            // otherwise the CommunicationMode key is kept.
            if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                communicationModeKey = I18NStringKey.TransferMode;
            }

            // Resolved on every read, so raising PropertyChanged for CommunicationMode (see
            // OnCommunicationModeChange) is enough to refresh the label in the current UI culture.
            return VisualIdManager.GetManager().GetI18NManager().GetString(communicationModeKey, I18NManager.CurrentUICulture);
        }
    }

    /// <summary>
    /// Dispaly Something is happening or waiting..
    /// </summary>
    public bool IsWaitingForResponse { get; set; }

    /// <summary>
    /// Gets the name of the project for BindingList
    /// </summary>
    public string ProjectName
    {
        get
        {
            // Not cached and not announced by any change notification here; the value reflects the
            // project name at the moment the binding reads it.
            return ProjectModelView.GetInstance.Name;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the EditLive feature is supported.
    /// </summary>
    public bool IsEditLiveSupported
    {
        get
        {
            // The first read queries the application view model once. After that, only the setter,
            // driven by ResetEditLiveFlag, changes the cached value.
            if (!this.isEditLiveSupported.HasValue)
            {
                this.isEditLiveSupported = ApplicationViewModel.Instance.IsEditLiveSupported;
            }

            return this.isEditLiveSupported.Value;
        }

        set
        {
            // Comparing the nullable field with a bool is never equal while the field is still
            // null, so the very first set always stores the value and notifies.
            if (this.isEditLiveSupported != value)
            {
                this.isEditLiveSupported = value;
                this.RaisePropertyChangedEvent("IsEditLiveSupported");
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether [is real time mode enabled].
    /// </summary>
    public bool IsRealTimeModeEnabled
    {
        get
        {
            // Short-circuits when no project is loaded, so GetInstance is not touched in that
            // case.
            return !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsRealTimeModeEnabled;
        }
    }

    /// <summary>
    /// Gets criteria indicating the selected action
    /// </summary>
    public DesignAction SelectedAction
    {
        get
        {
            return this.selectedAction;
        }

        set
        {
            // Casting both sides to object forces a reference comparison of the action instances
            // and bypasses any equality operator the action type defines; assigning the same
            // instance again does nothing.
            if ((object)value != (object)this.selectedAction)
            {
                // Only the link-assignment action shows a wait cursor while the events below are
                // handled; the shared static flag marks the indicator as in use meanwhile.
                if ((object)value == (object)DesignAction.DefineLinkAssignment)
                {
                    UtilityFunctions.SetWaitCursor();
                    DelegateCommand<object>.IsWaitIndicatorAlreadyInUse = true;
                }

                this.selectedAction = value;
                this.RaisePropertyChangedEvent("SelectedAction");
                // Changing is published before Changed, both in the Design context with the new
                // action; this view model itself listens for the Changed event in
                // DesignActionChanged.
                this.EventMessenger.PublishEvent<ActionSelectorChangingEvent<DesignAction>, UIEventArgs<DesignAction>>(new UIEventArgs<DesignAction>(UIContext.Design, value));
                this.EventMessenger.PublishEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(new UIEventArgs<DesignAction>(UIContext.Design, value));

                // The cursor is restored only if the shared flag is still set after both events.
                // If a subscriber cleared the flag during publication, this reset is skipped.
                if (DelegateCommand<object>.IsWaitIndicatorAlreadyInUse)
                {
                    UtilityFunctions.SetDefaultCursor();
                    DelegateCommand<object>.IsWaitIndicatorAlreadyInUse = false;
                }
            }
        }
    }

    /// <summary>
    /// Gets a collection of the system to be used by the tabs list view and the subsystem
    /// manager list view.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.RadioRA2, ProductType.GrafikEye })]
    public ObservableCollection<ProcessorSystemModelView> ProcessorSystemsCollection
    {
        get
        {
            // Returns the project's live collection, so bound lists see additions and removals
            // without any property change from this class.
            return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection;
        }
    }

    /// <summary>
    /// Gets a collection of the info needed
    /// to generate action tabs.
    /// TabsNotificationInfo is used with an itemsControl with
    /// a data template to generate all the tabs/buttons for this view.
    /// This means that all the existing tabs always need to remain the same.
    /// Data triggers are then used to present the proper view based on actions
    /// with the viewmodel.
    /// </summary>
    public IList<TabNotificationInfo> TabsNotificationInfo
    {
        get
        {
            // Built only once, so shade-model availability is checked only on first access. Tabs
            // follow the order in which ValuesForCurrentProduct returns the actions.
            if (this.tabsNotificationInfo == null)
            {
                this.tabsNotificationInfo = new List<TabNotificationInfo>();

                foreach (DesignAction action in DesignAction.ValuesForCurrentProduct())
                {
                    if (this.ShouldTabInfoBeAdded(action))
                    {
                        this.tabsNotificationInfo.Add(new TabNotificationInfo(action));
                    }
                }
            }

            return this.tabsNotificationInfo;
        }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Initializes command objects
    /// </summary>
    protected override void ConfigureCommands()
    {
        // Base configuration runs first; the commands created below are exposed through properties
        // with private setters.
        base.ConfigureCommands();
        // CanEditSubSystems reads the canEditSubSystems field, so the command's enabled state
        // changes only when OnActivationStateEvent calls RaiseCanExecuteChanged.
        this.EditProcessorSubSystemsCommand = new DelegateCommand<object>(this.EditSubSystems, this.CanEditSubSystems);
        this.HotKeyTaskSelectionCommand = new DelegateCommand<object>(this.HotKeyTaskSelection);
        this.RealTimeModeCommand = new DelegateCommand<object>(this.EnterExitRealTimeMode);
        this.OpenGulliverBootCommunicatorCommand = new DelegateCommand<object>(this.OpenGulliverBootCommunicator);
        // Lets the tab control ask other modules for permission before a tab switch; see
        // BeforeTabSelection.
        this.BeforeTabSelectionCommand = new DelegateCommand<object>(this.BeforeTabSelection);
    }

    /// <summary>
    /// Configures event subscriptions
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        //subscribe to the event of active ui element changing
        this.SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(this.DesignActionChanged);
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        this.OnActivationStateEvent, QuantumResiUICommunicationType.ActivationEvents, (args) =>
        {
            // Only the four addressing and verification states reach OnActivationStateEvent, which
            // is what lets its cast to ActivationState succeed. Other activation states and
            // non-ActivationState data are filtered out here.
            return (args.Data is ActivationState) && ((ActivationState)args.Data == ActivationState.AddressingModeExited || (ActivationState)args.Data == ActivationState.EnteringAddressingMode || (ActivationState)args.Data == ActivationState.InitiateActivationVerification || (ActivationState)args.Data == ActivationState.ExitActivationVerification);
        });

        // Accepts only Transfer-context events whose data is a TransferState or a List<object>,
        // the two shapes OnTransferStateEvent knows how to unpack.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnTransferStateEvent, QuantumResiUICommunicationType.TransferEvents, (args) => { return (args.UIContext == UIContext.Transfer) && (args.Data is TransferState || args.Data is List<object>); });

        this.SubscribeToEvent<ObjectDeletedEvent, UIEventArgs>(this.OnProcessorSystemDeleted, (args) => { return (args.UIContext == QuantumResiUIContext.ProcessorSubSystems) && (args.Data is ProcessorSystemModelView); });

        // No filter here: OnObjectSelected sorts events by context and data type itself, including
        // the ObjectSelectedEvent this class publishes from SelectedApplicationMainTabIndex.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected);

        //Subscribe to EditLive events
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        this.OnEnteredRealTimeMode, QuantumResiUICommunicationType.EnteredRealTimeEditMode, (args) =>
        {
            return (args.UIContext == UIContext.Programming);
        });

        // All three live-edit outcomes are accepted only from the Programming context, the same
        // context in which EnterExitRealTimeMode publishes its entry request.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        this.OnFailedEnteringRealTimeMode, QuantumResiUICommunicationType.FailedEnteringRealTimeEditMode, (args) =>
        {
            return (args.UIContext == UIContext.Programming);
        });

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
        this.ProcessorNotRespondingInRealTimeMode, QuantumResiUICommunicationType.ProcessorNotRespondingInRealTimeMode, (args) =>
        {
            return (args.UIContext == UIContext.Programming);
        });

        // Subscribed without a filter, so every emergency-load notice reaches the link-assignment
        // tab.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.TelneriaEliOnPanelLinkWithoutEmergencyLoads, QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCommunicationModeChange, QuantumResiUICommunicationType.CommunicationModePropertyChanged, (args) =>
        {
            return args.UIContext == UIContext.Application;
        });

        // Pairs with OnContentViewLoaded: the design action is saved when the application view
        // switches and restored once the new content view has loaded.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this.OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this.OnContentViewLoaded, QuantumResiUICommunicationType.ContentViewLoaded);

        this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(this.ProgrammingActionChanged);
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Perform module specific initialization.
    /// </summary>
    /// <remarks>This method is called upon a module being initialized.</remarks>
    public override void Initialize()
    {
        // The tabs are enabled here; afterwards only transfer state events disable and re-enable
        // them.
        base.Initialize();
        this.EnableDesignAndProgramTab();
        this.EnableActivateAndDiagonsticTab();
        SetDefaultValuesForProductType();

        // For these product types the first processor system becomes the selected root area
        // parent, which EditSubSystems requires before it opens its dialog. With an empty
        // collection nothing is selected.
        if (this.ProcessorSystemsCollection.Count > 0 && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView = this.ProcessorSystemsCollection[0];
        }
    }

    /// <summary>
    /// Enable the GUI.
    /// </summary>
    /// <param name="uiContext">context to enable GUI in</param>
    private void EnableUI(UIContext uiContext = null)
    {
        // Mirror of DisableUI in reverse order: the waiting flag is cleared first and the
        // modal-dialog clear is published afterwards.
        this.IsWaitingForResponse = false;
        this.RaisePropertyChangedEvent("IsWaitingForResponse");
        // A null context publishes the untargeted form of the clear.
        if (uiContext != null)
        {
            this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(uiContext, UICommunicationType.ClearModalDialog));
        }
        else
        {
            this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
        }
    }

    /// <summary>
    /// Disables the GUI.
    /// </summary>
    /// <param name="uiContext">context to disable GUI in</param>
    private void DisableUI(UIContext uiContext = null)
    {
        // Publishes the showing-modal notice before setting the waiting flag. Callers pass the
        // same context to EnableUI so that the clear targets the same scope, as the live-edit code
        // does with EditLiveProcessorConnection.
        if (uiContext != null)
        {
            this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(uiContext, UICommunicationType.ShowingModalDialog));
        }
        else
        {
            this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog));
        }

        this.IsWaitingForResponse = true;
        this.RaisePropertyChangedEvent("IsWaitingForResponse");
    }

    /// <summary>
    /// Handles the application-wide communication mode notice.
    /// </summary>
    private void OnCommunicationModeChange(UIEventArgs args)
    {
        // Only raises a change for the static CommunicationMode label, whose getter re-reads the
        // configuration.
        if (args != null)
        {
            this.RaisePropertyChangedEvent("CommunicationMode");
        }
    }

    /// <summary>
    /// Disables the tab items.
    /// </summary>
    private void DisableTabItems()
    {
        // All four work tabs are switched off during a transfer; the transfer tab itself is not
        // touched.
        ApplicationMainTab.Design.IsEnabled = false;
        ApplicationMainTab.Program.IsEnabled = false;
        ApplicationMainTab.Activate.IsEnabled = false;
        ApplicationMainTab.Diagnostics.IsEnabled = false;
    }

    /// <summary>
    /// Enables the Design and Program Tab.
    /// </summary>
    private void EnableDesignAndProgramTab()
    {
        ApplicationMainTab.Design.IsEnabled = true;
        ApplicationMainTab.Program.IsEnabled = true;
    }

    /// <summary>
    /// Enables the Activate and Diagonstic Tab.
    /// </summary>
    private void EnableActivateAndDiagonsticTab()
    {
        ApplicationMainTab.Activate.IsEnabled = true;
        ApplicationMainTab.Diagnostics.IsEnabled = true;
    }

    /// <summary>
    /// Called when the activation state event occurs...
    /// </summary>
    /// <param name="args">the args</param>
    private void OnActivationStateEvent(UICommunicationEventArgs args)
    {
        // The subscription filter guarantees Data is one of these four states. Entering addressing
        // or starting verification blocks subsystem editing, and leaving either restores it;
        // RaiseCanExecuteChanged then makes the command re-query CanEditSubSystems.
        switch ((ActivationState)args.Data)
        {
            case ActivationState.EnteringAddressingMode:
                this.canEditSubSystems = false;
                break;

            case ActivationState.AddressingModeExited:
                this.canEditSubSystems = true;
                break;
            case ActivationState.ExitActivationVerification:
                this.canEditSubSystems = true;
                break;
            case ActivationState.InitiateActivationVerification:
                this.canEditSubSystems = false;
                break;
        }

        ((DelegateCommand<object>)this.EditProcessorSubSystemsCommand).RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Called when the Transfer State event occurs
    /// </summary>
    /// <param name="args">UICommunicationEventArgs</param>
    private void OnTransferStateEvent(UICommunicationEventArgs args)
    {
        // Cancelled events are ignored entirely, leaving tab enablement as it was.
        if (!args.Cancel)
        {
            // The state is either the data itself or the first element of a list; for example,
            // Data = List<object> { TransferState.Fail, ... } yields Fail.
            TransferState state = (args.Data is List<object> ? (TransferState)((List<object>)args.Data)[0] : (TransferState)args.Data);
            switch (state)
            {
                // Start disables all four tabs. ComponentTransfer re-enables only Design and
                // Program, leaving Activate and Diagnostics off until a terminal state. The
                // successful states change nothing, and the terminal states listed last re-enable
                // all four.
                case TransferState.Start:
                    this.DisableTabItems();
                    break;
                case TransferState.ComponentTransfer:
                    this.EnableDesignAndProgramTab();
                    break;
                case TransferState.SuccessfulOnline:
                case TransferState.SuccessfulOffline:
                    break;
                case TransferState.Cancel:
                case TransferState.Finish:
                case TransferState.Fail:
                case TransferState.ComponentTransferFinished:
                case TransferState.FinishWithNoComponentToTransfer:
                    this.EnableDesignAndProgramTab();
                    this.EnableActivateAndDiagonsticTab();
                    break;
            }
        }
    }

    /// <summary>
    /// Called when the ProcessorSubSystem is deleted
    /// </summary>
    /// <param name="args">UIEventArgs</param>
    private void OnProcessorSystemDeleted(UIEventArgs args)
    {
    }

    /// <summary>
    /// Called when the object is selected
    /// </summary>
    /// <param name="args">UIEventArgs</param>
    private void OnObjectSelected(UIEventArgs args)
    {
        // Two independent checks. Programming-context events carrying a programming type, contact
        // closure input or third-party device go to OnProgrammingTypeSelected; Application-context
        // events are routed by their data type.
        if (args.UIContext == UIContext.Programming)
        {
            if (args.Data is ButtonGroupProgrammingType || args.Data is ContactClosureInputSensorConnectionModelView || args.Data is ThirdPartyDeviceModelView)
            {
                this.OnProgrammingTypeSelected(args);
            }
        }

        if (args.UIContext == UIContext.Application)
        {
            // An int is treated as a tab index. OnTransferTabSelected assigns it to
            // SelectedApplicationMainTabIndex, whose own published events carry ApplicationMainTab
            // values and so do not come back through this branch.
            if (args.Data is int)
            {
                this.OnTransferTabSelected(args);
            }
            else if (args.Data is ApplicationMainTab tab && tab != ApplicationMainTab.Program)
            {
                // Any main tab other than Program may end live editing; the called method acts
                // only while live editing is on.
                this.OnTabOtherThanProgrammingTabSelected(args);
            }
        }
    }

    /// <summary>
    /// Called when the Transfer tab is selected.
    /// </summary>
    /// <param name="args">UIEventArgs</param>
    private void OnTransferTabSelected(UIEventArgs args)
    {
        this.SelectedApplicationMainTabIndex = (int)args.Data;
    }

    /// <summary>
    /// Performed when the supported Design Action has been changed
    /// </summary>
    /// <param name="eventArgs">DesignAction event arguments.</param>
    private void DesignActionChanged(UIEventArgs<DesignAction> eventArgs)
    {
        // Matches against the cached tab list. Actions with no tab, such as shades when no shade
        // models exist, are ignored.
        TabNotificationInfo matchingTab = this.TabsNotificationInfo.FirstOrDefault(tab => tab.TabDesignAction == eventArgs.Data);
        if (matchingTab != null)
        {
            matchingTab.TabDesignActionChanged();
        }
    }

    /// <summary>
    /// Check to see if the tab info needs to be added to
    /// the list of supported tabs.
    /// </summary>
    /// <param name="designAction">the design action in this tab info</param>
    /// <returns>true for adding, false otherwise</returns>
    private bool ShouldTabInfoBeAdded(DesignAction designAction)
    {
        bool addTabInfo = true;

        // we only want to display the tab if there are shade models
        if (designAction == DesignAction.DefineShades)
        {
            // The shades tab appears only when shade models are available; every other action
            // always gets a tab.
            addTabInfo = ProductInfoHelper.AreShadeModelsAvailable();
        }

        return addTabInfo;
    }

    /// <summary>
    /// Sets values based on product type
    /// </summary>
    private void SetDefaultValuesForProductType()
    {
        // Sets a static setting on ProjectModelView to false; nothing in this class sets it back.
        ProjectModelView.GenerateIntegrationIdForChildren = false;
    }

    /// <summary>
    /// Called when communication mode changes.
    /// </summary>
    /// <param name="args">Information about the application Mode switching event</param>
    private void OnProjectModeChange(UIEventArgs args)
    {
        this.SaveSelectedState();
    }

    /// <summary>
    /// Stores the current design action in the shared view-state store; OnContentViewLoaded reads
    /// it back.
    /// </summary>
    private void SaveSelectedState()
    {
        ViewStateManager.Instance.SelectedTab = this.SelectedAction;
    }

    private void OnContentViewLoaded(UICommunicationEventArgs args)
    {
        // Restores only in the Legacy application view and only if something was saved. Assigning
        // through SelectedAction republishes the change events and can show the wait cursor for
        // link assignment.
        if (ApplicationViewModel.Instance.CurrentApplicationView == Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ApplicationView.ListView
            && ViewStateManager.Instance.SelectedTab != null)
        {
            this.SelectedAction = ViewStateManager.Instance.SelectedTab;
        }
    }

    /// <summary>
    /// Acts only while ProgramDevices is the selected programming action; otherwise the stored
    /// programming type stays as it was.
    /// </summary>
    private void OnProgrammingTypeSelected(UIEventArgs args)
    {
        if (ApplicationViewModel.Instance.SelectedProgramAction == ProgramAction.ProgramDevices)
        {
            //ButtonGroupProgrammingType indicates value of either Advanced settings/ Buttons and presets checkbox for every device types
            //Selection of Buttons and presets checbox only for WSM type.
            if (args.Data is ButtonGroupProgrammingType type)
            {
                // A ButtonGroupProgrammingType is stored as-is, while contact closure and
                // third-party selections fall back to Bridging, the same default the field starts
                // with.
                this.buttonGroupProgrammingType = type;
            }
            else
            {
                this.buttonGroupProgrammingType = ButtonGroupProgrammingType.Bridging;
            }

            this.ResetEditLiveFlag(this.buttonGroupProgrammingType);
        }
    }

    /// <summary>
    /// Reuses the last stored programming type, because the action change carries only the new
    /// ProgramAction.
    /// </summary>
    private void ProgrammingActionChanged(UIEventArgs<ProgramAction> eventArgs)
    {
        this.ResetEditLiveFlag(this.buttonGroupProgrammingType, eventArgs);
    }

    private void ResetEditLiveFlag(ButtonGroupProgrammingType buttonGroupProgrammingType, UIEventArgs<ProgramAction> eventArgs)
    {
        // Nothing changes unless the product supports template programming or the new action is
        // ProgramDaliTimeClocks. Within that, Edit Live is forced off for DALI time clocks, or for
        // a type whose IsTemplateProgramming() is true while ProgramDevices is selected; any other
        // type restores the application-wide support value.
        if (GulliverConfiguration.Instance.ProductType.IsTemplateProgrammingSupportedForProduct() || (eventArgs?.Data != null && eventArgs.Data == ProgramAction.ProgramDaliTimeClocks))
        {
            //Edit Live is disabled during template programming except Template Bridging and Scene Sequencer in Programming tab when in 'Program Devices' Tab and for Template scene sequencer and DALI time clocks in activate tab.
            if ((ApplicationViewModel.Instance.SelectedProgramAction == ProgramAction.ProgramDevices && buttonGroupProgrammingType.IsTemplateProgramming()) ||
                (eventArgs?.Data != null && eventArgs.Data == ProgramAction.ProgramDaliTimeClocks))
            {
                this.IsEditLiveSupported = false;
            }
            else
            {
                this.IsEditLiveSupported = ApplicationViewModel.Instance.IsEditLiveSupported;
            }
        }
    }

    private void ResetEditLiveFlag(ButtonGroupProgrammingType buttonGroupProgrammingType)
    {
        // With null event args only the programming-type test remains, so this overload never
        // reaches the DALI time clock branch.
        this.ResetEditLiveFlag(buttonGroupProgrammingType, null);
    }

    /// <summary>
    /// Gets the Gulliver command communicator open command.
    /// </summary>
    public ICommand OpenGulliverBootCommunicatorCommand { get; private set; }

    /// <summary>
    /// Helper method to open the Gulliver command communicator tool.
    /// </summary>
    /// <param name="parameter">command oarameter</param>
    private void OpenGulliverBootCommunicator(object parameter)
    {
        // Since the command communicator is common for multiple products, this should call a common function.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            // RA3 also shares the same quantum resi command communicator tool.
            Singleton<GulliverBootCommunicatorToolHelper>.Instance.OpenGulliverBootCommunicatorToolPopup();
        }
    }

    /// <summary>
    /// Expects an object array whose second element is the tab control's TabChangeEventArgs; any
    /// other parameter shape is ignored and the tab change goes ahead.
    /// </summary>
    private void BeforeTabSelection(object parameter)
    {
        if (parameter is object[] parameterArray && parameterArray.Count() > 1 && parameterArray[1] is TabChangeEventArgs eventArgs)
        {
            ApplicationMainTab currentTabType = ApplicationMainTab.FromOrdinal(eventArgs.OldIndex);
            ApplicationMainTab newTabType = ApplicationMainTab.FromOrdinal(eventArgs.NewIndex);

            Log.LogInformation("UI Action: Tab selection: {CurrentTab} -> {NewTab}", currentTabType.Name, newTabType.Name);

            // Publishes the old and new tab to the Application context as a change request before
            // the switch happens.
            UICommunicationEventArgs e = new UICommunicationEventArgs(
                UIContext.Application,
                QuantumResiUICommunicationType.ApplicationTabChageRequested,
                currentTabType,
                newTabType);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);

            // Copies back the Cancel value that subscribers left on the published args, so any
            // subscriber can veto the tab change.
            eventArgs.Cancel = e.Cancel;
        }
    }

    /// <summary>
    /// Gets the RealTimeModeCommand
    /// </summary>
    [ApplicableProjectType(hiddenInProjectTemplate: true, hiddenInTemplatedSystem: true)]
    public ICommand RealTimeModeCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the EditProcessorSubSystemsCommand
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.RadioRA2, ProductType.Oblania, ProductType.GrafikEye })]
    public ICommand EditProcessorSubSystemsCommand
    {
        get;
        private set;
    }

    public ICommand BeforeTabSelectionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the HotKeyTaskSelectionCommand
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.RadioRA2, ProductType.Oblania, ProductType.GrafikEye })]
    public ICommand HotKeyTaskSelectionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Logic for determining if subsystems can be edited
    /// </summary>
    /// <param name="arg">command args</param>
    /// <returns>
    /// True if subsystems can be edited
    /// </returns>
    private bool CanEditSubSystems(object arg)
    {
        // Reads the flag maintained by OnActivationStateEvent.
        return this.canEditSubSystems;
    }

    /// <summary>
    /// Command handler for EditSubSystems command.
    /// Shows the Project Properties dialog to edit the subsystems that are
    /// defined in the Quantum Design Installer.
    /// </summary>
    /// <param name="parameter">command parameter</param>
    private void EditSubSystems(object parameter)
    {
        // Opens the ProjectProperties view as a modal dialog only for these products and only when
        // the selected root area is a processor system, as Initialize arranges when one exists;
        // otherwise the command does nothing.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView is ProcessorSystemModelView)
        {
            DialogHandle subSystemEditorDlg = this.PrepareDialog("ProjectProperties");
            this.ShowViewAsModalDialog(subSystemEditorDlg, languageManager.GetString(I18NStringKey.ProgramPropertiesCaption, null), false);
        }
    }

    /// <summary>
    /// Command handler for Hot Keyed Button tasks
    /// </summary>
    /// <param name="parameter">task number of selected hot key</param>
    private void HotKeyTaskSelection(object parameter)
    {
        ushort taskNumber;
        // Non-numeric parameters are ignored. The number is 1-based, so hot key 1 selects the
        // first action in the list for the current tab.
        if (ushort.TryParse(parameter.ToString(), out taskNumber))
        {
            // Dispatch depends on the main tab currently shown; the transfer tab has no hot-key
            // actions.
            ApplicationMainTab selectedTab = ApplicationMainTab.FromOrdinal(this.SelectedApplicationMainTabIndex);
            if (selectedTab == ApplicationMainTab.Design)
            {
                IList<DesignAction> designActions = DesignAction.ValuesForCurrentProduct();
                // Bounds check against the count: with 6 design actions, task 6 selects index 5
                // and task 7 is ignored.
                if (designActions.Count >= taskNumber)
                {
                    // Assigned through the property so the normal change events and wait-cursor
                    // handling apply.
                    this.SelectedAction = designActions[taskNumber - 1];
                }
            }
            else if (selectedTab == ApplicationMainTab.Program)
            {
                IList<ProgramAction> programActions = TypeSafeEnum.GetValuesForCurrentProduct<ProgramAction>();
                if (programActions.Count >= taskNumber)
                {
                    var programArgs = new UIEventArgs<ProgramAction>(this.UIContext, programActions[taskNumber - 1]);
                    // Program, Activate and Diagnostics actions are not held here; they are
                    // published as ActionSelectorChanged events for their own selectors to pick
                    // up.
                    this.EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(programArgs);
                }
            }
            else if (selectedTab == ApplicationMainTab.Activate)
            {
                IList<ActivateAction> activateActions = TypeSafeEnum.GetValuesForCurrentProduct<ActivateAction>();
                // Entries are removed before indexing so that hot-key numbers follow the shortened
                // list; without QSM devices or ballasts in the project, those entries are dropped.
                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsQSMInProject())
                {
                    activateActions.Remove(ActivateAction.ActivateQSMDevices);
                }

                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsBallastInProject())
                {
                    activateActions.Remove(ActivateAction.ActivateBallasts);
                }

                // Exactly one of the two device-activation entries is kept, chosen by the feature
                // flag.
                if (FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled())
                {
                    activateActions.Remove(ActivateAction.ActivateOblaniaDevices);
                }
                else
                {
                    activateActions.Remove(ActivateAction.ActivateCcaAndCcxDevices);
                }

                // Counted after the removals: 7 actions with two removed leave 5, so task 5 maps
                // to the fifth remaining entry and task 6 is ignored.
                if (activateActions.Count >= taskNumber)
                {
                    var activateArgs = new UIEventArgs<ActivateAction>(this.UIContext, activateActions[taskNumber - 1]);
                    this.EventMessenger.PublishEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(activateArgs);
                }
            }
            else if (selectedTab == ApplicationMainTab.Diagnostics)
            {
                IList<DiagnosticsAction> diagnosticsActions = TypeSafeEnum.GetValuesForCurrentProduct<DiagnosticsAction>();
                if (diagnosticsActions.Count >= taskNumber)
                {
                    var diagnosticsArgs = new UIEventArgs<DiagnosticsAction>(this.UIContext, diagnosticsActions[taskNumber - 1]);
                    this.EventMessenger.PublishEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(diagnosticsArgs);
                }
            }
        }
    }
 
    /// <summary>
    /// Helper method to determine if the edit live link without emergency loads message has to be shown.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    private void TelneriaEliOnPanelLinkWithoutEmergencyLoads(UICommunicationEventArgs eventArgs)
    {
        // Forwards the notice only to the link-assignment tab; if that tab is not in the list,
        // nothing happens.
        TabNotificationInfo matchingTab = this.TabsNotificationInfo.FirstOrDefault(tab => tab.TabDesignAction == DesignAction.DefineLinkAssignment);
        if (matchingTab != null)
        {
            matchingTab.TelneriaEliOnPanelLinkWithoutEmergencyLoads();
        }
    }

    /// <summary>
    /// Command handler for EnterReal Time Mode.
    /// </summary>
    /// <param name="parameter">command parameter</param>
    private void EnterExitRealTimeMode(object parameter)
    {
        // Toggles on the project flag. When live editing is off this requests entry; when it is on
        // it exits with null args, which always offers a transfer.
        if (!ProjectModelView.GetInstance.IsRealTimeModeEnabled)
        {
            // Blocks the UI before the request; OnEnteredRealTimeMode or
            // OnFailedEnteringRealTimeMode later re-enable it with the same context.
            this.DisableUI(QuantumResiUIContext.EditLiveProcessorConnection);
            // The request is queued at Background priority, which WPF runs after rendering, so the
            // disabled state can be drawn before entry work begins.
            this.RunOnUIThreadAsync(() =>
            {
                // Sent in the Programming context, the same context the entered, failed and
                // not-responding subscriptions accept.
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.EnteringRealTimeEditMode));
            }, DispatcherPriority.Background);
        }
        else
        {
            //Exit Realtime edit.
            ExitRealTimeModeAndPerformTransfer(null);
        }
    }
    #endregion

    #region RealTimeMode
    /// <summary>
    /// This method exits real time mode and perform tranfer changes to online programming or
    /// simulation.
    /// </summary>
    /// <param name="args">UIEventArgs to check for ProgrammingCheckStatus</param>
    private void ExitRealTimeModeAndPerformTransfer(UIEventArgs args)
    {
        // Default prompt text for the command path. The project flag is cleared before any dialog
        // appears, so handlers that run later see live editing as off.
        string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTimeMode);

        //Exits realtime programming mode.
        ProjectModelView.GetInstance.IsRealTimeModeEnabled = false;

        //Determining that diagnostic mode exit is being called using the args. It is called when we
        //try to exit the apllication and is the only time when this argument will not be null.
        if (args == null || args.Data != ApplicationMainTab.Diagnostics)
        {
            //To avoid showing two messages on for exiting realtime mode and then changes transfer.
            if (args != null)
            {
                // Tab-switch callers get the longer message that includes the options, so the user
                // sees one prompt covering both the exit and the transfer.
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTimeModeWithOptionsMessage);
            }

            // Null args (the command) or a tab other than Diagnostics shows the transfer choice.
            // Switching to Diagnostics shows only an information notice and never offers a
            // transfer.
            DualStateDialogResult response = this.MessageDialogService.ShowDualStateMessageBox(
                message,
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitMessageHeader),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTimeModeTransferOption),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTimeModeNoTransferOption),
                CustomDialogIcons.Question);

            //Start transfer if yes is clicked...
            if (response == DualStateDialogResult.Button1)
            {
                // Switches to the transfer tab at index 3. Because the live-edit flag is already
                // cleared, a tab-change handler reaching OnTabOtherThanProgrammingTabSelected does
                // not re-enter this method.
                this.SelectedApplicationMainTabIndex = transferTabIndex;
                // Published in the Programming context, so this class's own transfer subscription,
                // which requires the Transfer context, does not receive it.
                UICommunicationEventArgs e = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.TransferEvents, TransferState.Start);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
            }
        }
        else
        {
            this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTimeModeBeforeExit), null);
        }

        // Runs on every path, including when the user declines the transfer; the exit event is
        // published only after the dialog has been answered.
        this.RaisePropertyChangedEvent("IsRealTimeModeEnabled");
        UICommunicationEventArgs args2 = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.ExitRealTimeEditMode);
        // Published without data, unlike PublishExitRealTimeMode, which attaches a discard-changes
        // value.
        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args2);
    }

    /// <summary>
    /// Called when the Tab other than programming is called
    /// Exit realtime and perform transfer.
    /// </summary>
    /// <param name="args">UIEventArgs</param>
    private void OnTabOtherThanProgrammingTabSelected(UIEventArgs args)
    {
        // Does nothing when live editing is already off.
        if (ProjectModelView.GetInstance.IsRealTimeModeEnabled)
        {
            this.ExitRealTimeModeAndPerformTransfer(args);
        }
    }

    /// <summary>
    /// Called when realtime edit mode is entered
    /// </summary>
    /// <param name="args">UICommunicationEventArgs</param>
    private void OnEnteredRealTimeMode(UICommunicationEventArgs args)
    {
        // Re-enables the UI blocked by EnterExitRealTimeMode and refreshes the mode binding so it
        // reports the project's new state.
        this.EnableUI(QuantumResiUIContext.EditLiveProcessorConnection);
        this.RaisePropertyChangedEvent("IsRealTimeModeEnabled");
    }

    /// <summary>
    /// Called when entering realtime failed.
    /// </summary>
    /// <param name="args">UICommunicationEventArgs</param>
    private void OnFailedEnteringRealTimeMode(UICommunicationEventArgs args)
    {
        // The UI is released first so the following dialog is not covered by the wait state; a
        // missing or empty message ends the handler with no prompt.
        this.EnableUI(QuantumResiUIContext.EditLiveProcessorConnection);
        var message = args.Data as string;
        if (message != null && !string.IsNullOrEmpty(message))
        {
            // Templated systems get the exit, stay or retry prompt; others just see the message.
            if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
            {
                this.AskUserToExitRealTimeMode(message);
            }
            else
            {
                this.MessageDialogService.ShowInformation(message, null);
            }
        }
    }

    /// <summary>
    /// Called when Processor is not responding
    /// during editlive
    /// </summary>
    /// <param name="args">UICommunicationEventArgs</param>
    private void ProcessorNotRespondingInRealTimeMode(UICommunicationEventArgs args)
    {
        // Non-templated systems are informed and then taken out of live editing without discarding
        // changes; templated systems get the choice instead.
        var message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorNotRespondingInProgrammingMode);

        if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
        {
            this.AskUserToExitRealTimeMode(message);
        }
        else
        {
            this.MessageDialogService.ShowInformation(message, null);
            this.PublishExitRealTimeMode();
        }
    }

    /// <summary>
    /// Ask the user if they would like to stay in real time mode or exit real time mode.
    /// This should be invoked by way of a dispatcher
    /// </summary>
    /// <param name="message">string to show</param>
    private void AskUserToExitRealTimeMode(string message)
    {
        var exitRealTimeText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExitRealTime);
        var stayRealTimeText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StayInRealTime);
        var retryRealTimeText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Retry);
        var title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Connection);

        // The result decides the path. Button2 (stay in real time) re-runs EnterExitRealTimeMode, whose branch depends on
        // IsRealTimeModeEnabled at that moment. Other publishes an exit that keeps changes and
        // asks again if a subscriber cancels it. Any other result exits and discards changes.
        TriStateDialogResult response = this.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(message, title, exitRealTimeText, stayRealTimeText, retryRealTimeText, CustomDialogIcons.Warning);

        if (response == TriStateDialogResult.Button2)
        {
            // user chose to stay in realtime, we should retry by setting the command criteria back to false and then to true
            this.EnterExitRealTimeMode(null);
            return;
        }
        else if (response == TriStateDialogResult.Other)
        {
            // Grey button was pressed..
            UICommunicationEventArgs exitArgs = this.PublishExitRealTimeMode();
            if (exitArgs.Cancel)
            {
                // Recurses with the same message until an exit is not cancelled or the user picks
                // another option.
                this.AskUserToExitRealTimeMode(message);
            }
        }
        else
        {
            // user chose to exit realtime mode
            this.PublishExitRealTimeMode(discardChanges: true);
        }
    }

    /// <summary>
    /// Helper method to publish ExitRealTimeMode event
    /// </summary>
    /// <param name="discardChanges">boolean value to indicate if changes should be discarded</param>
    /// <returns>UICommunicationEventArgs</returns>
    private UICommunicationEventArgs PublishExitRealTimeMode(bool discardChanges = false)
    {
        // Clears the project flag before publishing, so subscribers already see live editing as
        // off.
        ProjectModelView.GetInstance.IsRealTimeModeEnabled = false;
        var args = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.ExitRealTimeEditMode, discardChanges);
        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        // Returned so callers can read Cancel after the subscribers have run.
        return args;
    }
    #endregion

    /// <summary>
    /// Gets the logger for this view model.
    /// </summary>
    private static ILogger<ClassicContentViewModel> Log
    {
        get
        {
            // Shared static logger; BeforeTabSelection uses it to record each tab switch.
            return BelridorLogging<ClassicContentViewModel>.Log;
        }
    }
}
