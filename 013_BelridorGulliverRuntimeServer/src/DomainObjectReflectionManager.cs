/*
 * Builds a reflection-driven catalogue of which properties each object type can monitor, and uses
 * it and the project database to turn wildcard subscriptions into concrete monitor identifiers. It
 * loads the domain-object assembly by name, finds each domain type's runtime companion type, and
 * reads the MonitorableRuntimePropertyAttribute on its properties into a per-type cache keyed by
 * property number. That cache is filled lazily on first use of a type. Related types are merged
 * into it, so most public methods depend on it being populated first. Fetching composite runtime
 * objects and the processor version update run through reflected domain code under one shared
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.RuntimeServer
{
    class DomainObjectReflectionManager : IRuntimeObjectManager
    {
        private const string PROCESSOR_VERSION_MANAGER_TYPE = "Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.ProcessorVersionManager";
        private const string UPDATE_IPLVERSION_FOR_ALL_PROCESSOR_SYSTEMS_METTHOD_NAME = "UpdateIPLVersionForAllProcessorSystems";
        /// <summary>
        /// Static and shared by every instance: every type lookup here loads this assembly and
        /// prefixes type names with it, so setting AssemblyName redirects all of them.
        /// </summary>
        private static string assemblyName = "Belridor.Gulliver.DomainObjects";
        /// <summary>
        /// Lazily filled cache of object type to (property number to attribute); Reset does not
        /// clear it, so it lives as long as the instance.
        /// </summary>
        private Dictionary<ObjectType, Dictionary<ushort, MonitorableRuntimePropertyAttribute>> monitorableRuntimePropertyInfos = new Dictionary<ObjectType, Dictionary<ushort, MonitorableRuntimePropertyAttribute>>();
        private Dictionary<ObjectType, List<uint>> objectIdsByObectType = new Dictionary<ObjectType, List<uint>>();
        /// <summary>
        /// Serializes composite-identifier fetches against the processor version update, so
        /// reflected domain code on these two paths never runs at the same time.
        /// </summary>
        private object fetchingRuntimeDomainObjectLockObject = new object();
        internal static string AssemblyName { get { return assemblyName; } set { assemblyName = value; } }

        // Do not use this field directly. Use ObjectIdToNameMap instead.
        private Dictionary<uint, string> objectIDToNameMap = null;

        public Dictionary<uint, string> ObjectIdToNameMap
        {
            get
            {
                // Loaded once on first access by calling the static LoadObjectIDToNameMap of
                // DomainObjectNameMap, and reused afterwards; if that type is absent, GetType
                // returns null and the call below throws.
                if (objectIDToNameMap == null)
                {
                    Type type = Assembly.Load(assemblyName).GetType(assemblyName + ".DomainObjectNameMap");
                    objectIDToNameMap = (Dictionary<uint, string>)type.GetMethod("LoadObjectIDToNameMap").Invoke(null, null);
                }
                return objectIDToNameMap;
            }
        }

        /// <summary>
        /// Clears only the object-id table; the property-info cache and the name map keep their
        /// contents.
        /// </summary>
        public void Reset()
        {
            objectIdsByObectType.Clear();
        }

        public bool HasTargetWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            // A non-leaf (composite) property is calculated from other properties, so only
            // composites have target identifiers.
            return !IsLeafWildcardMonitorIdentifier(wildcardMonitorIdentifier);
        }

        public bool IsLeafWildcardMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            // The dictionary indexer throws KeyNotFoundException when the type does not define the
            // property number; IsObjectTypeDefinedForPropertyNumber can test that first.
            return GetMonitorableRuntimePropertyInfo(wildcardMonitorIdentifier.ObjectType, wildcardMonitorIdentifier.PropertyNumber).IsLeaf;
        }

        public List<WildcardMonitorIdentifier> GetRelatedWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildCardMonitorIdentifier)
        {
            List<WildcardMonitorIdentifier> relatedWildCardMonitorIdentifiers = new List<WildcardMonitorIdentifier>();

            // A concrete MonitorIdentifier is already bound to one object, so only wildcards get
            // copies on related types; for example, a Button wildcard for ColorChangeDesignation
            // yields wildcards on ColorChangeDesignationData and DeviceGroup with the same number.
            if (!(wildCardMonitorIdentifier is MonitorIdentifier))
            {
                foreach (ObjectType objectType in GetAllRelatedObjectType(wildCardMonitorIdentifier.ObjectType, wildCardMonitorIdentifier.PropertyNumber))
                {
                    relatedWildCardMonitorIdentifiers.Add(new WildcardMonitorIdentifier(objectType, wildCardMonitorIdentifier.PropertyNumber));
                }
            }

            return relatedWildCardMonitorIdentifiers;
        }

        public List<WildcardMonitorIdentifier> GetTargetWildcardMonitorIdentifiers(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            List<WildcardMonitorIdentifier> targetWilcardMonitorIdentifiers = new List<WildcardMonitorIdentifier>();

            MonitorableRuntimePropertyAttribute monitorPropertyInfo = GetMonitorableRuntimePropertyInfo(wildcardMonitorIdentifier.ObjectType, wildcardMonitorIdentifier.PropertyNumber);

            if (monitorPropertyInfo != null)
            {
                // Each calculate-from expression is parsed into wildcard identifiers, and each is
                // added together with its related-type copies; duplicates across expressions are
                // kept.
                foreach (string expression in monitorPropertyInfo.CalculateFromExpressions)
                {
                    List<WildcardMonitorIdentifier> monitorIdentifiers = SubscriptionExpressionParser.GenerateListOfMonitorIdentifiers(expression);

                    foreach (WildcardMonitorIdentifier monitorIdentifier in monitorIdentifiers)
                    {
                        targetWilcardMonitorIdentifiers.Add(monitorIdentifier);
                        targetWilcardMonitorIdentifiers.AddRange(GetRelatedWildcardMonitorIdentifiers(monitorIdentifier));
                    }
                }
            }

            return targetWilcardMonitorIdentifiers;
        }

        public bool IsObjectTypeDefinedForPropertyNumber(ObjectType objectType, ushort propertyNumber)
        {
            // Calling this also populates the cache for the type and its related types.
            return GetMonitorableRuntimePropertyInfo(objectType).ContainsKey(propertyNumber);
        }

        public List<MonitorIdentifier> ExpandWildcardMonitorIdentifier(WildcardMonitorIdentifier wildcardMonitorIdentifier)
        {
            List<MonitorIdentifier> expandedMonitorIdentifier = new List<MonitorIdentifier>();

            // Concrete identifiers pass through unchanged; a wildcard becomes one identifier per
            // object id the database returns, e.g. three matching Keypad rows give up to three
            // identifiers, with nulls dropped.
            if (wildcardMonitorIdentifier is MonitorIdentifier)
            {
                expandedMonitorIdentifier.Add((MonitorIdentifier)wildcardMonitorIdentifier);
            }
            else
            {
                foreach (uint objectId in GetObjectIds(wildcardMonitorIdentifier.ObjectType,
                                                       GetMonitorableRuntimePropertyInfo(wildcardMonitorIdentifier.ObjectType, wildcardMonitorIdentifier.PropertyNumber).PropertyName))
                {
                    MonitorIdentifier monitorIdentifier = GetMonitorIdentifier(wildcardMonitorIdentifier.ObjectType, objectId, wildcardMonitorIdentifier.PropertyNumber);

                    if (monitorIdentifier != null)
                    {
                        expandedMonitorIdentifier.Add(monitorIdentifier);
                    }
                }
            }

            return expandedMonitorIdentifier;
        }

        public MonitorIdentifier GetMonitorIdentifier(ObjectType objectType, uint objectId, ushort propertyNumber)
        {
            MonitorableRuntimePropertyAttribute propertyInfo = GetMonitorableRuntimePropertyInfo(objectType, propertyNumber);
            if (propertyInfo != null)
            {
                // The same property number is cast to the runtime or the configuration enum,
                // according to the attribute, to pick the value provider.
                if (propertyInfo.IsLeaf)
                {
                    PropertyValueProviderType serverType;

                    if (propertyInfo.IsRuntimeProperty)
                    {
                        serverType = ((RuntimePropertyNumberEnum)propertyNumber).ServerType();
                    }
                    else
                    {
                        serverType = ((ConfigurationPropertyNumberEnum)propertyNumber).ServerType();
                    }

                    return new LeafMonitorIdentifier(objectId, objectType, propertyNumber, propertyInfo.IsRuntimeProperty, serverType);
                }
                else
                {
                    // Composite identifiers come from the fetched runtime domain object, under the
                    // shared lock.
                    lock (fetchingRuntimeDomainObjectLockObject)
                    {
                        IHasCompositeMonitorableRuntimeProperty runtimeDomainObject = GetRuntimeDomainObject(objectType, objectId);
                        return runtimeDomainObject != null ? runtimeDomainObject.GetCompositeMonitorIdentifier(propertyInfo.PropertyName) : null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        public IEnumerable<ushort> GetRuntimePropertyNumbersForObjectType(ObjectType objectType)
        {
            return GetMonitorableRuntimePropertyInfo(objectType).Keys;
        }

        MonitorableRuntimePropertyAttribute GetMonitorableRuntimePropertyInfo(ObjectType objectType, ushort propertyNumber)
        {
            return GetMonitorableRuntimePropertyInfo(objectType)[propertyNumber];
        }

        public uint? GetAreaSquareFeet(uint areaId)
        {
            uint? areaSqFtData = null;

            // Runs sel_AreaSquareFeet and returns SquareFeet from the first row, or null when no
            // row comes back.
            using (var db = DataAccessManager.NewProjectProvider("sel_AreaSquareFeet"))
            {
                // In an unchecked context, ids above int.MaxValue wrap to negative; for example,
                // 3,000,000,000 becomes -1,294,967,296.
                db.Add("@InpAreaID", (int)areaId);

                IBelridorDataReader belridorAreaDatareader = db.ExecuteReader();
                if (belridorAreaDatareader.Read())
                    areaSqFtData = belridorAreaDatareader.GetUInt32("SquareFeet");                
            }
            return areaSqFtData;
        }

        Dictionary<ushort, MonitorableRuntimePropertyAttribute> GetMonitorableRuntimePropertyInfo(ObjectType objectType)
        {
            // On first request the type's own attributes are gathered. For each related type R,
            // R's cache entry is either set to that same dictionary object, when R was not cached
            // yet, or has the missing keys copied in. R's own attributes are then added to R's
            // entry, replacing any entry with the same key. When the dictionary is shared, R's
            // attributes therefore also land in this type's entry, and R wins on clashing numbers.
            if (!monitorableRuntimePropertyInfos.ContainsKey(objectType))
            {
                Dictionary<ushort, MonitorableRuntimePropertyAttribute> monitorablePropertyInfo = new Dictionary<ushort, MonitorableRuntimePropertyAttribute>();
                monitorablePropertyInfo = GetAttributesForObjectType(objectType);

                // Called with the default property number, so a Button always gets the full
                // five-type list here, never the ColorChangeDesignation subset.
                foreach (ObjectType tempObjectType in GetAllRelatedObjectType(objectType))
                {
                    Dictionary<ushort, MonitorableRuntimePropertyAttribute> monitorableRuntimePropertyInfo = GetAttributesForObjectType(tempObjectType);

                    if (!monitorableRuntimePropertyInfos.ContainsKey(tempObjectType))
                    {
                        monitorableRuntimePropertyInfos.Add(tempObjectType, monitorablePropertyInfo);
                    }
                    else
                    {
                        foreach (KeyValuePair<ushort, MonitorableRuntimePropertyAttribute> kvp in monitorablePropertyInfo)
                        {
                            if (!monitorableRuntimePropertyInfos[tempObjectType].ContainsKey(kvp.Key))
                            {
                                monitorableRuntimePropertyInfos[tempObjectType].Add(kvp.Key, kvp.Value);
                            }
                        }
                    }

                    foreach (KeyValuePair<ushort, MonitorableRuntimePropertyAttribute> kvp in monitorableRuntimePropertyInfo)
                    {
                        if (!monitorableRuntimePropertyInfos[tempObjectType].ContainsKey(kvp.Key))
                        {
                            monitorableRuntimePropertyInfos[tempObjectType].Add(kvp.Key, kvp.Value);
                        }
                        else
                        {
                            monitorableRuntimePropertyInfos[tempObjectType][kvp.Key] = kvp.Value;
                        }
                    }
                }
                // Add throws ArgumentException if objectType were already present, which cannot
                // happen for a type that is not its own related type.
                monitorableRuntimePropertyInfos.Add(objectType, monitorablePropertyInfo);
            }

            return monitorableRuntimePropertyInfos[objectType];
        }


        Dictionary<ushort, MonitorableRuntimePropertyAttribute> GetAttributesForObjectType(ObjectType objectType)
        {
            // The domain type name is the assembly name plus the enum member name; if it or its
            // runtime field is missing, an empty dictionary is returned instead of throwing.
            Type type = Assembly.Load(assemblyName).GetType(assemblyName + "." + objectType.ToString());
            Type runtimeDomainModelType = null;
            if (type != null)
            {
                runtimeDomainModelType = GetRuntimeDomainObjectType(type);
            }

            Dictionary<ushort, MonitorableRuntimePropertyAttribute> monitorablePropertyInfo = new Dictionary<ushort, MonitorableRuntimePropertyAttribute>();
            if (runtimeDomainModelType != null)
            {
                monitorablePropertyInfo = GetMonitorableRuntimePropertyInfo(runtimeDomainModelType);
            }

            return monitorablePropertyInfo;
        }

        /// <summary>
        /// The default 0xFFFF matches no property-number test, and only Button looks at the number;
        /// types not listed get an empty list.
        /// </summary>
        private List<ObjectType> GetAllRelatedObjectType(ObjectType objectType, ushort propertyNumber = 0xFFFF)
        {
            List<ObjectType> objectTypeList = new List<ObjectType>();

            switch (objectType)
            {
                case ObjectType.Button:
                    if (propertyNumber == (ushort)ConfigurationPropertyNumberEnum.ColorChangeDesignation)
                    {
                        objectTypeList.Add(ObjectType.ColorChangeDesignationData);
                        objectTypeList.Add(ObjectType.DeviceGroup);
                    }else
                    {
                        objectTypeList.Add(ObjectType.ButtonDeviceMapping);
                        objectTypeList.Add(ObjectType.KeypadController);
                        objectTypeList.Add(ObjectType.ColorChangeDesignationData);
                        objectTypeList.Add(ObjectType.ColorChangeStatusDisplayData);
                        objectTypeList.Add(ObjectType.DeviceGroup);
                    }
                    break;

                case ObjectType.Enclosure:
                    objectTypeList.Add(ObjectType.Component);
                    objectTypeList.Add(ObjectType.Processor);
                    break;

                case ObjectType.SystemSettings:
                    objectTypeList.Add(ObjectType.Processor);
                    break;

                case ObjectType.LightingGroup:
                    objectTypeList.Add(ObjectType.ZoneLogicConfig);
                    break;

                case ObjectType.RelayLogicSwitch:
                    objectTypeList.Add(ObjectType.Component);
                    break;

                default:

                    break;
            }

            return objectTypeList;
        }

        IHasCompositeMonitorableRuntimeProperty GetRuntimeDomainObject(ObjectType objectType, uint objectId)
        {
            // Finds a public static Fetch(uint), including inherited statics; if GetType returns
            // null, this line throws before the null check below.
            MethodInfo fetchMethodInfo = Assembly.Load(assemblyName).GetType(assemblyName + "." + objectType.ToString()).GetMethod("Fetch", BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.Static, null, new Type[] { typeof(uint) }, null);

            if (fetchMethodInfo != null)
            {
                IDomainObject domainObject = (IDomainObject)fetchMethodInfo.Invoke(null, new object[] { objectId });

                if (domainObject != null)
                {
                    // The cast throws InvalidCastException if the runtime object does not
                    // implement IHasCompositeMonitorableRuntimeProperty; null is returned when
                    // Fetch is missing or finds no object.
                    return (IHasCompositeMonitorableRuntimeProperty)domainObject.RuntimeDomainObject;
                }
            }

            return null;
        }

        public void UpdateIPLVersionForAllProcessorSystemsInProject()
        {
            Type type = Assembly.Load(assemblyName).GetType(PROCESSOR_VERSION_MANAGER_TYPE);

            lock (fetchingRuntimeDomainObjectLockObject)
            {
                type.GetMethod(UPDATE_IPLVERSION_FOR_ALL_PROCESSOR_SYSTEMS_METTHOD_NAME).Invoke(null, null);
            }
        }

        static Type GetRuntimeDomainObjectType(Type domainObjectType)
        {
            Type runtimeDomainObjectType = null;
            // Only fields declared on the domain type itself are scanned; if several hold an
            // IRuntimeDomainObject, the last one in GetFields order wins, and reflection does not
            // guarantee that order.
            FieldInfo[] domainObjectFields = domainObjectType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            foreach (FieldInfo fieldInfo in domainObjectFields)
            {
                if (typeof(IRuntimeDomainObject).IsAssignableFrom(fieldInfo.FieldType))
                {
                    runtimeDomainObjectType = fieldInfo.FieldType;
                }
            }

            return runtimeDomainObjectType;
        }

        static Dictionary<ushort, MonitorableRuntimePropertyAttribute> GetMonitorableRuntimePropertyInfo(Type runtimeDomainObjectType)
        {
            Dictionary<ushort, MonitorableRuntimePropertyAttribute> monitorablePropertyInfo = new Dictionary<ushort, MonitorableRuntimePropertyAttribute>();

            PropertyInfo[] propertyInfoList = runtimeDomainObjectType.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            foreach (PropertyInfo propertyInfo in propertyInfoList)
            {
                if (propertyInfo.CanRead)
                {
                    // Inherited attribute copies are ignored and only the first attribute is used;
                    // two readable properties with the same PropertyNumber make Add throw
                    // ArgumentException.
                    object[] attributes = propertyInfo.GetCustomAttributes(typeof(MonitorableRuntimePropertyAttribute), false);
                    if (attributes.Length > 0)
                    {
                        MonitorableRuntimePropertyAttribute monitorablePropertyAttribute = (MonitorableRuntimePropertyAttribute)attributes[0];

                        monitorablePropertyInfo.Add(monitorablePropertyAttribute.PropertyNumber,
                                                    monitorablePropertyAttribute);
                    }
                }
            }

            return monitorablePropertyInfo;
        }

        static List<uint> GetObjectIds(ObjectType objectType, string propertyName)
        {
            List<uint> objectIds = new List<uint>();

            using (var provider = DataAccessManager.NewProjectProvider("sel_AllObjectIdsByObjectType"))
            {
                provider.Add("@ObjectType", (int)objectType);
                provider.Add("@PropertyName", propertyName);

                // FetchAllObjects is true for every application except the server application.
                bool fetchAllObjects = !GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication();
                provider.Add("@FetchAllObjects", fetchAllObjects);

                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    // Each row's Id becomes one entry, in reader order.
                    objectIds.Add(reader.GetNotNullUInt32("Id"));
                }
            }

            return objectIds;
        }
    }
}
