using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Delegate that is passed to RuntimeContainer automation classes to communicate events
    /// </summary>
    public delegate void DelegateForRaisingChildSubscriptionCompletedEvents(int TotalObjectsToSubscribeCount, int ObjectsAlreadySubscribedCount, ObjectType objectType);
}
