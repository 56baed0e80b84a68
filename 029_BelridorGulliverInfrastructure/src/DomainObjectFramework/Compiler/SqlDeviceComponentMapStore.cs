/*
 * Reads every row from the project's device component map procedure and adds one entry per row to
 * the given DeviceComponentMap, carrying the device's domain object ID, its component and preset
 * limits and the ID of the link it is assigned to.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

public class SqlDeviceComponentMapStore : IDeviceComponentMapStore
{
    private const string domainObjectIDPropertyName = "DomainObjectID";
    private const string maxNumberOfComponentsInDevicePropertyName = "MaxNumberOfComponentsInDevice";
    private const string maxNumberOfPresetsInDevicePropertyName = "MaxNumberOfPresetsInDevice";

    public void LoadInto(DeviceComponentMap map)
    {
        using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_DeviceComponentMapAll");
        // The map is not cleared first; each row is handed to AddDeviceComponent on top of
        // whatever the map already holds.
        var reader = dbProvider.ExecuteReader();
        while (reader.Read())
        {
            map.AddDeviceComponent(new DeviceComponentMap.DeviceToComponentMap
            {
                DomainObjectId = reader.GetNotNullUInt32(domainObjectIDPropertyName),
                MaxNumberOfComponentsInDevice = reader.GetNotNullUInt32(maxNumberOfComponentsInDevicePropertyName),
                MaxNumberOfPresetsInDevice = reader.GetNotNullUInt32(maxNumberOfPresetsInDevicePropertyName),
                LinkAssignedToId = reader.GetNotNullUInt32("LinkAssignedToId")
            });
        }
    }
}
