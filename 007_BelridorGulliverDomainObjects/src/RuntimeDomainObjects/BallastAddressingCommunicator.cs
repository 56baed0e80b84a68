/*
 * Runs one loop's ballast-addressing session with its controlling processor. Each request is built
 * by DataTransferCommand, executed, and followed by the configured DelayBetweenCommands pause.
 * Requests that expect a reply first record "expectancy" fields under lockObject. Incoming
 * MonitorClient.CommandReceived events are matched against those fields, the matched reply clears
 * them, and the reply is dispatched on currentAddressingCommandMode to a handler that reports to
 * the IBallastAddressingCallback. A repeating keep-alive timer resends an activation-refresh
 * request, tracked by a separate set of refresh expectancy fields so it never disturbs a pending
 * sequential reply. The usual order of calls is CreateNew, EnterAddressingMode, initialize, status
 * request, assign or unassign, finalize, an Idle request to leave, and StopProcessingCommands at
 * the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

[BelridorLogging]
public class BallastAddressingCommunicator
{
    /// <summary>
    /// Receives every reply outcome. It is set by EnterAddressingMode,
    /// RequestEnterOrExitAddressingModeCommand and ChangeReceiver. The initialize, status, finalize
    /// and assign paths call it directly, so one of those setters must run before those requests
    /// are sent.
    /// </summary>
    private IBallastAddressingCallback ballastAddressingCallback;

    //Incoming command params
    private IncomingCommandType commandTypeExpected;

    /// <summary>
    /// Together with commandTypeExpected and linkNumberExpected, these are what ProcessCommand
    /// compares a reply against. A null serial or component number means that field is not checked.
    /// </summary>
    private uint processorNumberExpected;
    private uint? serialNumberExpected;
    private ushort? componentNumberExpected;
    /// <summary>
    /// True from SetExpectancyParameters until a matching reply or a failed send clears it.
    /// IsCommandInProgress exposes this value.
    /// </summary>
    private bool expectancyParametersSet;

    //Helper variables
    private LinkNode linkNode;

    //constants
    private const ushort HighEndOutputLevel = 0xFEFF;

    /// <summary>
    /// The three output levels are sent unchanged as the level of the output-level command by the
    /// SendBallastsToHighEnd, SendBallastsToLowEnd and SendBallastsToOff overloads.
    /// </summary>
    private const ushort LowEndOutputLevel = 0x0001;
    private const ushort OffOutputLevel = 0x0000;
    /// <summary>
    /// Guards both the sequential and the refresh expectancy fields. Request methods write them on
    /// the caller's thread, while the CommandReceived handler reads them on the event thread.
    /// </summary>
    private object lockObject = new object();
    /// <summary>
    /// 0xFF is also the value ClearExpectancyParameters restores, so when nothing is pending a
    /// reply only matches if it reports link 255.
    /// </summary>
    private byte linkNumberExpected = 0xFF;

    /// <summary>
    /// Recorded by EnterAddressingMode. Only InitializeAllDevices makes the present-status reply
    /// run UpdateAddressMap.
    /// </summary>
    private DevOrLinkInitializeCommand.InitializeState initializeBallastState;
    /// <summary>
    /// Chooses which handler receives the next matched sequential reply. Each request sets it
    /// before sending, so setting it after Execute could route a fast reply to the wrong handler.
    /// </summary>
    private CurrentAddressingCommandMode currentAddressingCommandMode;

    /// <summary>
    /// Assigned only in EnterAddressingMode. UpdateAddressMap reads it, so an all-devices status
    /// reply must not arrive before EnterAddressingMode has run.
    /// </summary>
    private EnclosureDevice deviceForSelectedLoop;

    /// <summary>
    /// All four lists are indexed by ballast position on the loop, starting at 0. A present-status
    /// reply replaces the first two, UnaddressedBallasts is rebuilt from them each time, and
    /// UpdateAddressMap appends one MIA entry per position.
    /// </summary>
    private List<bool> addressedBallasts; // Questionable name - says if there is a ballast at this index
    private List<bool> totalBallastsOnLoop; // Says whether ballast was ever detected at this index?
    private List<bool> miaBallasts; // Says whether a known ballast is not at this index
    private List<bool> unaddressedBallasts; // Says whether we have a ballast at this index but do not have an address yet

    /// <summary>
    /// Serialises Start, Stop and Dispose of keepActivationAliveTimer, whose Elapsed event runs on
    /// a thread-pool thread.
    /// </summary>
    private object timerLock = new object();

    private const ParameterTypeInIncomingCommandParametersDictionary incomingCommandStatus = ParameterTypeInIncomingCommandParametersDictionary.Status;
    /// <summary>
    /// Passed as the new component number to remove a ballast's address.
    /// RequestChangeComponentNumberOfDevice forwards this value unchanged instead of adding the
    /// link offset to it.
    /// </summary>
    private readonly ushort ComponentNumberToUnAssignBallast = 0xFFFF;
    private System.Threading.Timer commandSentToProcessorTimer;
    /// <summary>
    /// Set when an enter-addressing reply carries status 3 with error code 1. The Idle reply that
    /// follows then restarts activation through StartActivation instead of reporting an exit to the
    /// callback.
    /// </summary>
    private bool isEnterAddressinModeFailedDueToIdleState;

    //activationAlive
    System.Timers.Timer keepActivationAliveTimer;

    /// <summary>
    /// 540000 ms is nine minutes. System.Timers.Timer has AutoReset true by default, so the refresh
    /// repeats at this interval until the timer is stopped.
    /// </summary>
    private const int EnterActivationModeResedTime = 540000;

    /// <summary>
    /// While true, each incoming event is also checked against the refresh expectancy.
    /// ClearExpectancyParametersForRefreshCommand and the refresh reply handler set it back to
    /// false.
    /// </summary>
    private bool ballastRefreshCommandSend;
    /// <summary>
    /// Kept apart from the sequential expectancy so a keep-alive reply can be recognised without
    /// overwriting or consuming the reply an addressing step is waiting for.
    /// </summary>
    private byte refreshCmdLinkNumberExpected;
    private uint? refreshCmdSerialNumberExpected;
    private uint refreshCmdProcessorNumberExpected;

    #region Private Support Functions

    /// <summary>
    /// The keep-alive timer is created here but not started. StartActivationRefreshTimer starts it
    /// when Active or refresh mode is requested.
    /// </summary>
    private BallastAddressingCommunicator()
    {
        //when the timer elapsed method to ensure that ballast communication will be in activated mode
        keepActivationAliveTimer = new System.Timers.Timer(EnterActivationModeResedTime);
        keepActivationAliveTimer.Elapsed += OnTimerElapsedKeepUpTheActivationConnectionTimer;
    }

    /// <summary>
    /// Runs on a thread-pool thread. It raises the flag so incoming events get checked for the
    /// refresh reply, then sends the refresh request, which also records the refresh expectancy.
    /// </summary>
    private void OnTimerElapsedKeepUpTheActivationConnectionTimer(Object sender, ElapsedEventArgs e)
    {
        ballastRefreshCommandSend = true;
        RequestAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.BallastCommunicationEnterActivationRefreshMode);
    }

    /// <summary>
    /// Resolved from the singleton on every access; no proxy is cached on the instance.
    /// </summary>
    private RuntimeServerProxy.RuntimeServerProxy Proxy => RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance);

    /// <summary>
    /// Symphony Designer indexes at 0, which is what the processor uses.
    /// Symphony Maestro indexes at 1.
    /// This property changes the index to be zero based or one based.
    /// It should also take into account the ballast offset.
    /// </summary>
    public int ComponentNumberForFirstSwitchLegControllerOnLink
    {
        // Subtracts one from the link info value, for example 65 becomes 64. It returns 0 when
        // LinkNode or its info is null. The command methods add the raw info value instead.
        get
        {
            var componentNumberForFirstSwitchLegControllerOnLink = 0;
            if (LinkNode != null && LinkNode.LinkNodeInfo != null)
            {
                var componentNumber = LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink;
                const uint IncrementToZeroBased = 1;
                componentNumberForFirstSwitchLegControllerOnLink = (int) (componentNumber - IncrementToZeroBased);
            }

            return componentNumberForFirstSwitchLegControllerOnLink;
        }
    }

    public CurrentAddressingCommandMode CurrentAddressingCommandMode => currentAddressingCommandMode;

    public LinkNode LinkNode => linkNode;

    public List<bool> AddressedBallasts
    {
        get => addressedBallasts;
        private set => addressedBallasts = value;
    }

    public List<bool> TotalBallastsOnLoop
    {
        get => totalBallastsOnLoop;
        private set => totalBallastsOnLoop = value;
    }

    /// <summary>
    /// Created empty on first read, so callers never get null here. AddressedBallasts and
    /// TotalBallastsOnLoop stay null until the first present-status reply.
    /// </summary>
    public List<bool> MIABallasts
    {
        get
        {
            if(miaBallasts == null)
            {
                miaBallasts = new List<bool>();
            }
            return miaBallasts;
        }
        private set => miaBallasts = value;
    }

    public List<bool> UnaddressedBallasts
    {
        get
        {
            if (unaddressedBallasts == null)
            {
                unaddressedBallasts = new List<bool>();
            }
            return unaddressedBallasts;
        }
        private set => unaddressedBallasts = value;
    }

    static Microsoft.Extensions.Logging.ILogger<BallastAddressingCommunicator> Log => BelridorLogging<BallastAddressingCommunicator>.Log;

    #endregion Private Support Functions

    #region Structors

    /// <summary>
    /// The only way to build an instance. linkNode is the loop node, and every command method casts
    /// its BelridorParent to EnclosureDevice.
    /// </summary>
    internal static BallastAddressingCommunicator CreateNew(LinkNode linkNode)
    {
        var communicator = new BallastAddressingCommunicator {linkNode = linkNode};
        return communicator;
    }

    #endregion Structors

    #region Helper Functions (Private)

    /// <summary>
    /// Callers run this before Execute, so a reply raised while the command is still being sent
    /// already finds the fields in place. Taking lockObject keeps the five fields consistent for
    /// ProcessSequencialCommandReceived.
    /// </summary>
    private void SetExpectancyParameters(IncomingCommandType typeExpected, byte linkNumber, uint processorNumber, uint? serialNumber, ushort? componentNumber)
    {
        lock (lockObject)
        {
            commandTypeExpected = typeExpected;
            linkNumberExpected = linkNumber;
            serialNumberExpected = serialNumber;
            componentNumberExpected = componentNumber;
            processorNumberExpected = processorNumber;

            expectancyParametersSet = true;
        }
    }

    /// <summary>
    /// Does not raise ballastRefreshCommandSend. The timer handler sets that flag before the
    /// request is sent.
    /// </summary>
    private void SetExpectancyparametersForRefreshCommand(byte linkNumber, uint processorNumber, uint? serialNumber)
    {
        lock (lockObject)
        {
            refreshCmdLinkNumberExpected = linkNumber;
            refreshCmdProcessorNumberExpected = processorNumber;
            refreshCmdSerialNumberExpected = serialNumber;
        }
    }

    /// <summary>
    /// Also drops ballastRefreshCommandSend, so GetInstance_CommandReceived stops checking incoming
    /// events for a refresh reply.
    /// </summary>
    private void ClearExpectancyParametersForRefreshCommand()
    {
        lock (lockObject)
        {
            ballastRefreshCommandSend = false;
            refreshCmdLinkNumberExpected = 0xFF;
            refreshCmdProcessorNumberExpected = 0;
            refreshCmdSerialNumberExpected = null;
        }
    }

    /// <summary>
    /// Does nothing when no expectancy is set. Otherwise it restores the same "nothing pending"
    /// values the fields start with, so ProcessCommand no longer matches the earlier request.
    /// </summary>
    private void ClearExpectancyParameters()
    {
        lock (lockObject)
        {
            if (expectancyParametersSet)
            {
                expectancyParametersSet = false;
                commandTypeExpected = 0;
                processorNumberExpected = 0;
                linkNumberExpected = 0xFF;
                serialNumberExpected = null;
                componentNumberExpected = null;
            }
        }
    }

    /// <summary>
    /// Takes a one-based link number and sends it zero-based. componentNumber is either the
    /// all-devices component or one ballast's component. No expectancy is set, so any reply is not
    /// dispatched, and the result only says whether the send succeeded.
    /// </summary>
    private static bool SetBallastFlashingOnOrOff(Processor processor, byte linkNumber, EnclosureDevice device, ushort componentNumber, DeviceSetIdentifyStateCommand.SetIdentifyState flashingOrNotFlashing)
    {
        uint serialNumber = 0;
        var success = false;
        var exceptionMessage = String.Empty;
        Exception exception = null;
        // Link numbers are zero based for the processor...
        linkNumber--;
        try
        {
            serialNumber = device.SerialNumber;

            var deviceSetIdentifyStateCommand = DataTransferCommand.CreateDeviceSetIdentifyStateCommand(processor, linkNumber, serialNumber, componentNumber, flashingOrNotFlashing);
            var results = deviceSetIdentifyStateCommand.Execute();
            // Every send in this class is followed by this blocking pause, which spaces
            // consecutive commands to the processor on the calling thread.
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if(results.Failed)
            {
                exceptionMessage = "AddressingCommunicationsManager.SetBallastFlashingOnOrOff failed.";
                if(results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch(Exception exc)
        {
            success = false;
            exceptionMessage = "AddressingCommunicationsManager.SetBallastFlashingOnOrOff experienced an exception.";
            exception = exc;
        }
        finally
        {
            // Logging happens in finally, but only when a failure message was set. The first
            // message exception, or the caught exception, is logged after it.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                Log.LogError(exceptionMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Method allows you to query device propriety.
    /// This is prototype for discussion
    /// </summary>
    /// <param name="componentNumber">Ballast address</param>
    /// <param name="ballastCommandType">Type of query - details can be found in DeviceCommandFramework.DataTransferMessageBuilderCommand</param>
    /// <returns>true if request is sent successfully</returns>
    public bool QueryBallastProperty(ushort componentNumber, BallastCommandType ballastCommandType)
    {
        // The processor link is the controlling link node number minus one, while the loop link is
        // the loop node number minus two, so loop node 3 becomes loop link 1. The property value
        // comes back later through HandleQueryingBallastPropertyCommandResponse, not as this
        // return value.
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = (byte) (bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber - 1);
        var daliLinkNumber = (byte) (linkNode.LinkNodeInfo.LinkNodeInfoNumber - 2);
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        // Set before sending so the matched QueryBallastPropertyResponse reply is routed to the
        // property-query handler.
        currentAddressingCommandMode = CurrentAddressingCommandMode.QueryDevicePropertyCommand;
        try
        {
            serialNumber = bigDaliDevice.SerialNumber;

            // The reply is matched on the loop link number rather than the processor link, and on
            // the enclosure serial. The component is not checked.
            SetExpectancyParameters(IncomingCommandType.QueryBallastPropertyResponse, daliLinkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, null);
            var queryBallastProperty = DataTransferCommand.CreateQueryBallastPropertyCommand(processor, linkNumber, daliLinkNumber, serialNumber, componentNumber, ballastCommandType);
            var results = queryBallastProperty.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.QueryBallastProperty failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.QueryBallastProperty experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Method allows you to query device propriety.
    /// This is prototype for discussion
    /// </summary>
    /// <param name="commandCode">10 bit command code: bits 0-6 are address bits 7-9 are opcode</param>
    /// <returns>true if request is sent successfully</returns>
    public bool QueryBallastProperty(ushort commandCode)
    {
        // Same flow as the overload above, except that a raw command code goes to the builder
        // instead of a component number and command type.
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = (byte) (bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber - 1);
        var daliLinkNumber = (byte) (linkNode.LinkNodeInfo.LinkNodeInfoNumber - 2);
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        currentAddressingCommandMode = CurrentAddressingCommandMode.QueryDevicePropertyCommand;
        try
        {
            serialNumber = bigDaliDevice.SerialNumber;

            SetExpectancyParameters(IncomingCommandType.QueryBallastPropertyResponse, daliLinkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, null);
            var queryBallastProperty = DataTransferCommand.CreateQueryBallastPropertyCommand(processor, linkNumber, daliLinkNumber, serialNumber, commandCode);
            var results = queryBallastProperty.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.QueryBallastProperty failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.QueryBallastProperty experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Two commands in order: first the value goes into the data transfer register, then the
    /// set-property command is sent, and only if the first one succeeded. Success reflects
    /// whichever command ran last. No expectancy is set, so any reply is not dispatched even though
    /// the mode is changed.
    /// </summary>
    public bool SetBallastProperty(ushort componentNumber, BallastCommandType ballastCommandType, ushort propertyValue)
    {
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = (byte) (bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber - 1);
        // Convert.ToByte runs before the try, so a loop node number above 255 throws
        // OverflowException to the caller instead of being logged here.
        var daliLinkNumber = Convert.ToByte(linkNode.LinkNodeInfo.LinkNodeInfoNumber);
        daliLinkNumber -= 2;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        currentAddressingCommandMode = CurrentAddressingCommandMode.SetDevicePropertyCommand;
        try
        {
            serialNumber = bigDaliDevice.SerialNumber;
            // Only the low byte of propertyValue is sent: for example 300 (0x012C) goes out as 44
            // (0x2C).
            var sendDevCreateCommand = DataTransferCommand.CreateSetDaliDTRCommand(processor, linkNumber, daliLinkNumber, serialNumber, (byte) propertyValue);
            var results = sendDevCreateCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            if (!results.Failed)
            {
                var sendDevLogCommand = DataTransferCommand.CreateSetBallastPropertyCommand(processor, linkNumber, daliLinkNumber, serialNumber, componentNumber, ballastCommandType);
                results = sendDevLogCommand.Execute();
                Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            }
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.SetBallastProperty failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.SetBallastProperty experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// The component is index plus the raw first-switch-leg value from link info, for example index
    /// 0 with info 65 gives 65. The one-based link number is made zero-based inside
    /// SendBallastsToLevel.
    /// </summary>
    public bool SendBallastsToLevelAddressingImprovements(ushort levelValue, ushort componentNumber)
    {
        var bigDaliDevice = (EnclosureDevice)linkNode.BelridorParent;
        var processor = (Processor)bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        var newComponentNumber = (ushort)(componentNumber + this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink);

        return SendBallastsToLevel(processor, linkNumber, bigDaliDevice, newComponentNumber, levelValue);
    }

    /// <summary>
    /// Sends one pre-built command code with a frequency byte. The SendBallastsToLevel(level,
    /// component) overload packs its code and passes the Arc set type through here.
    /// </summary>
    public bool SetBallastProperty(ushort ballastCommandCode, byte commandFrequency)
    {
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = (byte) (bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber - 1);
        var daliLinkNumber = Convert.ToByte(linkNode.LinkNodeInfo.LinkNodeInfoNumber);
        daliLinkNumber -= 2;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        currentAddressingCommandMode = CurrentAddressingCommandMode.SetDevicePropertyCommand;
        try
        {
            serialNumber = bigDaliDevice.SerialNumber;

            var sendDevLogCommand = DataTransferCommand.CreateSetBallastPropertyCommand(processor, linkNumber, daliLinkNumber, serialNumber, ballastCommandCode, commandFrequency);
            var results = sendDevLogCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.SetBallastProperty failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.SetBallastProperty experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// linkNumber arrives one-based from the public callers. The level command is fire-and-forget:
    /// no expectancy is recorded and the result only reflects the send.
    /// </summary>
    private static bool SendBallastsToLevel(Processor processor, byte linkNumber, EnclosureDevice device, ushort componentNumber, ushort level)
    {
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        // Link Number goes from 0-15 on the processor
        linkNumber--;

        try
        {
            serialNumber = device.SerialNumber;

            var ballastsToLevelsCommand = DataTransferCommand.CreateDeviceSetOutputLevelCommand(processor, linkNumber, serialNumber, componentNumber, level);
            var results = ballastsToLevelsCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.SendBallastsToLevel failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.SendBallastsToLevel experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Processes the refresh command.
    /// This method is real-time responsive and needs to just check that the command is for us and move on quickly.
    /// </summary>
    /// <param name="command">IncomingCommandValue</param>
    /// <returns>boolean </returns>
    private bool ProcessRefreshCommand(IncomingCommandValue command)
    {
        var result = false; //this variable tells that the command meets all critreria
        var processorNumber = uint.MaxValue;
        try
        {
            if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber))
            {
                var linkNumber = Convert.ToByte(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
                processorNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber));
                result = (linkNumber == refreshCmdLinkNumberExpected && processorNumber == refreshCmdProcessorNumberExpected);
                if (result && refreshCmdSerialNumberExpected != null)
                {
                    if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice))
                    {
                        var serialNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice));
                        result = (serialNumber == refreshCmdSerialNumberExpected);
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            else
            {
                result = false;
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Called under lockObject for commands whose type already equals commandTypeExpected. Link and
    /// processor must match, and serial and component (read from the ComponentNumber parameter) must also
    /// match when expected. Any conversion failure counts as no match.
    /// </summary>
    private bool ProcessCommand(IncomingCommandValue command)
    {
        var result = false; //this variable tells that the command meets all critreria
        var processorNumber = uint.MaxValue;
        try
        {
            if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber))
            {
                var linkNumber = Convert.ToByte(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
                processorNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber));
                result = (linkNumber == linkNumberExpected && processorNumber == processorNumberExpected);
                if (result)
                {
                    if (serialNumberExpected != null)
                    {
                        if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice))
                        {
                            var serialNumber = Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice));
                            result = (serialNumber == serialNumberExpected);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    if (result && componentNumberExpected != null)
                    {
                        if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ComponentNumber))
                        {
                            var componentNumber = Convert.ToUInt16(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ComponentNumber));
                            result = (componentNumber == componentNumberExpected);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
        }
        catch
        {
            result = false;
        }
        if (!result)
        {
            return false;
        }
        // The command should be ignored if it contains the status class 'In Progress'
        if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus && command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status) && Convert.ToUInt32(command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status)) == 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the first domain's emergency-test timeclock back to Batch. Entering Active mode
    /// disables it; this is its counterpart, run after an Idle request on DALI enclosure types. The
    /// command result is not checked.
    /// </summary>
    private void EnableDaliEmergencyTestSystemTimeclock()
    {
        var daliEmergencyTestingSystemTimeClock = Project.Fetch().GetDomains().ElementAt(0).DaliEmergencyTestingSystemTimeclock;
        if (daliEmergencyTestingSystemTimeClock != null)
        {
            var loadShedEnableCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand(daliEmergencyTestingSystemTimeClock, TimeclockEnableStateEnum.Batch);
            loadShedEnableCommand.Execute();
        }
    }

    private void HandleCommandSentToProcessorTimeout(object obj)
    {
    }

    /// <summary>
    /// With status 3 and error code 1, the callback is skipped and an Idle request is sent instead.
    /// Its reply reaches HandleExitAddressingModeCommandResponse, which re-sends Active. All other
    /// replies that carry Status go to the callback unchanged.
    /// </summary>
    private void HandleEnterAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            var statusMessage = Convert.ToString(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Data));
            var isResponseValid = true;
            if (status == 3)
            {
                DisposeTimerAndStopWaitingForResponse();
                // The direct (byte) cast needs the Description parameter to be boxed as a byte.
                var isAddressingModeNumberIsZero = (byte) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Description) == 1;
                if (isAddressingModeNumberIsZero)
                {
                    isEnterAddressinModeFailedDueToIdleState = true;
                    // The dispatcher has already cleared the previous expectancy, so the
                    // expectancy and EndAddressingMode mode set by this Idle request are what the
                    // next reply is matched against.
                    RequestAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.Idle);
                    isResponseValid = false;
                }
            }
            if (ballastAddressingCallback != null && isResponseValid)
            {
                var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
                ballastAddressingCallback.ProcessEnterAddressingModeResponse(commandDictionary);
            }
        }
    }

    /// <summary>
    /// A Rejected reply stops the refresh wait, and error code 15 additionally requests Idle, which
    /// replaces any pending sequential mode and expectancy with the exit request. A Received reply
    /// calls StartActivationRefreshTimer. Other statuses only leave the refresh flag as it was.
    /// </summary>
    private void HandleRefreshActivationCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var commandStatus = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            switch (commandStatus)
            {
                case DeviceOrLinkCommandStatusCommand.Status.Rejected:
                    ballastRefreshCommandSend = false;
                    DisposeTimerAndStopWaitingForResponse();
                    var errorCode = (byte) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Description);
                    if (errorCode == 15)
                    {
                        RequestAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.Idle);
                    }
                    break;
                case DeviceOrLinkCommandStatusCommand.Status.Received:
                    ballastRefreshCommandSend = false;
                    StartActivationRefreshTimer();
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the mode to Unknown at once. When Status is present it unsubscribes from
    /// CommandReceived. If the exit followed an enter that failed with the idle error, status 0
    /// re-sends Active, which subscribes again; otherwise the callback is told of the exit.
    /// </summary>
    private void HandleExitAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
    {
        DisposeTimerAndStopWaitingForResponse();
        currentAddressingCommandMode = CurrentAddressingCommandMode.Unknown;
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
            if (status == 0 && isEnterAddressinModeFailedDueToIdleState)
            {
                StartActivation();
                isEnterAddressinModeFailedDueToIdleState = false;
            }
            else
            {
                if (ballastAddressingCallback != null)
                {
                    var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
                    ballastAddressingCallback.ProcessExitAddressingResponse(commandDictionary);
                }
            }
        }
    }

    /// <summary>
    /// Goes through RequestEnterOrExitAddressingModeCommand with the current callback, so the
    /// receiver stays the same.
    /// </summary>
    private void StartActivation()
    {
        currentAddressingCommandMode = CurrentAddressingCommandMode.StartAddressingMode;
        RequestEnterOrExitAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.Active, ballastAddressingCallback);
    }

    /// <summary>
    /// The request sets the same mode again and records a DeviceComponentPresent expectancy, so the
    /// reply is handled by HandleQueryingCurrentAddressStatusCommandResponse.
    /// </summary>
    private void QueryCurrentStatusOfBallasts(IBallastAddressingCallback receiver)
    {
        currentAddressingCommandMode = CurrentAddressingCommandMode.DeviceOrLinkPresentStatusRequest;
        // Still have to go grab the total ballasts info and subsequently the status
        RequestNumberOfAddressedAndUnaddressedDevices();
    }

    /// <summary>
    /// On status 0 the present-status request is sent before the callback runs, so its expectancy
    /// is already in place. The callback receives the initialize reply whatever its status.
    /// </summary>
    private void HandleInitialiseAddressingCommandResponse(IncomingCommandValue incomingCommand)
    {
        DisposeTimerAndStopWaitingForResponse();
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            if (status == 0)
            {
                QueryCurrentStatusOfBallasts(ballastAddressingCallback);
            }
            var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
            ballastAddressingCallback.ProcessInitializeAddressingResponse(commandDictionary);
        }
    }

    /// <summary>
    /// The ComponentsPresent bytes fill TotalBallastsOnLoop and the ComponentsAddressed bytes fill AddressedBallasts;
    /// MIA is emptied only when both are present. If the reply lacks them, the lists from the
    /// previous reply are reused. Positions present but not addressed become unaddressed: total
    /// [T,T,F] with addressed [T,F,F] gives [F,T,F].
    /// </summary>
    private void HandleQueryingCurrentAddressStatusCommandResponse(IncomingCommandValue incomingCommand)
    {
        DisposeTimerAndStopWaitingForResponse();
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ComponentsPresent) && incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ComponentsAddressed))
        {
            TotalBallastsOnLoop = ConvertByteArrayToList((byte[]) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ComponentsPresent));
            AddressedBallasts = ConvertByteArrayToList((byte[]) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ComponentsAddressed));
            MIABallasts.Clear();
        }
        // Runs after the lists were replaced, so the MIA check and the unassigns work on the fresh
        // status.
        if (initializeBallastState == DevOrLinkInitializeCommand.InitializeState.InitializeAllDevices)
        {
            UpdateAddressMap();
        }
        
        // Update Unadressed List
        UnaddressedBallasts.Clear();
        for (var la = 0; la < TotalBallastsOnLoop.Count; la++)
        {
            // Indexes both lists by the same position, so the two byte arrays must produce lists
            // of equal length.
            UnaddressedBallasts.Add(totalBallastsOnLoop[la] && !addressedBallasts[la]);
        }

        // Maps the loop node to null when the status parameters were missing, which tells the
        // callback no fresh list was received.
        var DeviceAndUnaddressedBallastMap = new Dictionary<LinkNode, List<bool>>();
        
        if(incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ComponentsPresent) && incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ComponentsAddressed))
        {
            DeviceAndUnaddressedBallastMap.Add(LinkNode, UnaddressedBallasts);
        }
        else
        {
            DeviceAndUnaddressedBallastMap.Add(LinkNode, null);
        }

        ballastAddressingCallback.ProcessUnaddressedBallastsResponse(DeviceAndUnaddressedBallastMap);
    }

    /// <summary>
    /// Requests the enclosure's component state and polls for it every 10 ms, up to 12000 times,
    /// which is at least 120 seconds, blocking the event thread. If nothing arrives, the lists are
    /// left as they are.
    /// </summary>
    private void UpdateAddressMap()
    {
        //sending the request to get the ballast list details
        ((EnclosureDeviceRuntimeDomainObject)deviceForSelectedLoop.RuntimeDomainObject).ResetDeviceComponentState();
        ((EnclosureDeviceRuntimeDomainObject)deviceForSelectedLoop.RuntimeDomainObject).GetDeviceComponentState(default(CancellationToken));
        System.Collections.BitArray receivedBitArray = null;
        for (int la = 0, lb = 120 * 100; receivedBitArray == null && la < lb; la++)
        {
            receivedBitArray = ((EnclosureDeviceRuntimeDomainObject)deviceForSelectedLoop.RuntimeDomainObject).ProcessorDeviceComponentState;
            Thread.Sleep(10);
        }

        if (receivedBitArray != null)
        {
            // Bits are read starting at the raw first-switch-leg value. For example, with a value
            // of 64, position 0 reads bit 64 and position 1 reads bit 65.
            int lastAccessedBit = (ushort)LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink;
            for (int la = 0; la < totalBallastsOnLoop.Count; la++)
            {
                // An addressed position whose bit is clear is marked absent and unaddressed and
                // recorded as MIA. Every other position gets false, so MIA ends up the same length
                // as TotalBallastsOnLoop.
                if (receivedBitArray.Get(lastAccessedBit) == false && addressedBallasts[la])
                {
                    TotalBallastsOnLoop[la] = false;
                    AddressedBallasts[la] = false;

                    // NI-26432 - So we can trigger an unaddress...
                    MIABallasts.Add(true);
                }
                else
                {
                    MIABallasts.Add(false);
                }
                lastAccessedBit++;
            }

            for (int la = 0; la < TotalBallastsOnLoop.Count; la++)
            {
                // A position still addressed that no assigned non-owner link node claims, via
                // AddressOnLink minus one equal to the position, gets its address removed on the
                // device.
                if (AddressedBallasts[la] &&
                   LinkNode.LinkAssignedTo.GetAssignedLinkNodes().FirstOrDefault(p => !p.LinkNodeInfo.IsLinkOwner &&
                                                                                (p.AddressOnLink - 1) == la) == null)
                {
                    // Unknown has no case in the dispatcher, so the unassign replies are matched
                    // and cleared but reach no handler. Passing isReset true keeps
                    // RequestChangeComponentNumberOfDevice from replacing this mode.
                    currentAddressingCommandMode = CurrentAddressingCommandMode.Unknown;
                    if (RequestChangeComponentNumberOfDevice((ushort) la, ComponentNumberToUnAssignBallast, true))
                    {
                        AddressedBallasts[la] = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forwards the reply unchanged to the callback only when Status is present.
    /// </summary>
    private void HandleFinalizeAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
    {
        DisposeTimerAndStopWaitingForResponse();
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
            ballastAddressingCallback.ProcessFinalizeAddressingResponse(commandDictionary);
        }
    }

    /// <summary>
    /// Reads the last byte first and each byte's lowest bit first, producing eight entries per
    /// byte; an empty array gives an empty list. For [0x01, 0x80], entries 0 to 6 are false, 7 is
    /// true (from 0x80), and 8 is true (from 0x01).
    /// </summary>
    private List<bool> ConvertByteArrayToList(byte[] byteArray)
    {
        var list = new List<bool>();
        for (var la = byteArray.Length - 1; la >= 0; la--)
        {
            var byteValue = byteArray[la];
            list.Add((byteValue & 0x01) != 0);
            list.Add((byteValue & 0x02) != 0);
            list.Add((byteValue & 0x04) != 0);
            list.Add((byteValue & 0x08) != 0);
            list.Add((byteValue & 0x10) != 0);
            list.Add((byteValue & 0x20) != 0);
            list.Add((byteValue & 0x40) != 0);
            list.Add((byteValue & 0x80) != 0);
        }
        return list;
    }

    /// <summary>
    /// Run when Active is requested on DALI enclosure types, together with stopping all emergency
    /// tests. EnableDaliEmergencyTestSystemTimeclock reverses it on Idle.
    /// </summary>
    private void DisableDaliEmergencyTestSystemTimeclock()
    {
        var daliEmergencyTestingSystemTimeClock = Project.Fetch().GetDomains().ElementAt(0).DaliEmergencyTestingSystemTimeclock;
        if (daliEmergencyTestingSystemTimeClock != null)
        {
            var loadShedDisableCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand(daliEmergencyTestingSystemTimeClock, TimeclockEnableStateEnum.Disabled);
            loadShedDisableCommand.Execute();
        }
    }

    /// <summary>
    /// Clears both expectancy sets, which also stops refresh checking. The event subscription and
    /// the timer are left as they are.
    /// </summary>
    public void ReSetExpectancyParametersAsNeeded()
    {
        ClearExpectancyParameters();
        ClearExpectancyParametersForRefreshCommand();
    }

    /// <summary>
    /// Stops the keep-alive but keeps the timer object and the event subscription, so a later
    /// Active or refresh request can start it again.
    /// </summary>
    public void StopReceivingAndSendingCommands()
    {
        ReSetExpectancyParametersAsNeeded();
        StopActivationRefreshTimer();
    }

    private void HandleProcessorNotCommunicating()
    {
    }

    #endregion Helper Functions (Private)

    #region Helper Functions (Protected)

    /// <summary>
    /// Safe to call repeatedly; it disposes only when a timer is held and then drops the reference.
    /// </summary>
    protected void DisposeTimerAndStopWaitingForResponse()
    {
        if (commandSentToProcessorTimer != null)
        {
            commandSentToProcessorTimer.Dispose();
            commandSentToProcessorTimer = null;
        }
    }

    #endregion Helper Functions (Protected)

    #region Public Properties

    /// <summary>
    /// Also stays true after duplicate-address replies with Status 0 and after status replies with
    /// Status 4, because the dispatcher keeps the expectancy for both.
    /// </summary>
    public bool IsCommandInProgress
    {
        get { return expectancyParametersSet; }
    }

    #endregion Public Properties

    #region Public Functions

    /// <summary>
    /// The parameterless overloads target the loop's all-devices component. The index overloads
    /// target index plus the first-switch-leg value.
    /// </summary>
    public bool SendBallastsToHighEnd()
    {
        return SendBallastsToLevel(HighEndOutputLevel);
    }

    public bool SendBallastsToHighEnd(ushort index)
    {
        return SendBallastsToLevelAddressingImprovements(HighEndOutputLevel, index);
    }

    public bool SendBallastsToLowEnd()
    {
        return SendBallastsToLevel(LowEndOutputLevel);
    }

    public bool SendBallastsToLowEnd(ushort index)
    {
        return SendBallastsToLevelAddressingImprovements(LowEndOutputLevel, index);
    }

    public bool SendBallastsToOff()
    {
        return SendBallastsToLevel(OffOutputLevel);
    }

    public bool SendBallastsToOff(ushort index)
    {
        return SendBallastsToLevelAddressingImprovements(OffOutputLevel, index);
    }

    /// <summary>
    /// Packs the component into bit 9 and above and the level into the low bits. For component 127
    /// and level 100 that gives 65024 | 100 = 65124. Levels above 511 overlap the component bits,
    /// and components of 128 or more lose their high bits when cast to ushort.
    /// </summary>
    public bool SendBallastsToLevel(ushort levelValue, ushort componentNumber)
    {
        int commandNumber = (componentNumber << 9);
        commandNumber = commandNumber | levelValue;
        return SetBallastProperty((ushort)commandNumber, (byte) DALISetType.Arc);
    }

    /// <summary>
    /// Min => 0
    /// Max => +100
    /// </summary>
    public bool SendDaliLoopToLevel(ushort levelValue)
    {
        // Sent as the packed component through the Arc set-type command, not through the
        // output-level command the other level overloads use.
        const ushort daliLoopComponentNumber = 127;
        return SendBallastsToLevel(levelValue, daliLoopComponentNumber);
    }

    /// <summary>
    /// Passes the one-based controlling link number, which SendBallastsToLevel decrements, and
    /// addresses the loop's all-devices component.
    /// </summary>
    public bool SendBallastsToLevel(ushort levelValue)
    {
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)linkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;

        return SendBallastsToLevel(processor, linkNumber, bigDaliDevice, componentNumber, levelValue);
    }

    /// <summary>
    /// Identify on for the all-devices component of the loop; no reply is awaited.
    /// </summary>
    public bool BallastStartFlashing()
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)this.LinkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;
        return SetBallastFlashingOnOrOff(processor, linkNumber, enclosureDevice, componentNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.On);
    }

    /// <summary>
    /// Flashes one ballast: for example, index 2 with a first-switch-leg value of 65 targets
    /// component 67.
    /// </summary>
    public bool BallastStartFlashing(ushort index)
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)(index + this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink);
        return SetBallastFlashingOnOrOff(processor, linkNumber, enclosureDevice, componentNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.On);
    }

    /// <summary>
    /// Identify off for the all-devices component, mirroring BallastStartFlashing.
    /// </summary>
    public bool BallastStopFlashing()
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)this.LinkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;
        return SetBallastFlashingOnOrOff(processor, linkNumber, enclosureDevice, componentNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.Off);
    }

    public bool BallastStopFlashing(ushort index)
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)(index + this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink);
        return SetBallastFlashingOnOrOff(processor, linkNumber, enclosureDevice, componentNumber, DeviceSetIdentifyStateCommand.SetIdentifyState.Off);
    }

    /// <summary>
    /// Fire-and-forget like the flashing calls: no expectancy is recorded, so success means only
    /// that the reset command was sent.
    /// </summary>
    public bool ResetBallastToFactoryDefaults()
    {
        var bigDaliDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) bigDaliDevice.LinkNodeOnControllingProcessor.BelridorParent;
        // Link Number goes from 0-15 on the processor
        var linkNumber = Convert.ToByte(bigDaliDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        // Switch legs are between 0-15
        var componentNumber = (ushort)this.LinkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            serialNumber = bigDaliDevice.SerialNumber;

            var factoryResetDeviceCommand = DataTransferCommand.CreateFactoryResetDeviceCommand(processor, linkNumber, serialNumber, componentNumber);
            var results = factoryResetDeviceCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.ResetBallastToFactoryDefaults failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.ResetBallastToFactoryDefaults experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Asks for present status of MaximumNumberOfDevices components starting at the first switch
    /// leg. The reply must carry that start component as its Address. On a send failure the
    /// expectancy is cleared and the callback receives a null list. The lists themselves arrive
    /// later in HandleQueryingCurrentAddressStatusCommandResponse.
    /// </summary>
    public bool RequestNumberOfAddressedAndUnaddressedDevices()
    {
        currentAddressingCommandMode = CurrentAddressingCommandMode.DeviceOrLinkPresentStatusRequest;
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        var startComponentNumber = (ushort) this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink;
        // A count of components to report on, not an address.
        var componentNumber = (ushort) this.LinkNode.LinkNodeInfo.DefaultLinkInfo.MaximumNumberOfDevices;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            serialNumber = enclosureDevice.SerialNumber;

            var requestPresentStatusCommand = DataTransferCommand.CreateDevOrLinkRequestPresentStatusCommand(processor, linkNumber, serialNumber, startComponentNumber, componentNumber);

            SetExpectancyParameters(IncomingCommandType.DeviceComponentPresent, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, startComponentNumber);
            var results = requestPresentStatusCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.RequestNumberOfAddressedAndUnaddressedDevices failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.RequestNumberOfAddressedAndUnaddressedDevices experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
                ClearExpectancyParameters();
            }
            if (!success)
            {
                var commandDictionary = new Dictionary<LinkNode, List<bool>> { { LinkNode, null } };
                ballastAddressingCallback.ProcessUnaddressedBallastsResponse(commandDictionary);
            }
        }
        return success;
    }

    /// <summary>
    /// currentIndex is zero-based and newIndex one-based. With a first-switch-leg value of 65,
    /// currentIndex 2 and newIndex 5 give current 67 and new 69. The unassign marker passes through
    /// unchanged. The reply must carry the current component number as its Address.
    /// </summary>
    public bool RequestChangeComponentNumberOfDevice(ushort currentIndex, ushort newIndex, bool isReset = false)
    {
        ushort newComponentNumber;
        if (newIndex == ComponentNumberToUnAssignBallast)
        {
            // With isReset the mode is left as set by the caller, so UpdateAddressMap's unassigns
            // are not routed to the callback.
            if (!isReset)
                currentAddressingCommandMode = CurrentAddressingCommandMode.FinalizeUnAssignComponentNumber;
            newComponentNumber = newIndex;
        }
        else
        {
            if (!isReset)
                currentAddressingCommandMode = CurrentAddressingCommandMode.FinalizeAssignComponentNumber;
            newComponentNumber = (ushort)(newIndex + this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink - 1);
        }

        var currentComponentNumber = (ushort)(currentIndex + this.LinkNode.LinkNodeInfo.ComponentNumberForFirstSwitchLegControllerOnLink);
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            serialNumber = enclosureDevice.SerialNumber;

            var assignNewAddressInTheSeriesCommand = DataTransferCommand.CreateDeviceAssignComponentAddressCommand(processor, linkNumber, serialNumber, 0, currentComponentNumber, newComponentNumber);

            SetExpectancyParameters(IncomingCommandType.DeviceOrLinkCommandStatus, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, currentComponentNumber);
            var results = assignNewAddressInTheSeriesCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.RequestChangeComponentNumberOfDevice failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.RequestChangeComponentNumberOfDevice experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
                ClearExpectancyParameters();
            }
        }
        return success;
    }

    /// <summary>
    /// Replaces the callback before sending, so both the reply and any failure report reach the new
    /// receiver.
    /// </summary>
    public bool RequestEnterOrExitAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit, IBallastAddressingCallback receiver)
    {
        ballastAddressingCallback = receiver;
        return RequestAddressingModeCommand(enterOrExit);
    }

    /// <summary>
    /// Subscribes the monitor client to the incoming command server if it is not already. Removing
    /// the handler before adding it again keeps at most one registration from this instance.
    /// </summary>
    public void ChangeReceiver(IBallastAddressingCallback receiver)
    {
        var incomingCommandSubject = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetIncomingCommandServer();
        if (!incomingCommandSubject.IsSubscribed(MonitorClient.GetInstance))
        {
            incomingCommandSubject.Subscribe(MonitorClient.GetInstance);
        }
        ballastAddressingCallback = receiver;
        MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
        MonitorClient.GetInstance.CommandReceived += GetInstance_CommandReceived;
    }

    /// <summary>
    /// Active sets the start mode, stops DALI emergency tests, subscribes to replies and starts the
    /// keep-alive. A refresh only makes sure the timer runs and leaves the mode alone. Any other
    /// state sets the end mode and stops the timer. A refresh records the refresh expectancy; every
    /// other state records the sequential one.
    /// </summary>
    private bool RequestAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState addressingModeState)
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.Active)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.StartAddressingMode;
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice())
                {
                    Domain.StopAllDaliEmergencyTests();
                    DisableDaliEmergencyTestSystemTimeclock();
                }

                // Removing before adding prevents a second registration, which would otherwise
                // process every reply twice.
                MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
                MonitorClient.GetInstance.CommandReceived += GetInstance_CommandReceived;
                StartActivationRefreshTimer();
            }
            else
            {
                if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.BallastCommunicationEnterActivationRefreshMode)
                {
                    StartActivationRefreshTimer();
                }
                else
                {
                    currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
                    StopActivationRefreshTimer();
                }
            }
            serialNumber = enclosureDevice.SerialNumber;
            var deviceLinkAddressingModeCommand = DataTransferCommand.CreateDeviceLinkAddressingModeCommand(processor, linkNumber, serialNumber, addressingModeState);
            if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.BallastCommunicationEnterActivationRefreshMode)
            {
                SetExpectancyparametersForRefreshCommand(linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber);
            }
            else
            {
                SetExpectancyParameters(IncomingCommandType.DeviceOrLinkCommandStatus, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, null);
            }

            var results = deviceLinkAddressingModeCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
                // Clears only the expectancy set this request wrote, so a failed refresh never
                // discards a pending sequential request.
                if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.BallastCommunicationEnterActivationRefreshMode)
                {
                    ClearExpectancyParametersForRefreshCommand();
                }
                else
                {
                    ClearExpectancyParameters();
                }
            }
            // Runs in finally, so the timeclock is re-enabled after an Idle request on DALI
            // enclosure types even when the send failed.
            if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.Idle && enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice())
            {
                EnableDaliEmergencyTestSystemTimeclock();
            }
            if (!success && ballastAddressingCallback != null)
            {
                // A null reply marks a send failure. Active and refresh failures are reported as
                // enter responses; every other state is reported as an exit response.
                var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, null } };
                if (addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.Active || addressingModeState == DeviceLinkAddressingModeCommand.AddressingModeState.BallastCommunicationEnterActivationRefreshMode)
                {
                    ballastAddressingCallback.ProcessEnterAddressingModeResponse(commandDictionary);
                }
                else
                {
                    ballastAddressingCallback.ProcessExitAddressingResponse(commandDictionary);
                }
            }
        }
        return success;
    }
    /// <summary>
    /// Finalizes addressing for the all-devices component. The reply must be a status command
    /// carrying that component. A send failure clears the expectancy and reports a null reply to
    /// ProcessFinalizeAddressingResponse.
    /// </summary>
    public bool RequestFinalizeAddressingModeCommand()
    {
        currentAddressingCommandMode = CurrentAddressingCommandMode.FinalizeAddressingMode;
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        var componentNumber = (ushort)this.LinkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;
        currentAddressingCommandMode = CurrentAddressingCommandMode.FinalizeAddressingMode;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            serialNumber = enclosureDevice.SerialNumber;

            var deviceOrComponentFinalizeAddressingModeCommand = DataTransferCommand.CreateDeviceOrComponentFinalizeAddressingModeCommand(processor, linkNumber, serialNumber, componentNumber);

            SetExpectancyParameters(IncomingCommandType.DeviceOrLinkCommandStatus, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, componentNumber);
            var results = deviceOrComponentFinalizeAddressingModeCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.RequestFinalizeAddressingModeCommand failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.RequestFinalizeAddressingModeCommand experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
                ClearExpectancyParameters();
            }

            if (!success)
            {
                var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, null } };
                ballastAddressingCallback.ProcessFinalizeAddressingResponse(commandDictionary);
            }
        }
        return success;
    }

    /// <summary>
    /// New devices use the duplicate-resolution mode and expect DuplicateBallastAddresses
    /// with no component check. All devices use InitializeAddress and expect a status command
    /// carrying the all-devices component. A send failure clears the expectancy and reports null to
    /// the callback.
    /// </summary>
    public bool RequestInitializeAddressingModeCommand(DevOrLinkInitializeCommand.InitializeState allDevicesOrNewDevices)
    {
        var enclosureDevice = (EnclosureDevice) linkNode.BelridorParent;
        var processor = (Processor) enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent;
        var linkNumber = Convert.ToByte(enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber);
        var componentNumber = (ushort)this.LinkNode.LinkNodeInfo.ComponentNumberForAllDevicesOnLink.Value;
        uint serialNumber = 0;
        var success = false;
        var errorMessage = String.Empty;
        Exception exception = null;
        linkNumber--;
        try
        {
            serialNumber = enclosureDevice.SerialNumber;

            var deviceOrLinkInitializeCommand = DataTransferCommand.CreateDevOrLinkInitializeCommand(processor, linkNumber, serialNumber, componentNumber, allDevicesOrNewDevices);
            if (allDevicesOrNewDevices == DevOrLinkInitializeCommand.InitializeState.InitializeNewDevices)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.ResolveDuplicateAddresses;
                SetExpectancyParameters(IncomingCommandType.DuplicateBallastAddresses, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, null);
            }
            else
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.InitializeAddress;
                SetExpectancyParameters(IncomingCommandType.DeviceOrLinkCommandStatus, linkNumber, processor.AddressOfProcessorInSystemOneBased - 1, serialNumber, componentNumber);
            }
            var results = deviceOrLinkInitializeCommand.Execute();
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            success = !results.Failed;
            if (results.Failed)
            {
                errorMessage = "AddressingCommunicationsManager.RequestInitializeAddressingModeCommand failed.";
                if (results.MessageExceptions.Count > 0)
                {
                    exception = results.MessageExceptions[0];
                }
            }
        }
        catch (Exception exc)
        {
            success = false;
            errorMessage = "AddressingCommunicationsManager.RequestInitializeAddressingModeCommand experienced an exception.";
            exception = exc;
        }
        finally
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Log.LogError(errorMessage);
                if (exception != null)
                {
                    Log.LogError(exception);
                }
                ClearExpectancyParameters();
            }
            if (!success)
            {
                var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, null } };
                ballastAddressingCallback.ProcessInitializeAddressingResponse(commandDictionary);
            }
        }
        return success;
    }

    /// <summary>
    /// Must run first in a session: it subscribes the monitor client, records the device and
    /// initialize state used by UpdateAddressMap, and sets the callback. The result of the Active
    /// request is discarded, so a send failure only reaches the callback as a null enter response.
    /// </summary>
    public void EnterAddressingMode(DevOrLinkInitializeCommand.InitializeState initializeState, IBallastAddressingCallback receiver)
    {
        Proxy.GetIncomingCommandServer().Subscribe(MonitorClient.GetInstance);
        deviceForSelectedLoop = (EnclosureDevice) linkNode.BelridorParent;
        initializeBallastState = initializeState;
        currentAddressingCommandMode = CurrentAddressingCommandMode.StartAddressingMode;
        ballastAddressingCallback = receiver;
        RequestAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.Active);
    }

    /// <summary>
    /// Disposes the keep-alive timer and sets it to null, so StartActivationRefreshTimer does
    /// nothing for this instance afterwards. It also clears both expectancy sets and unsubscribes
    /// from incoming commands.
    /// </summary>
    public void StopProcessingCommands()
    {
        ReSetExpectancyParametersAsNeeded();
        lock (timerLock)
        {
            if (keepActivationAliveTimer is not null)
            {
                if (keepActivationAliveTimer.Enabled)
                {
                    keepActivationAliveTimer.Stop();
                }
                keepActivationAliveTimer.Elapsed -= OnTimerElapsedKeepUpTheActivationConnectionTimer;
                keepActivationAliveTimer.Dispose();
                keepActivationAliveTimer = null;
            }
        }
        MonitorClient.GetInstance.CommandReceived -= GetInstance_CommandReceived;
    }

    /// <summary>
    /// The sequential check always runs first. The refresh check runs on the same event arguments
    /// only while a refresh reply is awaited.
    /// </summary>
    private void GetInstance_CommandReceived(IMonitorObserver sender, IncomingCommandEventArgs args)
    {
        ProcessSequencialCommandReceived(args);
        if (ballastRefreshCommandSend)
        {
            ProcessRefreshCommandReceived(args);
        }
    }


    /// <summary>
    /// The first command of the expected type that passes ProcessCommand wins. Matching happens
    /// under lockObject, but the handlers run after the lock is released, and they may send new
    /// requests that set fresh expectancy.
    /// </summary>
    private void ProcessSequencialCommandReceived(IncomingCommandEventArgs args)
    {
        var commandprocessed = false;
        IncomingCommandValue incomingCommand = null;
        lock (lockObject)
        {
            commandprocessed = false;
            foreach (var command in args.Values)
            {
                if (command.IncomingCommandIdentifier.IncomingCommandType == commandTypeExpected)
                {
                    if (ProcessCommand(command))
                    {
                        commandprocessed = true;
                        incomingCommand = command;
                        break;
                    }
                }
            }
        }
        if (commandprocessed)
        {
            // A status reply with Status 4 is neither handled nor cleared, so the request
            // keeps waiting for a later reply.
            if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus && incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status) && (Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status)) == 4))
            {
                return;
            }
            bool clearExpectancyParameters = true;
            // A duplicate-address reply with Status 0 keeps the expectancy, so further replies to the
            // same new-device initialize still match and reach the duplicate-resolution handler.
            if (incomingCommand is not null &&
                   incomingCommand.IncomingCommandIdentifier is not null &&
                   incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DuplicateBallastAddresses &&
                   Convert.ToByte(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status)) == 0)
            {
                clearExpectancyParameters = false;
            }

            if(clearExpectancyParameters)
            {
                ClearExpectancyParameters();
            }
            // Read only after clearing, so a handler's new request can change the mode for the
            // next reply without affecting this dispatch.
            var addressingModeState = currentAddressingCommandMode;

            switch (addressingModeState)
            {
                // Replies in these modes are consumed and cleared but passed to no handler.
                case CurrentAddressingCommandMode.CheckAddressStatus:
                case CurrentAddressingCommandMode.StartingNewAddressInTheSeries:
                    break;

                case CurrentAddressingCommandMode.StartAddressingMode:
                    HandleEnterAddressingModeCommandResponse(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.InitializeAddress:
                    HandleInitialiseAddressingCommandResponse(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.DeviceOrLinkPresentStatusRequest:
                    HandleQueryingCurrentAddressStatusCommandResponse(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.ExitingAddressingMode:
                    HandleExitAddressingModeCommandResponse(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.FinalizeAssignComponentNumber:
                    HandleAssigningNewAddressToComponent(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.FinalizeUnAssignComponentNumber:
                    HandleUnAssigningAddressOfComponent(incomingCommand);
                    break;

                case CurrentAddressingCommandMode.FinalizeAddressingMode:
                    HandleFinalizeAddressingModeCommandResponse(incomingCommand);
                    break;
                case CurrentAddressingCommandMode.QueryDevicePropertyCommand:
                    HandleQueryingBallastPropertyCommandResponse(incomingCommand);
                    break;
                case CurrentAddressingCommandMode.ResolveDuplicateAddresses:
                    HandleResolveDuplicateAddressesCommandReponse(incomingCommand);
                    break;
            }
        }
    }

    /// <summary>
    /// Only status-command replies are considered. On a match the refresh expectancy and flag are
    /// cleared before handling, so one refresh reply is handled only once.
    /// </summary>
    private void ProcessRefreshCommandReceived(IncomingCommandEventArgs args)
    {
        var commandprocessed = false;
        IncomingCommandValue incomingCommand = null;
        lock (lockObject)
        {
            commandprocessed = false;
            foreach (var command in args.Values)
            {
                if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus)
                {

                    if (ProcessRefreshCommand(command))
                    {
                        commandprocessed = true;
                        incomingCommand = command;
                        break;
                    }
                }
            }
        }
        if (commandprocessed)
        {
            ClearExpectancyParametersForRefreshCommand();
            HandleRefreshActivationCommandResponse(incomingCommand);
        }
    }

    /// <summary>
    /// Null-safe, so it does nothing after StopProcessingCommands has disposed the timer.
    /// </summary>
    private void StopActivationRefreshTimer()
    {
        lock (timerLock)
        {
            if (keepActivationAliveTimer?.Enabled ?? false)
            {
                keepActivationAliveTimer.Stop();
            }
        }
    }

    /// <summary>
    /// Starts the timer only when it exists and is stopped. A running timer keeps its countdown, so
    /// a Received refresh reply does not restart the nine-minute interval.
    /// </summary>
    private void StartActivationRefreshTimer()
    {
        lock (timerLock)
        {
            if (keepActivationAliveTimer?.Enabled == false)
            {
                keepActivationAliveTimer.Start();
            }
        }
    }

    /// <summary>
    /// The hard cast throws InvalidCastException unless the callback implements
    /// IBallastAdvanceAddressingCallback. The action code, address and status byte are passed
    /// through unchanged.
    /// </summary>
    private void HandleResolveDuplicateAddressesCommandReponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ActionCommandCode) &&
            incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Address))
        {
            var actionCommandCode = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ActionCommandCode));
            var address = Convert.ToUInt16(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Address));

            var commandStatus = (DuplicateBallastAddressResponseCommand.CommandStatus)Convert.ToByte(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));

            var luaImprovementCallback = (IBallastAdvanceAddressingCallback)this.ballastAddressingCallback;

            luaImprovementCallback.ProcessResolveDuplicateAddressesResponse(actionCommandCode, address, commandStatus);
        }
    }

    /// <summary>
    /// Reads the first two bytes of Data in machine byte order. On a
    /// little-endian machine [0x34, 0x12] becomes 0x1234. The callback is expected to implement
    /// IBallastAdvanceAddressingCallback.
    /// </summary>
    private void HandleQueryingBallastPropertyCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.QueryBallastPropertyResponse)
        {
            var luaImprovementCallback = ballastAddressingCallback as IBallastAdvanceAddressingCallback;
            var response = BitConverter.ToUInt16((incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Data) as byte[]), 0);
            luaImprovementCallback.ProcessQueryBallastResponse(response);
        }
    }

    /// <summary>
    /// Forwards the whole reply to ProcessUnassignComponentNumberResponse when Status is
    /// present. The (byte) cast of Description needs that parameter boxed as a byte.
    /// </summary>
    private void HandleUnAssigningAddressOfComponent(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            var statusMessage = Convert.ToString(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Data));
            var errorCode = (byte) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Description);
            var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
            ballastAddressingCallback.ProcessUnassignComponentNumberResponse(commandDictionary);
        }
    }

    /// <summary>
    /// Same as the unassign handler, but reports to ProcessChangingComponentNumberResponse after an
    /// address assignment.
    /// </summary>
    private void HandleAssigningNewAddressToComponent(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.Status))
        {
            var status = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Status));
            var statusMessage = Convert.ToString(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Data));
            var errorCode = (byte) incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.Description);
            var commandDictionary = new Dictionary<LinkNode, IncomingCommandValue> { { LinkNode, incomingCommand } };
            ballastAddressingCallback.ProcessChangingComponentNumberResponse(commandDictionary);
        }
    }

    #endregion Public Functions
}
