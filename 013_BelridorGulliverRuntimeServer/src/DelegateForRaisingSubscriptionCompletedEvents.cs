namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Delegate that is passed to RuntimeContainer automation classes to communicate events
    /// </summary>
    public delegate void DelegateForRaisingSubscriptionCompletedEvents();
}
