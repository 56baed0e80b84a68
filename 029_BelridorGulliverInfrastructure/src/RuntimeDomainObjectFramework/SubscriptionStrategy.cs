/*
 * How a subscription to a monitored runtime property reaches the processor: not at all, on the first
 * subscription only, every time, or later. Absent from the first commit; written from its callers
 * (LeafMonitorIdentifier, the runtime properties of 007, the monitor cache of 013).
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum SubscriptionStrategy
    {
        None,
        SendCommandOnFirstSubscription,
        FirstSubscriptionSetsValueSubsequentSubscriptionsFetchFromCache,
        MonitorPropertyValue,
        Lazy,
        Eager,
        Deferred,
    }
}
