/*
 * Identifies a single monitored property on one object, always with the Direct calculator type. It
 * also carries a subscription strategy and the kind of provider that supplies its value. The
 * constructors chain into each other so that each one ends in the base constructor, which rejects
 * object id zero.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Identifies the value monitored from a particular source </summary>
    [Serializable]
    public class LeafMonitorIdentifier : MonitorIdentifier
    {
        /// <summary>
        /// Left at the enum's default value when no strategy is passed. Only the constructor that
        /// takes a provider type without a strategy picks SendCommandOnFirstSubscription.
        /// </summary>
        private SubscriptionStrategy strategy;
        /// <summary>
        /// Stays Processor unless a constructor receives a provider type.
        /// </summary>
        private PropertyValueProviderType valueProviderType = PropertyValueProviderType.Processor;

        public LeafMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty )
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, MonitorValueCalculatorType.Direct)
        {

        }

        public LeafMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, SubscriptionStrategy strategy)
            : this(objectId, objectType, propertyNumber, isRuntimeProperty)
        {
            this.strategy = strategy;
        }

        public LeafMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType)
            : this(objectId, objectType, propertyNumber, isRuntimeProperty, serverType, SubscriptionStrategy.SendCommandOnFirstSubscription)
        {

        }

        public LeafMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, PropertyValueProviderType serverType, SubscriptionStrategy strategy)
            : this(objectId, objectType, propertyNumber, isRuntimeProperty, strategy)
        {
            this.ValueProviderType = serverType;
        }

        public override bool Contains(MonitorIdentifier targetMonitorIdentifier)
        {
            // Resolves to the virtual Equals(MonitorIdentifier), so a subclass that overrides it
            // also changes what Contains matches. A leaf contains only an identifier equal to
            // itself.
            return Equals(targetMonitorIdentifier);
        }

        public SubscriptionStrategy SubscriptionStrategy
        {
            get { return strategy; }
        }

        public PropertyValueProviderType ValueProviderType
        {
            get { return valueProviderType; }
            // The private setter fixes the provider type after construction.
            private set { valueProviderType = value; }
        }
    }
}
