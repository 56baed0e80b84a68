/*
 * Sends addressing, identify, level and shade-limit commands to lighting processors and routes the
 * replies that answer them back to a user interface control. Each public static method builds a
 * DataTransferCommand, executes it, pauses for the configured delay and returns whether execution
 * succeeded. Commands that await a reply first call SetExpectancyParameters on the one shared
 * instance. That call records the awaited reply types, the zero-based link, the processor and the
 * serial number, marks a command as in progress and subscribes to the monitor client's
 * CommandReceived event. GetInstance_CommandReceived filters incoming values through
 * ProcessCommand, then either clears or narrows that recorded state and posts each match to the
 * recorded ICommandReceiver. Only one awaited command may be open at a time, and fire-and-forget
 * moves such as level, lift, tilt and raise/lower leave the recorded state untouched.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Singleton that holds the one set of reply-matching state shared by every static request method;
/// all of them reach it through the private static instance rather than through an object the
/// caller owns.
/// </summary>
[BelridorLogging]
public class QSAddressingCommunicationsManager
{
    #region Class Fields

    /// <summary>
    /// Created eagerly when the type is first used, so Instance never returns null and there is
    /// never more than one waiting state in the process.
    /// </summary>
    private static QSAddressingCommunicationsManager instance = new QSAddressingCommunicationsManager();
    /// <summary>
    /// Control that matching replies are posted to; null means nothing is being waited for, and
    /// GetInstance_CommandReceived then ignores every incoming batch.
    /// </summary>
    private Belridor.Gulliver.Infrastructure.GuiFramework.ICommandReceiver? commandReceiver;
    /// <summary>
    /// Reply types currently accepted; an incoming value whose type is not in this list is skipped
    /// before ProcessCommand looks at its parameters.
    /// </summary>
    private List<IncomingCommandType> commandTypesExpected = new List<IncomingCommandType>();
    /// <summary>
    /// Zero-based link number replies must carry; 255 is the value restored when nothing is
    /// expected.
    /// </summary>
    private byte linkNumberExpected = 255;
    /// <summary>
    /// Serial number that device replies other than shade and engraving replies must carry; 0 also
    /// matches replies that carry no serial parameter, because ProcessCommand defaults a missing
    /// serial to 0.
    /// </summary>
    private uint serialNumberExpected;
    /// <summary>
    /// Zero-based processor number, set from the processor's one-based system address minus one, so
    /// address 1 is stored as 0.
    /// </summary>
    private uint processorNumberExpected;
    /// <summary>
    /// When true, the first matching reply ends the session completely (unsubscribes and forgets
    /// the receiver) instead of only narrowing the awaited types.
    /// </summary>
    private bool clearExpectancyParametersOnResponseReceived;
    /// <summary>
    /// Guards the expectancy fields against the monitor's event thread; Monitor locks are
    /// re-entrant, so ClearExpectancyParameters can take it again while GetInstance_CommandReceived
    /// already holds it.
    /// </summary>
    private object lockObject = new object();
    /// <summary>
    /// Passed as powerCyclesRequired by the shorter RequestEnterOrExitAddressingModeCommand
    /// overloads; only the RF command receives it.
    /// </summary>
    public const byte PowerCycleNotRequired = 0;
    /// <summary>
    /// True from SetExpectancyParameters until a matching reply, a failure path or a clear; while
    /// true a second SetExpectancyParameters call throws.
    /// </summary>
    private bool commandInProgress;
    /// <summary>
    /// Tracks whether the event handler and server subscription are in place, so
    /// ClearExpectancyParameters unsubscribes only once per SetExpectancyParameters.
    /// </summary>
    private bool expectancyParametersSet;

    private static readonly ILogger Log = BelridorLogging<QSAddressingCommunicationsManager>.Log;

    #endregion

    /// <summary>
    /// Private so that the static instance field is the only object ever created.
    /// </summary>
    private QSAddressingCommunicationsManager()
    {
    }

    #region Properties
    /// <summary>
    /// Fetched anew on each access from the runtime server proxy bound to the monitor client; used
    /// only to subscribe and unsubscribe the monitor client from incoming commands.
    /// </summary>
    private Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy Proxy
    {
        get
        {
            return Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance);
        }
    }

    /// <summary>
    /// Read-only access to the shared singleton; the static request methods use the private field
    /// directly.
    /// </summary>
    public static QSAddressingCommunicationsManager Instance
    {
        get { return instance; }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Opens a wait for one reply: stores the receiver, the awaited types and the link, processor
    /// and serial filters, then hooks the monitor client so GetInstance_CommandReceived starts
    /// seeing incoming commands. Callers pass linkNumber already decremented to zero-based. The
    /// dataTransferCommandType is used only in the log line. The caller must execute its command
    /// after this returns, so a fast reply finds the filters in place.
    /// </summary>
    private void SetExpectancyParameters(ICommandReceiver receiver, IncomingCommandType[] typesExpected, byte linkNumber,
        uint processorNumber, uint serialNumber, DataTransferCommandType dataTransferCommandType)
    {
        // Takes the monitor client's shared lock before lockObject; any code that takes both locks
        // must use the same order or two threads can deadlock.
        lock (MonitorClient.SharedLockWithQSAddressingManager)
        {
            lock (lockObject)
            {
                // Only one wait may be open; if a command is already in progress, control skips to
                // the throw below.
                if (!instance.commandInProgress)
                {
                    Log.LogInformation("Setting expectancy parameter for command type: {CommandType} Updating commandInProgress to true", dataTransferCommandType);
                    instance.commandInProgress = true;
                    commandReceiver = receiver;
                    // The list is refilled in place rather than replaced, because the handler
                    // reads this same list object under lockObject.
                    commandTypesExpected.Clear();

                    for (int index = 0; index < typesExpected.Length; index++)
                        commandTypesExpected.Add(typesExpected[index]);

                    // These three values are compared as they stand against the reply parameters
                    // in ProcessCommand, so they must already be zero-based.
                    linkNumberExpected = linkNumber;
                    serialNumberExpected = serialNumber;
                    processorNumberExpected = processorNumber;


                    //from time to time, the monitor object stops sending events to observers
                    //for now, I am unsubscribing and subscribing
                    MonitorClient.GetInstance.CommandReceived -= new CommandReceivedEventHandler(GetInstance_CommandReceived);
                    // Removing before adding leaves exactly one registration of this handler, so
                    // one incoming batch is never processed twice even if an earlier wait was not
                    // cleared.
                    MonitorClient.GetInstance.CommandReceived += new CommandReceivedEventHandler(GetInstance_CommandReceived);

                    // Asks the server to deliver incoming commands to the monitor client;
                    // ClearExpectancyParameters undoes this with Unsubscribe.
                    instance.Proxy.GetIncomingCommandServer().Subscribe(MonitorClient.GetInstance);
                    instance.expectancyParametersSet = true;
                    // Returning from inside both locks releases them; the throw below is reached
                    // only when commandInProgress was already true.
                    return;
                }
            }
        }
        // Every caller in this class makes this call inside a try block, so the exception becomes
        // a logged error and a false return rather than escaping to the user interface.
        throw new BelridorException("QSAddressingCommunicationsManager was asked to wait for a received command but it was already waiting for something else.");
    }
    #region Threading

    /// <summary>
    /// Ends a wait completely: detaches the handler, unsubscribes the monitor client from the
    /// server and restores every filter to its idle value. Called on a final matching reply, from
    /// ForceClearExpectanyParameters, and from ReSetExpectancyParametersAsNeeded when the
    /// clear-on-response flag is set.
    /// </summary>
    private void ClearExpectancyParameters()
    {
        lock (lockObject)
        {
            // Repeat calls do nothing because the flag is reset on the first call, so the server
            // never receives two Unsubscribe calls for one Subscribe.
            if (instance.expectancyParametersSet)
            {
                instance.expectancyParametersSet = false;
                // A new delegate for the same instance method compares equal to the registered
                // one, so this removes the registration made in SetExpectancyParameters.
                MonitorClient.GetInstance.CommandReceived -= new CommandReceivedEventHandler(GetInstance_CommandReceived);
                instance.Proxy.GetIncomingCommandServer().Unsubscribe(MonitorClient.GetInstance);
                commandReceiver = null;
                commandTypesExpected.Clear();
                // Restores the idle link value used before any wait was opened.
                linkNumberExpected = 255;
                serialNumberExpected = 0;
                processorNumberExpected = 0;
                // Reset here so a later session that does not ask for a final clear only narrows
                // on its first reply.
                clearExpectancyParametersOnResponseReceived = false;
                // With commandInProgress false, the next request method may open a new wait.
                instance.commandInProgress = false;
            }
        }
    }

    /// <summary>
    /// Logs which reply type triggered the reset and then applies the same reset as the public
    /// overload.
    /// </summary>
    private void ReSetExpectancyParametersAsNeeded(IncomingCommandType incomingCommandType)
    {
        Log.LogInformation("Incoming command type received: {CommandType} Updating commandInProgress to false", incomingCommandType);
        ReSetExpectancyParametersAsNeeded();
    }
    #endregion

    /// <summary>
    /// Reads the flag without taking lockObject, so the value may change right after it is
    /// returned.
    /// </summary>
    public bool GetIsCommandInProgress()
    {
        return instance.commandInProgress;
    }

    /// <summary>
    /// Public way to abandon a wait, for example when the controlling screen closes; does nothing
    /// if no wait is open.
    /// </summary>
    public void ForceClearExpectanyParameters()
    {
        ClearExpectancyParameters();
    }

    /// <summary>
    /// Redirects later matching replies to another control without touching the filters or the
    /// subscription; not taken under lockObject.
    /// </summary>
    public void ChangeControlToUpdate(ICommandReceiver controlToUpdate)
    {
        instance.commandReceiver = controlToUpdate;
    }

    /// <summary>
    /// Applied after each matching reply. A final command (the flag is set) clears everything.
    /// Otherwise the subscription, receiver, link and processor stay in place while the serial
    /// filter drops to 0 and a broad set of reply types is accepted, so further replies from the
    /// same link keep reaching the receiver while commandInProgress is released for the next
    /// request.
    /// </summary>
    public void ReSetExpectancyParametersAsNeeded()
    {
        // Runs under lockObject when reached from the event handler; ClearExpectancyParameters
        // takes that lock again, which is allowed because the lock is re-entrant.
        if (clearExpectancyParametersOnResponseReceived)
            ClearExpectancyParameters();
        else
        {
            // After narrowing, device replies are accepted only when their serial is 0 or missing;
            // shade and engraving replies ignore the serial.
            serialNumberExpected = 0;
            instance.commandTypesExpected.Clear();
            // Same six types regardless of what the finished command waited for, including shade
            // identify, remote limit set and RF addressing mode replies.
            instance.commandTypesExpected.Add(IncomingCommandType.DeviceOrLinkCommandStatus);
            instance.commandTypesExpected.Add(IncomingCommandType.DevicePresent);
            instance.commandTypesExpected.Add(IncomingCommandType.ShadeResponseCommand);
            instance.commandTypesExpected.Add(IncomingCommandType.ShadeIdentifyResponseCommand);
            instance.commandTypesExpected.Add(IncomingCommandType.RemoteLimitSetCommandStatus);
            instance.commandTypesExpected.Add(IncomingCommandType.DevicePresent);
            // The wait stays subscribed, but a new SetExpectancyParameters call is now allowed and
            // will overwrite these filters.
            instance.commandInProgress = false;
        }
    }

    #endregion

    #region Command Processing

    /// <summary>
    /// Starts or stops identify on one device or a whole link. Only starting opens a wait, for
    /// engraving or device replies on this link and processor with serial filter 0. Stopping just
    /// sends the command. linkNumber arrives one-based and is decremented once here for both the
    /// command and the filters.
    /// </summary>
    private static bool SetIndentifyStateOnorOff(Processor processor,
                                                 byte linkNumber,
                                                 uint serialNumber,
                                                 Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState startOrStopIdentifying,
                                                 ICommandReceiver controlToUpdate)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        // Converts the caller's one-based link to zero-based, e.g. link 1 becomes 0; a 0 would
        // wrap to 255 under C#'s default unchecked arithmetic.
        linkNumber--;

        try
        {
            // Built before the wait opens because the wait records the command's
            // DataTransferCommandType for logging.
            DataTransferCommand cmd = DataTransferCommand.CreateDeviceSetIdentifyStateCommand(processor, linkNumber, serialNumber, startOrStopIdentifying);

            // The serial filter is 0 even when a single device is identified, so device replies
            // match only if their serial is 0 or absent, while engraving replies match on link and
            // processor alone.
            if (startOrStopIdentifying == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.Identifying)
                instance.SetExpectancyParameters(controlToUpdate,
                                                new IncomingCommandType[] { IncomingCommandType.DevicePresent, IncomingCommandType.DeviceOrLinkCommandStatus },
                                                linkNumber,
                                                processor.AddressOfProcessorInSystemOneBased - 1,
                                                0,
                                                cmd.DataTransferCommandType);

            // Execute reports failure through MessageResult; only exceptions thrown by the
            // creation or execution code reach the catch block.
            MessageResult messResult = cmd.Execute();
            // Pauses the calling thread for the configured delay after every command, so
            // consecutive calls from the same thread are spaced at least that far apart.
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            // The return value reflects only whether the command was sent; any reply arrives later
            // through GetInstance_CommandReceived.
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.SetIdentifyStateOnorOff failed.";
                // Only the first attached exception is logged; an empty list leaves ex null and
                // only the message is written.
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            // Includes the exception SetExpectancyParameters throws when another wait is already
            // open.
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.SetIdentifyStateOnorOff experienced an exception.";
            ex = exception;
        }
        finally
        {
            // Logs only when one of the two error paths set a message; this overload does not
            // release commandInProgress on failure.
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Component-number variant of the identify command; it never opens a wait, so identify replies
    /// for this call are not routed to any control.
    /// </summary>
    private static bool SetIndentifyStateOnorOff(Processor processor,
                                                 byte linkNumber,
                                                 uint serialNumber,
                                                 Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState startOrStopIdentifying,
                                                 ushort componentnumber)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        try
        {

            // The component number is passed through unchanged, while the link is decremented to
            // zero-based like the other overload.
            DataTransferCommand cmd = DataTransferCommand.CreateDeviceSetIdentifyStateCommand(processor, linkNumber, serialNumber, componentnumber, startOrStopIdentifying);
            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.SetIdentifyStateOnorOff failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.SetIdentifyStateOnorOff experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Passes uint.MaxValue as the serial number in place of one device's serial, and opens a wait
    /// for replies on the link.
    /// </summary>
    public static bool StartIdentifyingEntireLink(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate)
    {
        return SetIndentifyStateOnorOff(processor, linkNumber, uint.MaxValue, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.Identifying, controlToUpdate);
    }

    /// <summary>
    /// Same link-wide serial value as the start call; because the state is NotIdentifying, no wait
    /// is opened.
    /// </summary>
    public static bool StopIdentifyingEntireLink(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate)
    {
        return SetIndentifyStateOnorOff(processor, linkNumber, uint.MaxValue, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.NotIdentifying, controlToUpdate);
    }

    /// <summary>
    /// Single-device start; the wait still filters on serial 0, not on this serial.
    /// </summary>
    public static bool StartIdentifyingQSDevice(Processor processor,
                                                 byte linkNumber,
                                                 uint serialNumber,
                                                 ICommandReceiver controlToUpdate)
    {
        return SetIndentifyStateOnorOff(processor, linkNumber, serialNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.Identifying, controlToUpdate);
    }

    /// <summary>
    /// Identify a device on a QS link or a SPOT device that can not be relocated
    /// </summary>
    /// <param name="componentNumber">Component number of the Shade or Dimming device</param>
    public static bool StartIdentifyingQSDevice(Processor processor,
                                             byte linkNumber,
                                             uint serialNumber,
                                             ushort componentNumber)
    {
        // Uses the component-number overload, so no wait is opened and no control is told about
        // replies.
        return SetIndentifyStateOnorOff(processor, linkNumber, serialNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.Identifying, componentNumber);
    }

    /// <summary>
    /// Sends the stop through the component-number overload, which opens no wait.
    /// </summary>
    public static bool StopIdentifyingQSDevice(Processor processor, byte linkNumber, uint serialNumber, ushort componentNumber)
    {
        return SetIndentifyStateOnorOff(processor, linkNumber, serialNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.NotIdentifying, componentNumber);
    }

    /// <summary>
    /// Stop identification of a device on a QS link or a SPOT device that can not be relocated
    /// </summary>
    /// <param name="serialNumber">DeviceSerial for a QS device, 0 for a SPOT device that can not be relocated</param>
    public static bool StopIdentifyingQSDevice(Processor processor, byte linkNumber, uint serialNumber, ICommandReceiver controlToUpdate)
    {
        // Stop by receiver overload; the receiver is unused here because stopping never opens a
        // wait.
        return SetIndentifyStateOnorOff(processor, linkNumber, serialNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceSetIdentifyStateCommand.SetIdentifyState.NotIdentifying, controlToUpdate);
    }

    /// <summary>
    /// Wired-link shorthand; isLinkRF is false, so no power-cycle count is sent.
    /// </summary>
    public static bool RequestEnterOrExitAddressingModeCommand(Processor processor,
                                                               byte linkNumber,
                                                               Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit,
                                                               ICommandReceiver controlToUpdate)
    {
        return RequestEnterOrExitAddressingModeCommand(processor, linkNumber, enterOrExit, controlToUpdate, false);
    }

    /// <summary>
    /// Fills in PowerCycleNotRequired (0) as the power-cycle count.
    /// </summary>
    public static bool RequestEnterOrExitAddressingModeCommand(Processor processor,
                                                           byte linkNumber,
                                                           Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit,
                                                           ICommandReceiver controlToUpdate,
                                                           bool isLinkRF)

    {
        return RequestEnterOrExitAddressingModeCommand(processor, linkNumber, enterOrExit, controlToUpdate, isLinkRF, PowerCycleNotRequired);
    }

    /// <summary>
    /// Puts a wired or RF link into or out of addressing mode. It opens a wait for device replies
    /// and RF addressing mode replies with serial filter 0. Wired exit marks the wait as final, so
    /// the first match unsubscribes. Entry and RF exit only narrow on the first match, so devices
    /// on the link keep reporting to controlToUpdate until something clears the wait.
    /// </summary>
    public static bool RequestEnterOrExitAddressingModeCommand(Processor processor,
                                                              byte linkNumber,
                                                              Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit,
                                                              ICommandReceiver controlToUpdate,
                                                              bool isLinkRF,
                                                              byte powerCyclesRequired)
    {
        uint serialNumber = 0;
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        // One-based link from the caller becomes zero-based here, e.g. 3 becomes 2.
        linkNumber--;

        // The link-wide addressing command is always sent with serial 0.
        serialNumber = 0;

        try
        {
            DataTransferCommand cmd = null;
            // Only the RF command carries powerCyclesRequired; the wired command has no such
            // argument.
            if (isLinkRF)
            {
                cmd = DataTransferCommand.CreateRFDeviceLinkAddressingModeCommand(processor, linkNumber, serialNumber, enterOrExit, powerCyclesRequired);
            }
            else
            {
                cmd = DataTransferCommand.CreateDeviceLinkAddressingModeCommand(processor, linkNumber, serialNumber, enterOrExit);
            }

            // Both reply types are accepted for both link kinds, since one list serves the wired
            // and RF commands.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.DeviceOrLinkCommandStatus, IncomingCommandType.DevicePresent },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            0,
                                            cmd.DataTransferCommandType);

            // Set after the wait opens and before Execute, so a reply that arrives during Execute
            // already sees the final-clear request.
            if (enterOrExit == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState.ExitDeviceAddressing
                && !isLinkRF)
                instance.clearExpectancyParametersOnResponseReceived = true;

            // A failed send goes to the finally block below, which reopens the way for new
            // commands.
            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                // On failure the subscription and receiver stay in place; only the awaited types
                // are reduced to device and engraving replies and commandInProgress is released.
                // This also runs when SetExpectancyParameters threw because another wait was open.
                instance.commandTypesExpected.Clear();
                instance.commandTypesExpected.Add(IncomingCommandType.DeviceOrLinkCommandStatus);
                instance.commandTypesExpected.Add(IncomingCommandType.DevicePresent);
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Single-device addressing mode request on a wired link. It waits only for a device reply
    /// carrying this exact serial. Exit always marks the wait as final.
    /// </summary>
    public static bool RequestEnterOrExitAddressingModeCommand(Processor processor,
                                                               byte linkNumber,
                                                               uint serialNumber,
                                                               Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState enterOrExit,
                                                               ICommandReceiver controlToUpdate)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        try
        {
            // Unlike the link-wide overload, the serial here selects one device and is also stored
            // as the reply filter.
            DataTransferCommand cmd = DataTransferCommand.CreateDeviceLinkAddressingModeCommand(processor, linkNumber, serialNumber, enterOrExit);

            // Only DeviceOrLinkCommandStatus is awaited, so DevicePresent replies are ignored until
            // the wait narrows.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.DeviceOrLinkCommandStatus },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            serialNumber,
                                            cmd.DataTransferCommandType);

            // Set before Execute so the reply, if it arrives immediately, ends the whole session.
            if (enterOrExit == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceLinkAddressingModeCommand.AddressingModeState.ExitDeviceAddressing)
                instance.clearExpectancyParametersOnResponseReceived = true;

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                // Same failure reset as the link-wide overload: the subscription is kept, the
                // awaited types are reduced and commandInProgress is released.
                instance.commandTypesExpected.Clear();
                instance.commandTypesExpected.Add(IncomingCommandType.DeviceOrLinkCommandStatus);
                instance.commandTypesExpected.Add(IncomingCommandType.DevicePresent);
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Steps identification forward on a Q96 interface using the ShadeIdentifyOn command type.
    /// </summary>
    public static bool RequestNextQ96DeviceCommand(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate, byte interfaceNumber)
    {
        return RequestQ96ShadeIdentifyOnIntefaceCommand(processor, linkNumber, controlToUpdate, interfaceNumber, ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType.ShadeIdentifyOn);
    }

    /// <summary>
    /// Steps identification back using the ShadeIdentifyPrevious command type.
    /// </summary>
    public static bool RequestPreviousQ96DeviceCommand(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate, byte interfaceNumber)
    {
        return RequestQ96ShadeIdentifyOnIntefaceCommand(processor, linkNumber, controlToUpdate, interfaceNumber, ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType.ShadeIdentifyPrevious);
    }

    /// <summary>
    /// Ends identification with ShadeIdentifyOff; the shared helper opens no wait for this type.
    /// </summary>
    public static bool RequestStopWigglingQ96DeviceCommand(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate, byte interfaceNumber)
    {
        return RequestQ96ShadeIdentifyOnIntefaceCommand(processor, linkNumber, controlToUpdate, interfaceNumber, ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType.ShadeIdentifyOff);
    }

    /// <summary>
    /// Shared helper for the three Q96 identify steps. interfaceNumber is passed as is, while the
    /// link is made zero-based. Stepping opens a wait for engraving and RF addressing mode replies
    /// with serial filter 0.
    /// </summary>
    private static bool RequestQ96ShadeIdentifyOnIntefaceCommand(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate, byte interfaceNumber, ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType commandType)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        try
        {
            // The command is built first so its type can be recorded when the wait opens.
            DataTransferCommand cmd = DataTransferCommand.CreateShadeIdentifyOnInterfaceCommand(processor, linkNumber, interfaceNumber, commandType);

            // set expectancy paramters if not setting the wiggle off
            if (commandType != ShadeIdentifyOnInterfaceAddressCommand.ShadeIdentifyCommandType.ShadeIdentifyOff)
                instance.SetExpectancyParameters(controlToUpdate,
                                                new IncomingCommandType[] { IncomingCommandType.DevicePresent, IncomingCommandType.DevicePresent },
                                                linkNumber,
                                                processor.AddressOfProcessorInSystemOneBased - 1,
                                                0,
                                                cmd.DataTransferCommandType);

            // Execution runs whether or not a wait was opened.
            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                // The error text names RequestDeviceInfoOfAllDeviceOnLink, so log searches for Q96
                // identify failures must use that name.
                strErrorMessage = "QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
                // On failure only commandInProgress is released; the awaited types and
                // subscription stay as SetExpectancyParameters left them.
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Requests the present status of all devices on a link. Each device will respond.
    /// </summary>
    public static bool RequestDeviceInfoOfAllDeviceOnLink(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate)
    {
        // Link-wide status request: serial 0 and starting component 0 select no single device,
        // with a bitmap size of 99.
        return CreateDevOrLinkRequestPresentStatusCommand(processor, linkNumber, controlToUpdate, 0, 0, 99);
    }

    /// <summary>
    /// Sends a present-status request for one device or a whole link and waits for device and
    /// engraving replies on that link and processor. The serial filter is 0 whatever serial is
    /// requested, so a device reply is matched only if its serial is 0 or absent, while engraving
    /// replies match on link and processor.
    /// </summary>
    private static bool CreateDevOrLinkRequestPresentStatusCommand(Processor processor, byte linkNumber, ICommandReceiver controlToUpdate,
                                                            uint serialNumber, ushort startingComponentNumber, ushort bitmapSize)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        try
        {
            // startingComponentNumber and bitmapSize are passed through unchanged; the two public
            // callers choose (0, 99) and (0xFFFF, 0).
            DataTransferCommand cmd = DataTransferCommand.CreateDevOrLinkRequestPresentStatusCommand(processor, linkNumber, serialNumber, startingComponentNumber, bitmapSize);

            // The first matching reply only narrows the wait because the final-clear flag is never
            // set here.
            instance.SetExpectancyParameters(controlToUpdate,
                                             new IncomingCommandType[] { IncomingCommandType.DeviceOrLinkCommandStatus, IncomingCommandType.DevicePresent },
                                             linkNumber,
                                             processor.AddressOfProcessorInSystemOneBased - 1,
                                             0,
                                             cmd.DataTransferCommandType);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                // Releases commandInProgress on failure but leaves the subscription and awaited
                // types in place.
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Sends an assign or unassign link address command and waits for a device reply from exactly
    /// this serial. interfaceAddress defaults to 0xFF for callers that have no interface, and the
    /// unassign callers pass 0xFF as linkAddress. A device class that the command factory does not
    /// recognise yields a null command. In that case nothing is sent and no wait is opened.
    /// </summary>
    private static bool AssignOrUnassignQSDevice(Processor processor,
                                                 byte linkNumber,
                                                 uint serialNumber,
                                                 byte linkAddress,
                                                 DomainDeviceBase device,
                                                 ICommandReceiver controlToUpdate,
                                                 byte interfaceAddress = 0xFF)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        // Decremented once; the linkAddress argument is not adjusted here, so callers pass it
        // already zero-based.
        linkNumber--;

        try
        {
            DataTransferCommand cmd = DataTransferCommand.CreateDeviceAssignLinkAddressCommand(processor, linkNumber, serialNumber, device, linkAddress, interfaceAddress);

            // No error message is set on this path, so the finally block logs nothing more and
            // leaves commandInProgress untouched.
            if (cmd is null)
            {
                Log.LogInformation("Could not send command to processor for unrecognized device class type: {DeviceClassType}", device.DeviceClassType);
                bSuccess = false;
            }
            else
            {
                // Opened only after a command exists, so an unsupported device never leaves a wait
                // behind.
                instance.SetExpectancyParameters(controlToUpdate, new IncomingCommandType[] { IncomingCommandType.DeviceOrLinkCommandStatus }, linkNumber,
                                                                processor.AddressOfProcessorInSystemOneBased - 1, serialNumber,
                                                                cmd.DataTransferCommandType);
                
                MessageResult messResult = cmd.Execute();
                System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
                bSuccess = !messResult.Failed;
                if (messResult.Failed)
                {
                    strErrorMessage = "QSAddressingCommunicationsManager.AssingOrUnassignQSDevice failed.";
                    if (messResult.MessageExceptions.Count > 0)
                        ex = messResult.MessageExceptions[0];
                }
            }
        }
        catch (Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.AssingOrUnassignQSDevice experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
                // Releases commandInProgress on failure, keeping the receiver and serial filter
                // until the wait is cleared.
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Per-device status request: this serial, starting component 0xFFFF and bitmap size 0.
    /// </summary>
    public static bool RequestDevicePresentStatus(Processor processor, byte linkNumber, uint serialNumber, ICommandReceiver controlToUpdate)
    {
        return CreateDevOrLinkRequestPresentStatusCommand(processor, linkNumber, controlToUpdate, serialNumber, 0xFFFF, 0);
    }

    /// <summary>
    /// Derives the link address from the device's own link nodes and assigns it with no interface
    /// address. Only a node on the device's communications master link counts.
    /// </summary>
    public static bool AssignQSDevice(Processor processor, byte linkNumber, uint serialNumber, DomainDeviceBase device, ICommandReceiver controlToUpdate)
    {
        // Stays 0 if no node is on the master link, so such a device is assigned address 0.
        byte linkAddress = 0;

        Link linkCHOST = device.LinkToCommunicationsMasterDevice;
        // If several nodes sit on the master link, the last one in enumeration order wins.
        foreach (LinkNode linkNode in device.GetLinkNodes())
        {
            // Converts the one-based AddressOnLink to zero-based, e.g. 5 becomes 4; a result
            // outside 0 to 255 makes Convert.ToByte throw, and this method does not catch it.
            if (linkNode.LinkAssignedTo == linkCHOST)
                linkAddress = Convert.ToByte(linkNode.AddressOnLink - 1);
        }

        // The link number is still one-based here; the helper decrements it.
        return AssignOrUnassignQSDevice(processor, linkNumber, serialNumber, linkAddress, device, controlToUpdate);
    }

    /// <summary>
    /// The caller supplies both addresses already in the form the command expects; they pass
    /// through unchanged.
    /// </summary>
    public static bool AssignH48Device(Processor processor, byte linkNumber, uint serialNumber, DomainDeviceBase device, byte linkAddress, byte interfaceAddress, ICommandReceiver controlToUpdate)
    {
        return AssignOrUnassignQSDevice(processor, linkNumber, serialNumber, linkAddress, device, controlToUpdate, interfaceAddress);
    }

    /// <summary>
    /// Unassigns by sending 0xFF as the link address with the default interface address.
    /// </summary>
    public static bool UnassignQSDevice(Processor processor, byte linkNumber, uint serialNumber, DomainDeviceBase device, ICommandReceiver controlToUpdate)
    {
        return AssignOrUnassignQSDevice(processor, linkNumber, serialNumber, 0xFF, device, controlToUpdate);
    }

    /// <summary>
    /// Unassign variant that keeps the caller's interface address.
    /// </summary>
    public static bool UnassignH48Device(Processor processor, byte linkNumber, uint serialNumber, DomainDeviceBase device, byte interfaceAddress, ICommandReceiver controlToUpdate)
    {
        return AssignOrUnassignQSDevice(processor, linkNumber, serialNumber, 0xFF, device, controlToUpdate, interfaceAddress);
    }

    /// <summary>
    /// Enters or leaves remote limit set mode, for one shade when shadeSerial is non-zero or
    /// otherwise with serial 0. It waits for remote limit set replies with serial filter 0, and
    /// exit marks the wait as final. Remote limit set replies are matched on link, processor and
    /// serial, so only replies with serial 0 or no serial are routed.
    /// </summary>
    public static bool RequestEnterOrExitRemoteLimitSetModeCommand(Processor processor,
                                                                   byte linkNumber,
                                                                   Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetModeCommand.RemoteLimitSetModeState enterOrExit,
                                                                   ICommandReceiver controlToUpdate,
                                                                   uint shadeSerial = 0)
    {
        uint serialNumber = 0;
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        // Both branches yield shadeSerial itself, so the command carries shadeSerial unchanged.
        serialNumber = shadeSerial == 0 ? 0 : shadeSerial;

        try
        {
            DataTransferCommand cmd = DataTransferCommand.CreateRemoteLimitSetModeCommand(processor, linkNumber, serialNumber, enterOrExit);

            // The wait's serial filter is 0 even when a specific shade serial is sent.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.RemoteLimitSetCommandStatus },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            0,
                                            cmd.DataTransferCommandType);

            // Set before Execute so an exit reply ends the session rather than narrowing it.
            if (enterOrExit == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetModeCommand.RemoteLimitSetModeState.Exit)
                instance.clearExpectancyParametersOnResponseReceived = true;

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitRemoteLimitSetModeCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestEnterOrExitRemoteLimitSetModeCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
                // On failure the wait stays subscribed and keeps awaiting remote limit set
                // replies, with commandInProgress released.
                instance.commandTypesExpected.Clear();
                instance.commandTypesExpected.Add(IncomingCommandType.RemoteLimitSetCommandStatus);
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Starts or stops the identify wiggle on the zone of the device's first switch leg controller.
    /// It opens no wait, and needs neither processor nor link.
    /// </summary>
    public static bool RequestStartOrStopRemoteLimitSetWiggleCommand(DomainDeviceBase device, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.IdentifyCommand.IdentifyState startOrStop)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        try
        {
            // The IdentifyState value is cast to its byte value and sent with a fixed 0xFF
            // argument. A device with no switch leg controllers throws here, and the outer catch
            // turns that into a false return.
            DataTransferCommand cmd = DataTransferCommand.CreateIdentifyCommand(device.GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone, (byte)startOrStop, 0xFF);
            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
                try
                {
                    // Wrapped in its own empty catch, so a problem reading the exceptions still
                    // leaves the failure message set and logged.
                    strErrorMessage = "QSAddressingCommunicationsManager.RequestStartOrStopRemoteLimitSetWiggleCommand failed.";
                    if (messResult.MessageExceptions.Count > 0)
                        ex = messResult.MessageExceptions[0];
                }
                catch { }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestStartOrStopRemoteLimitSetWiggleCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Moves the device's first switch leg controller to a level with zero fade and zero delay. It
    /// sends and returns, with no wait.
    /// </summary>
    public static bool RequestGoToLevelCommand(DomainDeviceBase device, double level)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        // Math.Round uses banker's rounding, so 49.5 becomes 50 and 50.5 becomes 50. A negative or
        // too-large level makes Convert.ToUInt16 throw before the try block, so that exception
        // reaches the caller.
        ushort usLevel = Convert.ToUInt16(Math.Round(level, 0));
        // Both times are in tenths of a second; zero makes the change immediate.
        ushort fadeTimeInTenthsOfSeconds = 0;
        ushort delayTimeInTenthsOfSeconds = 0;
        try
        {
            // Indexing [0] throws on a device without controllers; that is caught below and
            // reported as false.
            DataTransferCommand cmd = DataTransferCommand.CreateGoToLevelCommand(device.GetSwitchLegControllers()[0], usLevel, fadeTimeInTenthsOfSeconds, delayTimeInTenthsOfSeconds);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Zone variant of the immediate go-to-level command, with the same rounding and out-of-range
    /// behaviour.
    /// </summary>
    public static bool RequestGoToLevelCommand(Zone zone, double level)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        // Computed outside the try, so an out-of-range level is not turned into a false return.
        ushort usLevel = Convert.ToUInt16(Math.Round(level, 0));
        ushort fadeTimeInTenthsOfSeconds = 0;
        ushort delayTimeInTenthsOfSeconds = 0;
        try
        {
            DataTransferCommand cmd = DataTransferCommand.CreateGoToLevelCommand(zone, usLevel, fadeTimeInTenthsOfSeconds, delayTimeInTenthsOfSeconds);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }


    /// <summary>
    /// Uses the preset's master processor id, then delegates. The try here also catches the level
    /// conversion error from the delegate and a missing MasterProcessorId value, both of which
    /// become false.
    /// </summary>
    public static bool RequestGoToLevelCommand(Preset preset, double level)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        try
        {
            // .Value throws InvalidOperationException when MasterProcessorId has no value, which
            // lands in the catch below.
            bSuccess = RequestGoToLevelCommand(preset, level, preset.MasterProcessorId.Value);            
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Preset go-to-level addressed to an explicit processor id, with zero fade and zero delay and
    /// no wait.
    /// </summary>
    public static bool RequestGoToLevelCommand(Preset preset, double level, uint processorID)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        ushort usLevel = Convert.ToUInt16(Math.Round(level, 0));
        ushort fadeTimeInTenthsOfSeconds = 0;
        ushort delayTimeInTenthsOfSeconds = 0;
        try
        {
            // processorID is passed straight to the factory without conversion.
            DataTransferCommand cmd = DataTransferCommand.CreateGoToLevelCommand(preset, usLevel, fadeTimeInTenthsOfSeconds, delayTimeInTenthsOfSeconds, processorID);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestGoToLevelCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }


    /// <summary>
    /// Moves one axis of a shade to a level while leaving the other unchanged. isLift picks which
    /// of the two values carries the rounded level, and the other keeps 0xFF00. Sent immediately
    /// with no wait.
    /// </summary>
    public static bool RequestPresetGoToLiftAndTiltLevelsCommand(DomainDeviceBase device, bool isLift, double level)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        ushort usLevel = Convert.ToUInt16(Math.Round(level, 0));
        // Both start at 0xFF00 so exactly one axis is overwritten below.
        ushort Ftp_levelOrNoChange = 0xFF00;
        ushort Btm_levelOrNoChange = 0xFF00;
        // Example: isLift true and level 42.4 gives Ftp_levelOrNoChange 42 and Btm_levelOrNoChange
        // 0xFF00; isLift false swaps them.
        if (isLift) { Ftp_levelOrNoChange = usLevel; } else { Btm_levelOrNoChange = usLevel; }
        ushort timeInSeconds = 0;

        try
        {
            // Zero time in seconds, addressed to the device's first switch leg controller.
            DataTransferCommand cmd = DataTransferCommand.CreatePresetGoToLiftAndTiltLevelsCommand(device.GetSwitchLegControllers()[0], Ftp_levelOrNoChange, Btm_levelOrNoChange, timeInSeconds);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestPresetGoToLiftAndTiltLevelsCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestPresetGoToLiftAndTiltLevelsCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Assigns an open or close limit on the device's zone and waits for one remote limit set reply
    /// that ends the session. processor and linkNumber feed only the reply filters, since the
    /// command itself is addressed by zone.
    /// </summary>
    public static bool RequestRemoteLimitSetAssignOpenCloseLimitCommand(Processor processor, byte linkNumber,
        DomainDeviceBase device, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimit limit,
        Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetAssignOpenCloseLimitCommand.RemoteLimitSetAssignOpenCloseLimitLiftTiltAction action,
        ICommandReceiver controlToUpdate)
    {
        uint serialNumber = 0;
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        serialNumber = 0;

        try
        {
            // The zone comes from the first switch leg controller, so a device without one throws
            // here before any wait opens.
            DataTransferCommand cmd = DataTransferCommand.CreateRemoteLimitSetAssignOpenCloseLimitCommand(device.GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone, limit, action);

            // Serial filter 0, so only a reply with serial 0 or without a serial is routed.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.RemoteLimitSetCommandStatus },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            serialNumber,
                                            cmd.DataTransferCommandType);

                        // Always final: the first matching reply unsubscribes and clears the
                        // receiver.
                        instance.clearExpectancyParametersOnResponseReceived = true;

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetAssignOpenCloseLimitCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetAssignOpenCloseLimitCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                        // On failure the wait stays subscribed for remote limit set replies with
                        // commandInProgress released; the final-clear flag stays set if the
                        // failure came after it was set.
                        instance.commandTypesExpected.Clear();
                        instance.commandTypesExpected.Add(IncomingCommandType.RemoteLimitSetCommandStatus);
                        instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Starts or continues a raise or lower movement during remote limit set; the parameter named
    /// cmd is a command enum value, and the built command is cmd2. Nothing waits for a reply.
    /// </summary>
    public static bool RequestRemoteLimitSetRaiseLowerCommand(DomainDeviceBase device,
        Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerState state,
        Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerStartContinueCommand cmd,
        Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetRaiseLowerCommand.RemoteLimitSetRaiseLowerLiftTiltAction action)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        try
        {
            // All three enum values pass through unchanged with the device's zone from its first
            // switch leg controller.
            DataTransferCommand cmd2 = DataTransferCommand.CreateRemoteLimitSetRaiseLowerCommand(device.GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone, state, cmd, action);
            MessageResult messResult = cmd2.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetRaiseLowerCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetRaiseLowerCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Stops a remote limit set raise or lower on the device's zone; no wait, only success of
    /// sending is reported.
    /// </summary>
    public static bool RequestRemoteLimitSetRaiseLowerStopCommand(DomainDeviceBase device,
        Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetRaiseLowerStopCommand.RemoteLimitSetRaiseLowerStopState state,
     Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.RemoteLimitSetRaiseLowerStopCommand.RemoteLimitSetRaiseLowerStopLiftTiltAction action)
    {
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        try
        {
            // Same zone lookup as the raise/lower call; a device without controllers ends in the
            // catch and returns false.
            DataTransferCommand cmd2 = DataTransferCommand.CreateRemoteLimitSetRaiseLowerStopCommand(device.GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone, state, action);
            MessageResult messResult = cmd2.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetRaiseLowerStopCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestRemoteLimitSetRaiseLowerStopCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Pings the device's first switch leg controller and waits for a single ping reply that ends
    /// the session. ProcessCommand accepts ping replies without checking link, processor or serial,
    /// so any ping reply that arrives during this wait is routed.
    /// </summary>
    public static bool RequestPingLinkDeviceCommand(Processor processor, byte linkNumber,
        DomainDeviceBase device,
        ICommandReceiver controlToUpdate)
    {
        uint serialNumber = 0;
        var bSuccess = false;
        var strErrorMessage = "";
        System.Exception? ex = null;

        linkNumber--;

        serialNumber = 0;

        try
        {
            // FirstOrDefault yields null for a device without controllers, and that null is handed
            // to the factory as is.
            DataTransferCommand cmd = DataTransferCommand.CreatePingLinkDeviceCommand(device.GetSwitchLegControllers().FirstOrDefault());

            // The link and processor filters are stored but not used for ping replies.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.PingLinkDeviceStatus },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            serialNumber,
                                            cmd.DataTransferCommandType);

                        // Final: the ping reply unsubscribes and clears the wait.
                        instance.clearExpectancyParametersOnResponseReceived = true;

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                strErrorMessage = "QSAddressingCommunicationsManager.RequestPingLinkDeviceCommand failed.";
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = "QSAddressingCommunicationsManager.RequestPingLinkDeviceCommand experienced an exception.";
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                        // On failure the wait stays subscribed for ping replies with
                        // commandInProgress released.
                        instance.commandTypesExpected.Clear();
                        instance.commandTypesExpected.Add(IncomingCommandType.PingLinkDeviceStatus);
                        instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Sets a device's RF channel configuration property to rfChannelNumber and waits for a device
    /// reply from this serial. The logged error text is the localized SET_DEVICE_RF_CHANNEL_FAILED
    /// string.
    /// </summary>
    public static bool RequestDeviceLinkSetConfigPropertyCommand(Processor processor, byte linkNumber, byte rfChannelNumber, ushort componentNumber, uint serialNumberOfDevice, ICommandReceiver controlToUpdate)
    {
        var bSuccess = false;
        var strErrorMessage = string.Empty;
        System.Exception? ex = null;

        linkNumber--;

        // Fetched outside the try, so a failure to get the reader reaches the caller instead of
        // being logged here.
        IBelridorI18NReaderInstance i18nReader = BelridorI18NReader.GetReader().GetInstance();

        try
        {
            // The property number is always QsrfChannel; componentNumber and the serial pass
            // through unchanged with the zero-based link.
            DataTransferCommand cmd = DataTransferCommand.CreateDeviceLinkSetConfigPropertyCommand(processor, linkNumber, serialNumberOfDevice, componentNumber, ConfigurationPropertyNumberEnum.QsrfChannel, rfChannelNumber);

            // Unlike the link-wide requests, the serial filter is the target device's serial, so
            // only that device's reply matches.
            instance.SetExpectancyParameters(controlToUpdate,
                                            new IncomingCommandType[] { IncomingCommandType.DeviceOrLinkCommandStatus },
                                            linkNumber,
                                            processor.AddressOfProcessorInSystemOneBased - 1,
                                            serialNumberOfDevice,
                                            cmd.DataTransferCommandType);

            MessageResult messResult = cmd.Execute();
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            bSuccess = !messResult.Failed;
            if (messResult.Failed)
            {
                // A null second argument is passed to GetString with the string key.
                strErrorMessage = i18nReader.GetString(I18NStringKey.SET_DEVICE_RF_CHANNEL_FAILED, null);
                if (messResult.MessageExceptions.Count > 0)
                    ex = messResult.MessageExceptions[0];
            }
        }
        catch (System.Exception exception)
        {
            bSuccess = false;
            strErrorMessage = i18nReader.GetString(I18NStringKey.SET_DEVICE_RF_CHANNEL_FAILED, null);
            ex = exception;
        }
        finally
        {
            if (!string.IsNullOrEmpty(strErrorMessage))
            {
                Log.LogError(strErrorMessage);
                if (ex is not null)
                    Log.LogError(ex);

                // On failure the wait stays subscribed for device replies with commandInProgress
                // released.
                instance.commandTypesExpected.Clear();
                instance.commandTypesExpected.Add(IncomingCommandType.DeviceOrLinkCommandStatus);
                instance.commandInProgress = false;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Runs on the monitor client's event thread for each incoming batch while a wait is
    /// subscribed. Each value of an awaited type that ProcessCommand accepts is handed to the
    /// receiver, after the recorded state has been cleared or narrowed. The whole batch is handled
    /// under lockObject, so no request method can change the filters halfway through.
    /// </summary>
    private void GetInstance_CommandReceived(IMonitorObserver sender, IncomingCommandEventArgs args)
    {
        IncomingCommandValue? consumedCommand = null;

        lock (lockObject)
        {
            // A cleared wait has no receiver; batches arriving after that are dropped.
            if (commandReceiver is null)
                return;

            // Iterates a copied array rather than args.Values itself.
            IEnumerable<IncomingCommandValue> processedQueue = args.Values.ToArray();

            foreach (IncomingCommandValue value in processedQueue)
            {
                // Later values in the same batch are tested against the filters left by the
                // previous match: after a final clear the list is empty, so nothing more matches,
                // and after narrowing the broad list and serial 0 apply.
                if (commandTypesExpected.Contains(value.IncomingCommandIdentifier.IncomingCommandType) ==
                    true          // Type we are waiting for
                    && ProcessCommand(value))                                     // and have we been waiting for it at the moment
                {
                    consumedCommand = value;

                    // Captured before the reset because ClearExpectancyParameters sets
                    // commandReceiver to null.
                    ICommandReceiver controlToUpdate = commandReceiver;
                    
                    // Releases commandInProgress, or ends the session when the command asked for a
                    // final clear.
                    ReSetExpectancyParametersAsNeeded(value.IncomingCommandIdentifier.IncomingCommandType);
        
                    // Posted rather than called directly, so this thread does not wait for the
                    // user interface while holding lockObject.
                    AsynchronouslyAdviseTheGUIToProcessTheCommand(consumedCommand, controlToUpdate);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether an awaited-type reply belongs to the current wait. Ping replies and the
    /// low-end trim types for which IsIncomingCommandTypeForVerifyAndSetLowEndTrim returns true
    /// pass at once. Other replies must carry link and processor parameters equal to the stored
    /// zero-based values. Shade and engraving replies ignore the serial, and all others must also
    /// match the serial filter. A device reply whose EngravingCurrentItem equals 1 is always
    /// rejected.
    /// </summary>
    private bool ProcessCommand(IncomingCommandValue command)
    {
        byte parameterContentsLinkNumber = 0;
        bool accepted = false;
        uint parameterContentsProcessorNumber = uint.MaxValue;
        uint parameterContentsSerialNumber = 0;

        try
        {
            // These types bypass every parameter check, so a wait awaiting them accepts them from
            // any link or processor.
            if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.PingLinkDeviceStatus
                || command.IncomingCommandIdentifier.IncomingCommandType.IsIncomingCommandTypeForVerifyAndSetLowEndTrim())
            {
                accepted = true;
            }
            else if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber)
                    && command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber))
            {
                // Example: a wait opened for link 3 on the processor at address 1 stores link 2
                // and processor 0, so a reply carrying link 2 and processor index 0 passes this
                // part.
                parameterContentsLinkNumber = Convert.ToByte(
                    command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
                parameterContentsProcessorNumber = Convert.ToUInt32(
                    command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber));
                // A reply without a serial parameter keeps serial 0 and so matches a serial filter
                // of 0.
                if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice))
                {
                    parameterContentsSerialNumber = Convert.ToUInt32(
                        command.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice));
                }
                // Shade and engraving replies match on link and processor only, e.g. an engraving
                // reply with serial 1000 is accepted while the filter is 0.
                if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.ShadeResponseCommand
                    || command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DevicePresent)
                {
                    accepted = parameterContentsLinkNumber == linkNumberExpected
                        && parameterContentsProcessorNumber == processorNumberExpected;
                }
                else
                {
                    // A device reply with serial 1000 passes only while the filter is 1000, as
                    // after AssignQSDevice for that serial; once the wait narrows, the filter is 0
                    // and such a reply no longer passes.
                    accepted = parameterContentsLinkNumber == linkNumberExpected
                        && parameterContentsProcessorNumber == processorNumberExpected
                        && parameterContentsSerialNumber == serialNumberExpected;
                }
            }
            else
                accepted = false;
        }
        catch
        {
            // Any conversion or lookup failure on the parameters makes the reply not belong to
            // this wait, rather than throwing into the event source.
            accepted = false;
        }

        if (!accepted)
            return false;

        // Checked only after the reply passed the filters, and only for device replies.
        if (command.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus)
        {
            // A device reply whose EngravingCurrentItem converts to exactly 1 is rejected; 0, 2 or
            // a missing parameter let it through.
            if (command.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.EngravingCurrentItem) &&
                Convert.ToUInt32(
                        command.GetParameterValue(
                        ParameterTypeInIncomingCommandParametersDictionary.EngravingCurrentItem)) == 1)
                return false;
        }

        // Accepted: the caller resets the wait and posts this value to the receiver.
        return true;
    }

    /// <summary>
    /// Delivers one reply to the receiver's thread through BeginInvoke, passing the command and
    /// null as the two CommandReceived arguments. The call is made only when InvokeRequired is
    /// true, and it returns without waiting for CommandReceived to run.
    /// </summary>
    private void AsynchronouslyAdviseTheGUIToProcessTheCommand(IncomingCommandValue command, ICommandReceiver receiver)
    {
        if (receiver.InvokeRequired)
            receiver.BeginInvoke(new CommandReceivedMethod(receiver.CommandReceived), new object[] { command, null });
    }         

    #endregion
}
