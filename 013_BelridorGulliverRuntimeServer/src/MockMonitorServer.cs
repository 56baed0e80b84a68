/*
 * Offers the monitor subject and subscription progress interfaces with members that accept their
 * arguments and do nothing. Subscribe and Unsubscribe store no observer, so no IMonitorObserver
 * ever receives an update from this server. The progress notifications likewise reach no
 * registered observer. Nothing is held, so creating, using and disposing an instance has no side
 * effects.
 */
using System;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;

using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;



namespace Belridor.Gulliver.RuntimeServer
{
	/// <summary> The real MonitorServer is involved with the .net Remoting. But the mock does not need to worry about the remoting.
	/// IMonitorSubject will implements all the non-idempotent operations.
	/// IRuntimeServerSubscriptionProgress will implements all the subscription measurement operations.
	/// 
	/// Implements a MonitorServer for providing real time data.</summary>
	public class MockMonitorServer : MarshalByRefObject, IMonitorSubject, IRuntimeServerSubscriptionProgress 
	{
		#region Construction

		/// <summary> Creates a mock monitor server. </summary>
		public MockMonitorServer()
		{
            
        }

		#endregion

		#region Subscribe, Unsubscribe

		/// <summary>
		/// Subscribes the specified <paramref name="monitorClient"/> from receiving updates of
		/// parameters with corresponding monitor Ids of the given <paramref name="monitorId"/>.
		/// </summary>
		/// <param name="monitorClient">Instance of a client objects that observes and views
		/// on the parameter.</param>
		/// <param name="monitorId">Instance of monitorId identifier that refers to a monitor parameter.</param>
        public void Subscribe(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId)
		{
		}

		/// <summary>
		/// Subscribes the specified <paramref name="monitorClient"/> from receiving updates of
		/// parameters with corresponding monitor Ids of the given <paramref name="monitorId"/>.
		/// </summary>
		/// <param name="monitorClient">Instance of a client objects that observes and views
		/// on the parameter.</param>
		/// <param name="monitorId">Instance of monitorId identifier that refers to a monitor parameter.</param>
		/// <param name="tolerance">Instance of tolerance for this subscription request.</param>
        public void Subscribe(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId, int? tolerance)
        {
        }


		/// <summary> Unsubscribes the specified <paramref name="monitorClient"/> from receiving updates of
		/// parameters with corresponding monitor Ids.
		/// </summary>
		/// <param name="monitorClient">Instance of a client objects that observes and views
		/// on the parameter.</param>
        public void Unsubscribe(IMonitorObserver monitorClient)
		{
        }

		/// <summary> Unsubscribes the specified <paramref name="monitorClient"/> from receiving updates of
		/// parameters with corresponding monitor Ids.
		/// </summary>
		/// <param name="monitorClient">Instance of a client objects that observes and views
		/// on the parameter.</param>
        public void UnsubscribeIfSubscribed(IMonitorObserver monitorClient, WildcardMonitorIdentifier monitorId)
        {
        }
		#endregion Subscribe, Unsubscribe


        #region IDisposable Members
        /// <summary>
        /// Follows the usual dispose pattern. Calling it more than once is harmless because the
        /// worker does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector not to run a finalizer for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty for either value of isDisposing, since the server holds no resources.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
        }
        #endregion


        #region IRuntimeServerSubscriptionProgress Members

        /// <summary>
        /// The observer is not stored, so the notification methods below have no one to reach.
        /// </summary>
        public void RegisterAsSubscriptionStatusObserver(
            ISubscriptionProgressObserver observer)
        {
        }

        /// <summary>
        /// Sends nothing.
        /// </summary>
        public void NotifySubscriptionRequestedToAllObservers()
        {
        }

        /// <summary>
        /// subscriptionExpression is ignored; nothing is sent.
        /// </summary>
        public void NotifySubscriptionStartedToAllObservers(string subscriptionExpression)
        {
        }

        /// <summary>
        /// subscriptionExpression is ignored; nothing is sent.
        /// </summary>
        public void NotifySubscriptionCompletedToAllObservers(string subscriptionExpression)
        {
        }

        public void NotifySubscriptionProgressToAllObservers(int totalObjectsToSubscribeCount, int objectsAlreadySubscribedCount, ObjectType objectType)
        {
        }

        public void NotifyAllSubscriptionsCompletedToAllObservers()
        {
        }

        #endregion
    }
}
