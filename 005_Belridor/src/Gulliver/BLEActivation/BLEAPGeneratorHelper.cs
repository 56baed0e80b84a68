/*
 * Static helpers shared by activation export and import. Export calls GetBLEActivationData, which
 * saves the project, fills the cache for every object type the provider factory registers, and
 * asks the factory for a ping message plus one message per type that has live objects. Import
 * calls GetDataValidators to pick validators per message body type, then
 * UpdateActivationDataFromDTO to hand each message to the adapter registered for its body type.
 * The lookup helpers resolve devices from the cache by GUID path or serial number. Three static
 * lists, shared by the whole process, hold swapped devices, recently activated devices and
 * analytics records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.CcxActivation;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.BLEActivation
{
    [BelridorLogging]
    internal class BLEAPGeneratorHelper
    {
        //Holds the GUID of BLE Devices and its Zone that have been swapped with a new device.
        internal static IList<Guid> swappedDevices;
        /// <summary>
        /// Backing lists for the properties below; being static, their contents stay between
        /// imports until something clears them.
        /// </summary>
        private static IList<IBleapActivatableObject> recentlyActivatedDevices;
        private static IList<ActivatableObjectAnalyticsData> activatableObjectAnalyticsData;

        /// <summary>
        /// Creates the list on first read and returns that same instance afterwards, so every
        /// caller adds to and clears one shared list.
        /// </summary>
        internal static IList<Guid> SwappedDevices
        {
            get
            {
                if (swappedDevices == null)
                {
                    swappedDevices = new List<Guid>();
                }
                return swappedDevices;
            }
        }

        public static IList<IBleapActivatableObject> RecentlyActivatedDevices
        {
            get
            {
                if (recentlyActivatedDevices == null)
                {
                    recentlyActivatedDevices = new List<IBleapActivatableObject>();
                }

                return recentlyActivatedDevices;
            }
        }

        public static IList<ActivatableObjectAnalyticsData> ActivatableObjectAnalyticsData
        {
            get
            {
                if (activatableObjectAnalyticsData == null)
                {
                    activatableObjectAnalyticsData = new List<ActivatableObjectAnalyticsData>();
                }

                return activatableObjectAnalyticsData;
            }
        }

        /// <summary>
        /// Returns an empty list when the factory registers no object types. Otherwise the ping
        /// message is always first, even when every type has no live objects, followed by at most
        /// one message per type.
        /// </summary>
        internal static IEnumerable<BleapResponseDTO> GetBLEActivationData()
        {
            List<BleapResponseDTO> dtos = new List<BleapResponseDTO>();
            Dictionary<ObjectType, IEnumerable<IDomainObject>> groupedDomainObjects = new Dictionary<ObjectType, IEnumerable<IDomainObject>>();
            BleapDTOProviderFactory dtoProviderFactory = new BleapDTOProviderFactory();

            // Saving and filling the cache first makes the CacheLoader.GetAll calls below see the
            // current project objects.
            LoadCache();

            dtoProviderFactory.GetRegistryObjectTypes().ForEach(objectType =>
            {
                // The Where is deferred, so the filter runs each time the sequence is enumerated
                // (by Any and again by the factory), not once here; deleted objects and objects
                // without a GUID are excluded.
                groupedDomainObjects.Add(objectType, CacheLoader.GetAll(objectType).Where(dom => (!dom.IsDeleted) && (dom is IGloballyUniquelyIdentifiable)));
            });

            if (groupedDomainObjects.Keys.Any())
            {
                dtos.Add(dtoProviderFactory.GetDTOForOnePingResponse());
                groupedDomainObjects.Keys.ForEach(objType =>
                {
                    if (groupedDomainObjects[objType].Any())
                    {
                        // Types whose filtered sequence is empty are skipped, and a null result
                        // from the factory is dropped rather than added.
                        BleapResponseDTO dtoForObj = dtoProviderFactory.GetDTOForDomainObjects(groupedDomainObjects[objType]);
                        if (dtoForObj != null)
                        {
                            dtos.Add(dtoForObj);
                        }
                    }
                });
            }
            return dtos;
        }

        /// <summary>
        /// Prefixes every level with a slash, so ("a", "b") gives "/a/b" and no levels give an
        /// empty string.
        /// </summary>
        internal static string GetFormattedPath(params string[] hierarchy)
        {
            string path = "";
            hierarchy.ForEach(level =>
            {
                path += "/" + level;
            });
            return path;
        }

        /// <summary>
        /// Parses the text after the last slash as a GUID, so "/a/b/&lt;guid&gt;" yields that GUID
        /// and a path without a slash is parsed whole. When the last segment is not a GUID, the
        /// failure is logged and Guid.Empty is returned. A null path throws at Split, before the
        /// try.
        /// </summary>
        internal static Guid GetGuidFromPath(string path)
        {
            string[] levels = path.Split('/');
            try
            {
                return Guid.Parse(levels.Last());
            }
            catch
            {
                Log.LogInformation("While BLE activation file import, could not get GUID from path - {Path}", path);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Keeps only the first DTO of each MessageBodyType, then collects the validators of the
        /// registered adapter whose body type name matches the header text. DTOs with no matching
        /// adapter add nothing, and empty input yields an empty list.
        /// </summary>
        internal static List<IBleapDataValidator> GetDataValidators(IEnumerable<BleapResponseDTO> bleapResponseDTOs)
        {
            List<IBleapDataValidator> validators = new List<IBleapDataValidator>();
            //Remove the duplicated DTOs (we need only one DTO at max for each MessageBodyType)
            bleapResponseDTOs = bleapResponseDTOs.GroupBy(dto => dto.Header.MessageBodyType).Select(dto => dto.First());

            if (bleapResponseDTOs.Any())
            {
                BleapDTOProviderFactory dtoProviderFactory = new BleapDTOProviderFactory();
                bleapResponseDTOs.ForEach(dto =>
                {
                    // The match compares the enum name with the header string, so it is
                    // case-sensitive, and the first matching provider wins.
                    IDOtoBleapDTOAdapter domainObjectTypeAdapter = dtoProviderFactory.GetRegistryProviders().FirstOrDefault(provider => provider.MessageBodyType.ToString() == dto.Header.MessageBodyType);
                    if (domainObjectTypeAdapter != null)
                    {
                        validators.AddRange(domainObjectTypeAdapter.GetDataValidators());
                    }
                });
            }
            return validators;
        }

        /// <summary>
        /// Method that updates the domain objects in the project from the specific BLEAP file. 
        /// </summary>
        /// <param name="bleapResponseDTOs">Response dtos from the bleap file.</param>
        internal static void UpdateActivationDataFromDTO(IEnumerable<BleapResponseDTO> bleapResponseDTOs)
        {
            // Empty input returns at once, without saving, loading the cache or clearing
            // SwappedDevices.
            if (bleapResponseDTOs.Any())
            {
                // Saves the project and fills the cache so that lookups through the helpers below
                // find current objects during the merge.
                LoadCache();
                // Cleared before any adapter runs, so entries from an earlier import are gone
                // before merging begins.
                SwappedDevices.Clear();
                BleapDTOProviderFactory dtoProviderFactory = new BleapDTOProviderFactory();
                // Device definitions (merge order 1) come first, so the devices exist before the
                // zone design refers to them. OrderByDescending is stable, so DTOs with the same
                // merge order keep their order from the file. Each DTO goes to the first adapter
                // whose body type name matches its header, and unmatched DTOs are skipped.
                bleapResponseDTOs.OrderByDescending(response => GetMergingOrder(response.Header.MessageBodyType)).ForEach(dto =>
                {
                    IDOtoBleapDTOAdapter domainObjectTypeAdapter = dtoProviderFactory.GetRegistryProviders().FirstOrDefault(provider => provider.MessageBodyType.ToString() == dto.Header.MessageBodyType);
                    if (domainObjectTypeAdapter != null)
                    {
                        domainObjectTypeAdapter.UpdateDomainObjectFromBleapResponse(dto);
                    }
                });
            }
        }

        /// <summary>
        /// Method that returns the order of mergind data from the DTOs.
        /// </summary>
        private static uint GetMergingOrder(string messageBodyType)
        {
            // Returns 1 for MultipleDeviceDefinition and 0 for every other body type. Enum.Parse
            // is case-sensitive and throws ArgumentException for a name that is not a
            // MessageBodyType member, which stops the whole merge.
            uint mergingOrder = 0;
            // Merge the new devices first if Multiple Device Definition dto is present 
            // to create and update the new device before accessing it in Multiple Zone Design.
            if ((MessageBodyType)Enum.Parse(typeof(MessageBodyType), messageBodyType) == MessageBodyType.MultipleDeviceDefinition)
            {
                mergingOrder = 1; // Merge Device order
            }
            else
            {
                mergingOrder = 0;
            }
            return mergingOrder;
        }


        /// <summary>
        /// Saves the project, then calls GetAllObjectsOfType for each registered type only for its
        /// effect on CacheLoader; the returned objects are discarded.
        /// </summary>
        private static void LoadCache()
        {
            Project.SaveProject(false, true);
            BleapDTOProviderFactory dtoProviderFactory = new BleapDTOProviderFactory();
            dtoProviderFactory.GetRegistryObjectTypes().ForEach(objectType =>
            {
                CacheLoader.GetAllObjectsOfType(objectType);
            });

        }

        internal static IDomainObject GetDomainObject(ObjectType objectType, Guid guid)
        {
            // Linear search over the cached objects of the type, with no IsDeleted filter. Returns
            // the first object with the GUID, or null when none matches or the match is not an
            // IDomainObject.
            return CacheLoader.GetAll(objectType).OfType<IGloballyUniquelyIdentifiable>().FirstOrDefault(obj => obj.Guid == guid) as IDomainObject;
        }

        /// <summary>
        /// Returns the device (SmartLamp or DeviceBase) with the specified Serial Number.
        /// </summary>
        /// <param name="serialNumber"> device's Serial Number</param>
        /// <returns> Iterface to device given by <paramref name="serialNumber"/></returns>
        internal static IBleapActivatableObject GetDeviceWithSerialNumber(uint serialNumber)
        {
            // SmartLamps are searched before other devices, so if both share a serial number the
            // SmartLamp is returned; null when neither has it.
            return CacheLoader.GetAll(ObjectType.SmartLamp).OfType<SmartLamp>().FirstOrDefault(device => device.SerialNumber == serialNumber) ?? 
                (IBleapActivatableObject) CacheLoader.GetAll(ObjectType.Device).OfType<DomainDeviceBase>().FirstOrDefault(device => device.SerialNumber == serialNumber);
        }

        internal static DeviceClass GetDeviceClassType(UInt32 deviceClass)
        {
            return ModelInfoObjectBase.GetDeviceClassType(deviceClass);
        }

        internal static byte GetDeviceHardwareRevision(uint deviceClass)
        {
            return ModelInfoObjectBase.GetDeviceHardwareRevision(deviceClass);
        }

        internal static string GetLeapProductTypeString(ProductType productType)
        {
            // Product types not listed in the switch return an empty string.
            string wallConfigProductType = string.Empty;
            switch (productType)
            {
                case ProductType.Quantum:
                    wallConfigProductType = "Belridor Athena Project";
                    break;
                case ProductType.MyRoom:
                    wallConfigProductType = "Belridor myRoom Project";
                    break;
                case ProductType.RadioRA2:
                    wallConfigProductType = "Belridor RadioRA 3 Project";
                    break;
                case ProductType.QuantumResi:
                    // For this product type the result depends on the global configuration flag,
                    // not only on the argument.
                    if (GulliverConfiguration.Instance.IsMyRoomProject)
                    {
                        wallConfigProductType = "Belridor myRoom Project";
                    }
                    else
                    {
                        wallConfigProductType = "Belridor HWQS Project";
                    }
                    break;
            };

            return wallConfigProductType;
        }

        /// <summary>
        /// The list order is also the search order that GetCachedDevice uses.
        /// </summary>
        internal static IEnumerable<ObjectType> GetDeviceTypes()
        {
            return new List<ObjectType> { ObjectType.SmartLamp, ObjectType.Device, ObjectType.KeypadDevice };
        }

        internal static IBleapActivatableObject GetCachedDevice(string href)
        {
            IBleapActivatableObject device = null;

            // Tries each device type in the order above and returns the first object with the GUID
            // from the end of href that implements IBleapActivatableObject, or null. The GUID is
            // parsed again on every pass, so an unparsable href logs once per type.
            foreach (ObjectType objectType in BLEAPGeneratorHelper.GetDeviceTypes())
            {
                device = BLEAPGeneratorHelper.GetDomainObject(objectType, BLEAPGeneratorHelper.GetGuidFromPath(href)) as IBleapActivatableObject;
                if (device != null)
                {
                    break;
                }
            }

            return device;
        }

        /// <summary>
        /// Logger shared by every call of this static class.
        /// </summary>
        private static ILogger<BLEAPGeneratorHelper> Log
        {
            get
            {
                return BelridorLogging<BLEAPGeneratorHelper>.Log;
            }
        }
    }
}
