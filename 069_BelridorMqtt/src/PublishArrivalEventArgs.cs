/*
 * Carries a message the broker delivered: its topic, payload, duplicate flag, quality of service
 * and retain flag. GetPayload hands out a copy, as MqttClient.GetPassword does.
 */
using System;

namespace Belridor.Mqtt;

public class PublishArrivalEventArgs : EventArgs
{
    private readonly byte[]? payload;

    internal PublishArrivalEventArgs(string topicName, byte[]? payload, bool duplicate, QualityOfService qualityOfService, bool retain)
    {
        TopicName = topicName;
        this.payload = payload;
        Duplicate = duplicate;
        QualityOfService = qualityOfService;
        Retain = retain;
    }

    public bool Duplicate { get; }

    public QualityOfService QualityOfService { get; }

    public bool Retain { get; }

    public string TopicName { get; }

    public byte[]? GetPayload()
    {
        return payload == null ? null : (byte[])payload.Clone();
    }
}
