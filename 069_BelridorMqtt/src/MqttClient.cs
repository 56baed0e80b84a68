/*
 * Turns caller requests (connect, publish, subscribe, unsubscribe, disconnect) into control
 * packets built by ProtocolFactory and sends them through a communications manager, while a server
 * session hands out packet identifiers and tracks each in-flight packet together with a completion
 * callback. The fire-and-forget variants register a callback that raises a public event. The
 * wait-for-response variants register a callback that records the outcome and releases a
 * semaphore, then block or await up to a timeout taken from ClientBehavior. Connect must come
 * first: it stores the options, installs the session, registers it with the communications
 * manager, opens the connection and sends the connect packet. Until a session exists, every
 * publish, subscribe and unsubscribe throws InvalidOperationException. SerializeSession writes a
 * connect packet followed by the session state, and a later Connect given that stream reads both
 * back in the same order to resume the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

/// <summary>
/// Holds the settings captured at the most recent Connect (identifier, keep-alive, credentials,
/// will) so they can be resent or serialized. Outgoing traffic goes through CommunicationsManager,
/// and per-packet bookkeeping goes through ServerSession.
/// </summary>
internal class MqttClient : IMqttClient, IDisposable
{
    private const ushort invalidPacketIdentifier = 0;
    // keep track of whether we've been disposed yet
    private bool disposed;
    /// <summary>
    /// Password bytes placed in the connect packet. They come either from the raw bytes on the
    /// options or from PasswordText encoded with NonProtocolTextEncoding, and are null when neither
    /// supplies anything.
    /// </summary>
    private byte[]? storedPassword;
    /// <summary>
    /// Will message bytes placed in the connect packet, filled the same way as storedPassword. A
    /// non-null value alone is enough to switch the will flag on in CreateConnectControlPacket.
    /// </summary>
    private byte[]? storedWillMessage;

    /// <summary>
    /// Raised through the callback handed to CommunicationsManager.Connect in
    /// SetupCommunicationsManager when the connection to the broker is lost.
    /// </summary>
    public event EventHandler? BrokerDisconnected;

    /// <summary>
    /// Raised by the arrival callback that CreateServerSession passes to the session, once for each
    /// incoming publish packet. The args carry the packet's topic, payload, duplicate flag, quality
    /// of service and retain flag.
    /// </summary>
    public event EventHandler<PublishArrivalEventArgs?>? PublishArrival;

    /// <summary>
    /// Can be raised from two places: the per-packet callback registered by the non-waiting
    /// Publish, and the session-wide completion callback supplied in CreateServerSession. The
    /// waiting publish variants never raise it from their own callbacks.
    /// </summary>
    public event EventHandler<PublishCompleteEventArgs?>? PublishComplete;

    /// <summary>
    /// Raised only by the non-waiting Subscribe overloads. The waiting variants report their result
    /// through their return value instead.
    /// </summary>
    public event EventHandler<SubscribeCompleteEventArgs>? SubscribeComplete;

    /// <summary>
    /// Raised only by the non-waiting Unsubscribe overloads. The waiting variants return a bool
    /// instead.
    /// </summary>
    public event EventHandler<UnsubscribeCompleteEventArgs>? UnsubscribeComplete;

    /// <summary>
    ///     Construct an MqttClient
    /// </summary>
    /// <param name="communicationsProvider"> An ICommunicationsProvider object that is used to communicate with broker </param>
    public MqttClient(ICommunicationsProvider communicationsProvider)
    {
        // Created before the communications manager because the manager is built with it. This one
        // instance then supplies text encoding and timeouts to both packet building and transport.
        ClientBehavior = new ClientBehavior();
        // The provider is wrapped here, and CommunicationsProvider later reads it back through
        // this manager.
        CommunicationsManager = new CommunicationsManager(communicationsProvider, ClientBehavior);
    }

    /// <summary>
    /// Accepts an already-built manager, so that manager was constructed without this instance of
    /// ClientBehavior. Only packet building and the timeouts in this class use the instance created
    /// here.
    /// </summary>
    internal MqttClient(ICommunicationsManager communicationsManager)
    {
        // A fresh default behavior, as in the public constructor.
        ClientBehavior = new ClientBehavior();
        CommunicationsManager = communicationsManager;
    }

    /// <summary>
    /// Copied from the options in StoreConnectArguments and written into every connect packet this
    /// class builds, including the one SerializeSession writes.
    /// </summary>
    public bool CleanSession { get; private set; }
    public IClientBehavior ClientBehavior { get; }
    /// <summary>
    /// Forwards to the manager, so it reflects whichever provider the manager was built with.
    /// </summary>
    public ICommunicationsProvider CommunicationsProvider => CommunicationsManager.CommunicationsProvider;
    /// <summary>
    /// Also used as the name of the communications manager and, on the synchronous connect path, of
    /// the server session.
    /// </summary>
    public string? ClientIdentifier { get; private set; }
    public ushort KeepAliveTime { get; private set; }
    /// <summary>
    /// Null when the options supplied raw password bytes, because those bytes take precedence over
    /// text.
    /// </summary>
    public string? PasswordText { get; private set; }
    /// <summary>
    /// Stays null until a connect attempt receives a successful acknowledgement packet. It is then
    /// set from that packet inside the completion callback.
    /// </summary>
    public bool? SessionPresent { get; private set; }
    public string? UserName { get; private set; }
    /// <summary>
    /// Null when the options supplied raw will bytes, mirroring PasswordText.
    /// </summary>
    public string? WillMessageText { get; private set; }
    /// <summary>
    /// Any non-null value makes CreateConnectControlPacket switch the will flag on, even if no will
    /// topic is set.
    /// </summary>
    public QualityOfService? WillQualityOfService { get; private set; }
    /// <summary>
    /// Nullable so that "not set" can be told apart from false. Any value, true or false, switches
    /// the will flag on.
    /// </summary>
    public bool? WillRetain { get; private set; }
    public string? WillTopicName { get; private set; }

    /// <summary>
    /// Assigned only in the constructors, so it is never replaced after construction.
    /// </summary>
    internal ICommunicationsManager CommunicationsManager { get; private set; }
    /// <summary>
    /// Null before the first Connect, briefly null during CreateServerSession, and null again after
    /// Dispose. Every operation that needs packet identifiers checks it first.
    /// </summary>
    internal IServerSession? ServerSession { get; private set; }
    
    /// <summary>
    ///     Initiate a connection to the broker specified
    /// </summary>
    /// <param name="connectOptions"> The ConnectOptions used to connect to the broker </param>
    /// <returns> The data returned from the broker after the connection attempt </returns>
    public ConnectReturnCode Connect(IConnectOptions connectOptions)
    {
        // Rejects a null options object before anything reads its Stream.
        ArgumentNullException.ThrowIfNull(connectOptions, nameof(connectOptions));

        // Must run before CreateServerSession. Parsing the stored connect packet advances the
        // stream, which leaves it at the session data that SerializeSession wrote after that
        // packet. That position is where ServerSession.Create then reads.
        UpdateConnectOptionsFromStream(connectOptions);

        // The options are passed in only after any stream restore has updated them.
        // CreateServerSession disposes any previous session first.
        return ConnectInternal(connectOptions, CreateServerSession(connectOptions.Stream));
    }

    /// <summary>
    /// Uses a caller-supplied session instead of creating one, so the previous ServerSession is not
    /// disposed on this path.
    /// </summary>
    internal ConnectReturnCode Connect(IConnectOptions connectOptions, IServerSession serverSessionToUse)
    {
        UpdateConnectOptionsFromStream(connectOptions);
        return ConnectInternal(connectOptions, serverSessionToUse);
    }

    /// <summary>
    ///     Initiate a connection to the broker specified
    /// </summary>
    /// <param name="connectOptions"> The ConnectOptions used to connect to the broker </param>
    /// <returns> The data returned from the broker after the connection attempt </returns>
    public Task<ConnectReturnCode> ConnectAsync(IConnectOptions connectOptions)
    {
        // Same sequence as the synchronous Connect. The stream has to be consumed up to the
        // session data before CreateServerSession reads the rest of it.
        UpdateConnectOptionsFromStream(connectOptions);

        // The returned task completes when the acknowledgement arrives or the connect timeout
        // elapses.
        return ConnectInternalAsync(connectOptions, CreateServerSession(connectOptions.Stream));
    }

    internal Task<ConnectReturnCode> ConnectAsync(IConnectOptions connectOptions, IServerSession serverSessionToUse)
    {
        // Parses any stored connect packet into the options before connecting with the supplied
        // session.
        UpdateConnectOptionsFromStream(connectOptions);
        return ConnectInternalAsync(connectOptions, serverSessionToUse);
    }

    /// <summary>
    ///     Send the Disconnect Packet to broker and close the connection
    /// </summary>
    public void Disconnect()
    {
        // The disconnect packet is queued before the connection is closed, so the broker is told
        // the client is leaving. ServerSession is left in place, so SerializeSession can still be
        // called afterwards.
        CommunicationsManager.SendControlPacket(ProtocolFactory.CreateDisconnectControlPacket(ClientBehavior));
        CommunicationsManager.Disconnect();
    }

    /// <summary>
    ///     Dispose method to allow socket to be disposed
    /// </summary>
    public void Dispose()
    {
        // Runs the managed cleanup once. Later calls do nothing because of the disposed flag.
        Dispose(true);

        // Part of the standard dispose pattern: after explicit disposal there is nothing left for
        // a finalizer to do.
        GC.SuppressFinalize(this);
    }

    public byte[] GetPassword()
    {
        // Hands out a copy, so a caller changing the array cannot alter the bytes that later
        // connect packets or serialized sessions contain. Returns null when no password is stored.
        return storedPassword == null ? null : (byte[])storedPassword.Clone();
    }

    public byte[] GetWillMessage()
    {
        // Copies for the same reason as GetPassword, and returns null when no will message is
        // stored.
        return storedWillMessage == null ? null : (byte[])storedWillMessage.Clone();
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <returns>
    ///     A packet identifier that represents this Publish event.
    ///     A null in this place means that no packet identifier was created because no response is expected.
    /// </returns>
    public ushort? Publish(string topicName, QualityOfService qualityOfService)
    {
        // The cast picks the byte-array overload. The null payload is passed on unchanged to the
        // packet factory.
        return Publish(topicName, qualityOfService, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns>
    ///     A packet identifier that represents this Publish event.
    ///     A null in this place means that no packet identifier was created because no response is expected.
    /// </returns>
    public ushort? Publish(string topicName, QualityOfService qualityOfService, string payload)
    {
        // A null string becomes an empty string, so the packet gets a zero-length payload rather
        // than a null one. The text is encoded with NonProtocolTextEncoding, not with the
        // protocol's own string encoding.
        return Publish(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns>
    ///     A packet identifier that represents this Publish event.
    ///     A null in this place means that no packet identifier was created because no response is expected.
    /// </returns>
    public ushort? Publish(string topicName, QualityOfService qualityOfService, byte[] payload)
    {
        // Defaults retain to false.
        return Publish(topicName, qualityOfService, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns>
    ///     A packet identifier that represents this Publish event.
    ///     A null in this place means that no packet identifier was created because no response is expected.
    /// </returns>
    public ushort? Publish(string topicName, QualityOfService qualityOfService, string payload, bool retain)
    {
        // Text payloads take the same null-to-empty and NonProtocolTextEncoding route as the other
        // string overloads.
        return Publish(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns>
    ///     A packet identifier that represents this Publish event.
    ///     A null in this place means that no packet identifier was created because no response is expected.
    /// </returns>
    public ushort? Publish(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain)
    {
        // QualityOfService is a reference type here, so null is possible and is rejected before
        // any packet is built.
        ArgumentNullException.ThrowIfNull(qualityOfService, nameof(qualityOfService));
        // No session means Connect has not run or the client was disposed, so there is no source
        // of packet identifiers.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // At-most-once needs no acknowledgement. The packet is sent without an identifier and
        // without an in-flight entry, no PublishComplete is raised for it, and the caller receives
        // null.
        if (qualityOfService == QualityOfService.AtMostOnce)
        {
            CommunicationsManager.SendControlPacket(ProtocolFactory.CreatePublishControlPacket(topicName, QualityOfService.AtMostOnce, retain, payload, ClientBehavior));
            return null;
        }

        // The identifier comes from the session, which is what lets the later acknowledgement be
        // matched to this in-flight entry.
        ushort packetIdentifier = ServerSession.GetNextPacketIdentifier();
        PublishControlPacket publishControlPacketWithPacketIdentifier = ProtocolFactory.CreatePublishControlPacket(topicName, qualityOfService, retain, packetIdentifier, payload, ClientBehavior);
        // Registered before the packet is sent, so a reply that arrives at once already has an
        // entry to complete. The callback reports the identifier carried by the completing packet
        // together with its success flag.
        ServerSession.AddInflightPacket(publishControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
        {
            // When the completing packet carries no identifier, no event is raised, because
            // PublishCompleteEventArgs needs a concrete number.
            if (controlPacketWithPacketIdentifier.PacketIdentifier.HasValue)
            {
                PublishComplete?.Invoke(this, new PublishCompleteEventArgs(controlPacketWithPacketIdentifier.PacketIdentifier.Value, succeeded));
            }
        });

        CommunicationsManager.SendControlPacket(publishControlPacketWithPacketIdentifier);

        // Always non-null on this path. Callers compare it with the identifier in PublishComplete;
        // for example, a returned 7 is later matched by PublishCompleteEventArgs for packet 7.
        return packetIdentifier;
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    public bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService)
    {
        // Defaults to no payload and retain false.
        return PublishAndWaitForResponse(topicName, qualityOfService, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, string payload)
    {
        // Text is converted to bytes before the blocking overload is called.
        return PublishAndWaitForResponse(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, byte[] payload)
    {
        return PublishAndWaitForResponse(topicName, qualityOfService, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, string payload, bool retain)
    {
        return PublishAndWaitForResponse(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain)
    {
        // Same preconditions as Publish: a non-null quality of service and a connected session.
        ArgumentNullException.ThrowIfNull(qualityOfService, nameof(qualityOfService));
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // There is nothing to wait for at this level, so the message goes out through Publish and
        // null is returned, meaning no response was expected.
        if (qualityOfService == QualityOfService.AtMostOnce)
        {
            Publish(topicName, qualityOfService, payload, retain);
            return null;
        }

        // The identifier is taken inline, because this method waits for the result instead of
        // returning the number.
        PublishControlPacket publishControlPacketWithPacketIdentifier = ProtocolFactory.CreatePublishControlPacket(topicName, qualityOfService, retain, ServerSession.GetNextPacketIdentifier(), payload, ClientBehavior);
        // Acts as a three-state flag. Null means the caller is still waiting; once Wait returns it
        // holds true or false, and the callback then ignores a completion that arrives after a
        // timeout.
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        // The count starts at zero, so Wait blocks until the callback calls Release. The using
        // block disposes the semaphore when the method returns.
        using (SemaphoreSlim publishCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            didNotTimeout = null;
            // Records the outcome and wakes the waiting thread, but only while didNotTimeout is
            // still null.
            ServerSession.AddInflightPacket(publishControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                lock (publishCompleteSemaphore)
                {
                    if (!didNotTimeout.HasValue)
                    {
                        serverSessionSucceeded = succeeded;
                        publishCompleteSemaphore.Release();
                    }
                }
            });

            // Sent only after the callback is registered, so an immediate acknowledgement can
            // complete the wait.
            CommunicationsManager.SendControlPacket(publishControlPacketWithPacketIdentifier);

            // Returns false if PublishTimeout elapses before Release.
            bool waitResult = publishCompleteSemaphore.Wait(ClientBehavior.PublishTimeout);
            lock (publishCompleteSemaphore)
            {
                didNotTimeout = waitResult;
            }
            // True only when an acknowledgement arrived in time and reported success. A timeout
            // gives false, and so does a failed completion within the timeout.
            return serverSessionSucceeded && didNotTimeout.Value;
        }
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    public Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService)
    {
        // Defaults to no payload and retain false.
        return PublishAndWaitForResponseAsync(topicName, qualityOfService, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, string payload)
    {
        // Text is converted to bytes before the async overload is called.
        return PublishAndWaitForResponseAsync(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, byte[] payload)
    {
        return PublishAndWaitForResponseAsync(topicName, qualityOfService, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, string payload, bool retain)
    {
        return PublishAndWaitForResponseAsync(topicName, qualityOfService, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with the specified Quality of Service and wait for the response
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="qualityOfService"> Quality of Service for this message </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain)
    {
        // Checks the arguments and the session synchronously, so these errors are thrown by the
        // call itself rather than stored in the returned task.
        ArgumentNullException.ThrowIfNull(qualityOfService, nameof(qualityOfService));
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // At-most-once completes at once with a null result, because no acknowledgement will come.
        if (qualityOfService == QualityOfService.AtMostOnce)
        {
            Publish(topicName, qualityOfService, payload, retain);
            return Task.FromResult<bool?>(null);
        }

        // The waiting is done in a separate async method so that the checks above stay
        // synchronous.
        return PublishAndWaitForAcknowledgmentAsync(topicName, qualityOfService, payload, retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with a “fire-and-forget” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    public void PublishAtMostOnce(string topicName)
    {
        // The cast selects the byte-array overload, and the null payload is passed on unchanged.
        PublishAtMostOnce(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with a “fire-and-forget” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public void PublishAtMostOnce(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        PublishAtMostOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with a “fire-and-forget” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public void PublishAtMostOnce(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        PublishAtMostOnce(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with a “fire-and-forget” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public void PublishAtMostOnce(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        PublishAtMostOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with a “fire-and-forget” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public void PublishAtMostOnce(string topicName, byte[] payload, bool retain)
    {
        // The null identifier that Publish returns for at-most-once is discarded.
        Publish(topicName, QualityOfService.AtMostOnce, payload, retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishAtLeastOnce(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishAtLeastOnce(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishAtLeastOnce(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishAtLeastOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishAtLeastOnce(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishAtLeastOnce(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishAtLeastOnce(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishAtLeastOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishAtLeastOnce(string topicName, byte[] payload, bool retain)
    {
        // For at-least-once, Publish always returns an identifier, so GetValueOrDefault only
        // unwraps the nullable.
        return Publish(topicName, QualityOfService.AtLeastOnce, payload, retain).GetValueOrDefault();
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    public bool PublishAtLeastOnceAndWaitForResponse(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishAtLeastOnceAndWaitForResponse(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool PublishAtLeastOnceAndWaitForResponse(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishAtLeastOnceAndWaitForResponse(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool PublishAtLeastOnceAndWaitForResponse(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishAtLeastOnceAndWaitForResponse(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool PublishAtLeastOnceAndWaitForResponse(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishAtLeastOnceAndWaitForResponse(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool PublishAtLeastOnceAndWaitForResponse(string topicName, byte[] payload, bool retain)
    {
        // Below at-most-once the waiting publish always returns true or false, never null, so
        // GetValueOrDefault only unwraps it.
        return PublishAndWaitForResponse(topicName, QualityOfService.AtLeastOnce, payload, retain).GetValueOrDefault();
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    public Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishAtLeastOnceAndWaitForResponseAsync(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishAtLeastOnceAndWaitForResponseAsync(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishAtLeastOnceAndWaitForResponseAsync(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishAtLeastOnceAndWaitForResponseAsync(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “acknowledged delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public async Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, byte[] payload, bool retain)
    {
        // The continuation on the default scheduler turns the nullable result into a plain bool.
        // If the inner task faults, reading t.Result throws an AggregateException, and the
        // awaiting caller then sees that exception.
        return await PublishAndWaitForResponseAsync(topicName, QualityOfService.AtLeastOnce, payload, retain).ContinueWith(t => t.Result.GetValueOrDefault(), TaskScheduler.Default).ConfigureAwait(false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishExactlyOnce(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishExactlyOnce(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishExactlyOnce(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishExactlyOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishExactlyOnce(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishExactlyOnce(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishExactlyOnce(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishExactlyOnce(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    /// <returns> A packet identifier that represents this Publish event. </returns>
    public ushort PublishExactlyOnce(string topicName, byte[] payload, bool retain)
    {
        // Publish always returns an identifier for exactly-once, so this only unwraps it.
        return Publish(topicName, QualityOfService.ExactlyOnce, payload, retain).GetValueOrDefault();
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    public bool PublishExactlyOnceAndWaitForResponse(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishExactlyOnceAndWaitForResponse(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool PublishExactlyOnceAndWaitForResponse(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishExactlyOnceAndWaitForResponse(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public bool PublishExactlyOnceAndWaitForResponse(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishExactlyOnceAndWaitForResponse(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool PublishExactlyOnceAndWaitForResponse(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishExactlyOnceAndWaitForResponse(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public bool PublishExactlyOnceAndWaitForResponse(string topicName, byte[] payload, bool retain)
    {
        // For exactly-once the waiting publish returns true or false, so GetValueOrDefault does
        // not turn a timeout into anything other than false.
        return PublishAndWaitForResponse(topicName, QualityOfService.ExactlyOnce, payload, retain).GetValueOrDefault();
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    public Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName)
    {
        // Defaults to no payload and retain false.
        return PublishExactlyOnceAndWaitForResponseAsync(topicName, (byte[])null, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, string payload)
    {
        // Null text becomes an empty payload.
        return PublishExactlyOnceAndWaitForResponseAsync(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    public Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, byte[] payload)
    {
        // Defaults retain to false.
        return PublishExactlyOnceAndWaitForResponseAsync(topicName, payload, false);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, string payload, bool retain)
    {
        // Text is encoded with NonProtocolTextEncoding before sending.
        return PublishExactlyOnceAndWaitForResponseAsync(topicName, ClientBehavior.NonProtocolTextEncoding.GetBytes(payload ?? string.Empty), retain);
    }

    /// <summary>
    ///     Publish an MQTT message to a particular topic with an “assured delivery” Quality of Service
    /// </summary>
    /// <param name="topicName"> Name of the topic to which this message should be published </param>
    /// <param name="payload"> Payload to be delivered inside MQTT message </param>
    /// <param name="retain"> Whether the broker should retain this message </param>
    public async Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, byte[] payload, bool retain)
    {
        // Unwraps the nullable result in a continuation, the same way the at-least-once async
        // variant does.
        return await PublishAndWaitForResponseAsync(topicName, QualityOfService.ExactlyOnce, payload, retain).ContinueWith(t => t.Result.GetValueOrDefault(), TaskScheduler.Default).ConfigureAwait(false);
    }

    /// <summary>
    ///     Serialize session for reconnect persistence
    /// </summary>
    public void SerializeSession(Stream stream)
    {
        // Both the target stream and an existing session are required before anything is written.
        ArgumentNullException.ThrowIfNull(stream, nameof(stream));
        if (ServerSession == null)
        {
            throw new InvalidOperationException("No session to serialize. Connect first.");
        }

        // Passing false leaves the user name and password out of the stored connect packet. A
        // resumed Connect therefore keeps whatever credentials the caller puts on the new options.
        CreateConnectControlPacket(false).WriteData(new StreamByteWriter(stream));
        // Written after the connect packet, because the reading side parses the connect packet
        // first and then hands the rest of the stream to ServerSession.Create.
        ServerSession.Serialize(stream);
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service
    /// </summary>
    /// <param name="topic"> The topic to subscribe to </param>
    /// <param name="qualityOfService"> The quality of service to use while subscribing to the topic </param>
    /// <returns> A packet identifier that represents this Subscribe event</returns>
    public ushort Subscribe(string topic, QualityOfService qualityOfService)
    {
        // Wraps the two arguments in a tuple and passes it to the single-pair overload.
        return Subscribe((topic, qualityOfService));
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service
    /// </summary>
    /// <param name="topicAndQualityOfServicePair"> The topic to subscribe to </param>
    /// <returns> A packet identifier that represents this Subscribe event</returns>
    public ushort Subscribe((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair)
    {
        // A one-element array binds to the params overload in normal form.
        return Subscribe(new[] { topicAndQualityOfServicePair });
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> A packet identifier that represents this Subscribe event</returns>
    public ushort Subscribe(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs)
    {
        // The cast is needed. Without it the array would bind back to this same params overload
        // and recurse forever, instead of reaching the enumerable overload that does the work.
        return Subscribe((IEnumerable<(string topic, QualityOfService qualityOfService)>)topicAndQualityOfServicePairs);
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> A packet identifier that represents this Subscribe event</returns>
    public ushort Subscribe(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs)
    {
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        ushort nextPacketIdentifier = ServerSession.GetNextPacketIdentifier();
        // All pairs go into one subscribe packet under a single identifier. The broker's
        // acknowledgement then carries one return code per pair, in the order given.
        SubscribeControlPacket subscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateSubscribeControlPacket(nextPacketIdentifier, topicAndQualityOfServicePairs, ClientBehavior);
        // Registered before sending, so an immediate acknowledgement finds its entry.
        ServerSession.AddInflightPacket(subscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
        {
            // No event is raised when the completion arrives without a packet.
            if (controlPacketWithPacketIdentifier != null)
            {
                if (succeeded)
                {
                    // The as-cast gives null if the completing packet is not a subscribe
                    // acknowledgement, and the event then carries null return codes.
                    SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket = controlPacketWithPacketIdentifier as SubscribeAcknowledgmentControlPacket;
                    SubscribeComplete?.Invoke(this, new SubscribeCompleteEventArgs(controlPacketWithPacketIdentifier.PacketIdentifier.GetValueOrDefault(), succeeded, subscribeAcknowledgmentControlPacket?.SubscribeReturnCodes));
                }
                else
                {
                    // A failed completion never carries return codes.
                    SubscribeComplete?.Invoke(this, new SubscribeCompleteEventArgs(controlPacketWithPacketIdentifier.PacketIdentifier.GetValueOrDefault(), succeeded, null));
                }
            }
        });

        CommunicationsManager.SendControlPacket(subscribeControlPacketWithPacketIdentifier);

        // Returned so callers can match it with SubscribeCompleteEventArgs.
        return nextPacketIdentifier;
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topic"> The topic to subscribe to </param>
    /// <param name="qualityOfService"> The quality of service to use while subscribing to the topic </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public SubscribeReturnCode SubscribeAndWaitForResponse(string topic, QualityOfService qualityOfService)
    {
        // Forwards the pair to the tuple overload.
        return SubscribeAndWaitForResponse((topic, qualityOfService));
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePair"> The topic to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public SubscribeReturnCode SubscribeAndWaitForResponse((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair)
    {
        // Goes through the array path with one element.
        SubscribeReturnCode[] subscribeReturnCodes = SubscribeAndWaitForResponse(new[] { topicAndQualityOfServicePair });
        // Null means a timeout or failure. With one topic there is at most one code;
        // SingleOrDefault gives null for an empty array and throws if the acknowledgement carried
        // more than one code.
        return subscribeReturnCodes == null ? null : subscribeReturnCodes.SingleOrDefault();
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public SubscribeReturnCode[] SubscribeAndWaitForResponse(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs)
    {
        // The cast routes to the enumerable overload, avoiding self-recursion, as in Subscribe.
        return SubscribeAndWaitForResponse((IEnumerable<(string topic, QualityOfService qualityOfService)>)topicAndQualityOfServicePairs);
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public SubscribeReturnCode[] SubscribeAndWaitForResponse(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs)
    {
        // A session is required for the packet identifier and for tracking the in-flight packet.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // The identifier is drawn inline, because the caller receives return codes rather than the
        // number.
        SubscribeControlPacket subscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateSubscribeControlPacket(ServerSession.GetNextPacketIdentifier(), topicAndQualityOfServicePairs, ClientBehavior);
        // Null while waiting, so the callback can tell whether the waiter has already given up.
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        SubscribeReturnCode[] subscribeReturnCodes;
        // The count starts at zero, so Wait blocks until the callback releases it.
        using (SemaphoreSlim subscribeCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            subscribeReturnCodes = null;
            didNotTimeout = null;
            // Captures success and the return codes, then wakes the waiter, but only if the wait
            // has not finished yet.
            ServerSession.AddInflightPacket(subscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    if (succeeded)
                    {
                        // If the completing packet is not an acknowledgement, the return codes
                        // stay null.
                        SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket = controlPacketWithPacketIdentifier as SubscribeAcknowledgmentControlPacket;
                        subscribeReturnCodes = subscribeAcknowledgmentControlPacket?.SubscribeReturnCodes;
                    }

                    subscribeCompleteSemaphore.Release();
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(subscribeControlPacketWithPacketIdentifier);

            // Returns false if SubscribeTimeout elapses first.
            didNotTimeout = subscribeCompleteSemaphore.Wait(ClientBehavior.SubscribeTimeout);
            // The codes are returned only on a timely success. A timeout or failure gives null,
            // even if codes were recorded.
            return serverSessionSucceeded && didNotTimeout.Value ? subscribeReturnCodes : null;
        }
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topic"> The topic to subscribe to </param>
    /// <param name="qualityOfService"> The quality of service to use while subscribing to the topic </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public Task<SubscribeReturnCode> SubscribeAndWaitForResponseAsync(string topic, QualityOfService qualityOfService)
    {
        // Forwards to the async tuple overload.
        return SubscribeAndWaitForResponseAsync((topic, qualityOfService));
    }

    /// <summary>
    ///     Subscribes to a particular topic with a specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePair"> The topic to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public async Task<SubscribeReturnCode> SubscribeAndWaitForResponseAsync((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair)
    {
        // ConfigureAwait(false) means the continuation does not return to the caller's
        // synchronization context.
        SubscribeReturnCode[] subscribeReturnCodes = await SubscribeAndWaitForResponseAsync(new[] { topicAndQualityOfServicePair }).ConfigureAwait(false);
        // Null on timeout or failure, otherwise the single return code. SingleOrDefault throws if
        // more than one code came back.
        return subscribeReturnCodes == null ? null : subscribeReturnCodes.SingleOrDefault();
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public Task<SubscribeReturnCode[]> SubscribeAndWaitForResponseAsync(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs)
    {
        // The cast routes to the enumerable overload instead of recursing.
        return SubscribeAndWaitForResponseAsync((IEnumerable<(string topic, QualityOfService qualityOfService)>)topicAndQualityOfServicePairs);
    }

    /// <summary>
    ///     Subscribes to multiple topics with specified Quality of Service and waits for an acknowledgement
    /// </summary>
    /// <param name="topicAndQualityOfServicePairs"> The topics to subscribe to </param>
    /// <returns> SubscribeReturnCode that represents the return code from subscribe acknowledge. If no acknowledgement is received, this value will be null. </returns>
    public async Task<SubscribeReturnCode[]> SubscribeAndWaitForResponseAsync(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs)
    {
        // Thrown synchronously, before the first await, so the exception escapes into the returned
        // task.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // One packet and one identifier cover every pair.
        SubscribeControlPacket subscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateSubscribeControlPacket(ServerSession.GetNextPacketIdentifier(), topicAndQualityOfServicePairs, ClientBehavior);
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        SubscribeReturnCode[] subscribeReturnCodes;
        // The semaphore is disposed when the method completes, after the await.
        using (SemaphoreSlim subscribeCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            subscribeReturnCodes = null;
            didNotTimeout = null;
            // Same guarded capture as the synchronous variant: completions that arrive after the
            // wait has ended are ignored.
            ServerSession.AddInflightPacket(subscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    if (succeeded)
                    {
                        SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket = controlPacketWithPacketIdentifier as SubscribeAcknowledgmentControlPacket;
                        subscribeReturnCodes = subscribeAcknowledgmentControlPacket?.SubscribeReturnCodes;
                    }

                    subscribeCompleteSemaphore.Release();
                }
            });

            // Sent only after the callback is registered.
            CommunicationsManager.SendControlPacket(subscribeControlPacketWithPacketIdentifier);

            // Awaits without blocking a thread, and completes with false when SubscribeTimeout
            // elapses.
            bool subscribeCompleteSemaphoreWaitAsync = await subscribeCompleteSemaphore.WaitAsync(ClientBehavior.SubscribeTimeout).ConfigureAwait(false);
            // Once set, later callbacks skip their work, because didNotTimeout now has a value.
            didNotTimeout = subscribeCompleteSemaphoreWaitAsync;
            // Null unless a successful acknowledgement arrived in time.
            return serverSessionSucceeded && didNotTimeout.Value ? subscribeReturnCodes : null;
        }
    }

    /// <summary>
    ///     Unsubscribes from a particular topic
    /// </summary>
    /// <param name="topic"> The topic to unsubscribe from </param>
    /// <returns> A packet identifier that represents this Unsubscribe event</returns>
    public ushort Unsubscribe(string topic)
    {
        // A string array already matches IEnumerable<string>, so this calls the multi-topic
        // overload directly.
        return Unsubscribe(new[] { topic });
    }

    /// <summary>
    ///     Unsubscribes from multiple topics
    /// </summary>
    /// <param name="topics"> The topics to unsubscribe from </param>
    /// <returns> A packet identifier that represents this Unsubscribe event</returns>
    public ushort Unsubscribe(IEnumerable<string> topics)
    {
        // Requires a connected session.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // Taken first so the same number can be returned and matched against UnsubscribeComplete.
        ushort nextPacketIdentifier = ServerSession.GetNextPacketIdentifier();
        // All topics are removed with one packet under one identifier.
        UnsubscribeControlPacket unsubscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateUnsubscribeControlPacket(nextPacketIdentifier, topics, ClientBehavior);
        // Reports the identifier of the completing packet, or 0 if it has none, together with the
        // success flag.
        ServerSession.AddInflightPacket(unsubscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            UnsubscribeComplete?.Invoke(this, new UnsubscribeCompleteEventArgs(controlPacketWithPacketIdentifier.PacketIdentifier.GetValueOrDefault(), succeeded)));

        // Sent after registration, so an immediate acknowledgement is matched.
        CommunicationsManager.SendControlPacket(unsubscribeControlPacketWithPacketIdentifier);

        // Returned for matching with UnsubscribeCompleteEventArgs.
        return nextPacketIdentifier;
    }

    /// <summary>
    ///     Unsubscribes from a particular topic and waits for an acknowledgement
    /// </summary>
    /// <param name="topic"> The topic to unsubscribe from </param>
    /// <returns> Boolean that represents success vs. failure. If no acknowledgement is received, this value will be false. </returns>
    public bool UnsubscribeAndWaitForResponse(string topic)
    {
        // Wraps the topic in a one-element array.
        return UnsubscribeAndWaitForResponse(new[] { topic });
    }

    /// <summary>
    ///     Unsubscribes from multiple topics and waits for an acknowledgement
    /// </summary>
    /// <param name="topics"> The topics to unsubscribe from </param>
    /// <returns> Boolean that represents success vs. failure. If no acknowledgement is received, this value will be false. </returns>
    public bool UnsubscribeAndWaitForResponse(IEnumerable<string> topics)
    {
        // Requires a connected session.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // The identifier is drawn inline, because only success or failure is returned.
        UnsubscribeControlPacket unsubscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateUnsubscribeControlPacket(ServerSession.GetNextPacketIdentifier(), topics, ClientBehavior);
        // Null while waiting, so a completion after a timeout is ignored.
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        // The count starts at zero, so Wait blocks until the callback releases it.
        using (SemaphoreSlim unsubscribeCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            didNotTimeout = null;
            // Records success and wakes the waiter, but only before the wait has ended.
            ServerSession.AddInflightPacket(unsubscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    unsubscribeCompleteSemaphore.Release();
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(unsubscribeControlPacketWithPacketIdentifier);

            // Returns false if UnsubscribeTimeout elapses first.
            didNotTimeout = unsubscribeCompleteSemaphore.Wait(ClientBehavior.UnsubscribeTimeout);
            // False on timeout as well as on a failed acknowledgement.
            return serverSessionSucceeded && didNotTimeout.Value;
        }
    }

    /// <summary>
    ///     Unsubscribes from a particular topic and waits for an acknowledgement
    /// </summary>
    /// <param name="topic"> The topic to unsubscribe from </param>
    /// <returns> Boolean that represents success vs. failure. If no acknowledgement is received, this value will be false. </returns>
    public Task<bool> UnsubscribeAndWaitForResponseAsync(string topic)
    {
        // Wraps the topic in a one-element array.
        return UnsubscribeAndWaitForResponseAsync(new[] { topic });
    }

    /// <summary>
    ///     Unsubscribes from multiple topics and waits for an acknowledgement
    /// </summary>
    /// <param name="topics"> The topics to unsubscribe from </param>
    /// <returns> Boolean that represents success vs. failure. If no acknowledgement is received, this value will be false. </returns>
    public async Task<bool> UnsubscribeAndWaitForResponseAsync(IEnumerable<string> topics)
    {
        // Thrown before the first await.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // One packet and one identifier cover all the topics.
        UnsubscribeControlPacket unsubscribeControlPacketWithPacketIdentifier = ProtocolFactory.CreateUnsubscribeControlPacket(ServerSession.GetNextPacketIdentifier(), topics, ClientBehavior);
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        // Disposed after the await completes.
        using (SemaphoreSlim unsubscribeCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            didNotTimeout = null;
            // Same guarded capture as the synchronous variant.
            ServerSession.AddInflightPacket(unsubscribeControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    unsubscribeCompleteSemaphore.Release();
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(unsubscribeControlPacketWithPacketIdentifier);

            // Non-blocking wait that ends with false after UnsubscribeTimeout.
            bool unsubscribeCompleteSemaphoreWaitAsync = await unsubscribeCompleteSemaphore.WaitAsync(ClientBehavior.UnsubscribeTimeout).ConfigureAwait(false);
            // Marks the wait as finished, so late callbacks do nothing.
            didNotTimeout = unsubscribeCompleteSemaphoreWaitAsync;
            // True only for a successful acknowledgement received in time.
            return serverSessionSucceeded && didNotTimeout.Value;
        }
    }

    /// <summary>
    ///     Dispose method to allow socket to be disposed
    /// </summary>
    /// <param name="disposing"> Whether the object is being disposed </param>
    protected virtual void Dispose(bool disposing)
    {
        // Does nothing when called with false or after a first disposal, so repeated Dispose calls
        // are harmless.
        if (disposing && !disposed)
        {
            // The manager is disposed before the session it has registered.
            CommunicationsManager?.Dispose();
            ServerSession?.Dispose();
            // Clearing the reference makes every later operation throw InvalidOperationException
            // instead of using a disposed session.
            ServerSession = null;

            disposed = true;
        }
    }

    /// <summary>
    /// Stores the options, wires the session into the communications manager, sends the connect
    /// packet and blocks until the acknowledgement or ConnectTimeout. Returns the broker's return
    /// code, or null if no successful acknowledgement arrived in time.
    /// </summary>
    private ConnectReturnCode ConnectInternal(IConnectOptions connectOptions, IServerSession serverSessionToUse)
    {
        // This is also where ServerSession is assigned, so nothing before this line can use the
        // new session.
        StoreConnectArguments(connectOptions, serverSessionToUse);
        // Catches a null session passed by the internal overloads.
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // The session has to be registered and the connection opened before the connect packet can
        // go out.
        SetupCommunicationsManager();

        // Names the session after the client identifier stored a line earlier, which may have come
        // from a restored stream.
        serverSessionToUse.Name = ClientIdentifier;
        // True includes the user name and password, unlike the copy that SerializeSession writes.
        ConnectControlPacket connectControlPacketWithPacketIdentifier = CreateConnectControlPacket(true);
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        using (SemaphoreSlim connectCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            // Stays null unless a successful acknowledgement packet arrives.
            ConnectReturnCode connectionReturnCode = null;
            didNotTimeout = null;
            // The connect packet is tracked like any other in-flight packet, and its completion
            // delivers the acknowledgement.
            ServerSession.AddInflightPacket(connectControlPacketWithPacketIdentifier, (connectAcknowledgmentControlPacket, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    // Return code and session flag are read only when the completion succeeded and
                    // actually carries a packet.
                    if (succeeded && connectAcknowledgmentControlPacket != null)
                    {
                        connectionReturnCode = connectAcknowledgmentControlPacket.ConnectReturnCode;
                        // Set from the callback, so it may change on whichever thread delivers the
                        // acknowledgement.
                        SessionPresent = connectAcknowledgmentControlPacket.SessionPresent;
                    }

                    connectCompleteSemaphore.Release();
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(connectControlPacketWithPacketIdentifier);

            // Returns false if ConnectTimeout elapses first.
            didNotTimeout = connectCompleteSemaphore.Wait(ClientBehavior.ConnectTimeout);
            // A timeout and a failed completion both give null, so callers cannot tell them apart.
            // A timely success returns the broker's code, for example the code meaning the
            // connection was accepted.
            return serverSessionSucceeded && didNotTimeout.Value ? connectionReturnCode : null;
        }
    }

    /// <summary>
    /// Async counterpart of ConnectInternal with the same order: store the options, set up the
    /// manager, register the callback, send, then await with ConnectTimeout.
    /// </summary>
    private async Task<ConnectReturnCode> ConnectInternalAsync(IConnectOptions connectOptions, IServerSession serverSessionToUse)
    {
        // Assigns ServerSession from the supplied session.
        StoreConnectArguments(connectOptions, serverSessionToUse);
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        // Registers the session and opens the connection before sending.
        SetupCommunicationsManager();

        // Includes the user name and password.
        ConnectControlPacket connectControlPacketWithPacketIdentifier = CreateConnectControlPacket(true);
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        using (SemaphoreSlim connectCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            // Null unless a successful acknowledgement arrives.
            ConnectReturnCode connectionReturnCode = null;
            didNotTimeout = null;
            // The guarded callback ignores completions that arrive after the await has ended.
            ServerSession.AddInflightPacket(connectControlPacketWithPacketIdentifier, (connectAcknowledgmentControlPacket, succeeded) =>
            {
                if (!didNotTimeout.HasValue)
                {
                    serverSessionSucceeded = succeeded;
                    if (succeeded && connectAcknowledgmentControlPacket != null)
                    {
                        connectionReturnCode = connectAcknowledgmentControlPacket.ConnectReturnCode;
                        SessionPresent = connectAcknowledgmentControlPacket.SessionPresent;
                    }

                    connectCompleteSemaphore.Release();
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(connectControlPacketWithPacketIdentifier);

            // Non-blocking wait that ends with false after ConnectTimeout.
            bool connectCompleteSemaphoreWaitAsync = await connectCompleteSemaphore.WaitAsync(ClientBehavior.ConnectTimeout).ConfigureAwait(false);
            // From here on, late callbacks skip their work.
            didNotTimeout = connectCompleteSemaphoreWaitAsync;
            // Null on timeout or failure, otherwise the broker's return code.
            return serverSessionSucceeded && didNotTimeout.Value ? connectionReturnCode : null;
        }
    }

    /// <summary>
    /// Builds a connect packet from the stored settings, always with
    /// ProtocolVersionInfo.Version311. Passing false leaves out both the user name and the
    /// password, which is how SerializeSession stores a session without credentials.
    /// </summary>
    private ConnectControlPacket CreateConnectControlPacket(bool includeUserNameAndPassword)
    {
        // The will flag is on if any will setting exists. For example, WillRetain set to false
        // with every other will field empty still counts, because HasValue is true, while a
        // whitespace-only topic alone does not.
        bool anyWillChanges = !string.IsNullOrWhiteSpace(WillTopicName) || WillQualityOfService != null || storedWillMessage != null || WillRetain.HasValue;
        return ProtocolFactory.CreateConnectControlPacket(CleanSession, ClientIdentifier, KeepAliveTime, includeUserNameAndPassword ? storedPassword : null, ProtocolVersionInfo.Version311, includeUserNameAndPassword ? UserName : null,
            anyWillChanges, storedWillMessage, WillQualityOfService, WillRetain, WillTopicName, ClientBehavior);
    }

    /// <summary>
    /// Disposes and clears any previous session, then builds a new one, restoring it from the
    /// stream when one is given. The ServerSession property stays null until StoreConnectArguments
    /// assigns the returned object.
    /// </summary>
    private ServerSession CreateServerSession(Stream serializedSession)
    {
        ServerSession?.Dispose();
        ServerSession = null;
        // The type name is fully qualified because, inside this class, ServerSession alone refers
        // to the property. The first callback turns each incoming publish packet into
        // PublishArrival; the second raises PublishComplete with the packet's identifier, or 0 if
        // it has none.
        return Belridor.Mqtt.ServerSession.Create(CommunicationsManager,
            publishControlPacket => PublishArrival?.Invoke(this,
                new PublishArrivalEventArgs(publishControlPacket.TopicName, publishControlPacket.Payload, publishControlPacket.Duplicate, publishControlPacket.QualityOfService, publishControlPacket.Retain)),
            serializedSession, (cPWPI, succeeded) => PublishComplete?.Invoke(this, new PublishCompleteEventArgs(cPWPI.PacketIdentifier.GetValueOrDefault(), succeeded)), ClientBehavior);
    }

    /// <summary>
    /// Callers must already have checked that ServerSession is non-null, because this method uses
    /// it without a guard. It registers a guarded completion callback, sends the packet and awaits
    /// up to PublishTimeout.
    /// </summary>
    private async Task<bool?> PublishAndWaitForAcknowledgmentAsync(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain)
    {
        // A fresh identifier is used for this packet only.
        PublishControlPacket publishControlPacketWithPacketIdentifier = ProtocolFactory.CreatePublishControlPacket(topicName, qualityOfService, retain, ServerSession.GetNextPacketIdentifier(), payload, ClientBehavior);
        bool? didNotTimeout;
        bool serverSessionSucceeded;
        // The count starts at zero, so the await waits for the callback's Release.
        using (SemaphoreSlim publishCompleteSemaphore = new(0))
        {
            serverSessionSucceeded = false;
            didNotTimeout = null;
            // Records success only while the wait is still open.
            ServerSession.AddInflightPacket(publishControlPacketWithPacketIdentifier, (controlPacketWithPacketIdentifier, succeeded) =>
            {
                lock (publishCompleteSemaphore)
                {
                    if (!didNotTimeout.HasValue)
                    {
                        serverSessionSucceeded = succeeded;
                        publishCompleteSemaphore.Release();
                    }
                }
            });

            // Sent after the callback is registered.
            CommunicationsManager.SendControlPacket(publishControlPacketWithPacketIdentifier);

            // Completes with false when PublishTimeout elapses.
            bool didNotTimeoutResult = await publishCompleteSemaphore.WaitAsync(ClientBehavior.PublishTimeout).ConfigureAwait(false);
            // Stops late completions from touching the captured state.
            lock (publishCompleteSemaphore)
            {
                didNotTimeout = didNotTimeoutResult;
            }
            // True only for a successful acknowledgement received in time.
            return serverSessionSucceeded && didNotTimeout.Value;
        }
    }

    /// <summary>
    /// Names the manager, registers the current session with it, and then opens the connection.
    /// ServerSession must already be assigned.
    /// </summary>
    private void SetupCommunicationsManager()
    {
        if (ServerSession == null)
        {
            throw new InvalidOperationException();
        }

        CommunicationsManager.Name = ClientIdentifier;
        CommunicationsManager.RegisterServerSession(ServerSession);
        // The keep-alive interval from the options is handed to the manager, together with a
        // callback that turns a lost connection into BrokerDisconnected.
        CommunicationsManager.Connect(KeepAliveTime, () => BrokerDisconnected?.Invoke(this, EventArgs.Empty));
    }

    /// <summary>
    /// Copies every connect setting from the options into this client, then adopts the session. For
    /// both the password and the will message, raw bytes win over text, and blank text is stored as
    /// null bytes.
    /// </summary>
    private void StoreConnectArguments(IConnectOptions connectOptions, IServerSession serverSession)
    {
        CleanSession = connectOptions.CleanSession;
        ClientIdentifier = connectOptions.ClientIdentifier;
        KeepAliveTime = connectOptions.KeepAliveTime;
        // Text is used only when the options have no raw password bytes.
        if (connectOptions.GetPassword() == null)
        {
            PasswordText = connectOptions.PasswordText;
            // Whitespace-only text yields null bytes. For example, a PasswordText of three spaces
            // gives storedPassword null, and the connect packet then carries no password.
            storedPassword = (string.IsNullOrWhiteSpace(PasswordText)) ? null : ClientBehavior.NonProtocolTextEncoding.GetBytes(PasswordText);
        }
        else
        {
            // Cleared so PasswordText never disagrees with bytes that came from elsewhere.
            PasswordText = null;
            storedPassword = connectOptions.GetPassword();
        }

        UserName = connectOptions.UserName;
        // The will message follows the same precedence as the password.
        if (connectOptions.GetWillMessage() == null)
        {
            WillMessageText = connectOptions.WillMessageText;
            // Whitespace-only will text stores no bytes, so it does not switch the will flag on by
            // itself.
            storedWillMessage = (string.IsNullOrWhiteSpace(WillMessageText)) ? null : ClientBehavior.NonProtocolTextEncoding.GetBytes(WillMessageText);
        }
        else
        {
            // Cleared because the bytes did not come from text.
            WillMessageText = null;
            storedWillMessage = connectOptions.GetWillMessage();
        }

        WillQualityOfService = connectOptions.WillQualityOfService;
        WillRetain = connectOptions.WillRetain;
        WillTopicName = connectOptions.WillTopicName;

        // Assigned last, after all settings are in place.
        ServerSession = serverSession;
    }

    /// <summary>
    /// If the options carry a stream, reads the stored connect packet from it and copies the
    /// identifier, keep-alive and will settings back onto the options. The user name and password
    /// are not in that packet, so the caller's values for them stay in effect.
    /// </summary>
    private void UpdateConnectOptionsFromStream(IConnectOptions connectOptions)
    {
        if (connectOptions.Stream != null)
        {
            // Reading advances the stream past the connect packet, which leaves the rest for the
            // session restore.
            ConnectControlPacket connectControlPacket = ConnectControlPacket.Parse(new StreamByteReader(connectOptions.Stream), ClientBehavior);
            // When parsing yields no packet, the options are left exactly as the caller set them.
            if (connectControlPacket != null)
            {
                // The identifier has to match the stored session for the resume to apply to it.
                connectOptions.ClientIdentifier = connectControlPacket.ClientIdentifier;
                connectOptions.KeepAliveTime = connectControlPacket.KeepAlive;
                connectOptions.CleanSession = false; // necessary for reconnect
                connectOptions.WillTopicName = connectControlPacket.WillTopic;
                connectOptions.WillQualityOfService = connectControlPacket.WillQualityOfService;
                // Will bytes are set through SetWillMessage rather than as text.
                connectOptions.SetWillMessage(connectControlPacket.WillMessage);
                connectOptions.WillRetain = connectControlPacket.WillRetain;
            }
        }
    }
}
