/*
 * Drives the addressing exchange with one processor link. It sends addressing-mode, identify
 * (flash), assign/deactivate and go-to-level commands, and watches incoming processor messages for
 * the reply to the last request. One in-progress flag serializes requests: addressing-mode and
 * assign/deactivate requests leave it set on success and clear it only when a matching reply
 * arrives or UnregisterForCommandReceivedEvent runs, while flash requests clear it as they return.
 * Before sending, SetExpectedParameters records the link, processor and serial a reply must carry,
 * and the event handler passes replies accepted by ProcessCommand to the waiting control on its UI
 * thread.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    #region AddressCommunicationsProcessor

    [BelridorLogging]
    internal class AddressCommunicationsProcessor
    {
        #region Properties

        private static ILogger<AddressCommunicationsProcessor> Log => BelridorLogging<AddressCommunicationsProcessor>.Log;
        /// <summary>
        /// Zero-based link index that replies must carry, derived from the one-based project link
        /// number.
        /// </summary>
        private byte expectedLinkNumber;

        /// <summary>
        /// Serial that replies are checked against: 0 for addressing-mode requests, the device's
        /// serial for assign/deactivate.
        /// </summary>
        private uint expectedSerialNumber;

        private uint expectedProcessorNumber;

        /// <summary>
        /// Refuses overlapping requests on this link; each request method decides when it is
        /// cleared.
        /// </summary>
        private bool isAnyCommandInProgress;

        /// <summary>
        /// True while a deactivate (link address 255) awaits its reply; it restricts ProcessCommand
        /// to an exact serial match.
        /// </summary>
        private bool isDeactivatingDevice;

        /// <summary>
        /// Serials of devices already assigned to the link, captured when a request starts; outside
        /// deactivation, a reply from any of them is accepted.
        /// </summary>
        private List<uint> assignedSerialNumbers = new List<uint>();

        private List<IncomingCommandType> incomingExpectedCommands;

        /// <summary>
        /// Control that receives accepted replies; when it is null the handler ignores replies and
        /// clears the busy state.
        /// </summary>
        private ICommandReceiver commandReceiver;

        private RuntimeServerProxy.RuntimeServerProxy Proxy => RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance);
        #endregion
        #region Methods
        /// <summary>
        /// Returns false without sending anything while another request is pending on this link. On
        /// success the busy flag stays set, so later requests are refused until a
        /// DeviceOrLinkCommandStatus reply is accepted or the caller unregisters.
        /// </summary>
        internal bool RequestEnterOrExitAddressingModeCommand(Processor processor, byte linkNumber, DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit, ICommandReceiver controlToUpdate)
        {
            bool requestSucceeded = false;
            if (!this.IsAnyOtherCommandInProgress())
            {
                this.isAnyCommandInProgress = true;
                string errorDescription = string.Empty;
                Exception errorException = null;
                // Serial 0: this reply is not tied to one device, so ProcessCommand accepts it by
                // link and processor plus a serial of 0 or one already assigned to the link.
                this.SetExpectedParameters(processor, linkNumber, controlToUpdate, 0, new List<IncomingCommandType>() { IncomingCommandType.DeviceOrLinkCommandStatus });
                try
                {
                    DataTransferCommand enterOrExitAddressingModeCommand = DataTransferCommand.CreateDeviceLinkAddressingModeCommand(processor, this.expectedLinkNumber, this.expectedSerialNumber, enterOrExit);
                    // Subscribing before Execute means a reply that arrives while the command is
                    // still running is not missed.
                    this.RegisterForCommandReceivedEvent();
                    MessageResult responseMessage = enterOrExitAddressingModeCommand.Execute();
                    requestSucceeded = !responseMessage.Failed;

                    if (responseMessage.Failed)
                    {
                        errorDescription = "AddressingCommunicationsProcessor.RequestEnterOrExitAddressingModeCommand failed for link number " + linkNumber.ToString() + " of proc " + processor.Name;
                        if (responseMessage.MessageExceptions.Count > 0)
                        {
                            errorException = responseMessage.MessageExceptions[0];
                        }
                    }
                    return requestSucceeded;
                }
                catch (Exception e)
                {
                    requestSucceeded = false;
                    errorDescription = "AddressingCommunicationsProcessor.RequestEnterOrExitAddressingModeCommand experienced an exception for link number " + linkNumber.ToString() + " of proc " + processor.Name;
                    errorException = e;
                    return requestSucceeded;
                }
                finally
                {
                    // A non-empty description signals failure; only then is the busy flag cleared,
                    // since a successful request still waits for its reply.
                    if (!string.IsNullOrEmpty(errorDescription))
                    {
                        this.isAnyCommandInProgress = false;
                        Log.LogError(errorDescription);
                        if (errorException != null)
                        {
                            Log.LogError(errorException);
                        }
                    }
                    else
                    {
                        Log.LogInformation("AddressingCommunicationsProcessor.RequestEnterOrExitAddressingModeCommand succeeded for link number {LinkNumber} of proc {ProcessorName}", linkNumber, processor.Name);
                    }
                }
            }
            return requestSucceeded;
        }
        /// <summary>
        /// Resets the reply-matching state for a new request. It must run before the command is
        /// built, because the command reads expectedLinkNumber and expectedSerialNumber.
        /// </summary>
        private void SetExpectedParameters(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate, uint serialNumber, List<IncomingCommandType> incomingCommands)
        {
            this.assignedSerialNumbers.Clear();
            this.commandReceiver = controlToUpdate;
            // Example: project link 1 becomes 0; a link number of 0 wraps to 255 in the unchecked
            // byte cast.
            this.expectedLinkNumber = (byte)(linkNumber - 1); //link numbering from project files are 1-based while internally they are 0-based
            this.expectedProcessorNumber = processor.AddressOfProcessorInSystemOneBased - 1;
            this.expectedSerialNumber = serialNumber;
            this.incomingExpectedCommands = incomingCommands;
            // Compares against the one-based linkNumber argument. If no node matches, the
            // assigned-serial list stays empty and only the exact expected serial is accepted.
            var commandLinkToCheck = processor.GetLinkNodes().FirstOrDefault(linkNode => linkNode.LinkNodeInfo.LinkNodeInfoNumber == linkNumber);
            if (commandLinkToCheck != null)
            {
                this.assignedSerialNumbers.AddRange(commandLinkToCheck.LinkAssignedTo.GetAssignedActivatables().Select(obj => (uint)obj.SerialNumber));
            }
        }
        private void RegisterForCommandReceivedEvent()
        {
            // Removing first keeps exactly one handler attached however many requests are made, so
            // a reply is never handled twice.
            MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
            MonitorClient.GetInstance.CommandReceived += GetInstance_CommandReceived;
            // The runtime server's incoming-command feed is subscribed only in online mode;
            // otherwise replies come only through CommandReceived.
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                this.Proxy.GetIncomingCommandServer().Subscribe(MonitorClient.GetInstance);
            }
        }
        /// <summary>
        /// Clears all busy state unconditionally, which also abandons a request still waiting for
        /// its reply.
        /// </summary>
        public void UnregisterForCommandReceivedEvent()
        {
            this.isAnyCommandInProgress = false;
            this.isDeactivatingDevice = false;
            MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                this.Proxy.GetIncomingCommandServer().Unsubscribe(MonitorClient.GetInstance);
            }
        }

        public bool IsAnyOtherCommandInProgress()
        {
            return this.isAnyCommandInProgress;
        }

        /// <summary>
        /// Flash requests send only the identify command and do not subscribe for a reply.
        /// </summary>
        internal bool StartFlashingDevice(Processor processor, byte linkNumber, uint serialNumber)
        {
            return this.SetFlashStateOnorOff(processor, linkNumber, serialNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.On);
        }

        internal bool StopFlashingDevice(Processor processor, byte linkNumber, uint serialNumber)
        {
            return this.SetFlashStateOnorOff(processor, linkNumber, serialNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.Off);
        }

        private bool SetFlashStateOnorOff(Processor processor, byte linkNumber, uint serialNumber, DeviceSetIdentifyStateCommand.SetIdentifyState startOrStopFlash)
        {
            bool requestSucceeded = false;
            if (!this.IsAnyOtherCommandInProgress())
            {
                this.isAnyCommandInProgress = true;
                string errorDescription = string.Empty;
                Exception errorException = null;
                try
                {
                    // The link number is converted here rather than through SetExpectedParameters,
                    // so the reply-matching state is left as it was.
                    DataTransferCommand setFlashOnCommand = DataTransferCommand.CreateDeviceSetIdentifyStateCommand(processor, (byte)(linkNumber - 1), serialNumber, startOrStopFlash);
                    MessageResult responseMessage = setFlashOnCommand.Execute();
                    requestSucceeded = !responseMessage.Failed;
                    if (responseMessage.Failed)
                    {
                        errorDescription = "AddressingCommunicationsProcessor.SetIdentifyStateOnorOff failed for link number " + linkNumber.ToString() + " of proc " + processor.Name;
                        if (responseMessage.MessageExceptions.Count > 0)
                        {
                            errorException = responseMessage.MessageExceptions[0];
                        }
                    }

                    return requestSucceeded;
                }
                catch (Exception e)
                {
                    requestSucceeded = false;
                    errorDescription = "AddressingCommunicationsProcessor.SetIdentifyStateOnorOff experienced an exception for link number " + linkNumber.ToString() + " of proc " + processor.Name;
                    errorException = e;
                    return requestSucceeded;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(errorDescription))
                    {
                        Log.LogError(errorDescription);
                        if (errorException != null)
                        {
                            Log.LogError(errorException);
                        }
                    }
                    else
                    {
                        Log.LogInformation("AddressingCommunicationsProcessor.SetIdentifyStateOnorOff succeeded for link number {LinkNumber} of proc {ProcessorName}", linkNumber, processor.Name);
                    }
                    // Cleared on every path, success or failure, since nothing waits for a reply
                    // to a flash.
                    this.isAnyCommandInProgress = false;
                }
            }
            return requestSucceeded;
        }

        /// <summary>
        /// Sends a link-address assignment for one device, treating a linkAddress of 255 as
        /// deactivation. Like the addressing-mode request, it leaves the busy flag set on success
        /// until a matching reply arrives or the caller unregisters.
        /// </summary>
        internal bool AssignOrUnassignDevice(Processor processor, byte linkNumber, uint serialNumber, byte linkAddress, IActivatableObject device, ICommandReceiver controlToUpdate)
        {
            bool requestSucceeded = false;
            if (!this.IsAnyOtherCommandInProgress())
            {
                this.isAnyCommandInProgress = true;
                this.SetExpectedParameters(processor, linkNumber, controlToUpdate, serialNumber, new List<IncomingCommandType>() { IncomingCommandType.DeviceOrLinkCommandStatus });
                try
                {
                    byte deviceType = 255;// not needed for assigning/deactivating
                    DataTransferCommand assignOrUnassignDeviceCommand = DataTransferCommand.CreateDeviceAssignLinkAddressCommand(processor, this.expectedLinkNumber, serialNumber, device, linkAddress, deviceType);
                    // A null command means no command could be built for this device; nothing is
                    // sent and false is returned.
                    if (assignOrUnassignDeviceCommand == null)
                    {
                        Log.LogInformation("Could not send command to processor for unrecognized device: {SerialNumber}", device.SerialNumber);
                        requestSucceeded = false;
                    }
                    else
                    {
                        // Set before subscribing, so a reply that arrives during Execute is
                        // already checked with the strict deactivation rule.
                        this.isDeactivatingDevice = linkAddress == 255;
                        this.RegisterForCommandReceivedEvent();
                        MessageResult responseMessage = assignOrUnassignDeviceCommand.Execute();
                        requestSucceeded = !responseMessage.Failed;
                        if (responseMessage.Failed)
                        {
                            foreach (Exception exception in responseMessage.MessageExceptions)
                            {
                                Log.LogError(exception);
                            }
                            // Both flags are reset on failure so the link can take the next
                            // request.
                            this.isAnyCommandInProgress = false;
                            this.isDeactivatingDevice = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    requestSucceeded = false;
                    this.isAnyCommandInProgress = false;
                    this.isDeactivatingDevice = false;
                    Log.LogError(e);
                }
            }
            return requestSucceeded;
        }
        /// <summary>
        /// Neither checks nor sets the busy flag and does not subscribe for replies, so it can run
        /// while another request awaits its reply.
        /// </summary>
        internal bool RequestGoToLevelCommand(ProjectDomainObjectBase device, double level)
        {
            bool requestSucceeded = false;


            string errorDescription = string.Empty;
            Exception errorException = null;
            try
            {
                DataTransferCommand setLampCommand = DataTransferCommand.CreateGoToLoadStateCommand(device, Utilities.CalculateProcessorLevel(level), 0, 0, null, null, null, null, null);
                MessageResult responseMessage = setLampCommand.Execute();
                // Blocks the calling thread for the configured delay after every send, failed or
                // not, which spaces out consecutive level commands.
                Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
                requestSucceeded = !responseMessage.Failed;

                if (responseMessage.Failed)
                {
                    errorDescription = "AddressingCommunicationsProcessor.RequestGoToLevelCommand failed.";
                    if (responseMessage.MessageExceptions.Count > 0)
                    {
                        errorException = responseMessage.MessageExceptions[0];
                    }
                }
                return requestSucceeded;
            }
            catch (Exception e)
            {
                requestSucceeded = false;
                errorDescription = "AddressingCommunicationsProcessor.RequestGoToLevelCommand experienced an exception.";
                errorException = e;
                return requestSucceeded;
            }
            finally
            {
                // Unlike the other requests, success is not logged.
                if (!string.IsNullOrEmpty(errorDescription))
                {
                    Log.LogError(errorDescription);
                    if (errorException != null)
                    {
                        Log.LogError(errorException);
                    }
                }
            }
        }

        /// <summary>
        /// Handle simulated events for software test tool as well as real event from runtime.
        /// Runtime and software test tool will send up the command only, and emit the event here.
        /// </summary>
        private void GetInstance_CommandReceived(Belridor.Gulliver.Infrastructure.ClientServerFramework.IMonitorObserver sender, IncomingCommandEventArgs args)
        {
            IncomingCommandValue acceptedIncomingCommand = null;
            // With no control to notify there is nothing to wait for, so the busy state is dropped
            // and the batch is ignored.
            if (this.commandReceiver == null)
            {
                isAnyCommandInProgress = false;
                this.isDeactivatingDevice = false;
                return;
            }
            IncomingCommandValue[] commandsArray = args.Values.ToArray();
            foreach (IncomingCommandValue command in commandsArray)
            {
                // The type is checked first, so ProcessCommand runs only for expected reply types.
                // Every matching value in a batch is forwarded, and the busy flags are cleared on
                // the first one.
                if (this.incomingExpectedCommands.Contains(command.IncomingCommandIdentifier.IncomingCommandType) && this.ProcessCommand(command))
                {
                    this.isAnyCommandInProgress = false;
                    this.isDeactivatingDevice = false;
                    acceptedIncomingCommand = command;
                    AsynchronouslyAdviseTheGUIToProcessTheCommand(acceptedIncomingCommand, this.commandReceiver);
                }
            }
        }
        /// <summary>
        /// BeginInvoke posts the reply to the control's thread without making the monitor thread
        /// wait. When InvokeRequired is false, nothing is forwarded.
        /// </summary>
        private void AsynchronouslyAdviseTheGUIToProcessTheCommand(IncomingCommandValue command, ICommandReceiver receiver)
        {
            if (receiver.InvokeRequired)
            {
                receiver.BeginInvoke(new CommandReceivedMethod(receiver.CommandReceived), new object[2] { command, null });
            }
        }

        /// <summary>
        /// Decides whether a reply belongs to the pending request. Link and processor numbers must
        /// both be present and equal the expected zero-based values, and any conversion error
        /// counts as no match.
        /// </summary>
        private bool ProcessCommand(IncomingCommandValue command)
        {
            bool commandRecognized = false;
            uint incomingProcessorNumber = uint.MaxValue;
            // A reply without a serial keeps 0, which matches the serial 0 set for addressing-mode
            // requests.
            uint incomingSerialNumber = 0;
            try
            {
                if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber)
                    && command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber))
                {
                    var incomingLinkNumber = Convert.ToByte(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
                    incomingProcessorNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber));
                    if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice))
                    {
                        incomingSerialNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice));
                    }
                    // Example: project link 2 on the processor at one-based address 3 expects link
                    // 1 and processor 2 in the reply.
                    if (incomingLinkNumber == this.expectedLinkNumber && incomingProcessorNumber == this.expectedProcessorNumber)//if the expected serial number matches the sent serial number then replay is for the corresponding command or if serial number is not send (ETS and other native app) and is assigned to link node then response is for corresponding command
                    {
                        // Deactivation accepts only the exact serial. Otherwise a reply also
                        // matches when its serial was on the link when the request started; for
                        // example, expected 0 and incoming 1234 are accepted if 1234 was assigned.
                        commandRecognized = this.isDeactivatingDevice ? this.expectedSerialNumber == incomingSerialNumber
                                            : this.expectedSerialNumber == incomingSerialNumber || this.assignedSerialNumbers.Contains(incomingSerialNumber);
                    }
                }
            }
            catch (Exception e)
            {
                commandRecognized = false;
                Log.LogError(e);
            }
            //if the command is failure command then command accepted value should be false
            if (commandRecognized && command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus && command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.IsDeveloperReport))
            {
                try
                {
                    if (Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.IsDeveloperReport)) == 1)
                    {
                        commandRecognized = false;
                    }
                }
                catch (Exception e)
                {
                    commandRecognized = false;
                    Log.LogError(e);
                }
            }
            return commandRecognized;
        }
        #endregion
    }
    #endregion
}
