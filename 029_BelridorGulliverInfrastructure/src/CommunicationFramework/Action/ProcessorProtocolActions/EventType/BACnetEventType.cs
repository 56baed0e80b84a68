/*
 * Kinds of BACnet present-value event: one read and three writes, with the writes split into
 * plain, runtime and configuration.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public enum BACnetEventType
    {
        ReadPresentValue,
        WritePresentValue,
        WritePresentValueRuntime,
        WritePresentValueConfiguration
    }
}
