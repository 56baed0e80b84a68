/*
 * A leaf monitor identifier that also carries a subsystem id, so one point can be monitored
 * separately for each subsystem. The four constructors mirror those of LeafMonitorIdentifier and
 * set SubSystemID after the base constructor has run. Equality keeps only arguments of this class
 * or a subclass, then compares subsystem id, object id, object type and property number.
 * MonitorValue writes SubSystemID into its binary form for properties that support subsystem level
 * telemetry, and rebuilds this type when reading them back.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// This represents telemetry of a particular point at specific subsystem level.
    /// </summary>
    [Serializable]
    public class LeafMonitorIdentifierWithSubsystemData : LeafMonitorIdentifier
    {
        /// <summary> Subsystem ID </summary>
        public ushort SubSystemID { get; set; }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithSubsystemData </summary>
        /// <param name="subsystemID"> Subsystem ID </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        public LeafMonitorIdentifierWithSubsystemData(ushort subsystemID, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty)
        {
            // SubSystemID has a public setter and takes part in equality, so changing it changes
            // which identifiers this one equals.
            this.SubSystemID = subsystemID;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithSubsystemData </summary>
        /// <param name="subsystemID"> Subsystem ID </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithSubsystemData(ushort subsystemID, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, SubscriptionStrategy strategy)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, strategy)
        {
            // The strategy goes to the base, and the provider type stays at Processor.
            this.SubSystemID = subsystemID;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithSubsystemData </summary>
        /// <param name="subsystemID"> Subsystem ID </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="serverType"> Value provider type </param>
        public LeafMonitorIdentifierWithSubsystemData(ushort subsystemID, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, serverType)
        {
            // A provider type without a strategy makes the base use
            // SendCommandOnFirstSubscription. This is the constructor MonitorValue uses when it
            // reads a subsystem-level value back.
            this.SubSystemID = subsystemID;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithSubsystemData </summary>
        /// <param name="subsystemID"> Subsystem ID </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="serverType"> Value provider type </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithSubsystemData(ushort subsystemID, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType, SubscriptionStrategy strategy)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, serverType, strategy)
        {
            // Passes provider type and strategy through unchanged.
            this.SubSystemID = subsystemID;
        }

        public override bool Contains(MonitorIdentifier targetMonitorIdentifier)
        {
            // Resolves to the protected Equals(MonitorIdentifier) override below, so containment
            // includes the subsystem id.
            return this.Equals(targetMonitorIdentifier);
        }

        public bool Equals(LeafMonitorIdentifierWithSubsystemData other)
        {
            // Example: subsystem 2, object 40, property 9 against subsystem 3 with the same
            // object, type and property gives false, since each subsystem counts as its own point.
            // Runtime flag, provider type and strategy are not compared.
            return other != null && SubSystemID == other.SubSystemID
                    && ObjectId == other.ObjectId
                    && ObjectType == other.ObjectType
                    && PropertyNumber == other.PropertyNumber;
        }

        protected override bool Equals(MonitorIdentifier other)
        {
            // Starts false, so null, a plain leaf or any other identifier type for the same point
            // is unequal.
            bool ret = false;
            LeafMonitorIdentifierWithSubsystemData subsystemLeaf = other as LeafMonitorIdentifierWithSubsystemData;
            if (subsystemLeaf != null)
            {
                // subsystemLeaf has this class's static type, so the public typed overload is
                // chosen.
                ret = Equals(subsystemLeaf);
            }
            return ret;
        }
    }
}
