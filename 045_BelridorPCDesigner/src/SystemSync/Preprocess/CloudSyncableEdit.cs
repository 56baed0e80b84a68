/*
 * Wraps one cloud change record as a syncable edit tagged with the cloud source. It copies the
 * record's object ID and modification type and works out its object type. Area records map
 * directly; for device records, the ID is looked up through the data source and the matched device
 * data decides the type, with Unknown when no device matches.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.Preprocess;

public record CloudSyncableEdit : ISyncableEdit<string>
{
    public string ObjectID { get; private set; }

    public ObjectType ObjectType { get; private set; }

    public EntityModificationType ModificationType { get; private set; }

    public ModificationSource Source => ModificationSource.Cloud;

    public CloudSyncableEdit(CloudModification mod, ICloudDataSyncSource dataSource)
    {
        ObjectID = mod.ObjectID;
        ModificationType = mod.ModificationType;
        // This must run after ObjectID is set, because the device lookup reads ObjectID.
        ObjectType = GetCloudEntityObjectType(mod.ObjectType, dataSource);
    }

    private ObjectType GetCloudEntityObjectType(CloudEntityType cloudEntityType, ICloudDataSyncSource dataSource)
    {
        return cloudEntityType switch
        {
            CloudEntityType.Area => ObjectType.Area,
            CloudEntityType.Device => GetDeviceObjectType(dataSource),
        };
    }

    private ObjectType GetDeviceObjectType(ICloudDataSyncSource dataSource)
    {
        MatchedDeviceData? deviceData = dataSource.GetDeviceByXId(ObjectID);

        if (deviceData == null)
        {
            // Device not found in database
            return ObjectType.Unknown;
        }

        return deviceData.EvaluateObjectType();
    }

    public override string ToString()
    {
        // Gives a one-line summary of all four fields, separated by bars.
        return $"ObjectID = {ObjectID} | " +
               $"ObjectType = {ObjectType} | " +
               $"ModificationType = {ModificationType} | " +
               $"Source = {Source}";
    }
}
