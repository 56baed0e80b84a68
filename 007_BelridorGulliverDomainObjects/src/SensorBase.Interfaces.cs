/*
 * Written here: SensorBase holds every member of IConnectionOwner (GetConnections, GetAllConnections,
 * GetConnectedObjects, GetAssignedGraphicalObject) without naming the interface, while GainGroup.ConnectionOwner hands
 * out its daylighting region's sensor as the owner of its connections; this piece joins the two. Likewise it holds
 * IMyProjectSyncable's members (GetMyProjectItemsToDomainObjectMap, DeleteMyProjectItemsToDomainObjectMap), and 009's
 * export hands sensors to its line-item services as IMyProjectSyncable. It also holds IBelridorCloudSyncable's two members,
 * and 047's place-data converters hand sensors to the physical-product services as IBelridorCloudSyncable.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class SensorBase : IConnectionOwner, IMyProjectSyncable, IBelridorCloudSyncable
    {
    }
}
