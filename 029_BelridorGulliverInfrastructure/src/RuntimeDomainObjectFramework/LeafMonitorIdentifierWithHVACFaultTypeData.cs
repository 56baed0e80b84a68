/*
 * A leaf monitor identifier that also carries an HVAC fault type, so the same point can be
 * monitored separately for each fault type. Its four constructors mirror those of
 * LeafMonitorIdentifier and set FaultType after the base has run. Equality takes two steps. The
 * protected override keeps only arguments of this class or a subclass. The public typed overload
 * then compares fault type, object id, object type and property number.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// This represents telemetry of a particular point for a specific HVAC fault type.
    /// </summary>
    [Serializable]
    public class LeafMonitorIdentifierWithHVACFaultTypeData : LeafMonitorIdentifier
    {
        /// <summary> Fault Type </summary>
        public HVACFaultTypeEnum FaultType { get; set; }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithHVACFaultTypeData </summary>
        /// <param name="faultType"> Fault Type </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        public LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum faultType, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty)
        {
            // FaultType has a public setter and takes part in equality, so changing it changes
            // which identifiers this one equals.
            FaultType = faultType;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithHVACFaultTypeData </summary>
        /// <param name="faultType"> Fault Type </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum faultType, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, SubscriptionStrategy strategy)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, strategy)
        {
            // The strategy is passed to the base, and the provider type stays at Processor.
            FaultType = faultType;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithHVACFaultTypeData </summary>
        /// <param name="faultType"> Fault Type </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="serverType"> Value provider type </param>
        public LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum faultType, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, serverType)
        {
            // Passing a provider type without a strategy makes the base use
            // SendCommandOnFirstSubscription.
            FaultType = faultType;
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithHVACFaultTypeData </summary>
        /// <param name="faultType"> Fault Type </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="propertyNumber"> Property number to monitor </param>
        /// <param name="isRuntimeProperty"> Runtime property flag </param>
        /// <param name="serverType"> Value provider type </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum faultType, uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType, SubscriptionStrategy strategy)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, serverType, strategy)
        {
            this.FaultType = faultType;
        }

        public override bool Contains(MonitorIdentifier targetMonitorIdentifier)
        {
            // Containment is plain equality here. The call resolves to the protected override
            // below, so the fault type takes part.
            return this.Equals(targetMonitorIdentifier);
        }

        protected override bool Equals(MonitorIdentifier other)
        {
            // Starts false, so null, a plain LeafMonitorIdentifier for the same point, or any
            // other identifier type is unequal.
            bool ret = false;
            LeafMonitorIdentifierWithHVACFaultTypeData faultTypeLeaf = other as LeafMonitorIdentifierWithHVACFaultTypeData;
            if (faultTypeLeaf != null)
            {
                // faultTypeLeaf has this class's static type, so overload resolution picks the
                // public typed Equals.
                ret = Equals(faultTypeLeaf);
            }
            return ret;
        }

        public bool Equals(LeafMonitorIdentifierWithHVACFaultTypeData other)
        {
            // Example: fault type, object 7, object type and property 5 all matching gives true,
            // while the same point with another fault type gives false. The runtime flag, provider
            // type and strategy are not compared.
            return other != null && FaultType == other.FaultType
                    && ObjectId == other.ObjectId
                    && ObjectType == other.ObjectType
                    && PropertyNumber == other.PropertyNumber;
        }
    }
}
