/*
 * Drives a refresh of the devices on one link and reads the processor's replies.
 * SendRefreshCommand remembers the link and, unless another addressing command is running, either
 * puts an RF link into addressing mode or asks a wired link for the device info of every device on
 * it. The response handlers then parse each device-present packet against that remembered link.
 * Across packets they collect heard devices that are not activated, and in connected-status mode
 * they also update the connection state of activated ones. All state lives on one shared instance,
 * so a send must come before its responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    internal class RefreshDevicesHelper : DispatcherObject
    {
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Set from every parsed packet; the value 1 marks the start of a new refresh.
        /// </summary>
        private int packetNumber;
        private int totalNumberOfPackets;
        /// <summary>
        /// Activated device nodes on the link not yet heard in this refresh. It is rebuilt on
        /// packet 1 and shrinks as those devices are heard.
        /// </summary>
        private List<LinkNodeModelView> listOfActivatedDevices;
        /// <summary>
        /// Unactivated devices heard so far in this refresh. It is rebuilt on packet 1 and returned
        /// after every packet.
        /// </summary>
        private List<DeviceHeardInfo> devicesOnSelectedLink;
        private static RefreshDevicesHelper refreshDevicesHelper;
        /// <summary>
        /// Link from the last SendRefreshCommand. Both public response handlers parse against it
        /// rather than against a link passed in.
        /// </summary>
        private LinkNodeModelView savedSelectedLink;

        DomainObjectModelViewBase selectedModelView;
        /// <summary>
        /// Only when this holds a LinkNodeModelView can heard serial numbers be matched to
        /// activated devices; otherwise every heard device is treated as not activated.
        /// </summary>
        public DomainObjectModelViewBase SelectedModelView
        {
            get { return selectedModelView; }
            set
            {
                if (selectedModelView != value)
                {
                    selectedModelView = value;
                }
            }
        }

        protected IMessageDialogService MessageDialogService => ServiceLocator.Instance.GetMessageDialogService();

        public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

        public int TotalNumberOfPackets
        {
            get { return totalNumberOfPackets; }
            private set { totalNumberOfPackets = value; }
        }

        public int PacketNumber
        {
            get { return packetNumber; }
            private set { packetNumber = value; }
        }

        private RefreshDevicesHelper() { }

        public static RefreshDevicesHelper Instance
        {
            get
            {
                // Created on first access; every caller then shares this one instance and its
                // per-refresh state.
                if (refreshDevicesHelper == null)
                {
                    refreshDevicesHelper = new RefreshDevicesHelper();
                }
                return refreshDevicesHelper;
            }
        }

        public void SendRefreshCommand(LinkNodeModelView selectedLink, ProcessorModelView processorModelView, ICommandReceiver commandReceiver, Action onCommandExecuted)
        {
            savedSelectedLink = selectedLink;

            // When QSAddressingCommunicationsManager reports a command in progress, both branches
            // are skipped: nothing is sent, no message is shown and the callback does not run.
            if (selectedLink.IsRFLink && !IsAnyOtherCommandInProgress())
            {
                // The option byte is 1 only when the receiver is an IdentifyDevicesTreeViewModel
                // with IsRecentlyPoweredOnOptionEnabled; any other receiver gets 0.
                byte optionByte = 0;
                var identifyDevicesTreeViewModel = commandReceiver as IdentifyDevicesTreeViewModel;
                if (identifyDevicesTreeViewModel != null && identifyDevicesTreeViewModel.IsRecentlyPoweredOnOptionEnabled)
                    optionByte = 1;
                if (!processorModelView.EnterAddressingModeOnLink(savedSelectedLink, commandReceiver, selectedLink.IsRFLink, optionByte))
                {
                    // The failure dialog is queued on the dispatcher of the thread that created
                    // this singleton, not shown inline.
                    Dispatcher.BeginInvoke((Action)(() => { MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Common_ActivationFail), hideCloseButton: true); }));
                }
                else if (onCommandExecuted != null)
                {
                    // Only the RF branch runs the callback, and only after addressing mode was
                    // entered; the wired branch never calls it.
                    onCommandExecuted.Invoke();
                }
            }
            else if (!selectedLink.IsRFLink && !IsAnyOtherCommandInProgress())
            {
                if(!processorModelView.RequestDeviceInfoOfAllDeviceOnLink(selectedLink, commandReceiver))
                {
                    Dispatcher.BeginInvoke((Action)(() => { MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Common_ActivationFail), hideCloseButton: true); }));
                }
            }
        }

        /// <summary>
        /// activationMode is not read; the two public handlers differ only in whether connected
        /// state is updated.
        /// </summary>
        public IEnumerable<DeviceHeardInfo> HandleRefreshCommandResponse(IncomingCommandValue incomingCommand, ActivationMode activationMode, CurrentAddressingCommandMode currentMode)
        {
            return HandleQueryingCurrentQSDevicesOnLinkNodeCommandResponse(incomingCommand, currentMode, savedSelectedLink, false);
        }

        public IEnumerable<DeviceHeardInfo> HandleRefreshCommandResponseForConnectedStatus(IncomingCommandValue incomingCommand, ActivationMode activationMode, CurrentAddressingCommandMode currentMode)
        {
            return HandleQueryingCurrentQSDevicesOnLinkNodeCommandResponse(incomingCommand, currentMode, savedSelectedLink, true);
        }

        private bool IsAnyOtherCommandInProgress()
        {
            return QSAddressingCommunicationsManager.Instance.GetIsCommandInProgress();
        }

        private IEnumerable<DeviceHeardInfo> HandleQueryingCurrentQSDevicesOnLinkNodeCommandResponse(IncomingCommandValue incomingCommand, CurrentAddressingCommandMode currentMode, LinkNodeModelView selectedLink, bool checkConnectedStatus)
        {
            // A DEVICE_OR_LINK_NOT_PRESENT status returns null before any packet state is touched.
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommand) &&
                GetStatusOfCommand(incomingCommand) == DeviceOrLinkCommandStatusCommand.Status.DEVICE_OR_LINK_NOT_PRESENT)
            {
                return null;
            }

            // Device lists are parsed only in QueryingCurrentQSDevicesOnLinkMode; every other
            // reply yields null.
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DeviceDefintions) &&
               currentMode == CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode)
            {
                return HandleQueryingCurrentQSDevicesOnLinkNodeResponse(incomingCommand, selectedLink, checkConnectedStatus);
            }
            return null;
        }

        private IEnumerable<DeviceHeardInfo> HandleQueryingCurrentQSDevicesOnLinkNodeResponse(IncomingCommandValue incomingCommand, LinkNodeModelView selectedLink, bool checkConnectedStatus)
        {

            List<DevicePresentCommand.DeviceDefinition> devicePresentList =
               (List<DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceDefintions);

            PacketNumber = Convert.ToInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.PacketNumber));
            TotalNumberOfPackets = Convert.ToInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.TotalNumberOfPackets));

            // Packet 1 resets both lists and later packets add to them, so a reply sequence has to
            // begin with packet 1.
            if (PacketNumber == 1)
            {
                devicesOnSelectedLink = new List<DeviceHeardInfo>();
                // FindAll works on a copy filtered to activated nodes, so removing entries later
                // leaves the link's own collection unchanged.
                listOfActivatedDevices = new List<LinkNodeModelView>(selectedLink.DeviceNodesOnAssignedLink).FindAll(x => (x.DeviceModelView).IsActivated);
            }
            foreach (var device in devicePresentList)
            {
                var serialNumber = device.SerialNumberOfDevice;
                var linkAddress = device.LinkAddress;
                var deviceClassType = ModelInfoObjectBase.GetDeviceClassType(device.DeviceClass);

                var activatedDevice = GetActivatedDeviceWithHeardSerialNumber(serialNumber);
                var deviceHeardInfo = new DeviceHeardInfo(serialNumber, device.DeviceClass, activatedDevice, true);

                // For the Homeworks and Guardian product types, any non-zero device class is added
                // and the loop moves on. Class 0, or any other product type, is added only when
                // IsQuantumResiOrRadioRa3 holds and the class is a QS shade class; a device that
                // meets neither test is dropped.
                if (activatedDevice == null || !activatedDevice.IsActivated)
                {
                    if (CurrentProductType == ProductType.QuantumResi || CurrentProductType == ProductType.Guardian)
                    {
                        if (device.DeviceClass != 0)
                        {
                            devicesOnSelectedLink.Add(deviceHeardInfo);
                            continue;
                        }
                    }
                    if (CurrentProductType.IsQuantumResiOrRadioRa3() && deviceClassType.IsDeviceClassForQSShade())
                    {
                        devicesOnSelectedLink.Add(deviceHeardInfo);
                    }
                }
                else if (activatedDevice != null && checkConnectedStatus)
                {
                    UpdateDeviceConnectedState(listOfActivatedDevices, activatedDevice);
                }
            }
            // This runs only after the last packet. Activated devices not heard in any packet of
            // this refresh are set to Disconnected.
            if (checkConnectedStatus && PacketNumber >= TotalNumberOfPackets)
            {
                //To disconnect all unresponsive devices
                DisconnectAllMissingDevices(listOfActivatedDevices);
            }
            // The same list instance is returned for every packet. For example, after packet 3 of
            // 3 it holds the unactivated devices from all three packets.
            return devicesOnSelectedLink;
        }

        private static void DisconnectAllMissingDevices(List<LinkNodeModelView> listOfActivatedDevices)
        {
            foreach (var linkNodeView in listOfActivatedDevices)
            {
                linkNodeView.DeviceModelView.ConnectionState = DeviceConnectionStates.Disconnected;
            }
        }

        private static void UpdateDeviceConnectedState(List<LinkNodeModelView> listOfActivatedDevices, DeviceModelViewBase deviceModelViewBase)
        {
            // Nodes are matched by the device Id from GetDevice, not by serial number; nodes whose
            // view is not a DeviceModelViewBase never match.
            var linkNodeView = listOfActivatedDevices.Where(x =>
            {
                var dmb = x.DeviceModelView as DeviceModelViewBase;
                return dmb != null && dmb.GetDevice().Id == deviceModelViewBase.GetDevice().Id;
            }).FirstOrDefault();
            if (linkNodeView != null)
            {
                var deviceModelView = linkNodeView.DeviceModelView as DeviceModelViewBase;
                if (deviceModelView != null)
                {
                    // Only Disconnected or Unknown become Connected, and other states are left as
                    // they are. The node is removed either way, so the disconnect pass skips it.
                    if (deviceModelView.ConnectionState == DeviceConnectionStates.Disconnected || deviceModelView.ConnectionState == DeviceConnectionStates.Unknown)
                        deviceModelView.ConnectionState = DeviceConnectionStates.Connected;
                    listOfActivatedDevices.Remove(linkNodeView);
                }
            }
        }

        private DeviceOrLinkCommandStatusCommand.Status GetStatusOfCommand(IncomingCommandValue incomingCommand)
        {
            // The value is converted to uint and then cast through int to the Status enum; a
            // number with no matching enum member passes through unchanged.
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommand));
            return (DeviceOrLinkCommandStatusCommand.Status)(int)status;
        }


        private DeviceModelViewBase GetActivatedDeviceWithHeardSerialNumber(uint serialNumber)
        {
            DeviceModelViewBase device = null;
            if (selectedModelView != null && selectedModelView is LinkNodeModelView)
            {
                var linkNodeView = selectedModelView as LinkNodeModelView;
                // Only the first activated node with this serial is used. A node whose view is not
                // a DeviceModelViewBase gives null, which the caller treats as not activated.
                var activatedDevice = linkNodeView.DeviceNodesOnAssignedLink.Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated).ToList();
                
                if (activatedDevice.Count > 0)
                {
                    var devicemodelview = activatedDevice[0].DeviceModelView as DeviceModelViewBase;
                    if (devicemodelview != null)
                        device = devicemodelview;
                }
            }
            return device;
        }
    }
}
