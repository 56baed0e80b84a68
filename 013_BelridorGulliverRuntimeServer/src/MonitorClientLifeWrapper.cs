/*
 * Holds the reachability state of one monitor observer: whether it is valid, since when it has
 * been unreachable and whether it is marked for deletion, plus the id and subscription policy read
 * at construction.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// This is a wrapper class around IMonitorClient instance to maintain its life.
    /// </summary>
    [BelridorLogging]
    public class MonitorClientLifeWrapper
    {
        private IMonitorObserver monitorClient;

        private bool isValid; // indicates whether this client is valid for communication or not.

        public MonitorObserverId Id { get; set; }
        
        /// <summary>
        /// Set only on a valid-to-invalid change in MarkAsInvalid, so repeated invalidations keep
        /// the first time and the one-hour window is not pushed back.
        /// </summary>
        DateTime notReachableSince; // indicates since what time not reachable.

        public SubscriptionPolicy SubscriptionPolicy { get; set; }

        public bool IsMarkedForDeletion { get; set; }

        /// <summary>
        /// A new wrapper starts valid and not marked for deletion; the identifier and subscription
        /// policy are read once here and never refreshed.
        /// </summary>
        public MonitorClientLifeWrapper(IMonitorObserver monitorClient)
        {
            this.monitorClient = monitorClient;
            this.isValid = true;
            IsMarkedForDeletion = false;
            Id = monitorClient.Identifier;
            this.SubscriptionPolicy = monitorClient.GetSubscriptionPolicy();
        }

        public IMonitorObserver MonitorClient
        {
            get { return monitorClient; }
        }

        /// <summary>
        /// Writing false through this setter does not record notReachableSince, unlike
        /// MarkAsInvalid.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        
        /// <summary>
        /// Mark monitor client as valid
        /// </summary>
        public void MarkAsValid()
        {
            // Leaves notReachableSince as it was; the next invalidation overwrites it.
            isValid = true;
        }

        /// <summary>
        /// Mark monitor client as invalid
        /// </summary>
        public void MarkAsInvalid()
        {
            if (isValid)
            {
                isValid = false;
                notReachableSince = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Check if monitor client is invalid for 1 hour
        /// </summary>
        /// <returns></returns>
        public bool IsInvalidForLongTime()
        {
            
            // True only when invalid and the recorded UTC time is more than one hour ago; for
            // example, invalidated at T, this is false at T+59 min and true at T+61 min.
            if (!isValid)
            {
                //No need to include seconds because MarkAsInvalid fn blocks subsequent calls until IsInvalidForLongTime fn marks them for deletion
                if (notReachableSince < DateTime.UtcNow.AddHours(-1))
                {
                    return true;
                }
            }
            return false;

        }
        private static ILogger<MonitorClientLifeWrapper> Log => BelridorLogging<MonitorClientLifeWrapper>.Log;


    }
}
