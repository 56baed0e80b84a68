/*
 * Public face of the MQTT client that MqttClientFactory hands out: the connect settings last used,
 * the events raised for arrivals, completions and a lost broker, and the connect, publish,
 * subscribe, unsubscribe, disconnect and session-saving calls that MqttClient implements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Belridor.Mqtt;

public interface IMqttClient : IDisposable
{
    /// <summary>
    /// Raised with plain EventArgs, so a handler learns only that the broker went away, not why.
    /// </summary>
    event EventHandler? BrokerDisconnected;
    /// <summary>
    /// The args type is nullable, so a handler should check for null before reading it; GetPayload
    /// hands each caller its own copy, so changing the returned array does not affect other
    /// handlers.
    /// </summary>
    event EventHandler<PublishArrivalEventArgs?>? PublishArrival;
    /// <summary>
    /// A caller pairs a publish with its completion by comparing the ushort returned from a QoS 1
    /// or QoS 2 publish with PacketIdentifier, then reads Succeeded.
    /// </summary>
    event EventHandler<PublishCompleteEventArgs?>? PublishComplete;
    /// <summary>
    /// Paired with a Subscribe call through the ushort that call returns.
    /// </summary>
    event EventHandler<SubscribeCompleteEventArgs>? SubscribeComplete;
    /// <summary>
    /// Paired with an Unsubscribe call through the ushort that call returns.
    /// </summary>
    event EventHandler<UnsubscribeCompleteEventArgs>? UnsubscribeComplete;

    bool CleanSession { get; }
    IClientBehavior ClientBehavior { get; }
    ICommunicationsProvider CommunicationsProvider { get; }
    string? ClientIdentifier { get; }
    ushort KeepAliveTime { get; }
    string? PasswordText { get; }
    /// <summary>
    /// Nullable, so a caller must handle having no value rather than read it as false.
    /// </summary>
    bool? SessionPresent { get; }
    string? UserName { get; }
    string? WillMessageText { get; }
    /// <summary>
    /// WillTopicName, WillMessageText, WillQualityOfService and WillRetain are all nullable, so a
    /// caller cannot assume a will was set.
    /// </summary>
    QualityOfService? WillQualityOfService { get; }
    bool? WillRetain { get; }
    string? WillTopicName { get; }

    /// <summary>
    /// The result is one of the six shared ConnectReturnCode instances, so it can be compared by
    /// reference; only ConnectionAccepted means the connection is open.
    /// </summary>
    ConnectReturnCode Connect(IConnectOptions connectOptions);
    Task<ConnectReturnCode> ConnectAsync(IConnectOptions connectOptions);

    void Disconnect();

    /// <summary>
    /// Byte form of the password; PasswordText is the string form.
    /// </summary>
    byte[] GetPassword();

    byte[] GetWillMessage();

    /// <summary>
    /// The result is nullable because AtMostOnce has PublishRequiresPacketIdentifier false, so such
    /// a publish has no identifier to return; AtLeastOnce and ExactlyOnce have one.
    /// </summary>
    ushort? Publish(string topicName, QualityOfService qualityOfService);
    ushort? Publish(string topicName, QualityOfService qualityOfService, string payload);
    ushort? Publish(string topicName, QualityOfService qualityOfService, byte[] payload);
    ushort? Publish(string topicName, QualityOfService qualityOfService, string payload, bool retain);
    ushort? Publish(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain);

    /// <summary>
    /// Nullable for the same reason: under MQTT an AtMostOnce publish gets no acknowledgment to
    /// wait for.
    /// </summary>
    bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService);
    bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, string payload);
    bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, byte[] payload);
    bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, string payload, bool retain);
    bool? PublishAndWaitForResponse(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain);
    /// <summary>
    /// Task forms of the overloads above, with the same results.
    /// </summary>
    Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService);
    Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, string payload);
    Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, byte[] payload);
    Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, string payload, bool retain);
    Task<bool?> PublishAndWaitForResponseAsync(string topicName, QualityOfService qualityOfService, byte[] payload, bool retain);

    /// <summary>
    /// Returns nothing: a QoS 0 publish has no packet identifier and no completion to match.
    /// </summary>
    void PublishAtMostOnce(string topicName);
    void PublishAtMostOnce(string topicName, string payload);
    void PublishAtMostOnce(string topicName, byte[] payload);
    void PublishAtMostOnce(string topicName, string payload, bool retain);
    void PublishAtMostOnce(string topicName, byte[] payload, bool retain);

    /// <summary>
    /// Not nullable, since AtLeastOnce requires a packet identifier; the value matches
    /// PublishCompleteEventArgs.PacketIdentifier.
    /// </summary>
    ushort PublishAtLeastOnce(string topicName);
    ushort PublishAtLeastOnce(string topicName, string payload);
    ushort PublishAtLeastOnce(string topicName, byte[] payload);
    ushort PublishAtLeastOnce(string topicName, string payload, bool retain);
    ushort PublishAtLeastOnce(string topicName, byte[] payload, bool retain);

    /// <summary>
    /// Under MQTT a QoS 1 exchange ends when the broker's publish acknowledgment arrives, so only
    /// one reply is awaited.
    /// </summary>
    bool PublishAtLeastOnceAndWaitForResponse(string topicName);
    bool PublishAtLeastOnceAndWaitForResponse(string topicName, string payload);
    bool PublishAtLeastOnceAndWaitForResponse(string topicName, byte[] payload);
    bool PublishAtLeastOnceAndWaitForResponse(string topicName, string payload, bool retain);
    bool PublishAtLeastOnceAndWaitForResponse(string topicName, byte[] payload, bool retain);
    Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName);
    Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, string payload);
    Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, byte[] payload);
    Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, string payload, bool retain);
    Task<bool> PublishAtLeastOnceAndWaitForResponseAsync(string topicName, byte[] payload, bool retain);

    /// <summary>
    /// A QoS 2 exchange runs publish, publish received, publish release and publish complete, which
    /// is why both visitors list all four packet types.
    /// </summary>
    ushort PublishExactlyOnce(string topicName);
    ushort PublishExactlyOnce(string topicName, string payload);
    ushort PublishExactlyOnce(string topicName, byte[] payload);
    ushort PublishExactlyOnce(string topicName, string payload, bool retain);
    ushort PublishExactlyOnce(string topicName, byte[] payload, bool retain);

    bool PublishExactlyOnceAndWaitForResponse(string topicName);
    bool PublishExactlyOnceAndWaitForResponse(string topicName, string payload);
    bool PublishExactlyOnceAndWaitForResponse(string topicName, byte[] payload);
    bool PublishExactlyOnceAndWaitForResponse(string topicName, string payload, bool retain);
    bool PublishExactlyOnceAndWaitForResponse(string topicName, byte[] payload, bool retain);
    Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName);
    Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, string payload);
    Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, byte[] payload);
    Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, string payload, bool retain);
    Task<bool> PublishExactlyOnceAndWaitForResponseAsync(string topicName, byte[] payload, bool retain);

    /// <summary>
    /// Saves the session state to the stream the caller supplies, and its packet count is stored as
    /// four big-endian bytes.
    /// </summary>
    void SerializeSession(Stream stream);

    /// <summary>
    /// The single pair, params array and enumerable forms each send one request, so each returns
    /// one packet identifier however many topics it holds.
    /// </summary>
    ushort Subscribe(string topic, QualityOfService qualityOfService);
    ushort Subscribe((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair);
    ushort Subscribe(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs);
    ushort Subscribe(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs);

    SubscribeReturnCode SubscribeAndWaitForResponse(string topic, QualityOfService qualityOfService);
    SubscribeReturnCode SubscribeAndWaitForResponse((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair);
    /// <summary>
    /// Returns one code per pair; MQTT 3.1.1 lists subscribe acknowledgment codes in the order the
    /// topics were sent, so index i answers pair i.
    /// </summary>
    SubscribeReturnCode[] SubscribeAndWaitForResponse(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs);
    SubscribeReturnCode[] SubscribeAndWaitForResponse(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs);
    Task<SubscribeReturnCode> SubscribeAndWaitForResponseAsync(string topic, QualityOfService qualityOfService);
    Task<SubscribeReturnCode> SubscribeAndWaitForResponseAsync((string topic, QualityOfService qualityOfService) topicAndQualityOfServicePair);
    Task<SubscribeReturnCode[]> SubscribeAndWaitForResponseAsync(params (string topic, QualityOfService qualityOfService)[] topicAndQualityOfServicePairs);
    Task<SubscribeReturnCode[]> SubscribeAndWaitForResponseAsync(IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs);

    /// <summary>
    /// Returns the packet identifier that UnsubscribeComplete will report.
    /// </summary>
    ushort Unsubscribe(string topic);
    ushort Unsubscribe(IEnumerable<string> topics);

    /// <summary>
    /// A single bool, because an MQTT 3.1.1 unsubscribe acknowledgment carries no result for each
    /// topic.
    /// </summary>
    bool UnsubscribeAndWaitForResponse(string topic);
    bool UnsubscribeAndWaitForResponse(IEnumerable<string> topics);
    Task<bool> UnsubscribeAndWaitForResponseAsync(string topic);
    Task<bool> UnsubscribeAndWaitForResponseAsync(IEnumerable<string> topics);
}
