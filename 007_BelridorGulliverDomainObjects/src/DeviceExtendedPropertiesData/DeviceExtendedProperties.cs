/*
 * Stores a device template's extra settings as one JSON string per template id, and reads, writes
 * and deletes it through stored procedures. Fetch<T> picks the DTO type to deserialize into and
 * Write<T> picks the type to serialize as, so both must name the same concrete DTO for a given
 * template.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    /// <summary>
    /// Class that represents a device template with extended properties, and fetches / persists these properties.
    /// </summary>
    [BelridorLogging]
    internal class DeviceExtendedProperties
    {
        readonly uint deviceTemplateId;
        readonly DeviceExtendedPropertiesBaseDto data;

        public DeviceExtendedPropertiesBaseDto Data { get => data; }

        internal DeviceExtendedProperties(uint deviceTemplateId, DeviceExtendedPropertiesBaseDto data)
        {
            this.deviceTemplateId = deviceTemplateId;
            this.data = data;
        }

        internal static DeviceExtendedProperties? Fetch<T>(uint deviceTemplateId) where T : DeviceExtendedPropertiesBaseDto
        {
            DeviceExtendedProperties? deviceExtendedProperties = null;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceExtendedProperties"))
            {
                provider.Add("@DeviceTemplateId", deviceTemplateId);

                using (IBelridorDataReader dataReader = provider.ExecuteReader())
                {
                    // Only the first row is read; when there is no row, the result is null.
                    if (dataReader.Read())
                    {
                        // The id is taken from the row rather than the argument, and the JSON
                        // column is deserialized as T.
                        deviceExtendedProperties = new DeviceExtendedProperties(
                    dataReader.GetNotNullUInt32("DeviceTemplateId"),
                    System.Text.Json.JsonSerializer.Deserialize<T>(dataReader.GetString("EXTENDEDPROPERTIESJSON")!)!
                        );
                    }

                    return deviceExtendedProperties;
                }
            }
        }

        internal void Write<T>() where T : DeviceExtendedPropertiesBaseDto
        {
            // Serialize uses T's members, not the runtime type's, so T must be the concrete DTO:
            // passing the base type would write no properties, and an unrelated T throws
            // InvalidCastException. Null properties, such as an unset ButtonKitColorInfoId, are
            // left out of the JSON.
            string? serializerPayload = JsonSerializer.Serialize((T)Data, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("ins_upd_DeviceExtendedProperties"))
            {
                provider.Add("@DeviceTemplateId", deviceTemplateId);
                provider.Add("@EXTENDEDPROPERTIESJSON", serializerPayload);
                provider.ExecuteNonQuery();
            }
        }

        internal void Delete()
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("del_DeviceExtendedProperties"))
            {
                // Removes the stored JSON for this template id only.
                provider.Add("@DeviceTemplateId", deviceTemplateId);
                provider.ExecuteNonQuery();
            }
        }
    }
}
