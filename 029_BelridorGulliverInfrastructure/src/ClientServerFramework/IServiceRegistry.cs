/*
 * Defines the contracts through which runtime clients reach the server. IServiceLocator hands out
 * the monitor, alert, activity, incoming-command, device-command, TCP and file servers, and keeps
 * the list of connected clients. One IMonitorObserver object stands for a client everywhere. It is
 * passed to Connect, to each Subscribe method, to BeginTransfer and to PutFile. It receives
 * monitor, activity, incoming-command and alert lists through its Update overloads, and server
 * properties through NotifyStatus as pairs of a ServerInfo key and a value. The alert server is a
 * duplex WCF contract whose callbacks go to IAlertClient, and the status enums here carry the
 * values that travel these paths.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework;

/// <summary>
/// Keys for the server properties pushed through NotifyAllClients, NotifySingleClient and
/// IMonitorObserver.NotifyStatus. The value beside the key is typed object, so the receiver can
/// only tell what it holds from this key.
/// </summary>
public enum ServerInfo
{
    /// <summary>
    /// Zero is the default of any enum field, so an unset key reads as Unknown rather than as a
    /// real property.
    /// </summary>
    Unknown = 0,
    RuntimeChannels = 1,
    Url = 2,
    RuntimeDatabaseStatus = 3,
    LcsStatus = 4,
    ErrorInformation = 5,
    /// <summary>
    /// Shares its name with the ServerStatus enum below, the type IServiceLocator.ServerStatus
    /// returns.
    /// </summary>
    ServerStatus = 6,
    AlertServerStatus = 7,
    AlertClientConnectionStatus = 8
}

/// <summary>
/// State of the server as a whole, returned by IServiceLocator.ServerStatus and taken by
/// IDeviceCommandServer.BeginOperation. Values 1 and 2 report only whether clients are connected,
/// while 3 to 6 report an operation in progress.
/// </summary>
public enum ServerStatus
{
    /// <summary>
    /// Zero, so a status that was never assigned reads as Unknown.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Indicates that no client is connected to the server
    /// </summary>
    NoClientsConnected = 1,
    /// <summary>
    /// Indicates that the server has atleast one client connected
    /// </summary>
    ClientsConnected = 2,
    /// <summary>
    /// Indicates that data transfer is in progress
    /// </summary>
    TransferInProgress = 3,
    /// <summary>
    /// Indicates that firmware upgrade is in progress
    /// </summary>
    FirmwareUpgradeInProgress = 4,
    /// <summary>
    /// Indicates that processor upgrade is in progress
    /// </summary>
    ProcessorUpgradeInProgress = 5,
    /// <summary>
    /// Indicates that the server has atleast one client connected and data transfer is in progress
    /// </summary>
    PartialTransferInProgress = 6,
    Operational = 7,
    LimitedOperation = 8,
    Startup = 9,
    Stopped = 10,
    Running = 11,
    PublishInProgress = 12,
    Disconnected = 13,
    AcceptDeviceCommands = 14,
    // members named by 007, written here; numbers not in the first commit
    StartInProgress = 15,
    Shutdown = 16,
    Upgrading = 17,
    Loaded = 18
};

/// <summary>
/// Stored as a byte, so only 0 to 255 fit. The three named levels leave 2 to 254 unassigned.
/// </summary>
public enum RuntimeServerRemoteAccessLevel : byte
{
    None = 0,
    PublishAndBackupOnly = 1,
    /// <summary>
    /// 255 is byte.MaxValue. Casting any byte from 2 to 254 to this type gives a value with no
    /// name.
    /// </summary>
    All = 255
}

/// <summary>
/// Result returned by IFileServer.PutFile, stored as a byte. Each value carries an I18NInformation
/// attribute that links it to an I18NString entry, so a result can be shown as a localized message.
/// </summary>
public enum FilePublishResult : byte
{
    /// <summary>
    /// Zero is the default, so a result that was never set maps to the unknown-response string.
    /// </summary>
    [I18NInformation((int)I18NString.UnknownResponse_18720)]
    Unknown = 0,
    [I18NInformation((int)I18NString.FilePublishedSuccessfully_18717)]
    PublishSucceded = 1,
    [I18NInformation((int)I18NString.ProjectAndRuntimeVersionMismatch_18718)]
    IncompatibleVersion = 2,
    [I18NInformation((int)I18NString.ProjectPublishFailed_18719)]
    PublishFailed = 3,
    [I18NInformation((int)I18NString.PublishNotPossibleExitAllApplications_18721)]
    CanNotPublish = 4,
    [I18NInformation((int)I18NString.InvalidFileFormat_18907)]
    InvalidFile = 5,
    [I18NInformation((int)I18NString.PDFException_33257)]
    PDFException = 6,
    Cancelled = 7,
    // members named by 007, written here; numbers not in the first commit
    ClientReadonlyErorr = 9,
    PublishAborted = 11,
    FloorplanImagePublishFailureNotInFileShareMode = 13,
    // members named by 047, written here; numbers not in the first commit
    FailedtoZipFiles = 15
}

/// <summary>
/// DataContract, with EnumMember on each value, lets DataContractSerializer send these values over
/// WCF. A value added without EnumMember could not be serialized.
/// </summary>
[DataContract]
public enum AlertServerStatus
{
    [EnumMember]
    Unknown = 0,

    [EnumMember]
    Running = 1,

    [EnumMember]
    Stopped = 2,

    [EnumMember]
    RuntimeProjectIncompatible = 3
};

/// <summary>
/// Passed to IAlertClient.NotifyServerStatus and returned by GetAlertClientConnectionStatus on both
/// the alert server and the alert subject.
/// </summary>
[DataContract]
public enum AlertClientConnectionStatus
{
    [EnumMember]
    Connected = 0, //Initial State...

    [EnumMember]
    Disconnected = 1,
};
/// <summary>
/// Tells a published database that the runtime can use (1) apart from one it can't (2) and from
/// having none published at all (3).
/// </summary>
public enum RuntimeDatabaseStatus
{
    Unknown = 0,
    PublishedAndCompatible = 1,
    PublishedButInCompatible = 2,
    NotPublished = 3
}
/// <summary>
/// Selects which server GetRuntimeFileServer returns. With no explicit values, Database is 0,
/// FloorplanBuilder 1 and FloorplanImages 2. Inserting a member in the middle would renumber the
/// members after it.
/// </summary>
public enum FileType : byte
{
    Database,
    FloorplanBuilder,
    FloorplanImages,
    // members named by 007, written here; numbers not in the first commit
    ArchiveFile,
    RuntimeProjectFile
}
/// <summary>
/// A contract to provide access to all other services.
/// </summary>
public interface IServiceLocator : IServer, IDisposable
{
    /// <summary>
    /// Every server property has a setter, so the concrete servers are assigned onto the locator.
    /// Only CurrentRuntimeCounter and RuntimeObjectManager are read-only.
    /// </summary>
    IMonitorSubject RuntimeMonitorServer { get; set; }

    IAlertSubject RuntimeAlertServer { get; set; }

    /// <summary>
    /// Carries subscription-progress notifications. ISubscriptionProgressObserver instances join
    /// through RegisterAsSubscriptionStatusObserver and are told of each subscription stage.
    /// </summary>
    IRuntimeServerSubscriptionProgress RuntimeMonitorServerWithSubscriptionProgressNotifications { get; set; }

    /// <summary>
    /// Diagnostic counters: GetData returns a read-only collection and ClearData empties the
    /// counters.
    /// </summary>
    IRuntimeCounter CurrentRuntimeCounter { get; }

    IActivitySubject RuntimeActivityServer { get; set; }

    IDeviceCommandServer RuntimeDeviceCommandServer { get; set; }

    IIncomingCommandSubject RuntimeIncomingCommandServer { get; set; }

    ITcpCommunicationServer RuntimeTcpCommunicationServer { get; set; }

    Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IRuntimeObjectManager RuntimeObjectManager { get; }

    /// <summary>
    /// Returns one file server per FileType. Calling PutFile on the returned server publishes that
    /// kind of file.
    /// </summary>
    IFileServer GetRuntimeFileServer(FileType fileType);

    /// <summary>
    /// Return the status of the server as a whole indicating
    /// whether there are clients connected to the server or if a transfer
    /// is in progress
    /// </summary>
    ServerStatus ServerStatus { get; }

    /// <summary>
    /// A ReadOnlyCollection, so callers can't add or remove identifiers through it. Each entry has
    /// the same type as IMonitorObserver.Identifier.
    /// </summary>
    System.Collections.ObjectModel.ReadOnlyCollection<MonitorObserverId> MonitorClients { get; }

    /// <summary>
    /// The client object will implement the IMonitorObserver interface
    /// it provides a way for the RuntimeMonitorServer to notify the client
    /// </summary>
    /// <param name="client"></param>
    /// <returns></returns>
    bool Connect(IMonitorObserver client);

    /// <summary>
    /// Disconnect the client from the server
    /// </summary>
    void Disconnect(IMonitorObserver client);

    CommunicationPolicy CommunicationPolicy { get; }

    /// <summary>
    /// Provides the means for testing the connection to the server.
    /// </summary>
    /// <returns>True if the connection is alive</returns>
    bool Ping();

    void Reset();

    /// <summary>
    /// Sends one ServerInfo key and value to every connected client. The pair has the same shape as
    /// IMonitorObserver.NotifyStatus, which receives it on the client side.
    /// </summary>
    void NotifyAllClients(ServerInfo property, object value);
    /// <summary>
    /// Notify one client of a property.
    /// </summary>
    /// <param name="client">An instance of the client object</param>
    /// <param name="property">The server property</param>
    /// <param name="value">The new value</param>
    void NotifySingleClient(IMonitorObserver client, ServerInfo property, object value);

    /// <summary>
    /// The server's own version, next to the client versions that GetConnectedClientInfos returns.
    /// </summary>
    Version VersionInfo { get; }

    /// <summary>
    /// This method returns the list of runtime clients connected 
    /// at the time of method invocation. It returns the observer Id
    /// eachruntime client and the version information
    /// </summary>
    /// <returns>List of ReadOnlyCollection{T} of type RuntimeClientInfo
    /// containing the values of Connected runtime Clients and their version information</returns>
    System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimeClientInfo>
        GetConnectedClientInfos();
}

/// <summary>
/// This interface defines the methods required by the IDescoverServer implementation.
/// </summary>
public interface IDeviceIPServer
{
    /// <summary>
    /// Raised when a connection is lost. SendDiscovery and UpdateDevice both take a systemId, so
    /// discovery and device updates are done one system at a time.
    /// </summary>
    event EventHandler<DisconnectionEventArgs> DisconnectionEvent;
    /// <summary>
    /// This method sends a discovery command for all subnet groups and waits until they receive
    /// DeviceIP Ack or Timeout occurs
    /// </summary>
    /// <returns>List of DiscoveredDevice containing the details of the devices</returns>
    System.Collections.Generic.IList<Belridor.DeviceIP.DiscoveredDevice> SendDiscovery(ushort systemId);

    /// <summary>
    /// This method updates the devices for the given discoveredDevice
    /// </summary>
    /// <param name="discoveredDevice"></param>
    /// <returns>Result of the DeviceIPDatabaseReal UpdateDevice call</returns>
    string UpdateDevice(Belridor.DeviceIP.DiscoveredDevice discoveredDevice, ushort systemId);
}

/// <summary>
/// WCF contract. OperationContract sits on the property's getter because only methods can be
/// service operations, so reading the property over the pipe is a remote call.
/// </summary>
[ServiceContract]
public interface IServiceManagerPipe
{
    /// <summary>
    /// This property is used during service startup to check whether there is client connected
    /// </summary>
    bool IsRuntimeServerRunning { [OperationContract] get; }
}

/// <summary>
/// Provides the mechanism to validate compatibility between software and version of database file that is opened
/// </summary>
public interface IVerifyFileCompatibility
{
    /// <summary>
    /// Returns the comparison result and also fills both out strings. C# requires out parameters to
    /// be set on every normal return, so both version strings are available whatever the result.
    /// </summary>
    Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.VersionComparisonResult VerifyDatabaseVersionCompatibility(out string databaseVersion, out string softwareVersion);
}

/// <summary>
/// Represents a client that wants to receive communication progress.
/// </summary>
public interface IMonitorClientProxy : IDisposable
{
    /// <summary>
    /// Returns the actual client whose update method will be called.
    /// </summary>
    IMonitorObserver RealMonitorClient { get; }

    /// <summary>
    /// Takes a single MonitorValue, while the Update methods of RealMonitorClient take a list. The
    /// proxy passes values on to that real client.
    /// </summary>
    void Update(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.MonitorValue monitorValue);
}

/// <summary>
/// Represents a central (global) server for notifying monitor clients.
/// </summary>
///
/// <remarks> All monitor clients are notified of all status regardless of their subscription.
/// This is done intentionally in an effort to standardize the code across all the servers. </remarks>
public interface IMonitorSubject : IDisposable
{
    /// <summary>
    /// The subscriber is the IMonitorObserver itself, the same object that Connect and the other
    /// subjects use to identify a client.
    /// </summary>
    void Subscribe(IMonitorObserver monitorClient, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.WildcardMonitorIdentifier monitorId);

    /// <summary>
    /// The same as the overload above plus a nullable tolerance. Null is an allowed argument.
    /// </summary>
    void Subscribe(IMonitorObserver monitorClient, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.WildcardMonitorIdentifier monitorId, int? tolerance);

    void Unsubscribe(IMonitorObserver monitorClient);

    /// <summary>
    /// Unlike Unsubscribe, which takes only the client, this method also takes a monitor
    /// identifier.
    /// </summary>
    void UnsubscribeIfSubscribed(IMonitorObserver monitorClient, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.WildcardMonitorIdentifier monitorId);
}

/// <summary>
/// Callback contract that IAlertServer names in its CallbackContract. Every operation is one-way,
/// so the server doesn't wait for the client to handle an update, and an error on the client side
/// is not returned to the caller.
/// </summary>
public interface IAlertClient
{
    [OperationContract (IsOneWay = true)]
    void Update(System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> alert);

    /// <summary>
    /// Carries the same status that clients can also request with GetAlertClientConnectionStatus.
    /// </summary>
    [OperationContract (IsOneWay = true)]
    void NotifyServerStatus(AlertClientConnectionStatus alertClientConnectionStatus);

    /// <summary>
    /// Counts for one object, identified by objectId together with objectType.
    /// </summary>
    [OperationContract (IsOneWay = true)]
    void UpdateAlertCount (uint objectId, uint objectType, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.AlertCountMap alertCount);

    /// <summary>
    /// GetAlertCountInBatches returns void, so counts arrive only through this callback. The
    /// requestId Guid links each batch to the call that asked for it.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void UpdateAlertCountInBatch(System.Guid requestId, uint objectType, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<uint, Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.AlertCountMap>> alertCountMap);

    /// <summary>
    /// Delivers the batches asked for by IAlertServer.GetActiveAlertsInBatches. The requestId
    /// matches the Guid passed to that call, so batches from different requests can be told apart.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void ProcessAlertsBatchUpdate(Guid requestId, System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> alertsBatch);

    [OperationContract(IsOneWay = true)]
    void NotifyDisconnection(string message);
    
}

/// <summary>
/// Represents a client that wants to receive incoming command progress.
/// </summary>
public interface IIncomingCommandClientProxy : IDisposable
{
    /// <summary>
    /// Returns the actual client whose update method will be called.
    /// </summary>
    IMonitorObserver RealClient { get; }

    /// <summary>
    /// Receives one value at a time, while RealClient's Update takes a list of
    /// IncomingCommandValue.
    /// </summary>
    void OnIncomingCommand(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue incomingCommandValue);
}

/// <summary>
/// Represents a central (global) server for notifying incoming command clients.
/// </summary>
///
/// <remarks> All incoming clients are notified of all status regardless of their subscription.
/// This is done intentionally in an effort to standardize the code across all the servers. </remarks>
public interface IIncomingCommandSubject : IDisposable
{
    /// <summary>
    /// Clients are identified by their IMonitorObserver, the same object used with the monitor and
    /// activity subjects.
    /// </summary>
    void Subscribe(IMonitorObserver client);

    void Unsubscribe(IMonitorObserver client);
    void RequestData(IMonitorObserver client);

    /// <summary>
    /// Entry point for new incoming-command values. Per the remarks above, every client receives
    /// each one.
    /// </summary>
    void Notify(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue incomingCommandValue);

    bool IsSubscribed(IMonitorObserver client);
}

/// <summary>
/// Represents a client that wants to receive activity data.
/// </summary>
public interface IActivityClientProxy : IDisposable
{
    /// <summary>
    /// Returns the actual client whose update method will be called.
    /// </summary>
    IMonitorObserver RealClient { get; }

    void OnActivity(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue activityValue);
}

/// <summary>
/// Represents a central (global) server for notifying activity clients.
/// </summary>
///
/// <remarks> All activity clients are notified of all status regardless of their subscription.
/// This is done intentionally in an effort to standardize the code across all the servers. </remarks>
public interface IActivitySubject : IDisposable
{
    /// <summary>
    /// Has the same shape as IIncomingCommandSubject, but carries ActivityValue instead of
    /// IncomingCommandValue.
    /// </summary>
    void Subscribe(IMonitorObserver client);

    void Unsubscribe(IMonitorObserver client);
    void RequestData(IMonitorObserver client);

    void Notify(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue activityValue);

    bool IsSubscribed(IMonitorObserver client);
}

/// <summary>
/// Represents the ability to communicate to the domain or a system.
/// </summary>
/// <remarks>
/// This interface is purposefully very lightweight and does not provide visibility into the underlying communications.
/// This is because some providers necessarily have different semantics (ie: Device Command server persists commands
/// until they are queried, while the TrackIR server does not, or the Modular Interface is synchronous)
/// </remarks>
public interface ICommunicator : IDisposable
{
    /// <summary>
    /// Four target scopes: the whole domain, one system, several systems, or one processor picked
    /// by both systemId and processorId. All four return a MessageResult.
    /// </summary>
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToDomain(Command command);
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToSystem(Command command, ushort systemId);
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToSystems(Command command, ushort[] systemIds);
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult SendCommandToProcessor(Command command, ushort systemId, byte processorId);
}
/// <summary>
/// In-process counterpart of IAlertServer. Here GetActiveAlertsInBatches returns its list directly
/// instead of through IAlertClient callbacks, and a cached status getter is added.
/// </summary>
public interface IAlertSubject : IDisposable
{
    void Subscribe(IMonitorObserver client);       
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetActiveAlerts();
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetActiveAlertsInBatches(int batchSize);
    Belridor.Gulliver.Infrastructure.ClientServerFramework.AlertClientConnectionStatus GetAlertClientConnectionStatus();
    /// <summary>
    /// Cached variant of GetAlertClientConnectionStatus, so its answer can differ from a fresh
    /// query.
    /// </summary>
    Belridor.Gulliver.Infrastructure.ClientServerFramework.AlertClientConnectionStatus GetAlertClientConnectionStatusFromCache();
    /// <summary>
    /// Takes a required start date, with status filters before type filters. The
    /// WithinDateTimeRange variant allows a null start date, takes type filters first and defaults
    /// status filters to null. Lists passed by position must follow the order of the method being
    /// called.
    /// </summary>
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetSelectedAlerts(List<uint> areaIds, DateTime startDate, DateTime endDate, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus> alertStatusFilters, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes> alertTypesFilters);
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetSelectedAlertsWithinDateTimeRange(List<uint> areaIds, DateTime? startDate, DateTime endDate, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes> alertTypesFilters, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus> alertStatusFilters = null);
    bool Ping();
    bool Export();
    bool Import();
}

/// <summary>
/// Duplex WCF contract. SessionMode.Allowed accepts both sessionful and sessionless bindings, and
/// IAlertClient is the callback side. Operations are request-reply (IsOneWay = false), so a caller
/// waits until each call returns.
/// </summary>
[ServiceContract(SessionMode = SessionMode.Allowed, CallbackContract = typeof(IAlertClient))]
public interface IAlertServer
{
    /// <summary>
    /// Takes no arguments, so the subscriber can only be identified from the channel it calls on,
    /// whose callback side is IAlertClient.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    void Subscribe();

    /// <summary>
    /// Returns current status of alert in the form of list of AlertObject
    /// </summary>
    [OperationContract(IsOneWay = false)]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus))]
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetActiveAlerts();

    /// <summary>
    /// Retrieves alert objects in batches.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus))]
    void GetActiveAlertsInBatches(Guid requestId, int batchSize);

    /// <summary>
    /// Retrieves alert count in batches.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    void GetAlertCountInBatches(Guid requestId, int batchSize);

    [OperationContract(IsOneWay = false)]
    AlertClientConnectionStatus GetAlertClientConnectionStatus();

    /// <summary>
    /// ServiceKnownType registers the enum types used in the filter lists so that the serializer
    /// accepts them.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus))]
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetSelectedAlerts(List<uint> areaIds, DateTime startDate, DateTime endDate, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus> alertStatusFilters, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes> alertTypesFilters);

    /// <summary>
    /// Type filters come before status filters here, the reverse of GetSelectedAlerts, and the
    /// start date may be null.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes))]
    [ServiceKnownType(typeof(Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus))]
    List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> GetSelectedAlertsWithinDateTimeRange(List<uint> areaIds, DateTime? startDate, DateTime endDate, List <Belridor.Gulliver.Infrastructure.AlertFramework.AlertTypes> alertTypesFilters, List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertStatus> alertStatusFilters);

    /// <summary>
    /// Counts for one area, returned directly rather than through UpdateAlertCountInBatch as
    /// GetAlertCountInBatches does.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.AlertCountMap GetAlertCounts(uint areaId, uint objectType);

    [OperationContract(IsOneWay = false)]
    bool Ping();

    /// <summary>
    /// Export and Import return only a success flag; no path or data crosses the contract.
    /// </summary>
    [OperationContract(IsOneWay = false)]
    bool Export();

    [OperationContract(IsOneWay = false)]
    bool Import();
}

public interface IFileServer
{
    /// <summary>
    /// Publishes the content of the stream to the root directory.
    /// </summary>
    /// <param name="stream">The stream that should contain the file.</param>
    /// <returns>The result of the publishing operation.</returns>
    FilePublishResult PutFile(System.IO.FileStream stream, IMonitorObserver client, string selectedFilePath = null);

    /// <summary>
    /// Reports whether a file is published without any attempt to publish one.
    /// </summary>
    bool IsFilePublished();
}

/// <summary>
/// Connections are keyed by a ushort system id. UpdateSystemAddress moves that key from an old
/// address to a new one and has the same shape as
/// IProcessorToSystemMapObserver.UpdateNewSystemAddress.
/// </summary>
public interface ITcpCommunicationServer : IDisposable
{
    /// <summary>
    /// Closes the connection for a specified SystemId
    /// </summary>
    /// <param name="systemId"></param>
    void CloseConnection(ushort systemId);
    /// <summary>
    /// Closes Connection and reconnects for a specified SystemId
    /// </summary>
    /// <param name="endPoint"></param>
    /// <param name="systemID"></param>
    void Reconnect(System.Net.IPEndPoint endPoint, ushort systemID);

    /// <summary>
    /// Resets SystemAddress for a specified SystemId
    /// </summary>
    /// <param name="oldProcessorSystemAddress"></param>
    /// <param name="newProcessorSystemAddress"></param>
    void UpdateSystemAddress(ushort oldProcessorSystemAddress, ushort newProcessorSystemAddress);
}

public interface IDeviceCommandServer : IDisposable
{
    /// <summary>
    /// BeginTransfer takes the observer for the transfer. AfterTransfer and CancelTransfer take no
    /// arguments and so act on the transfer begun here.
    /// </summary>
    void BeginTransfer(IMonitorObserver monitorObserver);
    void AfterTransfer();
    void CancelTransfer();
    /// <summary>
    /// The Execute overloads differ by target: all systems when sendToAllSystems is true, an
    /// explicit list of system ids, or a data-transfer command. Only this first overload makes the
    /// token optional, and default(CancellationToken) never signals cancellation.
    /// </summary>
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult Execute(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.IDeviceCommand deviceCommand, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult Execute(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.IDeviceCommand deviceCommand, bool sendToAllSystems, System.Threading.CancellationToken cancellationToken);
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult Execute(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.IDeviceCommand deviceCommand, List<ushort> systemIDs, System.Threading.CancellationToken cancellationToken);
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult Execute(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.IDataTransferCommand dataTransferCommand, System.Threading.CancellationToken cancellationToken);
    /// <summary>
    /// Takes a ServerStatus value that names the operation being started.
    /// </summary>
    void BeginOperation(Belridor.Gulliver.Infrastructure.ClientServerFramework.ServerStatus serverStatus);
    /// <summary>
    /// This overload takes a MAC address and a flag for validating the IP for processor
    /// communication, and returns a bool. The overload below takes nothing and returns nothing.
    /// </summary>
    bool ResetCommunication(string macAddress, bool validateIPForProcCommunication);
    void ResetCommunication();
}

public interface IExtendedDeviceCommandServer : IDisposable
{
    /// <summary>
    /// resetSystemMap defaults to true, so a call without arguments also asks for the system map to
    /// be reset.
    /// </summary>
    void ResetCommunicatorIfNeeded(bool resetSystemMap = true);
}

/// <summary>
/// Broadcast side of subscription progress. Each NotifyXToAllObservers call has a matching
/// ISubscriptionProgressObserver method with the same parameters.
/// NotifySubscriptionProgressToAllObservers pairs with NotifySubscriptionForAChildCompleted, the
/// only pair whose names differ.
/// </summary>
public interface IRuntimeServerSubscriptionProgress : IDisposable
{
    void RegisterAsSubscriptionStatusObserver(ISubscriptionProgressObserver observer);
    void NotifySubscriptionRequestedToAllObservers();
    void NotifySubscriptionStartedToAllObservers(string subscriptionExpression);
    void NotifySubscriptionCompletedToAllObservers(string subscriptionExpression);
    void NotifySubscriptionProgressToAllObservers(int totalObjectsToSubscribeCount, int objectsAlreadySubscribedCount, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType);
    void NotifyAllSubscriptionsCompletedToAllObservers();
}


/// <summary>
/// Started and Completed both carry the subscription expression, so an observer can match each
/// completion to its start. NotifyProjectSummaryTransition has no broadcast counterpart on
/// IRuntimeServerSubscriptionProgress.
/// </summary>
public interface ISubscriptionProgressObserver
{
    void NotifySubscriptionRequested();
    void NotifySubscriptionStarted(string subscriptionExpression);
    void NotifySubscriptionForAChildCompleted(int totalObjectsToSubscribeCount, int objectsAlreadySubscribedCount, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType);
    void NotifySubscriptionCompleted(string subscriptionExpression);
    void NotifyAllSubscriptionsCompleted();
    void NotifyProjectSummaryTransition();

}

public interface IRuntimeCounter
{
    System.Collections.ObjectModel.ReadOnlyCollection<DiagnosticDatumBase> GetData();

    void ClearData();
}

public interface IDeviceStub : IDisposable
{
    /// <summary>
    /// Takes the id of the target object along with the command and returns the same MessageResult
    /// type as the real command servers.
    /// </summary>
    Belridor.Gulliver.Infrastructure.DeviceCommandFramework.MessageResult ExecuteCommand(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.IDeviceCommand deviceCommand, uint objectID);
    bool Ping();
    void GenerateRandomValues();
}

/// <summary>
/// IMonitorObserver derives from this interface, so any connected client can be passed to
/// IServer.Ping.
/// </summary>
public interface IPingable
{
    /// <summary>
    /// Provides the means for testing the connection to the server.
    /// </summary>
    /// <returns></returns>
    bool Ping();
}

/// <summary>
/// IServiceLocator inherits this method, so the locator can ping any IPingable, including its
/// clients.
/// </summary>
public interface IServer
{
    /// <summary>
    /// Provides the means for testing the connection to the server.
    /// </summary>
    /// <returns></returns>
    bool Ping(IPingable objectToPing);
}

/// <summary>
/// Uses the same getter-level OperationContract as IServiceManagerPipe, and returns the mode as a
/// string.
/// </summary>
[ServiceContract]
public interface IPipeServer
{
    /// <summary>
    /// This method is to detect the communication mode with which service is started
    /// </summary>
    /// <returns>Whether Standalone or Runtime Service</returns>
    string CommunicationMode { [OperationContract] get; }
}

/// <summary>
/// Represents a client that wants to receive monitor data.
/// </summary>
public interface IMonitorObserver : IPingable
{
    /// <summary>
    /// The Update overloads are chosen by the list's element type at compile time. A call with a
    /// bare null is ambiguous, so callers must pass a typed list.
    /// </summary>
    void Update(System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.MonitorValue> monitorValues);

    void Update(System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue> activityValues);

    void Update(System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue> incomingCommandValues);

    void Update(System.Collections.Generic.List<Belridor.Gulliver.Infrastructure.AlertFramework.AlertObject> incomingAlerts);

    SubscriptionPolicy GetSubscriptionPolicy();

    void NotifyDisconnection(string message);

    void NotifyConnection();

    /// <summary>
    /// Receiving end of NotifyAllClients and NotifySingleClient. The value arrives as object and
    /// must be cast according to the ServerInfo key.
    /// </summary>
    void NotifyStatus(ServerInfo property, object value);

    /// <summary>
    /// IServiceLocator.MonitorClients lists these identifiers for the connected clients.
    /// </summary>
    MonitorObserverId Identifier { get; }

    /// <summary>
    /// Example: remainingCount 25 with maxCount 100 means 75 of the 100 commands are no longer
    /// pending.
    /// </summary>
    void NotifyRuntimeCommandProgress(int remainingCount, int maxCount);

    bool StatusAlertNeeded { get; }
}
