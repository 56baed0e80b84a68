/*
 * Caches, per zone object type, the schedule-event reference data read from the model database.
 * Callers get the shared instance through GetManager, which goes through the replaceable static
 * resolver. The default resolver always returns the same object, so each cache is read from the
 * database at most once and then reused. Each of the two dictionaries is built the first time its
 * property is read and is kept for the life of the instance.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class HVACScheduleEventInfoManager:IHVACScheduleEventInfoManager
    {
        /// <summary>
        /// Both caches stay null until their property is first read. Null means not yet loaded,
        /// while an empty dictionary means the query returned no rows.
        /// </summary>
        Dictionary<ObjectType, HvacScheduleEventComponentInfo> hvacScheduleEventComponentInfoListOfAllZones;
        Dictionary<ObjectType, List<HvacScheduleEventInfo>> hvacScheduleEventInfoListOfAllZones;

        /// <summary>
        /// This property is settable, so another resolver can be plugged in. GetManager reads it on
        /// every call, so a replacement affects only later calls.
        /// </summary>
        public static IHVACScheduleEventInfoManagerResolver HVACScheduleEventInfoManagerResolver { get; set; } = new SingletonHVACScheduleEventInfoManagerResolver();
        public static IHVACScheduleEventInfoManager GetManager()
        {
            return HVACScheduleEventInfoManagerResolver.ResolveHVACScheduleEventInfoManager();
        }

        public Dictionary<ObjectType, HvacScheduleEventComponentInfo> HvacScheduleEventComponentInfoListOfAllZones
        {
            get
            {
                if (hvacScheduleEventComponentInfoListOfAllZones == null)
                {
                    Dictionary<ObjectType, HvacScheduleEventComponentInfo> componentInfoByZone = new Dictionary<ObjectType, HvacScheduleEventComponentInfo>();
                    using (IDBProvider dbProv = DataAccessManager.NewModelInfoProvider("SEL_AllSCHEDULEEVENTCOMPINFO", true))
                    {
                        IBelridorDataReader reader = dbProv.ExecuteReader();

                        while (reader.Read())
                        {
                            HvacScheduleEventComponentInfo hvacScheduleEventComponentInfo = HvacScheduleEventComponentInfo.CreateNew(reader);
                            // Holds one entry per zone type. Dictionary.Add throws if the query
                            // returns a second row with the same ZoneObjectType.
                            componentInfoByZone.Add(hvacScheduleEventComponentInfo.ZoneObjectType, hvacScheduleEventComponentInfo);
                        }
                    }
                    hvacScheduleEventComponentInfoListOfAllZones = componentInfoByZone;
                }
                return hvacScheduleEventComponentInfoListOfAllZones;
            }
        }

        public Dictionary<ObjectType, List<HvacScheduleEventInfo>> HvacScheduleEventInfoListOfAllZones
        {
            get
            {
                if (hvacScheduleEventInfoListOfAllZones == null)
                {
                    Dictionary<ObjectType, List<HvacScheduleEventInfo>> eventInfoByZone = new Dictionary<ObjectType, List<HvacScheduleEventInfo>>();
                    using (IDBProvider dbProv = DataAccessManager.NewModelInfoProvider("SEL_ALLSCHEDULEEVENTINFO", true))
                    {
                        IBelridorDataReader reader = dbProv.ExecuteReader();

                        while (reader.Read())
                        {
                            HvacScheduleEventInfo hvacScheduleEventInfo = HvacScheduleEventInfo.CreateNew(reader);
                            // Groups rows by zone type and creates the list on the first row seen
                            // for a type. For example, rows for types A, B, A give A two events
                            // and B one, in reader order.
                            if(!eventInfoByZone.ContainsKey(hvacScheduleEventInfo.ZoneObjectType))
                            {
                                eventInfoByZone.Add(hvacScheduleEventInfo.ZoneObjectType, new List<HvacScheduleEventInfo>());
                            }
                            eventInfoByZone[hvacScheduleEventInfo.ZoneObjectType].Add(hvacScheduleEventInfo);
                        }
                    }
                    hvacScheduleEventInfoListOfAllZones = eventInfoByZone;
                }
                return hvacScheduleEventInfoListOfAllZones;
            }
        }
    }
}
