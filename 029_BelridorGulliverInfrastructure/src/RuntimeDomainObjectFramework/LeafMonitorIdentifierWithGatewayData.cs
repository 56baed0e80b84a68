/*
 * A leaf monitor identifier for a gateway runtime property, adding the gateway group, the gateway
 * id and the property's enum member name. Every constructor converts the gateway property number
 * to a ushort for the base and asks the enum whether it is a runtime property. It then stores the
 * three gateway fields. Equality is overridden to compare gateway group, gateway id, object id,
 * object type and property name. Because of that, a gateway identifier never equals a plain leaf
 * or another subclass, even for the same object and property number.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Leaf monitor based on gateway runtime property numbers
    /// </summary>
    [Serializable]
    public class LeafMonitorIdentifierWithGatewayData : LeafMonitorIdentifier
    {
        /// <summary> Gateway ID of this monitor </summary>
        public uint GatewayId { get; set; }

        /// <summary> Gateway group of this monitor </summary>
        public string GatewayGroup { get; set; }

        /// <summary> Property name in gateway runtime monitor </summary>
        public string PropertyName { get; set; }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithGatewayData </summary>
        /// <param name="gatewayGroup"> Group name of this monitor </param>
        /// <param name="gatewayId"> Gateway ID of this monitor </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="gatewayPropertyNumber"> Property number to monitor </param>
        public LeafMonitorIdentifierWithGatewayData(string gatewayGroup, uint gatewayId, uint objectId, ObjectType objectType, GatewayRuntimePropertyNumberEnum gatewayPropertyNumber) : base(objectId, objectType, Convert.ToUInt16(gatewayPropertyNumber), gatewayPropertyNumber.IsRuntimeProperty())
        {
            // The gateway fields are set only after the base constructor has run, so the base sees
            // just object id, type, number and runtime flag. A zero object id is rejected there
            // before these lines run.
            GatewayGroup = gatewayGroup;
            GatewayId = gatewayId;
            // Equals compares this member name, not the number. A value that is not a defined
            // member of GatewayRuntimePropertyNumberEnum gives a null name. Two such identifiers
            // with otherwise equal fields then compare equal.
            PropertyName = Enum.GetName(typeof(GatewayRuntimePropertyNumberEnum), gatewayPropertyNumber);
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithGatewayData </summary>
        /// <param name="gatewayGroup"> Group name of this monitor </param>
        /// <param name="gatewayId"> Gateway ID of this monitor </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="gatewayPropertyNumber"> Property number to monitor </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithGatewayData(string gatewayGroup, uint gatewayId, uint objectId, ObjectType objectType, GatewayRuntimePropertyNumberEnum gatewayPropertyNumber, SubscriptionStrategy strategy) : base(objectId, objectType, Convert.ToUInt16(gatewayPropertyNumber), gatewayPropertyNumber.IsRuntimeProperty(), strategy)
        {
            // Same as the first constructor, except that the strategy is passed through to the
            // base instead of being left at its default.
            GatewayGroup = gatewayGroup;
            GatewayId = gatewayId;
            PropertyName = Enum.GetName(typeof(GatewayRuntimePropertyNumberEnum), gatewayPropertyNumber);
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithGatewayData </summary>
        /// <param name="gatewayGroup"> Group name of this monitor </param>
        /// <param name="gatewayId"> Gateway ID of this monitor </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="gatewayPropertyNumber"> Property number to monitor </param>
        /// <param name="serverType"> Value provider type </param>
        public LeafMonitorIdentifierWithGatewayData(string gatewayGroup, uint gatewayId, uint objectId, ObjectType objectType, GatewayRuntimePropertyNumberEnum gatewayPropertyNumber, PropertyValueProviderType serverType) : base(objectId, objectType, Convert.ToUInt16(gatewayPropertyNumber), gatewayPropertyNumber.IsRuntimeProperty(), serverType)
        {
            // The provider type goes to the base, which also sets the strategy to
            // SendCommandOnFirstSubscription.
            GatewayGroup = gatewayGroup;
            GatewayId = gatewayId;
            PropertyName = Enum.GetName(typeof(GatewayRuntimePropertyNumberEnum), gatewayPropertyNumber);
        }

        /// <summary> Creates an instance of LeafMonitorIdentifierWithGatewayData </summary>
        /// <param name="gatewayGroup"> Group name of this monitor </param>
        /// <param name="gatewayId"> Gateway ID of this monitor </param>
        /// <param name="objectId"> Object ID for which this monitor is monitoring </param>
        /// <param name="objectType"> Object type for which this monitor is monitoring </param>
        /// <param name="gatewayPropertyNumber"> Property number to monitor </param>
        /// <param name="serverType"> Value provider type </param>
        /// <param name="strategy"> Subscription strategy for this monitor </param>
        public LeafMonitorIdentifierWithGatewayData(string gatewayGroup, uint gatewayId, uint objectId, ObjectType objectType, GatewayRuntimePropertyNumberEnum gatewayPropertyNumber, PropertyValueProviderType serverType, SubscriptionStrategy strategy) : base(objectId, objectType, Convert.ToUInt16(gatewayPropertyNumber), gatewayPropertyNumber.IsRuntimeProperty(), serverType, strategy)
        {
            // Passes both provider type and strategy through; the gateway fields are set the same
            // way as in the other constructors.
            GatewayGroup = gatewayGroup;
            GatewayId = gatewayId;
            PropertyName = Enum.GetName(typeof(GatewayRuntimePropertyNumberEnum), gatewayPropertyNumber);
        }

        /// <summary>
        /// Used to check if two monitor identifier objects are equal.
        /// </summary>
        /// <param name="obj"> Item to compare </param>
        /// <returns> Returns true if gateway group, gateway id, object id, object type and property name of both monitor identifiers are equal, else returns false </returns>            
        protected override bool Equals(MonitorIdentifier obj)
        {
            // Starts false, so any argument that is not a gateway identifier, including null, is
            // unequal.
            bool value = false;
            LeafMonitorIdentifierWithGatewayData gatewayMonitorIdentifier = obj as LeafMonitorIdentifierWithGatewayData;
            if (gatewayMonitorIdentifier != null)
            {
                // Strings use value equality, and PropertyNumber itself is not compared. Example:
                // group "A", gateway id 3 and object 10 of the same type with the same property
                // name on both sides gives true. Changing only the gateway id to 4 gives false.
                value = ((this.GatewayGroup == gatewayMonitorIdentifier.GatewayGroup) && (this.GatewayId == gatewayMonitorIdentifier.GatewayId) && (this.ObjectId == gatewayMonitorIdentifier.ObjectId) && (this.ObjectType == gatewayMonitorIdentifier.ObjectType) && (this.PropertyName == gatewayMonitorIdentifier.PropertyName));
            }
            return value;
        }
    }
}
