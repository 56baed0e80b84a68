/*
 * Drives the device activation screen. It tracks the selected tree node (area, panel, processor or
 * link) and the activation mode and section the screen is in, and turns user commands into
 * ActivationEvents messages published through EventMessenger. Replies come back through subscribed
 * events: progress data marks activation as started, an addressing-mode-exited state resets the
 * screen, heard devices switch to the device-heard section, and uint serial numbers open the RF
 * channel change success popup. IsWaitingForResponse gates the start, exit and retry commands and
 * drives a ManualResetEvent that a background task waits on. For the CCA/CCX screen it also counts
 * repeaters, shades and CCA devices in a filtered list, and tracks transfer state to enable
 * syncing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

using ProcessorModelView = Belridor.Gulliver.ModelViews.ProcessorModelView;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Class <c>ActivateDevicesTreeViewModel</c>  is a ViewModel which controls the functions for activation
    /// </summary>
    public class ActivateDevicesTreeViewModel : ActivateTreeViewModel
    {
        /// <summary>
        /// Cleared when an ActivationEvents payload of true arrives in
        /// OnRetryingActivationWithActivationInProgress. CanRetryFailedDevices needs it together
        /// with no pending response and at least one failed device.
        /// </summary>
        private bool isRetryEnabled = true;
        private DeviceModelViewBase selectedDeviceModelView;

        /// <summary>
        /// Node to restore when the user leaves the CCA/CCX screen and returns to ActivateDevices.
        /// OnSelectedLinkNodeChanged captures it only while it is null, and only if the current
        /// selection is null or a QS-type link. OnActivateActionChanged reselects it and then
        /// clears it.
        /// </summary>
        private DomainObjectModelViewBase previousSelectedNode;
        private bool isWaitIconShown;
        /// <summary>
        /// Set to true each time a link is chosen from the CCA/CCX screen. OnActivateActionChanged
        /// restores previousSelectedNode only while this is true, then resets it.
        /// </summary>
        private bool linkNodeSelectedInCCACCXScreen;

        /// <summary>
        /// Starts unsignaled. UpdateResponseWaitHandler resets it while a response is pending and
        /// sets it once none is. Setting it releases the pool thread that WaitForResponseAsync
        /// blocks on WaitOne.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandler = new ManualResetEvent(false);

        private ManualResetEvent ResponseWaitHandler
        {
            get
            {
                return responseWaitHandler;
            }
        }

        #region Public Commands

        /// <summary>
        /// ConfigureCommands creates every command here as a DelegateCommand&lt;object&gt;. The
        /// casts to DelegateCommand&lt;object&gt; elsewhere, used to call RaiseCanExecuteChanged,
        /// depend on that.
        /// </summary>
        public ICommand StartActivationCommand { get; private set; }

        public ICommand ExitActivationCommand { get; private set; }

        public ICommand RetryFailedDevicesCommand { get; private set; }

        public ICommand CancelDeviceHeardCommand { get; private set; }

        public ICommand SelectNextLinkCommand { get; private set; }

        public ICommand SelectPreviousLinkCommand { get; private set; }

        public ICommand ShowChangingRFChannelInstructionsPopupCommand { get; private set; }

        public ICommand CloseSuccessfulChannelChangeMessagePopupCommand { get; private set; }

        public ICommand UpdateActivationInstructionsForChangingRFChannelCommand { get; private set; }

        public ICommand CloseRFChannelChangingInstructionsCommand { get; private set; }

        public ICommand GoBackToAppBasedActivationCommand { get; private set; }

        public ICommand OpenAppDownloadViewCommand { get; private set; }

        public ICommand SyncWithSystemCommand { get; private set; }

        public ICommand ShowExitInstructionsCommand { get; private set; }

        /// <summary>
        /// The three success popup texts are always filled together by
        /// SetChannelChangeSuccessPopupMessage, just before ShowSuccessfulChannelChangeMessagePopup
        /// opens the popup.
        /// </summary>
        private string successPopupHeader;
        public string SuccessPopupHeader
        {
            get
            {
                return successPopupHeader;

            }
            set
            {
                if (successPopupHeader != value)
                {
                    successPopupHeader = value;
                    RaisePropertyChangedEvent("SuccessPopupHeader");
                }
            }
        }

        private string successPopupMessage;
        public string SuccessPopupMessage
        {
            get
            {
                return successPopupMessage;

            }
            set
            {
                if (successPopupMessage != value)
                {
                    successPopupMessage = value;
                    RaisePropertyChangedEvent("SuccessPopupMessage");
                }
            }
        }

        private string successPopupExitMessage;
        public string SuccessPopupExitMessage
        {
            get
            {
                return successPopupExitMessage;

            }
            set
            {
                if (successPopupExitMessage != value)
                {
                    successPopupExitMessage = value;
                    RaisePropertyChangedEvent("SuccessPopupExitMessage");
                }
            }
        }
        #endregion

        #region Public Bindable Properties
        /// <summary>
        /// Starts as true until UpdateUnassignedMsssageStatus first recomputes it from
        /// AreAllDevicesAssigned. That happens on every selection change and every activate-action
        /// change.
        /// </summary>
        private bool areAllDevicesAssignedToLink = true;
        public bool AreAllDevicesAssignedToLink
        {
            get { return areAllDevicesAssignedToLink; }
            set
            {
                if (areAllDevicesAssignedToLink != value)
                {
                    areAllDevicesAssignedToLink = value;
                    RaisePropertyChangedEvent("AreAllDevicesAssignedToLink");
                }
            }
        }
        /// <summary>
        /// Filled by GetUnassignedDevicesWarningText. It is empty whenever the selected node is not
        /// a link node.
        /// </summary>
        private string unassignedDevicesWarningText;
        public string UnassignedDevicesWarningText
        {
            get { return unassignedDevicesWarningText; }
            set
            {
                if (unassignedDevicesWarningText != value)
                {
                    unassignedDevicesWarningText = value;
                    RaisePropertyChangedEvent("UnassignedDevicesWarningText");
                }
            }
        }
        /// <summary>
        /// Controls the visibility of showing additional options to show  "Previous"/"Next" and "Using PC" radio buttons
        /// </summary>
        public bool ShowAdditionalPCActivationOptions
        {
            get
            {
                // All of these option flags are computed on read, so SelectedItemChanged and the
                // link property listeners raise their change notifications explicitly.
                if (SelectedLinkNode == null)
                {
                    return false;
                }
                else
                {

                    // True when the link has QED shade nodes on an H48/Q96 link, or when any
                    // device on the link is a shade, a European PID or an inline device. It is
                    // also true for a product where IsQuantumOrMyRoomProduct holds and the link
                    // type is HWQSRFHigh or HWQSRFMed. Device nodes whose model view is not a
                    // DeviceModelViewBase never count.
                    return SelectedLinkNode.LinkAssignedTo.AssignedQEDShadeNodesOnH48Q96Link.Any() ||
                           SelectedLinkNode.DeviceNodesOnAssignedLink.Any(p =>
                           {
                               var d = p.DeviceModelView as DeviceModelViewBase;
                               return d != null && (d.DeviceFamilyType == DeviceFamily.Shade || d.DeviceClassType.IsEuropeanPID() || d.DeviceClassType.IsInlineDevice());
                           }) ||
                           (CurrentProductType.IsQuantumOrMyRoomProduct() && (SelectedLinkNode.LinkType == LinkType.HWQSRFHigh|| SelectedLinkNode.LinkType == LinkType.HWQSRFMed));
                }
            }
        }

        /// <summary>
        /// Controls the visibility of "Using Belridor Activation App" radio button
        /// </summary>
        public bool ShowUsingMobileAppActivateAction
        {
            get
            {
                // The local copy means SelectedNode is read only once. The option is shown only
                // for links where IsCCALink holds.
                var linkNode = SelectedLinkNode;
                if(linkNode == null)
                {
                    return false;
                }
                return linkNode.LinkType.IsCCALink();
            }
        }

        /// <summary>
        /// Control the visibility of Activate With additional options sections 
        /// </summary>
        public bool ShowActivateOptions
        {
            get
            {
                // The options area is visible when either the PC-based options or the mobile-app
                // option applies to the selected link.
                return ShowAdditionalPCActivationOptions || ShowUsingMobileAppActivateAction;
            }
        }

        /// <summary>
        /// Controls the visibility of the page under Activate based on the currenlty selected node
        /// </summary>
        public bool IsLinkAvailableForActivationOrDeactivation
        {
            get
            {
                // With nothing selected, the page still shows if any non-template leaf area of the
                // root has a link that passes IsLinkNodeValidForSelection. False is passed, so
                // activation state is ignored in that check.
                return SelectedNode != null || GetFirstLeafAreaWithNonZeroAssignedDevices(RootAreaModelView, false) != null;
            }
        }

        /// <summary>
        /// If current link is legacy send message to show Office Use tab
        /// </summary>
        public bool IsLinkUsingQEDWiggleActivation
        {
            get
            {
                // Only a selected link of type SingleInBox reports true. Any other selection,
                // including none, reports false.
                return (SelectedLinkNode != null) && (SelectedLinkNode.LinkType == LinkType.SingleInBox);
            }
        }

        private ActivationMode currentActivationMode;
        /// <summary>
        /// Holds the Current activiation Action
        /// </summary>
        public ActivationMode CurrentActivationMode
        {
            // Changing this property also writes SelectedActivationMode, whose setter updates the
            // section and publishes the mode. SelectedActivationMode can change alone through
            // binding without this value following it.
            get { return currentActivationMode; }
            set
            {
                if (currentActivationMode != value)
                {
                    currentActivationMode = value;
                    SelectedActivationMode = currentActivationMode;
                    RaisePropertyChangedEvent("CurrentActivationMode");
                }
            }
        }

        private ActivationMode selectedActivationMode;
        public ActivationMode SelectedActivationMode
        {
            get
            {
                return selectedActivationMode;
            }
            set
            {
                if (selectedActivationMode != value)
                {
                    selectedActivationMode = value;
                    // The section update and the publish run before the change notification for
                    // SelectedActivationMode is raised. Listeners that react to the section
                    // therefore see the new mode already in place.
                    UpdateActivationSectionOnActivationModeChanged();
                    RaisePropertyChangedEvent("SelectedActivationMode");
                }
            }
        }

        private ActivateAction selectedActivateAction;
        public ActivateAction SelectedActivateAction
        {
            get
            {
                return selectedActivateAction;
            }
            set
            {
                if (selectedActivateAction != value)
                {
                    selectedActivateAction = value;
                    RaisePropertyChangedEvent("SelectedActivateAction");
                }
            }
        }
        #endregion

        private bool isActivationStarted;
        /// <summary>
        /// Becomes true when non-null progress data arrives and false after the
        /// addressing-mode-exited state. It chooses which commands IsWaitingForResponse refreshes:
        /// start before activation, exit and retry after.
        /// </summary>
        public bool IsActivationStarted
        {
            get
            {
                return isActivationStarted;
            }
            private set
            {
                if (isActivationStarted != value)
                {
                    isActivationStarted = value;
                    RaisePropertyChangedEvent("IsActivationStarted");
                }
            }
        }

        private ActivationProgressData activationProgressData;
        /// <summary>
        /// Replaced on every ActivationProgressEvent. While set, this view model listens to it for
        /// failed-device counts, the inactive total and its own waiting flag.
        /// </summary>
        public ActivationProgressData ActivationProgressData
        {
            get
            {
                return activationProgressData;
            }
        }

        private ActivationSection currentActivationSection;
        public ActivationSection CurrentActivationSection
        {
            get
            {
                return currentActivationSection;
            }
            set
            {
                if (currentActivationSection != value)
                {
                    currentActivationSection = value;
                    // The section is published to the ActivateOblaniaDevices context only when the
                    // new CCA/CCX screen flag is on and the selected link is a CCA link. In every
                    // other case it goes to ActivateDevices, so the matching view can switch its
                    // panel.
                    if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedLinkNode != null && SelectedLinkNode.IsCcaLink)
                    {
                        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, currentActivationSection));
                    }
                    else
                    {
                        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, currentActivationSection));
                    }
                    RaisePropertyChangedEvent("CurrentActivationSection");
                }
            }
        }

        private DeviceGroupModelViewBase selectedDeviceGroupModelViewBase;
        /// <summary>
        /// Follows the parent of SelectedDeviceModelView. It is null when that parent is not a
        /// DeviceGroupModelViewBase.
        /// </summary>
        public DeviceGroupModelViewBase SelectedDeviceGroupModelViewBase
        {
            get
            {
                return selectedDeviceGroupModelViewBase;
            }
            private set
            {
                if (selectedDeviceGroupModelViewBase != value)
                {
                    selectedDeviceGroupModelViewBase = value;
                    RaisePropertyChangedEvent("SelectedDeviceGroupModelViewBase");
                }
            }
        }

        private ActivateDevicesTreeItemType activateDevicesTreeItemType;
        /// <summary>
        /// Besides its own setter, this value is written as a side effect of reading
        /// ListForActivationSummary.
        /// </summary>
        public ActivateDevicesTreeItemType ActivateDevicesTreeItemType
        {
            get
            {
                return activateDevicesTreeItemType;
            }
            set
            {
                if (activateDevicesTreeItemType != value)
                {
                    activateDevicesTreeItemType = value;
                    RaisePropertyChangedEvent("ActivateDevicesTreeItemType");
                }
            }
        }

        /// <summary>
        /// The Selected Device in the Detail View under Activate
        /// </summary>
        public DeviceModelViewBase SelectedDeviceModelView
        {
            get
            {
                return selectedDeviceModelView;
            }
            set
            {
                if (selectedDeviceModelView != value)
                {
                    selectedDeviceModelView = value;
                    RaisePropertyChangedEvent("SelectedDeviceModelView");
                    // These properties are computed from the selected device, so the setter raises
                    // them by hand. The view re-reads them for the new device.
                    RaisePropertyChangedEvent("IsDeviceOneWayDevice");
                    RaisePropertyChangedEvent("InstructionsForActivatingDevices");
                    RaisePropertyChangedEvent("IsPicosSelected");
                    RaisePropertyChangedEvent("IsOccVacSensorsSelected");
                    RaisePropertyChangedEvent("IsShadeControlSelected");
                    RaisePropertyChangedEvent("IsDaylightingSensorSelected");
                    RaisePropertyChangedEvent("IsWirelessTransmitterSelected");

                    // Refreshes RfChannelChangeInstructionToActivate for the new device's class.
                    // Classes with no case in InstructionToActivate keep the text that was there
                    // before.
                    InstructionToActivate(selectedDeviceModelView.DeviceClassType);

                    // The device group is taken from the parent model view. The
                    // ObjectSelectedEvent then tells other views in this UIContext about the new
                    // device.
                    SelectedDeviceGroupModelViewBase = selectedDeviceModelView.ParentModelView as DeviceGroupModelViewBase;
                    UIEventArgs eventArgs = new UIEventArgs(UIContext, selectedDeviceModelView);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);

                    // Clearing the cache makes OnChannelChangeResponseReceived demand two matching
                    // serial numbers again for a standard pico that was just selected.
                    serialNumberCache = null; //Reset this for every device selection
                }
            }
        }

        public string TotalInactiveDevicesString
        {
            get
            {
                // Formats the inactive-device count from the current progress data into text key
                // 12132. ActivationProgressData_PropertyChanged raises the change when that count
                // changes.
                return languageManager.GetString((I18NStringKey)12132, activationProgressData.TotalNumberOfInactiveDevices);
            }
        }

        public string InstructionTextWhenDeviceHeard
        {
            get
            {
                string instructionText = string.Empty;
                if (DeviceHeardInfo != null)
                {
                    // When the heard class is unsupported, or any device node on the selected link
                    // has a class other than the heard one, the text stays empty. Otherwise the
                    // key depends on whether the right family was heard and whether the matched
                    // device is already activated.
                    if (!deviceHeardInfo.IsDeviceClassSupported || SelectedLinkNode.DeviceNodesOnAssignedLink.Any(p => p.DeviceModelView.DeviceClassType != deviceHeardInfo.DeviceClass))
                    {
                        instructionText = string.Empty;
                    }
                    else if (deviceHeardInfo.IsCorrectDeviceFamilyHeard)
                    {
                        // Right family heard: key 12198 if the matched device is already
                        // activated, otherwise 12196. Both are formatted with the heard class's
                        // value string.
                        if (deviceHeardInfo.DeviceModelViewBase != null && deviceHeardInfo.DeviceModelViewBase.IsActivated)
                        {
                            instructionText = languageManager.GetString((I18NStringKey)12198, BelridorEnum.GetValueString(deviceHeardInfo.DeviceClass));
                        }
                        else
                        {
                            instructionText = languageManager.GetString((I18NStringKey)12196, BelridorEnum.GetValueString(deviceHeardInfo.DeviceClass));
                        }
                    }
                    else if (deviceHeardInfo.DeviceModelViewBase != null && deviceHeardInfo.DeviceModelViewBase.IsActivated)
                    {
                        // Wrong family heard: an already activated matched device still gives
                        // 12198. Otherwise 12197 is used, which tells the two cases apart from the
                        // right-family text.
                        instructionText = languageManager.GetString((I18NStringKey)12198, BelridorEnum.GetValueString(deviceHeardInfo.DeviceClass));
                    }
                    else
                    {
                        instructionText = languageManager.GetString((I18NStringKey)12197, BelridorEnum.GetValueString(deviceHeardInfo.DeviceClass));
                    }
                }
                return instructionText;
            }
        }

        public string ErrorTextWhenDeviceHeard
        {
            get
            {
                string errorText = string.Empty;
                if (DeviceHeardInfo != null)
                {
                    // An unsupported class that is not a shade gives error 13957 straight away. An
                    // unsupported shade falls through to the checks below.
                    if (!deviceHeardInfo.IsDeviceClassSupported && !deviceHeardInfo.IsHeardDeviceShade)
                    {
                        errorText = languageManager.GetString((I18NStringKey)13957);
                    }
                    else if (deviceHeardInfo.IsCorrectDeviceFamilyHeard)
                    {
                        if (deviceHeardInfo.DeviceModelViewBase != null && deviceHeardInfo.DeviceModelViewBase.IsActivated)
                        {
                            // An already activated matched device gives 12200 whether or not the
                            // family was right. A right-family device that is not yet activated
                            // gives no error.
                            errorText = languageManager.GetString((I18NStringKey)12200);
                        }
                    }
                    else if (deviceHeardInfo.DeviceModelViewBase != null && deviceHeardInfo.DeviceModelViewBase.IsActivated)
                    {
                        errorText = languageManager.GetString((I18NStringKey)12200);
                    }
                    else if (!CompatibleDeviceClassTypesAttribute.IsCompatibleWithDeviceClassType(deviceHeardInfo.DeviceClass, SelectedDeviceModelView.DeviceClassType))
                    {
                        // Wrong family and not activated: the error is 12199 only when the heard
                        // class is not compatible with the selected device's class. A compatible
                        // class leaves the error empty.
                        errorText = languageManager.GetString((I18NStringKey)12199, BelridorEnum.GetValueString(deviceHeardInfo.DeviceClass));
                    }
                }
                return errorText;
            }
        }

        /// <summary>
        /// Instructions shown for activating the selected device, based on its device family and class
        /// </summary>
        public string InstructionsForActivatingDevices
        {
            get
            {
                string instructions = string.Empty;
                // With no device selected the text is empty. Otherwise the family picks the branch
                // and the class or subtype picks the key. Families with no case also give empty
                // text.
                if (SelectedDeviceModelView != null)
                {
                    DeviceClass deviceClass = SelectedDeviceModelView.DeviceClassType;
                    switch (SelectedDeviceModelView.DeviceFamilyType)
                    {
                        case DeviceFamily.LedDriver:
                            {
                                instructions = languageManager.GetString((I18NStringKey)15718);
                                break;
                            }
                        case DeviceFamily.Dimmer:
                            {
                                // DimmerType37, DimmerType36 and European PID dimmers share key
                                // 15586. DimmerType97 and DimmerType98 use 35603. Every other
                                // dimmer uses 37095.
                                if (deviceClass == DeviceClass.DimmerType37 || deviceClass == DeviceClass.DimmerType36 || deviceClass.IsEuropeanPID())
                                {
                                    instructions = languageManager.GetString((I18NStringKey)15586);
                                }
                                else if (deviceClass == DeviceClass.DimmerType97 || deviceClass == DeviceClass.DimmerType98)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)35603);
                                }
                                else
                                {
                                    instructions = languageManager.GetString((I18NStringKey)37095);
                                }
                                break;
                            }
                        case DeviceFamily.WirelessControl:
                        case DeviceFamily.WirelessKeypad:
                            {
                                // The IsPICO test runs before the class checks, so a pico is never
                                // given the WirelessControlType16 or generic wireless text.
                                if (SelectedDeviceModelView.IsPICO)
                                {
                                    // On an RF link whose channel differs from 26, the
                                    // channel-change texts are used. SerenaQSQED joins two texts
                                    // with a space, key 8845 then key 25108.
                                    if (IfRFLinkisOnDifferentChannel)
                                    {
                                        if (deviceClass == DeviceClass.SerenaQSQED)
                                        {
                                            instructions = string.Format("{0} {1}", languageManager.GetString((I18NStringKey)8845), languageManager.GetString((I18NStringKey)25108));
                                        }
                                        else
                                        {
                                            instructions = languageManager.GetString((I18NStringKey)18932);
                                        }
                                    }
                                    else if (SelectedDeviceModelView.ModelAppearance is ModelAppearanceType.PicoKits picoKit &&
                                             (picoKit == ModelAppearanceType.PicoKits.PicoPedestalKit || picoKit == ModelAppearanceType.PicoKits.PicoWallplateKit))
                                    {
                                        // Picos on the same channel: pedestal and wallplate kits,
                                        // detected by the ModelAppearance pattern match, get 22188
                                        // ahead of the SerenaQSQED and default pico texts.
                                        instructions = languageManager.GetString((I18NStringKey)22188);
                                    }
                                    else if (deviceClass == DeviceClass.SerenaQSQED)
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)25108);
                                    }
                                    else
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)15734);
                                    }
                                }
                                else if (deviceClass == DeviceClass.WirelessControlType16)
                                {
                                    // Non-pico wireless devices: WirelessControlType16 has its own
                                    // text, and everything else shares 14523.
                                    instructions = languageManager.GetString((I18NStringKey)15550);
                                }
                                else
                                {
                                    instructions = languageManager.GetString((I18NStringKey)14523);
                                }
                                break;
                            }
                        case DeviceFamily.HVAC:
                            {
                                // Each HVAC class maps to its own key. HybridLoadControl also
                                // switches text when the RF channel differs, and classes not
                                // listed leave the text empty.
                                if (deviceClass == DeviceClass.HvacType02 || deviceClass == DeviceClass.HvacType04)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)16248);
                                }
                                else if (deviceClass == DeviceClass.HvacType01)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)17171);
                                }
                                else if (deviceClass == DeviceClass.HybridLoadControl)
                                {
                                    instructions = IfRFLinkisOnDifferentChannel ?
                                        languageManager.GetString((I18NStringKey)19007) :
                                        languageManager.GetString((I18NStringKey)18334);
                                }
                                else if (deviceClass == DeviceClass.HvacType05)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)18264);
                                }
                                else if (deviceClass.IsDeviceClassForPalladiomThermostat())
                                {
                                    // Thermostat classes reuse the generic key 15252, filled with
                                    // a lowercased text 13819 instead of the class name.
                                    instructions = languageManager.GetString((I18NStringKey)15252, languageManager.GetString((I18NStringKey)13819).ToLower());
                                }
                                break;
                            }
                        case DeviceFamily.Repeater:
                            {
                                // The product type comes from the global configuration. RadioRa3
                                // products look up a named string key, and all other products use
                                // numeric key 14524.
                                if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                                {
                                    instructions = languageManager.GetString((I18NStringKey)"activation.activateDevices.wirelessRepeaterInstruction");
                                }
                                else
                                {
                                    instructions = languageManager.GetString((I18NStringKey)14524);
                                }
                                break;
                            }
                        case DeviceFamily.PlugInModule:
                        case DeviceFamily.LampModule:
                            {
                                // Classes PlugInModuleType04 and 06 are checked first. After them,
                                // modules whose ModelInfo system type is RadioRa2 get 25891, and
                                // the rest get 14973.
                                if (deviceClass == DeviceClass.PlugInModuleType04 || deviceClass == DeviceClass.PlugInModuleType06)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)15733);
                                }
                                else if (SelectedDeviceModelView.ModelInfo.SystemTypes == SystemTypes.Radiora2)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)25891);
                                }
                                else
                                {
                                    instructions = languageManager.GetString((I18NStringKey)14973);
                                }
                                break;
                            }
                        case DeviceFamily.Shade:
                            {
                                // Every shade starts from 14972. Types 07, 10, 18, 20, 21 and 17
                                // add a second line after a newline, while ShadeType02 replaces
                                // the whole text with generic key 15252 holding its class name.
                                instructions = languageManager.GetString((I18NStringKey)14972);
                                if (deviceClass == DeviceClass.ShadeType07)
                                {
                                    instructions = instructions + "\n" + languageManager.GetString((I18NStringKey)18282);
                                }
                                else if (deviceClass == DeviceClass.ShadeType10 || deviceClass == DeviceClass.ShadeType18 || deviceClass == DeviceClass.ShadeType20 || deviceClass == DeviceClass.ShadeType21)
                                {
                                    instructions = instructions + "\n" + languageManager.GetString((I18NStringKey)23629);
                                }
                                else if (deviceClass == DeviceClass.ShadeType17)
                                {
                                    instructions = instructions + "\n" + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)33970);
                                }
                                else if (deviceClass == DeviceClass.ShadeType02)
                                {
                                    // ShadeType17's extra line goes through the shared I18N reader
                                    // instance rather than languageManager.
                                    instructions = languageManager.GetString((I18NStringKey)15252, BelridorEnum.GetValueString(deviceClass));
                                }
                                break;
                            }
                        case DeviceFamily.Keypad:
                            {
                                // Only the keypad classes listed below get text: generic key 15252
                                // with the class's value string. Any other keypad class leaves the
                                // text empty.
                                switch (deviceClass)
                                {
                                    case DeviceClass.KeypadType02:
                                    case DeviceClass.KeypadType03:
                                    case DeviceClass.KeypadType04:
                                    case DeviceClass.KeypadType08:
                                    case DeviceClass.KeypadType10:
                                    case DeviceClass.KeypadType11:
                                    case DeviceClass.KeypadType12:
                                    case DeviceClass.KeypadType14:
                                    case DeviceClass.KeypadType15:
                                    case DeviceClass.KeypadType16:
                                    case DeviceClass.KeypadType17:
                                    case DeviceClass.KeypadType19:
                                    case DeviceClass.KeypadType21:
                                    case DeviceClass.KeypadType23:
                                    case DeviceClass.KeypadType27:
                                    case DeviceClass.KeypadType28:
                                    case DeviceClass.KeypadType29:
                                    case DeviceClass.KeypadType30:
                                    case DeviceClass.KeypadType33:
                                    case DeviceClass.KeypadType39:
                                    case DeviceClass.KeypadType40:
                                    case DeviceClass.KeypadType41:
                                    case DeviceClass.KeypadType42:
                                    case DeviceClass.KeypadType43:
                                    case DeviceClass.KeypadType44:
                                    case DeviceClass.KeypadType45:
                                    case DeviceClass.KeypadType46:
                                    case DeviceClass.KeypadType47:
                                    case DeviceClass.KeypadType48:
                                    case DeviceClass.KeypadType49:
                                    case DeviceClass.KeypadType50:
                                    case DeviceClass.KeypadType51:
                                    case DeviceClass.KeypadType52:
                                    case DeviceClass.KeypadType53:
                                    case DeviceClass.KeypadType54:
                                        {
                                            instructions = languageManager.GetString((I18NStringKey)15252, BelridorEnum.GetValueString(deviceClass));
                                            break;
                                        }
                                }
                                break;
                            }
                        case DeviceFamily.Interface:
                            {
                                // Control-station interfaces use their sensor model view when they
                                // have one. Enclosure interfaces are chosen by
                                // EnclosureDeviceType. Any other interface model view gets no
                                // text.
                                if (SelectedDeviceModelView is ControlStationDeviceModelView controlStationDevice)
                                {
                                    SensorModelView sensorModelView = controlStationDevice.SensorModelView as SensorModelView;
                                    if (sensorModelView != null)
                                    {
                                        // On a changed RF channel, daylight sensors get 23650 and
                                        // non-obsolete models get 35539. An obsolete non-daylight
                                        // sensor gets empty text.
                                        if (IfRFLinkisOnDifferentChannel)
                                        {
                                            if (sensorModelView.SensorTypes.IsRFDayLightSensor())
                                            {
                                                instructions = languageManager.GetString((I18NStringKey)23650);
                                            }
                                            else if (!SelectedDeviceModelView.ModelInfo.IsObsolete)
                                            {
                                                instructions = languageManager.GetString((I18NStringKey)35539);
                                            }
                                        }
                                        else if (sensorModelView.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.TemperatureSensor ||
                                                 sensorModelView.QSMAssignedDeviceClassType == QSMAssignedDeviceClassType.TemperatureHumiditySensor)
                                        {
                                            // Same-channel temperature and temperature-humidity
                                            // sensors share 18334 with the same-channel
                                            // HybridLoadControl text. Other sensors use 15549.
                                            instructions = languageManager.GetString((I18NStringKey)18334);
                                        }
                                        else
                                        {
                                            instructions = languageManager.GetString((I18NStringKey)15549);
                                        }
                                    }
                                    else
                                    {
                                        // A control station with no SensorModelView falls back to
                                        // the generic key with its class name.
                                        instructions = languageManager.GetString((I18NStringKey)15252, BelridorEnum.GetValueString(deviceClass));
                                    }
                                }
                                else if (SelectedDeviceModelView is EnclosureDeviceModelView enclosureDevice)
                                {
                                    // QS power interfaces, DIN power modules and DIN switching
                                    // modules each have their own key. Any other enclosure
                                    // interface gets the generic key with its class name.
                                    if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSPowerInterface)
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)15551);
                                    }
                                    else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinPowerModule)
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)15552);
                                    }
                                    else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DinSwitchingModule)
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)15553);
                                    }
                                    else
                                    {
                                        instructions = languageManager.GetString((I18NStringKey)15252, BelridorEnum.GetValueString(deviceClass));
                                    }
                                }
                                break;
                            }
                        case DeviceFamily.Receptacle:
                            {
                                // The default receptacle text is replaced when the control station
                                // type is exactly Receptacle or ReceptacleWithUsb.
                                instructions = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)23547);
                                if (SelectedDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Receptacle)
                                {
                                    instructions = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)24067);
                                }
                                else if (SelectedDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ReceptacleWithUsb)
                                {
                                    instructions = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)24089);
                                }
                                break;
                            }
                        case DeviceFamily.FanControl:
                            {
                                // Only the FanSpeedControl control-station type has instructions.
                                // Other fan controls give empty text.
                                if (SelectedDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.FanSpeedControl)
                                {
                                    instructions = languageManager.GetString((I18NStringKey)25748);
                                }
                                break;
                            }
                        case DeviceFamily.WirelessTransmitter:
                            {
                                // Transmitter text is shared with InstructionToActivate through
                                // the helper below.
                                instructions = GetActivationInstructionsForWirelessTransmitter();
                                break;
                            }
                        default:
                            break;
                    }
                }
                return instructions;
            }
        }

        /// <summary>
        /// Picks by control-station type: the contact-closure and remote transmitters have their
        /// own keys, and any other type returns an empty string. It reads SelectedDeviceModelView,
        /// so a device must be selected.
        /// </summary>
        private string GetActivationInstructionsForWirelessTransmitter()
        {
            string instructions;
            switch (SelectedDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType)
            {
                case ControlStationDeviceType.WirelessContactClosureTransmitter:
                    instructions = languageManager.GetString((I18NStringKey)37709);
                    break;
                case ControlStationDeviceType.WirelessRemoteTransmitter:
                    instructions = languageManager.GetString((I18NStringKey)37786);
                    break;
                default:
                    instructions = string.Empty;
                    break;
            }
            return instructions;
        }

        public IEnumerable ListForActivationSummary
        {
            get
            {
                // Reading this property also sets ActivateDevicesTreeItemType for the current
                // selection. The raise in SelectedItemChanged therefore updates both. For a node
                // type not handled here it returns null and leaves the item type as it was.
                if (SelectedNode is AreaModelView)
                {
                    ActivateDevicesTreeItemType = ActivateDevicesTreeItemType.AreaOrPanel;
                    return GetProcessorsFromArea();
                }
                if (SelectedNode is EnclosureModelView)
                {
                    ActivateDevicesTreeItemType = ActivateDevicesTreeItemType.AreaOrPanel;
                    return GetProcessorsFromPanel();
                }
                if (SelectedNode is EnclosureDeviceModelView)
                {
                    ActivateDevicesTreeItemType = ActivateDevicesTreeItemType.Processor;
                    // A selected enclosure device is wrapped with an as-cast to ProcessorModelView
                    // into a one-item list, and the item type is set to Processor.
                    return new List<ProcessorModelView>() { SelectedNode as ProcessorModelView };
                }
                if (SelectedNode is LinkNodeModelView)
                {
                    LinkNodeModelView linkNodeModelView = (LinkNodeModelView)SelectedNode;
                    // A link whose parent object is a Loop is reported as a Loop item. Any other
                    // link is reported as a Link item.
                    if (linkNodeModelView.ParentModelView.ObjectType.Equals(ObjectType.Loop))
                    {
                        ActivateDevicesTreeItemType = ActivateDevicesTreeItemType.Loop;
                    }
                    else
                    {
                        ActivateDevicesTreeItemType = ActivateDevicesTreeItemType.Link;
                    }
                    return new List<LinkNodeModelView>() { linkNodeModelView };
                }
                return null;
            }
        }

        private DeviceHeardInfo deviceHeardInfo;
        /// <summary>
        /// Set only by OnDeviceHeard for non-H48 links. The heard-text properties read it.
        /// </summary>
        public DeviceHeardInfo DeviceHeardInfo
        {
            get
            {
                return deviceHeardInfo;
            }
            private set
            {
                if (deviceHeardInfo != value)
                {
                    deviceHeardInfo = value;
                    RaisePropertyChangedEvent("DeviceHeardInfo");
                }
            }
        }

        private WiredDimmerHeardInfo wiredDimmerHeardInfo;
        /// <summary>
        /// Set only by OnDeviceHeard when the selected link is an H48 link.
        /// </summary>
        public WiredDimmerHeardInfo WiredDimmerHeardInfo
        {
            get
            {
                return wiredDimmerHeardInfo;
            }
            private set
            {
                if (wiredDimmerHeardInfo != value)
                {
                    wiredDimmerHeardInfo = value;
                    RaisePropertyChangedEvent("WiredDimmerHeardInfo");
                }
            }
        }

        private bool isWaitingForResponse;
        public bool IsWaitingForResponse
        {
            get
            {
                return isWaitingForResponse;
            }

            set
            {
                // Runs only on a real change. Clearing the flag also hides the wait icon, and
                // CanExecute is refreshed only for the commands that matter in the current
                // activation phase.
                if (value != isWaitingForResponse)
                {
                    isWaitingForResponse = value;

                    if (!isWaitingForResponse)
                    {
                        IsWaitIconShown = false;
                    }

                    if (!IsActivationStarted)
                    {
                        (StartActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    }
                    else
                    {
                        (ExitActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                        (RetryFailedDevicesCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    }
                    // The wait handle is updated before the change notification, so the background
                    // waiter is released as soon as the flag turns false.
                    UpdateResponseWaitHandler();
                    RaisePropertyChangedEvent("IsWaitingForResponse");
                }
            }
        }

        /// <summary>
        /// Reset makes WaitOne block while a response is pending. Set releases any waiter and lets
        /// later waits pass at once.
        /// </summary>
        private void UpdateResponseWaitHandler()
        {
            if (isWaitingForResponse)
            {
                ResponseWaitHandler.Reset();
            }
            else
            {
                ResponseWaitHandler.Set();
            }
        }

        public bool IsWaitIconShown
        {
            get
            {
                return isWaitIconShown;
            }

            // Unlike the other setters, this one raises PropertyChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                isWaitIconShown = value;
                RaisePropertyChangedEvent("IsWaitIconShown");
            }
        }

        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                // A link directly under a processor maps to that processor. Any other link maps to
                // the device model view of its link node on the controlling processor. A processor
                // maps to its parent, and any other node maps to itself.
                if (SelectedNode is LinkNodeModelView)
                {
                    if (SelectedNode.ParentModelView is ProcessorModelView)
                    {
                        return (DomainObjectModelViewBase)SelectedNode.ParentModelView;
                    }
                    return (SelectedNode as LinkNodeModelView).DeviceModelView.LinkNodeOnControllingProcessor.DeviceModelView as DomainObjectModelViewBase;
                }
                else if (SelectedNode is ProcessorModelView)
                {
                    return SelectedNode.ParentModelView as DomainObjectModelViewBase;
                }
                return SelectedNode as DomainObjectModelViewBase;
            }
        }

        /// <summary>
        /// Null whenever the selection is not a LinkNodeModelView, so callers that dereference it
        /// need a selected link.
        /// </summary>
        public LinkNodeModelView SelectedLinkNode
        {
            get
            {
                if (SelectedNode is LinkNodeModelView)
                {
                    return SelectedNode as LinkNodeModelView;
                }
                return null;
            }
        }

        public bool IsDeviceOneWayDevice
        {
            get
            {
                // Only RF links on a channel other than 26 can report one-way devices. On channel
                // 26, and on non-RF links, this is always false.
                if (IfRFLinkisOnDifferentChannel)
                {
                    if (SelectedDeviceModelView.IsPICO)
                    {
                        return true;
                    }

                    // Besides picos, occupancy, vacancy and daylighting sensors and wireless
                    // transmitters count when their system type is QSOrMyRoom and the model is not
                    // obsolete. For example, an obsolete QSOrMyRoom occupancy sensor on channel 15
                    // reports false.
                    if ((SelectedDeviceModelView.IsOccupancySensor || SelectedDeviceModelView.IsVacancySensor ||
                       SelectedDeviceModelView.IsDaylightingSensor || DeviceClassUtility.IsWirelessTransmitter(SelectedDeviceModelView.DeviceClassType)) &&
                       SelectedDeviceModelView.ModelInfo.SystemTypes == SystemTypes.QSOrMyRoom &&
                       !SelectedDeviceModelView.ModelInfo.IsObsolete)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IfRFLinkisOnDifferentChannel
        {
            get
            {
                // Example: an RF link on SystemRFChannel 15 gives true, one on 26 gives false, and
                // a selected non-RF link gives false whatever its channel.
                if (SelectedLinkNode != null && SelectedLinkNode.IsRFLink)
                {
                    if (SelectedLinkNode.LinkAssignedTo.SystemRFChannel != 26)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private bool isChangingRFChannelInstructionsOpen;
        public bool IsChangingRFChannelInstructionsOpen
        {
            get
            {
                return isChangingRFChannelInstructionsOpen;
            }
            set
            {
                // Closing the instructions popup also turns off CanShowExitInstructions. The
                // wireless-transmitter branch of SetChangingRFChannelInstructions has to set it
                // again the next time the popup opens.
                if (isChangingRFChannelInstructionsOpen != value)
                {
                    isChangingRFChannelInstructionsOpen = value;
                    RaisePropertyChangedEvent("IsChangingRFChannelInstructionsOpen");
                    if (!isChangingRFChannelInstructionsOpen)
                    {
                        CanShowExitInstructions = false;
                    }
                }
            }
        }

        private bool isChannelChangeMessagePopupOpen;
        /// <summary>
        /// The show methods close one popup before opening the other, so the instructions popup and
        /// the success popup are not open at the same time.
        /// </summary>
        public bool IsChannelChangeMessagePopupOpen
        {
            get
            {
                return isChannelChangeMessagePopupOpen;
            }
            set
            {
                if (isChannelChangeMessagePopupOpen != value)
                {
                    isChannelChangeMessagePopupOpen = value;
                    RaisePropertyChangedEvent("IsChannelChangeMessagePopupOpen");
                }
            }
        }

        /// <summary>
        /// The four RF channel texts below are filled by SetChangingRFChannelInstructions,
        /// ShowOccupancyVacancySensorInstructions and InstructionToActivate. Each path writes only
        /// some of them, and the rest keep earlier values.
        /// </summary>
        private string rFChannelChangeInstructionPopupHeader;
        public string RFChannelChangeInstructionPopupHeader
        {
            get
            {
                return rFChannelChangeInstructionPopupHeader;
            }
            set
            {
                if (rFChannelChangeInstructionPopupHeader != value)
                {
                    rFChannelChangeInstructionPopupHeader = value;
                    RaisePropertyChangedEvent("RFChannelChangeInstructionPopupHeader");
                }
            }
        }

        private string rFChannelChangeInstructions;
        public string RFChannelChangeInstructions
        {
            get
            {
                return rFChannelChangeInstructions;
            }
            set
            {
                if (rFChannelChangeInstructions != value)
                {
                    rFChannelChangeInstructions = value;
                    RaisePropertyChangedEvent("RFChannelChangeInstructions");
                }
            }
        }

        private string rfChannelChangeInstructionToActivate;
        public string RfChannelChangeInstructionToActivate
        {
            get
            {
                return rfChannelChangeInstructionToActivate;
            }
            set
            {
                if (rfChannelChangeInstructionToActivate != value)
                {
                    rfChannelChangeInstructionToActivate = value;
                    RaisePropertyChangedEvent("RfChannelChangeInstructionToActivate");
                }
            }
        }

        private string rfChannelInstructions;
        public string RFChannelInstructions
        {
            get
            {
                return rfChannelInstructions;
            }
            set
            {
                if (rfChannelInstructions != value)
                {
                    rfChannelInstructions = value;
                    RaisePropertyChangedEvent("RFChannelInstructions");
                }
            }
        }

        private string instructionsToBeRepeatedForAllDevicesOnLink;
        public string InstructionsToBeRepeatedForAllDevicesOnLink
        {
            get
            {
                return instructionsToBeRepeatedForAllDevicesOnLink;
            }
            set
            {
                if (instructionsToBeRepeatedForAllDevicesOnLink != value)
                {
                    instructionsToBeRepeatedForAllDevicesOnLink = value;
                    RaisePropertyChangedEvent("InstructionsToBeRepeatedForAllDevicesOnLink");
                }
            }
        }

        public bool IsPicosSelected
        {
            get
            {
                // Like the other selection flags below, this reads SelectedDeviceModelView without
                // a null check, so it needs a selected device.
                return SelectedDeviceModelView.DeviceClassType.IsPICOKeypad();
            }
        }

        public bool IsDaylightingSensorSelected
        {
            get
            {
                // Transmitters take precedence: a wireless transmitter that is also a daylighting
                // sensor reports false here.
                return !IsWirelessTransmitterSelected && SelectedDeviceModelView.IsDaylightingSensor;
            }
        }

        public bool IsWirelessTransmitterSelected
        {
            get
            {
                return DeviceClassUtility.IsWirelessTransmitter(SelectedDeviceModelView.DeviceClassType);
            }
        }

        /// <summary>
        /// Shade-control selection means exactly the SerenaQSQED class.
        /// </summary>
        public bool IsShadeControlSelected
        {
            get
            {
                return SelectedDeviceModelView.DeviceClassType == DeviceClass.SerenaQSQED;
            }
        }

        public bool AreAnyTempSensorsAvailableOnSelectedLink
        {
            get
            {
                // True when at least one device node on the selected link has class
                // HybridLoadControl. It needs a selected link.
                if (SelectedLinkNode.DeviceNodesOnAssignedLink.Where(p => p.DeviceModelView.DeviceClassType == DeviceClass.HybridLoadControl).Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsOccVacSensorsSelected
        {
            get
            {
                // Requires a non-transmitter QSOrMyRoom device that is an occupancy or vacancy
                // sensor and has a first sensor info. Its mounting type then decides. Any missing
                // piece gives false.
                if (!IsWirelessTransmitterSelected && SelectedDeviceModelView.ModelInfo.SystemTypes == SystemTypes.QSOrMyRoom)
                {
                    if (SelectedDeviceModelView.IsOccupancySensor || SelectedDeviceModelView.IsVacancySensor)
                    {
                        if (SelectedDeviceModelView.ModelInfo.FirstSensorInfo != null)
                        {
                            return SelectedDeviceModelView.ModelInfo.FirstSensorInfo.SensorMountingType.
                                CanShowActivateInstructionsForOccupancyVacancySensor();
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This property will store the currently selected item in the tab and set the corresponding state
        /// </summary>
        public ActivateOblaniaDevicesTopViewState TopViewState { get; private set; }

        /// <summary>
        /// Number of repeaters among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int RepeatersCount { get; private set; }

        /// <summary>
        /// Number of activated repeaters among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int ActivatedRepeatersCount { get; private set; }

        /// <summary>
        /// Number of CCA devices, excluding repeaters and shades, among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int CCADevicesCount { get; private set; }

        /// <summary>
        /// Number of activated CCA devices, excluding repeaters and shades, among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int ActivatedCCADevicesCount { get; private set; }

        /// <summary>
        /// No PropertyChanged is raised here. The setter only requeries SyncWithSystemCommand, so
        /// CanSyncWithSystem disables sync while a transfer runs.
        /// </summary>
        private bool isTransferInProgress;
        internal bool IsTransferInProgress
        {
            get
            {
                return isTransferInProgress;
            }
            private set
            {
                if (isTransferInProgress != value)
                {
                    isTransferInProgress = value;
                    (SyncWithSystemCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Number of shades among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int ShadesCount { get; private set; }

        /// <summary>
        /// Number of activated shades among the devices filtered in the CCA/CCX activation screen
        /// </summary>
        public int ActivatedShadesCount { get; private set; }

        /// <summary>
        /// Becomes true only when the wireless-transmitter instructions found a blink count for the
        /// link's channel. Closing the instructions popup clears it.
        /// </summary>
        private bool canShowExitInstructions;
        public bool CanShowExitInstructions
        {
            get
            {
                return canShowExitInstructions;
            }

            private set
            {
                if(canShowExitInstructions != value)
                {
                    canShowExitInstructions = value;
                    RaisePropertyChangedEvent("CanShowExitInstructions");
                }
            }
        }

        #region Private Members

        /// <summary>
        /// The last RepeatersStatus received. With canProceedToActivateDevices it decides whether
        /// UsingPC mode on an RF link may reach UsePCSection.
        /// </summary>
        private RepeatersStatus activatedRepeatersStatus;

        /// <summary>
        /// Taken from the second element of the CanProceedWithoutActivatingAllRepeater payload.
        /// </summary>
        private bool canProceedToActivateDevices;

        /// <summary>
        /// Upper-case eight-digit hex serial of the first channel-change reply for a standard pico.
        /// Device selection and addressing-mode exit clear it.
        /// </summary>
        private string serialNumberCache;
        #endregion

        /// <summary>
        /// Intializes activate tree view, and initializes the RaiseCanExecuteChanged of delegate commands
        /// </summary>
        public override void Initialize()
        {
            // Base initialization runs first. ReInitializeSettings then sets PressingDeviceButtons
            // and StartActivationSection, and through their setters publishes the mode and section
            // to listeners.
            base.Initialize();
            ReInitializeSettings();
       }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // All ActivationEvents go to one dispatcher, OnActivationEvents, which sorts them by
            // UIContext and payload type.
            SubscribeToUICommunicationEvent(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents);
            // The action-selector handler runs only for the two actions this screen serves:
            // ActivateDevices and ActivateCcaAndCcxDevices.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, args => (args.Data.Equals(ActivateAction.ActivateDevices) || args.Data.Equals(ActivateAction.ActivateCcaAndCcxDevices)));
            SubscribeToEvent<ActivationProgressEvent, ActivationProgressEventArgs>(OnActivationProgressDataReceived);
            // Heard-device events are taken only from the two details-view contexts.
            SubscribeToEvent<DeviceHeardEvent, DeviceHeardEventArgs>(OnDeviceHeard, args => args.UIContext == QuantumResiUIContext.ActivateDevicesDetailsView || args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView);
            // Tab change requests carry an object array whose second element must be
            // ApplicationMainTab.Activate for the handler to run.
            SubscribeToUICommunicationEvent(OnTabChageRequested, QuantumResiUICommunicationType.ApplicationTabChageRequested,
                args => (args.UIContext == UIContext.Application) && (((object[])args.Data)[1] is ApplicationMainTab) && ((ApplicationMainTab)((object[])args.Data)[1] == ApplicationMainTab.Activate));
            // Transfer events are accepted from the Transfer context when the payload is a
            // TransferState or a List<object>, whose first element OnTransferStateEvent reads.
            SubscribeToUICommunicationEvent(OnTransferStateEvent, QuantumResiUICommunicationType.TransferEvents, ((UICommunicationEventArgs args) =>
            {
                return args.UIContext == UIContext.Transfer && (args.Data is Transfer.TransferState || args.Data is List<object>);
            }));
            // Sync button toggles are accepted only from the ActivateOblaniaDevicesDetailsView
            // context.
            SubscribeToUICommunicationEvent(ToggleSyncButtonState, QuantumResiUICommunicationType.UpdateSyncButtonStatusOnActivation, (args) =>
            {
                return args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView;
            });
        }

        /// <summary>
        /// Handles a link node selected in the CCA/CCX activation screen, remembering the previously selected node so it can be restored.
        /// </summary>
        private void OnSelectedLinkNodeChanged(UIEventArgs args)
        {
            // The node is captured only on the first CCA/CCX selection in a row, so repeated link
            // picks do not overwrite the node to go back to.
            if (previousSelectedNode == null)
            {
                if (SelectedNode == null || (SelectedNode is LinkNodeModelView && (SelectedNode as LinkNodeModelView).LinkType.IsQSLinkType()))
                {
                    previousSelectedNode = SelectedNode;
                }
            }
            // The flag is set before selecting, so OnActivateActionChanged will restore
            // previousSelectedNode later.
            linkNodeSelectedInCCACCXScreen = true;
            SelectedItemChanged(args.Data);
        }

        /// <summary>
        /// Remove all the PropertyChange listeners on SelectedLinkNode and LinkAssignedTo objects
        /// </summary>
        private void RemoveListenersForSelectedLinkNode()
        {
            // Must run while SelectedNode still holds the old link, before the base class replaces
            // it.
            if (SelectedNode != null && SelectedNode is LinkNodeModelView)
            {
                LinkNodeModelView linkNodeModelView = SelectedNode as LinkNodeModelView;
                RemovePropertyChangeListener(SelectedNode as System.ComponentModel.INotifyPropertyChanged, SelectedNode_PropertyChanged);
                if (linkNodeModelView.LinkAssignedTo != null)
                {
                    RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Decides which areas appear in the activate tree. The existing comments describe the two
        /// processor tests.
        /// </summary>
        protected override bool FilterAreas(AreaModelView areaModelView)
        {
            // With FF_GRAVITY_WIRELESS_HUB_COMPATIBLE on, keep areas with processors that have a QS link and all links assigned,
            // otherwise keep areas with any processor that is not a wireless hub.
            bool processorsExist;
            // With the flag on, a processor qualifies only if it has a QS-type link node and every
            // one of its link nodes has LinkAssignedTo set. One unassigned link disqualifies it.
            if (FeatureFlagType.FF_GRAVITY_WIRELESS_HUB_COMPATIBLE.IsFeatureFlagEnabled())
            {
                processorsExist = areaModelView.Area.GetAllProcessors()
                        .Where(proc => proc.ObservableLinkNodes.Any(x => x.LinkType.IsQSLinkType()) && proc.GetLinkNodes().All(
                            delegate (LinkNode linkNode)
                            {
                                return linkNode.LinkAssignedTo != null;
                            })).Any();
            }
            else
            {
                processorsExist = areaModelView.Area.GetAllProcessors()
                            .Any(proc => !proc.EnclosureDeviceType.IsPhoenixWirelessHub());
            }

            // When only links requiring activation are shown, hide areas whose assigned devices are all activated.
            if (ShowActivationRequiringLinks && processorsExist)
            {
                // A leaf area counts as needing activation when its assigned count minus assigned
                // smart lamps differs from its activated count minus activated smart lamps.
                // Example: 10 assigned with 2 lamps and 7 activated with 1 lamp gives 8 against 6,
                // so the area is kept.
                processorsExist = areaModelView.GetAllLeafAreas(true).Any(area => 
                    (area.NumberOfAssignedDevices - area.SmartLampModelViewCollection.Where(lamp => lamp.IsAssignedToLink).Count()) !=
                    (area.NumberOfActivatedDevices - area.SmartLampModelViewCollection.Where(lamp => lamp.IsActivated).Count()));
            }

            return processorsExist;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Commands created without a CanExecute delegate are always enabled. The others are
            // requeried by hand wherever their inputs change.
            StartActivationCommand = new DelegateCommand<object>(StartActivation, CanStartActivation);
            ExitActivationCommand = new DelegateCommand<object>(ExitActivation, CanExitActivation);
            RetryFailedDevicesCommand = new DelegateCommand<object>(RetryFailedDevices, CanRetryFailedDevices);
            CancelDeviceHeardCommand = new DelegateCommand<object>(CancelDeviceHeard);
            SelectNextLinkCommand = new DelegateCommand<object>(SelectNextLink, CanSelectNextLink);
            SelectPreviousLinkCommand = new DelegateCommand<object>(SelectPreviousLink, CanSelectPreviousLink);
            ShowChangingRFChannelInstructionsPopupCommand = new DelegateCommand<object>(ShowChangingRFChannelInstructionsPopup);
            UpdateActivationInstructionsForChangingRFChannelCommand = new DelegateCommand<object>(UpdateActivationInstructionsForChangingRFChannel);
            CloseRFChannelChangingInstructionsCommand = new DelegateCommand<object>(CloseRFChannelChangingInstructions);
            CloseSuccessfulChannelChangeMessagePopupCommand = new DelegateCommand<object>(CloseSuccessfulChannelChangeMessagePopup);
            GoBackToAppBasedActivationCommand = new DelegateCommand<object>(PublishGoBackToAppBasedActivation);
            OpenAppDownloadViewCommand = new DelegateCommand<object>(OpenAppDownloadView);
            SyncWithSystemCommand = new DelegateCommand<object>(SyncWithSystem, CanSyncWithSystem);
            ShowExitInstructionsCommand = new DelegateCommand<object>(OnShowExitInstructions);

        }

        /// <summary>
        /// Publishes a request to switch the CCA/CCX screen to app-based activation. Other views
        /// act on it.
        /// </summary>
        private void PublishGoBackToAppBasedActivation(object parameter)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateCcaAndCcxDevices, QuantumResiUICommunicationType.ChangeActivationScreenAppBasedActivation);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Invoked when a new item is selected in the tree. 
        /// </summary>
        /// <param name="parameter">
        /// The new selected item
        /// </param>
        protected override void SelectedItemChanged(object parameter)
        {
            // With the new CCA/CCX screen on and ActivateDevices selected, a Pegasus or CCA link
            // is ignored completely: no deselection, no event, no change.
            if (!IsPegasusOrCCALink(parameter))
            {
                // The args object is created before publishing so subscribers can set Cancel on it
                // and veto the change.
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.LinkNodeChanged);
                DomainObjectModelViewBase oldSelectedNode = SelectedNode;
                // Activation is exited here, before subscribers get the chance to cancel the
                // change.
                if (SelectedNode != null && parameter != null && parameter != SelectedNode)
                {
                    SelectedNode.IsSelected[QuantumResiUIContext.ActivateDevices] = false;
                    if (CanExitActivation(parameter))
                    {
                        //Exit the Activation Mode
                        ExitActivation(parameter);
                    }
                }

                // LinkNodeChanged is published only when the selection really changes. Reselecting
                // the same node skips the veto step.
                if (parameter != SelectedNode)
                {
                    EventMessenger.PublishUICommunicationEvent(args);
                }
                if (args.Cancel)
                {
                    // On a veto the old node is put back at Background priority, so the restore
                    // runs after the current selection handling finishes. The raised properties
                    // then make the tree and detail bindings show the old node again.
                    base.Dispatcher.BeginInvoke(new DispatcherOperationCallback(
                             delegate (object param)
                             {
                                 SelectedNode = oldSelectedNode;
                                 base.OnPropertyChanged("SelectedNode");
                                 RaisePropertyChangedEvent("SelectedNodePath");
                                 RaisePropertyChangedEvent("SelectedLinkNode");
                                 RaisePropertyChangedEvent("IsLinkAvailableForActivationOrDeactivation");
                                 return null;
                             }), DispatcherPriority.Background, (object)null);
                    return;
                }

                // Listeners come off the old link before the base class switches SelectedNode.
                // After that the old node could not be reached through SelectedNode.
                RemoveListenersForSelectedLinkNode();
                base.SelectedItemChanged(parameter);

                (StartActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                if (SelectedNode != null)
                {
                    if (SelectedNode is LinkNodeModelView)
                    {
                        LinkNodeModelView linkNodeModelView = SelectedNode as LinkNodeModelView;
                        // Removing before adding keeps one subscription per handler even when the
                        // same link is selected again.
                        RemovePropertyChangeListener(SelectedNode as System.ComponentModel.INotifyPropertyChanged, SelectedNode_PropertyChanged);
                        AddPropertyChangeListener(SelectedNode as System.ComponentModel.INotifyPropertyChanged, SelectedNode_PropertyChanged);
                        RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                        if (linkNodeModelView.LinkAssignedTo != null)
                            AddPropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                        var oldSelectedLink = oldSelectedNode as LinkNodeModelView;
                        // The mode goes back to PressingDeviceButtons unless options are shown and
                        // the old selection was a link of the same type. Example: moving between
                        // two HWQSRFHigh links keeps UsingPC.
                        if (!ShowActivateOptions || oldSelectedLink == null || linkNodeModelView.LinkType != oldSelectedLink.LinkType)
                        {
                            CurrentActivationMode = ActivationMode.PressingDeviceButtons;
                        }
                    }
                    // Any non-null selection clears the waiting flag, which also releases the
                    // background waiter and hides the wait icon.
                    IsWaitingForResponse = false;
                }

                // The warning must be recomputed after the base class has changed SelectedNode,
                // because it reads the new selection.
                UpdateUnassignedMsssageStatus();

                if (SelectedNode != null)
                {
                    // Marks the new node as selected in the ActivateDevices context, after the old
                    // node was unmarked above.
                    SelectedNode.IsSelected[QuantumResiUIContext.ActivateDevices] = true;
                }

                // These properties depend on SelectedNode, so the view re-reads them all. Reading
                // ListForActivationSummary also updates ActivateDevicesTreeItemType.
                RaisePropertyChangedEvent("SelectedNodePath");
                RaisePropertyChangedEvent("ListForActivationSummary");
                RaisePropertyChangedEvent("SelectedLinkNode");
                RaisePropertyChangedEvent("ShowActivateOptions");
                RaisePropertyChangedEvent("ShowAdditionalPCActivationOptions");
                RaisePropertyChangedEvent("ShowUsingMobileAppActivateAction");
                RaisePropertyChangedEvent("CurrentActivationMode");
                RaisePropertyChangedEvent("IsLinkUsingQEDWiggleActivation");
                RaisePropertyChangedEvent("SelectedActivationMode");
                RaisePropertyChangedEvent("IsLinkAvailableForActivationOrDeactivation");
            }
        }

        private bool IsPegasusOrCCALink(object parameter)
        {
            // True only with the new CCA/CCX screen on, the ActivateDevices action selected and a
            // Pegasus or CCA link node as the parameter.
            return IsNewCcaCcxDeviceActivationScreenEnabled && SelectedActivateAction == ActivateAction.ActivateDevices && parameter is LinkNodeModelView && ((LinkNodeModelView)parameter).LinkType.IsPegasusOrCCALinkType();
        }

        private void OpenAppDownloadView(object obj)
        {
            // Opens the download view modally, titled with text key 32826.
            var dialog = PrepareDialog("DownloadActivationAppView");
            ShowViewAsModalDialog(dialog, languageManager.GetString((I18NStringKey)32826));
        }

        /// <summary>
        /// Sync stays disabled from a transfer Start until an ending state, a cancelled event or a
        /// false toggle clears IsTransferInProgress.
        /// </summary>
        private bool CanSyncWithSystem(object parameter)
        {
            return !IsTransferInProgress;
        }

        /// <summary>
        /// Starts syncing the activation data with the system
        /// </summary>
        /// <param name="obj"></param>
        private void SyncWithSystem(object obj)
        {
            //New flow of Syncing Data as part of Activation trasfer
            if(obj is bool)
            {
                // A bool parameter is passed on as the activation option in a
                // StartActivationDataSync event. Any other parameter, including null, only clears
                // IsTransferInProgress.
                var activationOption = (bool)obj;
                var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.StartActivationDataSync, activationOption);
                EventMessenger.PublishUICommunicationEvent(args);
                //The client-server transfer related events will be handled by the OnTransferStateEvent delegate when transfer starts or stops or succeeds or fails
            }
            else
            {
                IsTransferInProgress = false; 
            }

        }

        /// <summary>
        /// Checks if the Activation can be started
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if activation can be started, false otherwise</returns>
        private bool CanStartActivation(object parameter)
        {
            // A CCA connection or QS/MyRoomPlusQS link qualifies when it has more than zero
            // filtered assigned devices. An H48 link qualifies when it has assigned H48/Q96 device
            // nodes. Both also need no pending response, and non-link selections always give
            // false.
            bool canStartActivation = false;
            if (SelectedNode is LinkNodeModelView)
            {
                LinkNodeModelView linkNodeModelView = SelectedNode as LinkNodeModelView;
                if ((linkNodeModelView.LinkType.IsCcaLinkConnection() || linkNodeModelView.LinkType.IsQSOrMyRoomPlusQSLink()) && linkNodeModelView.LinkAssignedTo.NumberOfAssignedDevicesFiltered>0)
                {
                    if (!IsWaitingForResponse)
                    {
                        canStartActivation = true;
                    }
                }
                if (linkNodeModelView.IsH48Link && linkNodeModelView.LinkAssignedTo.AssignedDeviceNodesOnH48Q96Link.Count > 0 && !IsWaitingForResponse)
                {
                    canStartActivation = true;
                }
            }
            return canStartActivation;
        }

        /// <summary>
        /// Starts the activation process based on the selected activation mode
        /// </summary>
        /// <param name="parameter"></param>
        private void StartActivation(object parameter)
        {
            // The waiting flag is set first, which disables start through CanExecute and resets
            // the wait handle before any reply can arrive.
            IsWaitingForResponse = true;
            IsWaitIconShown = true;
            // EnteringAddressingMode goes to the ActivateOblaniaDevices context only for a CCA link
            // on the new screen, the same routing the section setter uses.
            if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedLinkNode != null && SelectedLinkNode.IsCcaLink)
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.EnteringAddressingMode));
            }
            else
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.EnteringAddressingMode));
            }
            // A second, context-free event follows, so listeners can react after the entering
            // request was sent.
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.AfterEnteringAddressingMode));
            // The waiting flag is cleared when progress data, a command response, the exit state
            // or a new selection arrives. Any of these releases this waiter.
            WaitForResponseAsync();
        }

        private async Task WaitForResponseAsync()
        {
            // WaitOne blocks a pool thread rather than the UI thread. The task completes once
            // UpdateResponseWaitHandler sets the handle.
            await Task.Run(() => ResponseWaitHandler.WaitOne());
        }

        /// <summary>
        /// Exits activation mode
        /// </summary>
        /// <param name="parameter"></param>
        private void ExitActivation(object parameter)
        {
            // Sets waiting before publishing, so exit and retry are disabled until the
            // addressing-mode-exited state clears it in OnExitedActivation.
            IsWaitingForResponse = true;
            if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedLinkNode != null && SelectedLinkNode.IsCcaLink)
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeCorrectly));
            }
            else
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeCorrectly));
            }
        }

        /// <summary>
        /// Checks if Exiting the Activation  is enabled
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if exit activation is possible, false otherwise</returns>
        private bool CanExitActivation(object parameter)
        {
            // Exit is possible whenever no response is pending. SelectedItemChanged uses the same
            // test before exiting on a selection change.
            bool canExitActivation = false;
            if (!IsWaitingForResponse)
            {
                canExitActivation = true;
            }
            return canExitActivation;
        }

        /// <summary>
        /// Retry to Activate the failed Devices
        /// </summary>
        /// <param name="parameter"></param>
        private void RetryFailedDevices(object parameter)
        {
            // Only publishes the retry request. The waiting flag comes back through the progress
            // data's IsWaitingForResponse property.
            if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedLinkNode != null && SelectedLinkNode.IsCcaLink)
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.RetryActivation));
            }
            else
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.RetryActivation));
            }
        }

        /// <summary>
        /// Checks if retry of failed devices is possible
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if retrying is possible, false otherwise</returns>
        private bool CanRetryFailedDevices(object parameter)
        {
            // Needs no pending response, progress data present with more than zero failed devices,
            // and retry not turned off by the last bool ActivationEvents payload.
            bool canRetrySelectedToActivate = false;
            if (!IsWaitingForResponse && ActivationProgressData != null && ActivationProgressData.NumberOfFailedDevices > 0 && isRetryEnabled)
            {
                canRetrySelectedToActivate = true;
            }
            return canRetrySelectedToActivate;
        }

        private void CancelDeviceHeard(object parameter)
        {
            // Leaving the heard panel returns H48 links to the exit section and all other links to
            // the button-press section. A link must be selected.
            if (SelectedLinkNode.IsH48Link)
            {
                CurrentActivationSection = ActivationSection.ExitActivationSection;
            }
            else
            {
                CurrentActivationSection = ActivationSection.ButtonPressSection;
            }
        }

        /// <summary>
        /// Checks if "Activate Next Link" is possible if multiple links are present in the Link Summary
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if "Activate Next Link" is possible, false otherwise</returns>
        private bool CanSelectNextLink(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Selects Next Link for Activation in the Link Summary if multiple links are present.
        /// </summary>
        /// <param name="parameter"></param>
        private void SelectNextLink(object parameter)
        {
        }

        /// <summary>
        /// Checks if "Activate Previous Link" is possible if multiple links are present in the Link Summary
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if "Activate Previous Link" is possible, false otherwise</returns>
        private bool CanSelectPreviousLink(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Selects Previous Link for Activation in the Link Summary if multiple links are present.
        /// </summary>
        /// <param name="parameter"></param>
        private void SelectPreviousLink(object parameter)
        {
        }

        private void ShowChangingRFChannelInstructionsPopup(object parameter)
        {
            // Instructions are built from the selected device's class, so a device must be
            // selected.
            SetChangingRFChannelInstructions(SelectedDeviceModelView.DeviceClassType);
            // The success popup closes before the instructions popup opens, keeping the two
            // exclusive.
            IsChannelChangeMessagePopupOpen = false;
            IsChangingRFChannelInstructionsOpen = true;
        }

        /// <summary>
        /// Reverse of the swap above: instructions close and the success popup opens.
        /// </summary>
        private void ShowSuccessfulChannelChangeMessagePopup()
        {
            IsChangingRFChannelInstructionsOpen = false;
            IsChannelChangeMessagePopupOpen = true;
        }

        private void CloseSuccessfulChannelChangeMessagePopup(object parameter)
        {
            IsChannelChangeMessagePopupOpen = false;
        }

        private void UpdateActivationInstructionsForChangingRFChannel(object parameter)
        {
            // The parameter comes from the view and may be a DeviceClass or a SensorMountingType.
            // Any other type leaves the texts unchanged but still reopens the popup.
            IsChannelChangeMessagePopupOpen = false;
            SetChangingRFChannelInstructions(parameter);
            IsChangingRFChannelInstructionsOpen = true;
        }
        /// <summary>
        /// Shows the channel change success popup with the exit instructions, without a serial number.
        /// </summary>
        /// <param name="parameter"></param>
        private void OnShowExitInstructions(object parameter)
        {
            // An empty serial number means that for wireless transmitters the success message line
            // is null, so only the header and exit text are filled.
            PopulateChannelChangeSuccessMessageAndShowPopup(string.Empty);
        }

        private void SetChangingRFChannelInstructions(object parameter)
        {
            // InstructionToActivate runs first for every class. The switch then fills the header,
            // the repeated instructions and the RF instructions for the classes it knows, and
            // other classes keep the earlier texts.
            if (parameter is DeviceClass)
            {
                DeviceClass deviceClass = (DeviceClass)parameter;
                InstructionToActivate(deviceClass);
                switch (deviceClass)
                {
                    // The guard on the discard pattern is checked first, so any pico keypad class
                    // matches here before the constant cases below.
                    case var _ when deviceClass.IsPICOKeypad():
                        {
                            RFChannelChangeInstructionPopupHeader = languageManager.GetString((I18NStringKey)35461, BelridorEnum.GetValueString(deviceClass));
                            InstructionsToBeRepeatedForAllDevicesOnLink = languageManager.GetString((I18NStringKey)35465);
                            // The processor of the link's assigned model chooses the text:
                            // processors where IsJanusProcessor holds get 35565, others 35586.
                            RFChannelInstructions = SelectedLinkNode.LinkAssignedTo.ProcessorModelView.DeviceClassType.IsJanusProcessor() ?
                                languageManager.GetString((I18NStringKey)35565) :
                                languageManager.GetString((I18NStringKey)35586);
                            break;
                        }
                    case DeviceClass.SerenaQSQED:
                        {
                            RFChannelChangeInstructionPopupHeader = languageManager.GetString((I18NStringKey)35461, BelridorEnum.GetValueString(DeviceClass.SerenaQSQED));
                            InstructionsToBeRepeatedForAllDevicesOnLink = languageManager.GetString((I18NStringKey)35495);
                            RFChannelInstructions = SelectedLinkNode.LinkAssignedTo.ProcessorModelView.DeviceClassType.IsJanusProcessor() ?
                                languageManager.GetString((I18NStringKey)36708) :
                                languageManager.GetString((I18NStringKey)36707);
                            break;
                        }
                    case DeviceClass.VivePODevice:
                        {
                            RFChannelChangeInstructionPopupHeader = languageManager.GetString((I18NStringKey)35461, BelridorEnum.GetValueString(DeviceClass.VivePODevice));
                            InstructionsToBeRepeatedForAllDevicesOnLink = languageManager.GetString((I18NStringKey)35913);
                            RFChannelInstructions = languageManager.GetString((I18NStringKey)35992);
                            break;
                        }
                    case DeviceClass.OccupancyVacancySensor:
                        {
                            // Occupancy/vacancy sensors get texts only when their first sensor's
                            // mounting type allows it. Otherwise every text keeps its old value.
                            if (SelectedDeviceModelView.ModelInfo.FirstSensorInfo.SensorMountingType.CanShowActivateInstructionsForOccupancyVacancySensor())
                            {
                                ShowOccupancyVacancySensorInstructions();
                            }
                            break;
                        }
                    default:
                        {
                            // Wireless transmitters read the channel data from the stored Link,
                            // fetched by the assigned link's Id.
                            if (DeviceClassUtility.IsWirelessTransmitter(deviceClass))
                            {
                                var deviceType = BelridorEnum.GetValueString(deviceClass);
                                RFChannelChangeInstructionPopupHeader = languageManager.GetString((I18NStringKey)37775, deviceType);
                                InstructionsToBeRepeatedForAllDevicesOnLink = languageManager.GetString((I18NStringKey)37776, deviceType);
                                var holdingSysterChannel = Link.Fetch(SelectedLinkNode.LinkAssignedTo.Id);
                                // The channel info is looked up for that link. A blink count is
                                // shown only when the info exists and its NumberOfBlinks has a
                                // value.
                                var projectChannelInfo = CcaDefaultChannelProvider.GetChannelInfoForLink(holdingSysterChannel);
                                short numberOfBlinks;
                                // With a blink count, text 37929 shows it and exit instructions
                                // become available.
                                if (projectChannelInfo?.NumberOfBlinks != null)
                                {
                                    CanShowExitInstructions = true;
                                    numberOfBlinks = projectChannelInfo.NumberOfBlinks.GetValueOrDefault();
                                    RFChannelInstructions = languageManager.GetString((I18NStringKey)37929, numberOfBlinks);
                                }
                                else
                                {
                                    CanShowExitInstructions = false;
                                    // Without a blink count, text 37928 lists the device type, the
                                    // link's current channel and its supported channel strings
                                    // joined with ", ". For example, channels "15" and "20" become
                                    // "15, 20". Exit instructions stay hidden.
                                    var supportedRfChannles = CcaDefaultChannelProvider.GetSupportedProjectRFChannelsForLink(holdingSysterChannel);
                                    RFChannelInstructions = languageManager.GetString((I18NStringKey)37928, deviceType, holdingSysterChannel.SystemRFChannel, string.Join(", ", supportedRfChannles.Select(c => c.RFChannelString)));
                                }
                            }
                            break;
                        }
                }
            }
            else if (parameter is SensorMountingType)
            {
                // A mounting type on its own can trigger the occupancy/vacancy texts when the view
                // passes it directly.
                if (((SensorMountingType)parameter).CanShowActivateInstructionsForOccupancyVacancySensor())
                {
                    ShowOccupancyVacancySensorInstructions();
                }
            }
        }
        /// <summary>
        /// Sets only RfChannelChangeInstructionToActivate. The occupancy/vacancy case needs a
        /// selected device with first sensor info, and classes with no case keep the old text.
        /// </summary>
        private void InstructionToActivate(DeviceClass deviceClass)
        {
            switch (deviceClass)
            {
                case var _ when deviceClass.IsPICOKeypad(): RfChannelChangeInstructionToActivate = languageManager.GetString((I18NStringKey)35545); break;
                case DeviceClass.SerenaQSQED: RfChannelChangeInstructionToActivate = languageManager.GetString((I18NStringKey)35547); break;
                case DeviceClass.VivePODevice: RfChannelChangeInstructionToActivate = languageManager.GetString((I18NStringKey)35920); break;
                case DeviceClass.OccupancyVacancySensor:
                    if (SelectedDeviceModelView.ModelInfo.FirstSensorInfo.SensorMountingType.CanShowActivateInstructionsForOccupancyVacancySensor())
                    {
                        RfChannelChangeInstructionToActivate = languageManager.GetString((I18NStringKey)35546);
                    }
                    break;
                // For transmitters the text depends on the selected device's control-station type,
                // not on the class passed in.
                default: if (DeviceClassUtility.IsWirelessTransmitter(deviceClass)) RfChannelChangeInstructionToActivate = GetActivationInstructionsForWirelessTransmitter(); break;
            }
        }
        /// <summary>
        /// Fills all four RF texts for occupancy/vacancy sensors. The RF instructions depend on
        /// whether the link's processor satisfies IsJanusProcessor.
        /// </summary>
        private void ShowOccupancyVacancySensorInstructions()
        {
            RFChannelInstructions = SelectedLinkNode.LinkAssignedTo.ProcessorModelView.DeviceClassType.IsJanusProcessor() ?
    languageManager.GetString((I18NStringKey)35563) :
    languageManager.GetString((I18NStringKey)35564);
            RFChannelChangeInstructionPopupHeader = languageManager.GetString((I18NStringKey)35461, BelridorEnum.GetValueString(DeviceClass.OccupancyVacancySensor));
            RfChannelChangeInstructionToActivate = languageManager.GetString((I18NStringKey)35546);
            InstructionsToBeRepeatedForAllDevicesOnLink = languageManager.GetString((I18NStringKey)35466);
        }
        private void CloseRFChannelChangingInstructions(object parameter)
        {
            // Closing the popup also clears CanShowExitInstructions through that property's
            // setter.
            IsChangingRFChannelInstructionsOpen = false;
        }

        /// <summary>
        /// Handle the Project Selection event to Trigger the property changed event on Areas Collection View
        /// which is the ItemSource binding of the Activate Tree.
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // The tree's item source is re-read at once. Auto-selection waits until Initialized is
            // true.
            RaisePropertyChangedEvent("AreasCollectionView");
            if (Initialized)
            {
                SelectFirstAreaWithNonZeroAssignedDevices();
            }
        }
        private void OnActivationProgressDataReceived(ActivationProgressEventArgs args)
        {
            // The old progress object is unhooked first, so its later changes no longer reach this
            // view model.
            if (activationProgressData != null)
            {
                RemovePropertyChangeListener(activationProgressData, ActivationProgressData_PropertyChanged);
            }

            activationProgressData = args.ActivationProgressData;

            // Non-null data starts activation and clears the waiting flag. Null data leaves both
            // as they were, and the section is still chosen below.
            if (activationProgressData != null)
            {
                IsActivationStarted = true;
                IsWaitingForResponse = false;
                AddPropertyChangeListener(activationProgressData, ActivationProgressData_PropertyChanged);
            }

            // The section follows the selected mode: button pressing picks the button-press
            // section, or the exit section on H48 links; serial numbers, wiggle and mobile-app
            // modes map to their own sections.
            switch (SelectedActivationMode)
            {
                case ActivationMode.PressingDeviceButtons:
                    {
                        if (SelectedLinkNode != null && SelectedLinkNode.IsH48Link)
                        {
                            CurrentActivationSection = ActivationSection.ExitActivationSection;
                        }
                        else
                        {
                            CurrentActivationSection = ActivationSection.ButtonPressSection;
                        }
                        break;
                    }
                case ActivationMode.TypedInSerialNumbers:
                    {
                        CurrentActivationSection = ActivationSection.ExitActivationSection;
                        break;
                    }
                case ActivationMode.UsingPC:
                    {
                        // UsingPC goes straight to the PC section on non-RF links. On RF links it
                        // needs some repeater activated and permission to proceed, and otherwise
                        // the section stays unchanged. Example: RF link, status
                        // AtLeastOneRepeaterActivated, proceed false gives no change.
                        if (!SelectedLinkNode.IsRFLink || (SelectedLinkNode.IsRFLink && activatedRepeatersStatus != RepeatersStatus.NoRepeaterActivated && canProceedToActivateDevices))
                        {
                            CurrentActivationSection = ActivationSection.UsePCSection;
                        }
                        break;
                    }
                case ActivationMode.UsingNextPrevious:
                    {
                        CurrentActivationSection = ActivationSection.Q96WiggleView;
                        break;
                    }
                case ActivationMode.UsingMobileApp:
                    {
                        CurrentActivationSection = ActivationSection.MobileAppSection;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the progress object's own changes on: failures requery retry, the inactive total
        /// refreshes its text, and its waiting flag is copied into this view model.
        /// </summary>
        private void ActivationProgressData_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "NumberOfFailedDevices":
                    {
                        (RetryFailedDevicesCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                        break;
                    }
                case "TotalNumberOfInactiveDevices":
                    {
                        RaisePropertyChangedEvent("TotalInactiveDevicesString");
                        break;
                    }
                case "IsWaitingForResponse":
                    {
                        IsWaitingForResponse = activationProgressData.IsWaitingForResponse;
                        break;
                    }
                default:
                    break;
            }
        }

        private void OnExitedActivation(UICommunicationEventArgs args)
        {
            // Both channel-change popups close so none stays open after addressing mode ends.
            IsChannelChangeMessagePopupOpen = false;
            IsChangingRFChannelInstructionsOpen = false;

            IsActivationStarted = false;
            IsWaitingForResponse = false;

            // The serial cache is cleared so the next activation starts the pico confirmation
            // afresh. The section then returns to the start.
            serialNumberCache = null;
            CurrentActivationSection = ActivationSection.StartActivationSection;
        }
        private void OnCommandResponseReceived(UICommunicationEventArgs args)
        {
            // Clearing the flag re-enables the commands and releases the background waiter.
            IsWaitingForResponse = false;
        }

        private void OnChannelChangeResponseReceived(UICommunicationEventArgs args)
        {
            if (args.Data is uint serialNumberInIntegerFormat)
            {
                // X8 gives eight upper-case hex digits with leading zeros. For example, 6699
                // becomes "00001A2B".
                string serialNumberInHexString = serialNumberInIntegerFormat.ToString("X8");

                //For standard pico devices the first serial number heard is only cached; the success popup is shown
                //when the same serial number is heard again
                if (SelectedDeviceModelView?.IsStandardPico == true
                    && !serialNumberInHexString.Equals(serialNumberCache))
                {
                    serialNumberCache = serialNumberInHexString;
                    return;
                }

                // Non-pico devices, and a pico whose serial matches the cached one, open the
                // success popup with this serial.
                PopulateChannelChangeSuccessMessageAndShowPopup(serialNumberInHexString);
            }
        }

        private void PopulateChannelChangeSuccessMessageAndShowPopup(string serialNumber)
        {
            // The texts are set before the popup opens, so it never shows the previous device's
            // message.
            SetChannelChangeSuccessPopupMessage(serialNumber);
            ShowSuccessfulChannelChangeMessagePopup();
        }

        private void SetChannelChangeSuccessPopupMessage(string serialNumber)
        {
            // With no device selected the class is Invalid, which falls to the default branch and
            // its generic texts.
            DeviceClass deviceType = SelectedDeviceModelView?.DeviceClassType ?? DeviceClass.Invalid;
            switch (deviceType)
            {
                // As in the instruction switch, the pico guard is tested before the constant
                // cases.
                case var _ when deviceType.IsPICOKeypad():
                    {
                        SuccessPopupHeader = languageManager.GetString((I18NStringKey)35577);
                        SuccessPopupMessage = languageManager.GetString((I18NStringKey)35480, serialNumber);
                        SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)35572);
                        break;
                    }
                case DeviceClass.SerenaQSQED:
                    {
                        SuccessPopupHeader = languageManager.GetString((I18NStringKey)35579);
                        SuccessPopupMessage = languageManager.GetString((I18NStringKey)35576, serialNumber);
                        SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)35574);
                        break;
                    }
                case DeviceClass.VivePODevice:
                    {
                        SuccessPopupHeader = languageManager.GetString((I18NStringKey)35989);
                        SuccessPopupMessage = languageManager.GetString((I18NStringKey)35990, serialNumber);
                        SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)35991);
                        break;
                    }
                case DeviceClass.OccupancyVacancySensor:
                    {
                        SuccessPopupHeader = languageManager.GetString((I18NStringKey)35578);
                        SuccessPopupMessage = languageManager.GetString((I18NStringKey)35575, serialNumber);
                        SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)35573);
                        break;
                    }
                default:
                    {
                        if (DeviceClassUtility.IsWirelessTransmitter(deviceType))
                        {
                            var deviceTypeInString = BelridorEnum.GetValueString(deviceType);
                            SuccessPopupHeader = languageManager.GetString((I18NStringKey)37781, deviceTypeInString);
                            // An empty serial gives a null message, which is how
                            // OnShowExitInstructions shows only the header and exit text for
                            // transmitters.
                            SuccessPopupMessage = string.IsNullOrEmpty(serialNumber) ? null : languageManager.GetString((I18NStringKey)37782, deviceTypeInString, serialNumber);
                            SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)37783, deviceTypeInString);
                        }
                        else
                        {
                            // Any class not handled above gets the generic success texts with the
                            // serial number filled in.
                            SuccessPopupHeader = languageManager.GetString((I18NStringKey)35479);
                            SuccessPopupMessage = languageManager.GetString((I18NStringKey)36051, serialNumber);
                            SuccessPopupExitMessage = languageManager.GetString((I18NStringKey)36052);
                            break;
                        }
                        break;
                    }
            }

        }
        private void OnTabChageRequested(UICommunicationEventArgs obj)
        {
            // Only the ActivateDevices action resets the tree and reselects on a tab change. The
            // CCA/CCX action leaves the selection alone.
            if (SelectedActivateAction == ActivateAction.ActivateDevices)
            {
                // Reset for Actiate Selected Link(s)
                ResetFilteredAreasCollectionView();
                //To handle removal of Project which has the AssignedDeviceNode
                SelectFirstLinkNodeHavingNonZeroAssignedDevices();
                // Check if we have a link which has assigned devices
                RaisePropertyChangedEvent("IsLinkAvailableForActivationOrDeactivation");
            }
        }

        private void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            // The action is stored first, because IsPegasusOrCCALink, used inside
            // SelectedItemChanged, reads it.
            SelectedActivateAction = args.Data;
            //DE80402 -> Selection of node could not get restored therefore
            //checking linkNodeSelectedInCCACCXScreen to ensure restoration happens when the user has selected the Link Node from Design Tab in CCA CCX Screen
            if (IsNewCcaCcxDeviceActivationScreenEnabled && args.Data.Equals(ActivateAction.ActivateDevices) && linkNodeSelectedInCCACCXScreen)
            {
                // Restores the node saved before the CCA/CCX screen took over, then clears both
                // pieces of restore state.
                SelectedItemChanged(previousSelectedNode);
                previousSelectedNode = null;
                linkNodeSelectedInCCACCXScreen = false;
            }
            // The tree source and the page visibility depend on the action, so they are refreshed
            // before reselection.
            RaisePropertyChangedEvent("AreasCollectionView");
            RaisePropertyChangedEvent("IsLinkAvailableForActivationOrDeactivation");
            // Pegasus link nodes only carry preview data, hence do not invoke this code for them.
            if (SelectedNode != null && SelectedNode is LinkNodeModelView && !(SelectedNode is PegasusLinkNodeModelView))
            {
                (SelectedNode as LinkNodeModelView).LinkAssignedTo.RaisePropertyChangeForH48Link();
            }
            // Reset the Item Source for the Activate Tree.
            ResetFilteredAreasCollectionView();
            // After the tree is rebuilt, the current selection is replaced when it no longer
            // qualifies. The warning and options are then recomputed for the final selection.
            SelectFirstLinkNodeHavingNonZeroAssignedDevices();
            UpdateUnassignedMsssageStatus();
            RaisePropertyChangedEvent("ListForActivationSummary");
            RaisePropertyChangedEvent("ShowActivateOptions");
            RaisePropertyChangedEvent("ShowAdditionalPCActivationOptions");
            (StartActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        private void SelectFirstLinkNodeHavingNonZeroAssignedDevices()
        {
            // When the user selects "Activate Selected Link(s)", we need to check if the currently selected link's Assigned Device collection is empty. if so
            // we need to select the next Area with nonzero assigned devices.
            // We do not want this behavior, if the selected node is not a link node. For example, if the user hightlights a project completely so it is selected,
            // we do not want to select the first area with assigned devices, in that case, we want to continue with the project highlight.
            if ((SelectedNode == null || (!(SelectedNode is LinkNodeModelView) ||
               (SelectedNode is LinkNodeModelView && ((((LinkNodeModelView)SelectedNode).LinkType == LinkType.OKIPI) ||
                 ((LinkNodeModelView)SelectedNode).LinkAssignedTo.NumberOfAssignedDevicesFiltered == 0))) ||
               (ShowActivationRequiringLinks && !IsAnyDeviceUnactivated((LinkNodeModelView)SelectedNode))))
            {
                // The search runs for no selection, a non-link selection, an OKIPI link, or a link
                // with zero filtered assigned devices. When only activation-requiring links are
                // shown, it also runs for a link whose devices are all activated.
                SelectFirstAreaWithNonZeroAssignedDevices();
            }
        }

        /// <summary>
        /// Condition to determine warning message and its visibilty
        /// </summary>
        private void UpdateUnassignedMsssageStatus()
        {
            // Both values are recomputed together from the current SelectedNode.
            AreAllDevicesAssignedToLink = AreAllDevicesAssigned();
            UnassignedDevicesWarningText = GetUnassignedDevicesWarningText();
        }
        internal string GetUnassignedDevicesWarningText()
        {
            // Key 15565 is filled with the link type's value string.
            I18NStringKey stringKey = (I18NStringKey)Convert.ToInt32(15565);           
            // Non-link selections give an empty warning.
            if (!(SelectedNode is LinkNodeModelView))
                return string.Empty;
            return languageManager.GetString(stringKey, BelridorEnum.GetValueString(((LinkNodeModelView)SelectedNode).LinkType));
        }
        internal bool AreAllDevicesAssigned()
        {
            // Non-link selections report false.
            bool allDevicesAssigned = false;
            if (!(SelectedNode is LinkNodeModelView))
                allDevicesAssigned = false;
            else
            {
                LinkNodeModelView selectedLink = (LinkNodeModelView)SelectedNode;
                IRootAreaParentModelView selectedLinkRootParentModelView = selectedLink.RootAreaParentModelView;
                AreaModelView selectedLinkRootAreaModelView = selectedLinkRootParentModelView.RootAreaModelView;

                
                // Collects the root's direct leaf areas plus the leaf descendants of its non-leaf
                // children. Union drops an area that appears in both lists.
                List<AreaModelView> allRootLeafAreas = RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf).ToList().Union(RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)).ToList();
                // The link type picks a device filter. Types that keep All, including IPLink, CCI
                // and ECO, skip the check.
                LinkAssignableItemType linkType = LinkAssignableItemType.All;
                switch (selectedLink.LinkType)
                {
                    case LinkType.MyRoomRFAndHardWiredQSPlus:
                    case LinkType.PalladiomSystemRF:
                    case LinkType.PalladiomSystemRFWall:
                        {
                            linkType = LinkAssignableItemType.HWQSRFDevices;
                            break;
                        }
                    case LinkType.RadioRA2: { linkType = LinkAssignableItemType.MyRoomRF; break; }
                    //Bug C4GT5A-496 getting the specific link type device in case of link type not getting all the device (QSMotorControl also)
                    case LinkType.HWQSRFHigh:
                    case LinkType.HWQSRFMed:
                    case LinkType.PegasusOrCCA:
                    case LinkType.HoldingSysRF:
                    case LinkType.ClearConnectRF:
                        { linkType = LinkAssignableItemType.QSDevices; break; }
                    case LinkType.IPLink: { break; }
                    case LinkType.CCI: { break; }
                    case LinkType.ECO: { break; }
                }
                // Unassinable tool can move devices not matching to their Link type in that case all device will
                // fetch from DB.
                if (linkType == LinkAssignableItemType.All)
                {
                    // With no specific filter, the result is true without looking at any device.
                    allDevicesAssigned = true;
                }
                else
                {
                    // Every device in those leaf areas that passes the filter for this link type
                    // must be assigned to a link. Example: on a RadioRa2 link, one unassigned
                    // device that passes the MyRoomRF filter makes the result false.
                    allDevicesAssigned = allRootLeafAreas.SelectMany(p => p.DeviceGroupModelViewCollection).SelectMany(q => q.DeviceModelViewCollection).
                                        Where(device => LinkAssignableDeviceFilterHelper.DoesDevicePassFilter(
                                             device, false, linkType,
                                             QSDeviceType.All, null)).All(device => device.IsAssignedToLink);
                }
            }
            return allDevicesAssigned;
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            // The base class handles the event first. Then a device chosen in a details view
            // updates the selected device and stops there.
            base.OnObjectSelected(args);
            if (args.UIContext == QuantumResiUIContext.ActivateDevicesDetailsView || args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView)
            {
                DeviceModelViewBase selectedDevice = args.Data as DeviceModelViewBase;
                if (selectedDevice != null)
                {
                    OnDeviceModelViewChanged(selectedDevice);
                    return;
                }
            }
            // A link chosen in Diagnostics is selected through the tree's command.
            if (args.UIContext == UIContext.Diagnostics && args.Data is LinkNodeModelView)
            {
                OnActivateDevicesFromDiagnosticSelected(args);
            }
            // A link chosen on the CCA/CCX screen goes through OnSelectedLinkNodeChanged, which
            // saves the node to restore later.
            if (args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices && args.Data is LinkNodeModelView)
            {
                OnSelectedLinkNodeChanged(args);
            }
        }

        private void OnDeviceModelViewChanged(DeviceModelViewBase device)
        {
            // The setter refreshes instructions and publishes the selection.
            SelectedDeviceModelView = device;
            // During button-press activation, choosing another device leaves the heard panel. H48
            // links go to the exit section, others to the button-press section, and the
            // instructions are re-read.
            if (SelectedDeviceModelView != null && SelectedActivationMode == ActivationMode.PressingDeviceButtons && IsActivationStarted)
            {
                if (SelectedLinkNode != null && SelectedLinkNode.IsH48Link)
                {
                    CurrentActivationSection = ActivationSection.ExitActivationSection;
                }
                else
                {
                    CurrentActivationSection = ActivationSection.ButtonPressSection;
                }
                RaisePropertyChangedEvent("InstructionsForActivatingDevices");
            }
        }

        private void OnActivateDevicesFromDiagnosticSelected(UIEventArgs args)
        {
            // The Diagnostics selection runs through SelectedItemChangedCommand, with the link
            // node as its parameter.
            SelectedItemChangedCommand.Execute(args.Data);
        }

        private void OnDeviceHeard(DeviceHeardEventArgs args)
        {
            // Heard devices are ignored while the PC or Q96 wiggle section is shown.
            if (CurrentActivationSection != ActivationSection.UsePCSection && CurrentActivationSection != ActivationSection.Q96WiggleView)
            {
                if (args != null && args.Data != null)
                {
                    // H48 links store wired dimmer info. Other links store DeviceHeardInfo and
                    // refresh both heard texts, which read it.
                    if (SelectedLinkNode.IsH48Link)
                    {
                        WiredDimmerHeardInfo = args.Data as WiredDimmerHeardInfo;
                        CurrentActivationSection = ActivationSection.DeviceHeardSection;
                    }
                    else
                    {
                        DeviceHeardInfo = args.Data as DeviceHeardInfo;
                        CurrentActivationSection = ActivationSection.DeviceHeardSection;
                        RaisePropertyChangedEvent("InstructionTextWhenDeviceHeard");
                        RaisePropertyChangedEvent("ErrorTextWhenDeviceHeard");
                    }
                }
                else
                {
                    // A null event or null payload closes the heard panel and returns to the exit
                    // section on H48 links or the button-press section on others.
                    if (SelectedLinkNode.IsH48Link)
                    {
                        CurrentActivationSection = ActivationSection.ExitActivationSection;
                    }
                    else
                    {
                        CurrentActivationSection = ActivationSection.ButtonPressSection;
                    }
                }
            }
        }

        private void SelectedNode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "LinkType":
                    {
                        // Only changes on the link that is still selected are handled. Events from
                        // a link that was replaced are ignored.
                        LinkNodeModelView linkNodeModelView = eventArgs.Sender as LinkNodeModelView;
                        if (SelectedNode == linkNodeModelView)
                        {
                            RaisePropertyChangedEvent("SelectedNodePath");
                            RaisePropertyChangedEvent("SelectedNode");
                            (StartActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                            if (linkNodeModelView != null && linkNodeModelView.LinkAssignedTo != null)
                            {
                                // After a link type change the assigned link's listener is added
                                // again. As in SelectedItemChanged, a remove step runs first
                                // here.
                                RemovePropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                                AddPropertyChangeListener(linkNodeModelView.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                            }
                        }
                        break;
                    }
                case "DeviceNodesOnAssignedLink":
                    {
                        // A change in the link's device nodes can change which activation options
                        // apply.
                        if (SelectedNode == (eventArgs.Sender as LinkNodeModelView))
                        {
                            RaisePropertyChangedEvent("ShowActivateOptions");
                            RaisePropertyChangedEvent("ShowAdditionalPCActivationOptions");
                        }
                        break;
                    }
                case "IsDeleted":
                    {
                        // A deleted selection clears the tree selection through the same path a
                        // user change takes.
                        if (SelectedNode != null && SelectedNode.IsDeleted)
                        {
                            SelectedItemChanged(null);
                        }
                        break;
                    }

                default:
                    break;
            }
        }

        private void LinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                case "IsDeleted":
                    {
                        // The listener comes off a link that is now deleted. The selection is
                        // cleared on any IsDeleted change, deleted or not.
                        var sender = (eventArgs.Sender as LinkModelView);
                        if(sender != null && sender.IsDeleted)
                        {
                            RemovePropertyChangeListener(sender, LinkAssignedTo_PropertyChanged);
                        }
                        SelectedItemChanged(null);
                        break;
                    }
                case "NumberOfAssignedDevices":
                    {
                        (StartActivationCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                        break;
                    }
                // The QED shade count feeds ShowAdditionalPCActivationOptions.
                case "NumberOfActivatedQEDShadesOnH48Q96Link":
                    {
                        RaisePropertyChangedEvent("ShowActivateOptions");
                        RaisePropertyChangedEvent("ShowAdditionalPCActivationOptions");
                        break;
                    }
                default:
                    break;
            };
        }

        private void SelectFirstAreaWithNonZeroAssignedDevices()
        {
            // An empty filtered tree clears the selection. Otherwise the first valid link is
            // chosen, honoring the activation-requiring filter, and null when none is found.
            if (FilteredAreasCollectionView.Count > 0)
            {
                SelectedItemChanged(GetFirstLeafAreaWithNonZeroAssignedDevices(RootAreaModelView, ShowActivationRequiringLinks));
            }
            else
            {
                SelectedItemChanged(null);
            }
        }

        protected override void SelectFirstNode()
        {
            // The base class picks first. The checks below decide whether to replace its pick with
            // the first link that has assigned devices.
            base.SelectFirstNode();
            // With the activation filter off, the search always runs, whether or not the base
            // class picked a link.
            if (!ShowActivationRequiringLinks && SelectedLinkNode == null)
            {
                SelectFirstAreaWithNonZeroAssignedDevices();
            }
            else if (SelectedLinkNode == null || !ShowActivationRequiringLinks || !SelectedLinkNode.DeviceNodesOnAssignedLinkFiltered.Any() ||
                // Check if AssignedDeviceNodes has any Devices which are not Activated
                !SelectedLinkNode.DeviceNodesOnAssignedLinkFiltered.Any(device => device.ActivatableParentModelView != null && !device.ActivatableParentModelView.IsActivated))
            {
                // With the filter on, a selected link stays only if it has filtered devices and at
                // least one of them has an activatable parent that is not activated.
                SelectFirstAreaWithNonZeroAssignedDevices();
            }
        }

        private void ReInitializeSettings()
        {
            // Through the setters this also sets SelectedActivationMode and publishes the mode and
            // the start section.
            CurrentActivationMode = ActivationMode.PressingDeviceButtons;
            CurrentActivationSection = ActivationSection.StartActivationSection;
        }

        private void OnRetryingActivationWithActivationInProgress(UICommunicationEventArgs eventArgs)
        {
            // A null payload leaves retry as it is, but the command is still requeried.
            if (eventArgs.Data != null)
            {
                // if it is true then retry is not possible and vice-versa
                isRetryEnabled = !(bool)eventArgs.Data;
            }
            (RetryFailedDevicesCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Stores whether the devices on the link can be activated before all repeaters are activated
        /// </summary>
        /// <param name="args"></param>
        private void OnProceedToActivateDevicesOnLink(UIEventArgs args)
        {
            // OnActivationEvents has already checked that the first element is
            // CanProceedWithoutActivatingAllRepeater and the second is a bool.
            canProceedToActivateDevices = (bool)((object[])args.Data)[1];
        }

        /// <summary>
        /// Update the device selected filter count for the Oblania devices activation screen
        /// </summary>
        /// <param name="args"></param>
        private void OnDevicesFilteredInNewCCACCXScreen(UIEventArgs args)
        {
            // Counts are updated only for a List<LinkNodeModelView> payload and only in the
            // LinkByLinkActivation top-view state. Otherwise they keep their last values.
            if (args.Data is List<LinkNodeModelView> filteredDevicenodes)
            {
                if (TopViewState == ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
                {
                    // All six counts restart at zero for each filtered list.
                    RepeatersCount = ActivatedRepeatersCount = CCADevicesCount = ActivatedCCADevicesCount = ShadesCount = ActivatedShadesCount = 0;
                    foreach (LinkNodeModelView linkNodeModelView in filteredDevicenodes)
                    {
                        if (linkNodeModelView.DeviceModelView is DeviceModelViewBase deviceModel)
                        {
                            // Each node counts once, tested in order repeater, shade, CCA
                            // connection. Example: an activated repeater, an unactivated shade and
                            // an activated CCA dimmer give repeaters 1/1, shades 1/0 and CCA 1/1.
                            if (IsRepeater(deviceModel))
                            {
                                IncrementRepeaters(deviceModel.IsActivated);
                            }
                            else if (IsShade(deviceModel))
                            {
                                IncrementShades(deviceModel.IsActivated);
                            }
                            else if (linkNodeModelView.LinkType.IsCcaLinkConnection())
                            {
                                // Nodes that are none of the three are not counted, and neither
                                // are nodes whose model is not a DeviceModelViewBase.
                                IncrementCCADevices(deviceModel.IsActivated);
                            }
                        }
                    }
                    //Raise Property Changed for all filtering counts
                    RaisePropertyChangedEvent("RepeatersCount");
                    // The counts are auto-properties with no notification, so the changes are
                    // raised here after the loop.
                    RaisePropertyChangedEvent("ActivatedRepeatersCount");
                    RaisePropertyChangedEvent("CCADevicesCount");
                    RaisePropertyChangedEvent("ActivatedCCADevicesCount");
                    RaisePropertyChangedEvent("ShadesCount");
                    RaisePropertyChangedEvent("ActivatedShadesCount");
                }
            }
        }

        /// <summary>
        /// Repeaters can have different productType, hence treat them differently and use this method to check repeaters count
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        private bool IsRepeater(DeviceModelViewBase deviceModel)
        {
            // Tested through the enclosure and control-station infos, not the model's own family.
            return IsRepeaterOrShade(deviceModel, DeviceFamily.Repeater);
        }

        /// <summary>
        /// Shades can have different productType, hence treat them differently and use this method to check shade count (Serena Shades,Mother ship,custom shades)
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        private bool IsShade(DeviceModelViewBase deviceModel)
        {
            return IsRepeaterOrShade(deviceModel, DeviceFamily.Shade);
        }

        private bool IsRepeaterOrShade(DeviceModelViewBase deviceModel, DeviceFamily deviceFamily)
        {
            // True when either the enclosure info or the control-station info is present and
            // carries the requested family.
            return (deviceModel.EnclosureDeviceInfo != null && deviceModel.EnclosureDeviceInfo.DeviceFamilyType == deviceFamily) ||
                (deviceModel.ControlStationDeviceInfo != null && deviceModel.ControlStationDeviceInfo.DeviceFamilyType == deviceFamily);
        }

        private void IncrementRepeaters(bool isDeviceActivated)
        {
            // Every repeater adds to the total, and activated ones also add to the activated
            // count.
            RepeatersCount++;
            if (isDeviceActivated)
            {
                ActivatedRepeatersCount++;
            }
        }

        private void IncrementShades(bool isDeviceActivated)
        {
            // Same pairing of total and activated counts, for shades.
            ShadesCount++;
            if (isDeviceActivated)
            {
                ActivatedShadesCount++;
            }
        }

        private void IncrementCCADevices(bool isDeviceActivated)
        {
            // Same pairing of total and activated counts, for CCA devices.
            CCADevicesCount++;
            if(isDeviceActivated)
            {
                ActivatedCCADevicesCount++;
            }
        }

        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // CCA/CCX screen events are passed on for counting. OnDevicesFilteredInNewCCACCXScreen
            // ignores any payload that is not a link list.
            if (args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices)
            {
                OnDevicesFilteredInNewCCACCXScreen(args);
            }
            // A forced exit from either activation context only shows the wait icon.
            if (args.UIContext == QuantumResiUIContext.ActivateDevices || args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices)
            {
                if (args.Data is ActivationState state && state == ActivationState.ExitingAddressingModeForcefully)
                {
                    OnExitingActivation(args);
                }
            }
            // Details-view events are sorted by payload type: states, uint serials, retry bools,
            // repeater status and object arrays each have their own handler.
            if (args.UIContext == QuantumResiUIContext.ActivateDevicesDetailsView || args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView)
            {
                if (args.Data is ActivationState)
                {
                    // Only the exited and response-received states are handled here. Other states
                    // are ignored.
                    switch ((ActivationState)args.Data)
                    {
                        case ActivationState.AddressingModeExited:
                            {
                                OnExitedActivation(args);
                                break;
                            }
                        case ActivationState.AddressingCommandResponseReceived:
                            {
                                OnCommandResponseReceived(args);
                                break;
                            }
                        default:
                            break;
                    }
                }
                else if (args.Data is uint)
                {
                    // A uint payload is a heard serial number after a channel change.
                    OnChannelChangeResponseReceived(args);
                }
                else if (args.Data is bool)
                {
                    // A bool payload switches retry on or off.
                    OnRetryingActivationWithActivationInProgress(args);
                }
                else if (args.Data is RepeatersStatus)
                {
                    // A RepeatersStatus payload may move UsingPC mode between sections.
                    OnActivatedRepeatersStatusChanged(args);
                }
                else if (args.Data is object[] finalMessageSendEventData)
                {
                    // Only an object array whose first element is
                    // CanProceedWithoutActivatingAllRepeater and whose second is a bool updates
                    // the proceed permission.
                    if (finalMessageSendEventData[0] is ActivationState && (ActivationState)finalMessageSendEventData[0] == ActivationState.CanProceedWithoutActivatingAllRepeater && finalMessageSendEventData[1] is bool)
                    {
                        OnProceedToActivateDevicesOnLink(args);
                    }
                }
            }
            else if(args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesTopView && args.Data is ActivateOblaniaDevicesTopViewState)
            {
                // Top-view choices change TopViewState, which counting depends on.
                OnActivationChoiceChanged(args);
            }
        }

        private void OnActivationChoiceChanged(UIEventArgs args)
        {
            // This method will take care of setting the TopViewState and also alert the lower middle view to change to the appropriate state
            TopViewState = (ActivateOblaniaDevicesTopViewState)args.Data;
            // The current mode is published again, so the lower view follows the new choice.
            PublishSelectedActivationMode();
        }

        private void OnActivatedRepeatersStatusChanged(UICommunicationEventArgs eventArgs)
        {
            // The status is stored even before activation starts, for later checks in UsingPC
            // mode.
            activatedRepeatersStatus = (RepeatersStatus)eventArgs.Data;
            if (IsActivationStarted)
            {
                if (SelectedActivationMode == ActivationMode.UsingPC)
                {
                    // UsingPC reaches the PC section when all repeaters are activated, or when at
                    // least one is and proceeding is allowed. Example: AtLeastOneRepeaterActivated
                    // with proceed false goes to the button-press section.
                    if ((canProceedToActivateDevices && activatedRepeatersStatus == RepeatersStatus.AtLeastOneRepeaterActivated) || (activatedRepeatersStatus == RepeatersStatus.AllRepeatersActivated))
                    {
                        CurrentActivationSection = ActivationSection.UsePCSection;
                        return;
                    }
                }
                if (SelectedActivationMode == ActivationMode.UsingPC)
                {
                    CurrentActivationSection = ActivationSection.ButtonPressSection;
                }
            }
        }
        private void OnExitingActivation(UICommunicationEventArgs obj)
        {
            // Only the icon is shown. It goes away when IsWaitingForResponse next changes to
            // false.
            IsWaitIconShown = true;
        }

        /// <summary>
        /// A new delegate to receive updates on Transfer State. Active Oblania Device screen will stop any ongoing activation when transfer starts
        /// </summary>
        /// <param name="args"></param>
        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            // The state is the payload itself or the first element of a List<object> payload.
            TransferState transferState = (args.Data as List<object>) == null ? (TransferState)args.Data : (TransferState)(args.Data as List<object>)[0];
            // A cancelled transfer event always re-enables sync, whatever the state.
            if (args.Cancel)
            {
                IsTransferInProgress = false;
            }
            else
            {
                switch (transferState)
                {
                    case TransferState.Start:
                        {
                            // Start disables sync until an ending state arrives.
                            IsTransferInProgress = true;
                            break;

                        }
                    case TransferState.Cancel:
                    case TransferState.Fail:
                    case TransferState.TransferStopped:
                    case TransferState.Finish:
                    case TransferState.FinishWithNoComponentToTransfer:
                        {
                            // Any ending state, whether cancelled, failed, stopped or finished,
                            // re-enables sync.
                            IsTransferInProgress = false;
                            break;
                        }
                    case TransferState.SuccessfulOnline:
                    case TransferState.SuccessfulOffline:
                        {
                            // Success states leave the flag as it is. A later Finish clears it.
                            break;
                        }
                }
            }
        }
        public void ToggleSyncButtonState(UICommunicationEventArgs args)
        {
            // A bool payload sets the transfer flag directly. A null or non-bool payload is
            // ignored.
            if (args != null && args.Data is bool)
            {
                IsTransferInProgress = (bool)args.Data;
            }
        }

        /// <summary>
        /// Given a panel, it will return a list of all processors in it
        /// </summary>
        private IEnumerable<DeviceModelViewBase> GetProcessorsFromPanel()
        {
            // Returns null for a non-panel selection. Otherwise it returns the panel's device
            // model views whose DeviceType is Processor, evaluated lazily.
            EnclosureModelView enclosureModelView = SelectedNode as EnclosureModelView;
            if (enclosureModelView == null)
            {
                return null;
            }
            return enclosureModelView.DeviceModelViewCollection.Where(p => p.DeviceType.Equals(EnclosureDeviceType.Processor));
        }

        /// <summary>
        /// Given an area, it will return a list of all processors on all panels in it and the panels in it's child areas
        /// </summary>
        private IEnumerable<DeviceModelViewBase> GetProcessorsFromArea()
        {
            // Returns null for a non-area selection.
            AreaModelView areaModelView = SelectedNode as AreaModelView;
            if (areaModelView == null)
            {
                return null;
            }
            // If it is a leaf area, get only its direct child panels.
            // if it is not a leaf area, get the panels in all it's child areas as well
            IEnumerable<DeviceModelViewBase> panels;
            // A non-leaf area gathers processors from every non-template leaf descendant. A
            // selected leaf area uses its own panels even if it is a template.
            if (areaModelView.IsLeaf == false)
            {
                // Do not include template areas as they cannot be activated on its own, Bug Id: 94510
                panels = areaModelView.ChildLeafAreaModelViewList.Where(area => !area.IsTemplateArea).
                                        SelectMany(p => p.EnclosureModelViewCollection).SelectMany(p => p.DeviceModelViewCollection).
                                            Where(p => p.DeviceType.Equals(EnclosureDeviceType.Processor)).ToList();
            }
            else
            {
                // The results are copied with ToList here, unlike the lazy panel query.
                panels = areaModelView.EnclosureModelViewCollection.
                                            SelectMany(p => p.DeviceModelViewCollection).
                                                Where(p => p.DeviceType.Equals(EnclosureDeviceType.Processor)).ToList();
            }
            return panels;

        }

        private void UpdateActivationSectionOnActivationModeChanged()
        {
            // Switching to the mobile app exits a running activation first, then shows the app
            // section.
            if (SelectedActivationMode == ActivationMode.UsingMobileApp)
            {
                if (IsActivationStarted)
                {
                    // A null parameter is passed, as ExitActivation does not use it.
                    ExitActivation(null);
                }
                CurrentActivationSection = ActivationSection.MobileAppSection;
                PublishSelectedActivationMode();
            }
            else
            {
                // Before activation starts, every other mode shows the start section.
                if (!IsActivationStarted)
                {
                    CurrentActivationSection = ActivationSection.StartActivationSection;
                }
                else
                {
                    // Same mapping as OnActivationProgressDataReceived, except that modes with no
                    // case, such as typed serial numbers, go to the exit section.
                    switch (SelectedActivationMode)
                    {
                        case ActivationMode.PressingDeviceButtons:
                            {
                                if (SelectedLinkNode.IsH48Link)
                                {
                                    CurrentActivationSection = ActivationSection.ExitActivationSection;
                                }
                                else
                                {
                                    CurrentActivationSection = ActivationSection.ButtonPressSection;
                                }
                                break;
                            }
                        case ActivationMode.UsingPC:
                            {
                                // On RF links the PC section needs an activated repeater and
                                // permission to proceed. Otherwise the section stays unchanged.
                                if (!SelectedLinkNode.IsRFLink || (SelectedLinkNode.IsRFLink && activatedRepeatersStatus != RepeatersStatus.NoRepeaterActivated && canProceedToActivateDevices))
                                {
                                    CurrentActivationSection = ActivationSection.UsePCSection;
                                }
                                break;
                            }
                        case ActivationMode.UsingNextPrevious:
                            {
                                CurrentActivationSection = ActivationSection.Q96WiggleView;
                                break;
                            }
                        default:
                            CurrentActivationSection = ActivationSection.ExitActivationSection;
                            break;

                    }
                }
                // Both branches publish the new mode after the section is set.
                PublishSelectedActivationMode();
            }
        }

        private void PublishSelectedActivationMode()
        {
            UICommunicationEventArgs args;
            // The mode goes to the ActivateOblaniaDevices context for any RF link on the new screen,
            // and to ActivateDevices otherwise.
            if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedLinkNode != null && SelectedLinkNode.IsRFLink)
            {
                args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, SelectedActivationMode);
            }
            else
            {
                args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, SelectedActivationMode);
            }
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Finds the first link node with assigned devices among the leaf areas of the given area
        /// </summary>
        /// <param name="targetArea">The Area in which we need to search for assigned devices</param>
        /// <param name="checkForActivationRequiringLinks">Whether the link must also have an unactivated device</param>
        /// <returns>first link node with assigned devices or null</returns>
        private LinkNodeModelView GetFirstLeafAreaWithNonZeroAssignedDevices(AreaModelView targetArea, bool checkForActivationRequiringLinks)
        {
            // Stays null for a null area or when no leaf area has a valid link.
            LinkNodeModelView linkNodeFound = null;
            if (targetArea != null)
            {
                // Non-template leaf areas are searched in collection order, and the first valid
                // link wins.
                foreach (AreaModelView childLeafAreaModelView in targetArea.ChildLeafAreaModelViewList.Where(a => !a.IsTemplateArea)) //Denali Bug 71595 - Don't select template areas
                {
                    linkNodeFound = LinkNodeModelViewWithAssignedDevices(childLeafAreaModelView, checkForActivationRequiringLinks);
                    if (linkNodeFound != null)
                    {
                        return linkNodeFound;
                    }
                }
            }
            return linkNodeFound;
        }

        /// <summary>
        /// Depth-first search to find a LinkNode who has Assigned Devices within it. The search would be limited to one loop level
        /// </summary>
        /// <param name="areaModelView">The AreaModelView in which we need to search</param>
        /// <param name="checkForActivationRequiringLinks">Whether the link must also have an unactivated device</param>
        /// <returns>The LinkNodeModelView first found which has Assigned Devices</returns>
        private LinkNodeModelView LinkNodeModelViewWithAssignedDevices(AreaModelView areaModelView, bool checkForActivationRequiringLinks)
        {
            // Enclosures, their processors and each processor's link nodes are walked in
            // collection order. The Count checks only skip empty collections.
            if (areaModelView.EnclosureModelViewCollection.Count > 0)
            {
                foreach (EnclosureModelView enclosureModelView in areaModelView.EnclosureModelViewCollection)
                {
                    if (enclosureModelView.ProcessorModelViewCollection.Count > 0)
                    {
                        foreach (ProcessorModelView processorModelView in enclosureModelView.ProcessorModelViewCollection)
                        {
                            if (processorModelView.LinkNodeModelViewCollection.Count > 0)
                            {
                                foreach (LinkNodeModelView linkNodeModelView in processorModelView.LinkNodeModelViewCollection)
                                {
                                    // The first link passing IsLinkNodeValidForSelection ends the
                                    // whole search.
                                    if (IsLinkNodeValidForSelection(linkNodeModelView, checkForActivationRequiringLinks))
                                    {
                                        return linkNodeModelView;
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Check if the link node has assigned devices and optionally,
        /// if at least one device in its AssignedDevicesNodes collection is unactivated
        /// </summary>
        /// <param name="linkNodeModelView"></param>
        /// <param name="checkForActivationRequiringLinks"></param>
        /// <returns>true if the link is "valid", false otherwise</returns>
        private bool IsLinkNodeValidForSelection(LinkNodeModelView linkNodeModelView, bool checkForActivationRequiringLinks)
        {
            // A link needs an assigned link model that is not Pegasus and has more than zero
            // filtered assigned devices.
            bool isValid = linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.LinkType.IsPegasus() == false && linkNodeModelView.LinkAssignedTo.NumberOfAssignedDevicesFiltered > 0;
            // Do not select the node if we are on new CCACCX screen and the node belongs to Pegasus or CCA
            if (IsNewCcaCcxDeviceActivationScreenEnabled && linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.LinkType.IsCcaLinkConnection())
            {
                // On the new CCA/CCX screen, CCA connection links are never auto-selected here,
                // whatever their device counts.
                isValid = false;
            }
            // The unactivated-device test runs only when asked for and only on links that already
            // passed. Example: a QS link with 4 filtered devices, all activated, fails only when
            // the filter is requested.
            if (isValid && checkForActivationRequiringLinks)
            {
                isValid = IsAnyDeviceUnactivated(linkNodeModelView);
            }

            return isValid;
        }

        private bool IsAnyDeviceUnactivated(LinkNodeModelView linkNodeModelView)
        {
            // Nodes without an activatable parent are skipped. One node whose activatable parent
            // is not activated makes the result true.
            return linkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Any(device => device.ActivatableParentModelView != null && !device.ActivatableParentModelView.IsActivated);
        }
    }
}
