/*
 * Presents a door as database fields. These are its integration ID, its type, its sensor
 * connection, its master processor, its integration device and its ID there, its extended object
 * ID and its programming model.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DoorData : DataObjectBase
    {
        private Door door;

        public DoorData(IDomainObject domainObject)
            : base(domainObject)
        {
            door = (Door)domainObject;
        }
        public Int64 IntegrationID
        {
            get { return GetDefaultValue(door.IntegrationId); }
        }
        public int DoorType
        {
            get
            {
                return (int)door.DoorType;
            }
        }

        public uint RefSensorConnectionID
        {
            get
            {
                // The GetDefaultValue result is narrowed to uint here, and to int in the two
                // properties that follow.
                return (uint)GetDefaultValue(door.AssociatedCCISensorConnectionID);
            }
        }

        public int PrimaryProcID
        {
            get
            {
                return (int)GetDefaultValue(door.MasterProcessorId);
            }
        }
        public int RefIntegrationDevice
        {
            get
            {
                return (int)GetDefaultValue(door.RefIntegrationDevice);
            }
        }
        public string UniqueIdForIntegrationDevice
        {
            get
            {
                // Passed on with no null check, unlike ExtendedObjectID.
                return door.UniqueIdForIntegrationDevice;
            }
        }
        public string ExtendedObjectID
        {
            // Never null, because a missing Xid becomes an empty string.
            get { return door.Xid ?? String.Empty; }
        }

        public Int64? RefProgrammingModel
        {
            get
            {
                return GetDefaultID(door.ProgrammingModel);
            }
        }
    }
}
