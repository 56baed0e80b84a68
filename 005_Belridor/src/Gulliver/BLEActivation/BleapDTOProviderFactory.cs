/*
 * Keeps one shared table from domain object type to the adapter that turns objects of that type
 * into a BLE activation message. The static constructor fills the table once, so every factory
 * instance hands out the same adapter objects. Callers look up an adapter by a batch's object
 * type, or use the ping entry, and then call CreateDTOFromDomainObject on it.
 */
namespace Belridor.Gulliver.BLEActivation
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    internal class BleapDTOProviderFactory
    {
        private static Dictionary<ObjectType, IDOtoBleapDTOAdapter> objectTypeToDTOProviderRegistry;

        static BleapDTOProviderFactory()
        {
            objectTypeToDTOProviderRegistry = new Dictionary<ObjectType, IDOtoBleapDTOAdapter>();
            objectTypeToDTOProviderRegistry.Add(ObjectType.Project, new ProjectDOToBleapProjectDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.Area, new AreaDOToBleapAreasSummariesDTOAdapter());
            // Rooms, primary keypads, loads and shades all map to the same zone adapter, so each
            // of them is sent as a zone.
            objectTypeToDTOProviderRegistry.Add(ObjectType.Room, new DomainObjectToBleapZonesDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.Device, new DeviceDOToBleapDevicesDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.SeeTouchLogicalDevicePrimary, new DomainObjectToBleapZonesDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.EnclosureDevice, new EnclosureDeviceDOToBleapDevicesDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.Load, new DomainObjectToBleapZonesDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.ShadeZone, new DomainObjectToBleapZonesDTOAdapter());

            // CCX devices
            objectTypeToDTOProviderRegistry.Add(ObjectType.SmartLamp, new SmartLampDOToBleapDevicesDTOAdapter());

            // GWY objects
            objectTypeToDTOProviderRegistry.Add(ObjectType.PegasusLinkNode, new LinkNodeDOToBleapLinkNodesDTOAdapter());

            // The ping reply has no domain object behind it, so it is registered under
            // ObjectType.Unknown.
            objectTypeToDTOProviderRegistry.Add(ObjectType.Unknown, new BleapOnePingResponseDTOAdapter());
            objectTypeToDTOProviderRegistry.Add(ObjectType.PegasusLink, new PegasusLinkToBleapLinkDTOAdapter());
        }

        internal IEnumerable<ObjectType> GetRegistryObjectTypes()
        {
            return objectTypeToDTOProviderRegistry.Keys;
        }

        internal BleapResponseDTO GetDTOForOnePingResponse()
        {
            // Passes null because the ping adapter's GetBody never reads its input.
            return objectTypeToDTOProviderRegistry[ObjectType.Unknown].CreateDTOFromDomainObject(null);
        }

        internal IEnumerable<IDOtoBleapDTOAdapter> GetRegistryProviders()
        {
            return objectTypeToDTOProviderRegistry.Values;
        }

        internal BleapResponseDTO GetDTOForDomainObjects(IEnumerable<IDomainObject> domainObjects)
        {
             // The adapter is chosen from the first object only, so the whole batch must be of
             // that type. An empty batch makes First throw InvalidOperationException. A type that
             // has no entry in the table throws KeyNotFoundException.
             return objectTypeToDTOProviderRegistry[domainObjects.First().ObjectType].CreateDTOFromDomainObject(domainObjects);
        }
    }
}
