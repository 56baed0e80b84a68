/*
 * Records one property change found during sync: which object and property changed, the old and
 * new values, the object type and whether the update is valid.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public struct SyncedObject
    {
        //The ID of the object whose property has been updated
        public uint ObjectId { get; set; }

        //The property number of the object whose property has been updated
        public ConfigurationPropertyNumberEnum PropertyNumber { get; set; }

        //The original value of the property that is getting updated
        public object OriginalValue { get; set; }

        //The Updated value of the property that is getting updated
        public object UpdatedValue { get; set; }

        //The type of the object whose property is getting updated
        public ObjectType ObjectType { get; set; }

        //Indicates if the update of this property is valid
        public bool IsValid { get; set; }

        private static ILogger<SyncedObject> Log => BelridorLogging<SyncedObject>.Log;

        /// <summary>
        /// Sets only the object type; ObjectId is 0, the values are null and IsValid is false.
        /// </summary>
        public SyncedObject(ObjectType objectType)
        {
            ObjectType = objectType;
        }

        /// <summary>
        /// The only constructor that marks the change as valid.
        /// </summary>
        public SyncedObject(uint objectId, ConfigurationPropertyNumberEnum propertyNumber, object originalValue, object updatedValue, ObjectType objectType)
        {
            ObjectId = objectId;
            PropertyNumber = propertyNumber;
            OriginalValue = originalValue;
            UpdatedValue = updatedValue;
            ObjectType = objectType;
            IsValid = true;
        }

        /// <summary>
        /// Leaves PropertyNumber at its default, OriginalValue null and IsValid false.
        /// </summary>
        public SyncedObject(uint objectId, object value, ObjectType objectType)
        {
            ObjectId = objectId;
            UpdatedValue = value;
            ObjectType = objectType;
        }
    }
}
