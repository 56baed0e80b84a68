/*
 * Exposes an occupancy sensor's identity, its links to other design objects, its hardware options
 * and its BACnet id as numbers. Each optional link becomes an id through GetDefaultID. Booleans
 * become 1 or 0, and enums become their int values. Every getter reads through the reference set
 * in the constructor, which Dispose clears.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccupancySensorData : DataObjectBase
    {
        private OccupancySensor occupancySensor;

        public OccupancySensorData(IDomainObject domainObject) : base(domainObject)
        {
            occupancySensor = domainObject as OccupancySensor;
        }

        public long CustomSortOrder
        {
            get
            {
                return occupancySensor.CustomSortOrder;
            }
        }

        public long? IRControlGroupID
        {
            get
            {
                // Each assignment link (IR control group, model info, sensor connection, power
                // supply output, template, color info and occupancy group) is resolved through
                // GetDefaultID.
                return GetDefaultID(occupancySensor.IRControlGroupAssignedTo);
            }
        }

        public long? ModelInfoId
        {
            get
            {
                return GetDefaultID(occupancySensor.ModelInfo);
            }
        }

        public long? RefSensorConnection
        {
            get
            {
                return GetDefaultID (occupancySensor.SensorConnectionAssignedTo);
            }
        }

        public long SensorNumber
        {
            get
            {
                return occupancySensor.SensorNumber;
            }
        }

        public long SerialNumber
        {
            get
            {
                // The serial number comes from the GetSerialNumber method. Its state is exported
                // separately by SerialNumberState as the enum's int value.
                return occupancySensor.GetSerialNumber ();
            }
        }

        public long SerialNumberState
        {
            get
            {
                return (int)occupancySensor.SerialNumberState;
            }
        }

        public long RefAreaObjectId
        {
            get
            {
                // Finds the sensor's area by walking up its ancestors to the nearest Area
                // object, then resolves that object's id.
                return GetDefaultID(occupancySensor.GetAncestorObject (ObjectType.Area));
            }
        }

        public long UseRecessedMountingBracket
        {
            get
            {
                // Convert.ToUInt32 maps the bracket option to 1 or 0, and the lens kit option
                // below works the same way.
                return Convert.ToUInt32(occupancySensor.UseRecessedMountingBracket);
            }
        }

        public long UseLensMaskingKit
        {
            get
            {
                return Convert.ToUInt32(occupancySensor.UseLensMaskingKit);
            }
        }

        public long? PowerSupplyOutputAssignedToId
        {
            get
            {
                return GetDefaultID(occupancySensor.PowerSupplyOutputAssignedTo);
            }
        }

        public long BACnetID
        {
            get
            {
                // Returns 0 when HasBACNetId is false. Otherwise it unwraps BACNetId.Value, so a
                // sensor with BACnet id 12 reports 12.
                if (!occupancySensor.HasBACNetId)
                {
                    return 0;
                }
                else
                {
                    return occupancySensor.BACNetId.Value;
                }
            }
        }

        public long? AssociatedTemplateId
        {
            get
            {
                return GetDefaultID(occupancySensor.AssociatedTemplate);
            }
        }

        public long? ColorInfo
        {
            get
            {
                return GetDefaultID(occupancySensor.ColorInfo);
            }
        }

        public long? AssociatedOccupancyGroupId
        {
            get
            {
                return GetDefaultID(occupancySensor.OccupancyGroupAssignedTo);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    occupancySensor = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
