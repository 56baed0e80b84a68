/*
 * Defines the identity a monitoring client presents to the server, and the abstract base class for
 * such clients. MonitorObserverId stamps each new instance with a fresh GUID, the first suitable
 * network adapter's MAC address and the configured application id, and compares on all three.
 * MonitorObserver creates one identifier per object and holds the subscription policy set by
 * derived classes. Its Update and progress methods throw until they are overridden, while the
 * connection and status notifications are abstract. Deriving from MarshalByRefObject lets remote
 * callers reach the object by reference instead of receiving a copy.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    /// <summary>
    /// Implements a read-only object of the subscriber's identifier.
    /// </summary>
    [Serializable]
    public class MonitorObserverId : IEquatable<MonitorObserverId>
    {
        /// <summary>
        /// Gets the subscriber's id.
        /// </summary>
        /// <value>
        /// GUID.
        /// </value>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <value>
        /// The MAC address.
        /// </value>
        public string MACAddress { get; private set; }

        /// <summary>
        /// Gets the current application which has subscribed the server.
        /// </summary>
        /// <value>
        /// The current application.
        /// </value>
        public Configuration.GulliverApplicationId CurrentApplication { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorObserverId"/> class.
        /// </summary>
        public MonitorObserverId()
        {
            // A fresh GUID on every construction. Because Equals compares Id, two separately
            // constructed ids are never equal; only a copy, such as a deserialized one, matches.
            Id = Guid.NewGuid();
            // Read once here, so a network change after construction does not alter the identity.
            MACAddress = GetMacAddress();
            //Get the running (appropriate) application id in case of multi-architecture scenario
            CurrentApplication = Configuration.GulliverConfiguration.Instance.CurrentApplicationId;
        }

        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <returns></returns>
        private static string GetMacAddress()
        {
            // Returns the address of the first adapter, in enumeration order, that is up and has a
            // nonzero digit in its address. It returns the empty string when no adapter qualifies.
            string macAddresses = "";

            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            if (null != adapters && adapters.Length > 0)
            {
                foreach (System.Net.NetworkInformation.NetworkInterface adapter in adapters)
                {
                    // Reset on every pass, so only the break below can carry a value out of the
                    // loop.
                    macAddresses = "";
                    System.Net.NetworkInformation.IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    if (adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                    {
                        System.Net.NetworkInformation.PhysicalAddress address = adapter.GetPhysicalAddress();
                        string macAddress = address.ToString();

                        // Removing the zeros rejects addresses made only of zeros. For example,
                        // "000000000000" becomes "" and is skipped, while "00155D012A3B" becomes
                        // "155D12A3B" and is taken.
                        if (macAddress.Replace("0", "").Length > 0)
                        {
                            macAddresses = macAddress;
                            break;
                        }
                    }
                }
            }

            return macAddresses;
        }

        #region IEquatable<MonitorObserverId> Members

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The type test comes before the cast, so an object of another type returns false
            // rather than reaching the typed overload as null.
            return obj is MonitorObserverId && Equals(obj as MonitorObserverId);
        }

        public override int GetHashCode()
        {
            // Hashes the concatenation of the same three fields that Equals compares, so ids that
            // are equal always hash equally.
            return (
                Id.ToString() + 
                MACAddress + 
                CurrentApplication.ToString()
                ).GetHashCode();
        }

        /// <summary>
        /// Value equality on Id, MACAddress and CurrentApplication. The caller must pass a non-null
        /// other.
        /// </summary>
        public bool Equals(MonitorObserverId other)
        {
            return this.Id == other.Id &&
                this.MACAddress == other.MACAddress &&
                this.CurrentApplication == other.CurrentApplication;
        }
        #endregion

        public override string ToString()
        {
            // Produces the application, the GUID and the MAC address, separated by single spaces.
            return CurrentApplication.ToString() + " " + Id.ToString() + " " + MACAddress;
        }
    }

    /// <summary>
    /// This is an abstract client side class that manages the communication with the host
    /// to indicate its intention to be notified of any status changes from the host. The actual status changes
    /// will be reported back to this class by the host and will be implemented in the derived class.
    /// </summary>
    public abstract class MonitorObserver :
        MarshalByRefObject,
        IMonitorObserver,
        IPingable
    {
        /// <summary>
        /// State of subscription. Used for determining what type of update method needs to be invoked from the server. 
        /// </summary>
        protected SubscriptionPolicy subscriptionPolicy;

        /// <summary>
        /// Unique identifier that the server will use to keep the track of who has connected to it
        /// </summary>
        protected MonitorObserverId identifier = new MonitorObserverId();

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorObserver"/> class.
        /// </summary>
        protected MonitorObserver() { }

        #region IMonitorObserver Members

        /// <summary>
        /// Updates monitor data with an incoming QSNET packet.
        /// </summary>
        /// <param name="monitorValues">The monitor values.</param>
        public virtual void Update(List<MonitorValue> monitorValues)
        {
            // This default throws NotImplementedException. Any Update overload that the server
            // invokes on a derived observer has to be overridden there.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates more data with an incoming QSNET packet.
        /// </summary>
        /// <param name="activityValues">The activity values.</param>
        public virtual void Update(List<ActivityValue> activityValues)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is the function that gets called from the host when there is an incoming alert.
        /// </summary>
        /// <param name="incomingAlerts"></param>
        public virtual void Update(List<AlertObject> incomingAlerts)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same throwing default, for incoming command values.
        /// </summary>
        public virtual void Update(List<IncomingCommandValue> incomingCommandValues)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Receives remaining and maximum counts. The default throws, so a derived class that can
        /// receive this call must override it.
        /// </summary>
        public virtual void NotifyRuntimeCommandProgress(int remainingCount, int maxCount)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Defaults to false. Derived observers may override it.
        /// </summary>
        public virtual bool StatusAlertNeeded => false;

        /// <summary>
        /// This is the identifier that the RuntimeServer will use and must match this client
        /// this identifier is sent to the Runtime server while subscribing. The observer will be removed
        /// during the un-subscription
        /// </summary>
        /// <value></value>
        public MonitorObserverId Identifier
        {
            get
            {
                // Always the id created when this observer was constructed. No code here replaces
                // it.
                return identifier;
            }
        }

        /// <summary>
        /// Gets the subscription policy.
        /// </summary>
        public SubscriptionPolicy GetSubscriptionPolicy()
        {
            // Returns null unless a derived class has assigned subscriptionPolicy, because the
            // field has no initializer.
            return subscriptionPolicy;
        }
        #endregion

        #region IMonitorObserver Members

        /// <summary>
        /// This gets called from the host when the system is disconnected.
        /// </summary>
        public abstract void NotifyDisconnection(string message);

        /// <summary>
        /// This gets called from the host when the system is connected.
        /// </summary>
        public abstract void NotifyConnection();

        /// <summary>
        /// This gets called from the host to notify the status of the server.
        /// </summary>

        public abstract void NotifyStatus(ServerInfo property, object value);

        #endregion

        #region IPingable Members

        /// <summary>
        /// Always true. A caller learns only that the call completed.
        /// </summary>
        public bool Ping()
        {
            return true;
        }

        #endregion
    }
}
