/*
 * Looks up which link types and device models each sensor model cannot work with, and which sensor
 * types are incompatible with a link type. A static, swappable resolver provides the calculator
 * instance; the default resolver always returns the single calculator it creates. That calculator
 * reads one query the first time any lookup needs data, groups the rows by sensor ModelInfo id
 * into a list of structs, and answers every later call from that list until Reset clears it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A constructor pattern implementation that defers
    /// the resolution of a single ISensorIncompatibleConnectionsCalculator instance for singleton pattern
    /// 
    /// Usage: To override the Singleton (not recommended for non-unit tests), 
    /// create a subclass that implements ISensorIncompatibleConnectionsCalculatorResolver, and swap the reference held by
    /// SensorIncompatibleConnectionsCalculatorResolver.
    /// </summary>
    public class SingletonSensorIncompatibleConnectionsCalculatorResolver : ISensorIncompatibleConnectionsCalculatorResolver
    {
        /// <summary>
        /// Resolves a ISensorIncompatibleConnectionsCalculator based on a per-class basis.
        /// </summary>
        /// <returns>A class instance that implements ISensorIncompatibleConnectionsCalculator</returns>
        public ISensorIncompatibleConnectionsCalculator ResolveSensorIncompatibleConnectionsCalculator()
        {
            // Returns the same calculator on every call. It is created along with the resolver, so
            // a fresh resolver brings a fresh, empty cache.
            return sensorIncompatibleConnectionsCalculator;
        }

        private readonly ISensorIncompatibleConnectionsCalculator sensorIncompatibleConnectionsCalculator = new SensorIncompatibleConnectionsCalculator();
    }

    /// <summary>
    /// Calculates and caches the connection types and device models that are incompatible with sensor models.
    /// </summary>
    public class SensorIncompatibleConnectionsCalculator : ISensorIncompatibleConnectionsCalculator
    {
        /// <summary>
        /// Gets the calculator from the current resolver.
        /// </summary>
        /// <returns>The resolved calculator</returns>
        public static ISensorIncompatibleConnectionsCalculator GetCalculator()
        {
            // Reads the static resolver property at each call, so swapping the resolver changes
            // what GetCalculator and Instance return from then on.
            return SensorIncompatibleConnectionsCalculatorResolver.ResolveSensorIncompatibleConnectionsCalculator();
        }

        object syncObject = new object();
        
        /// <summary>
        /// Internal Constructor 
        /// </summary>
        internal SensorIncompatibleConnectionsCalculator() { }

        /// <summary>
        /// Singleton framework expects a static readonly Instance property.
        /// </summary>
        public static ISensorIncompatibleConnectionsCalculator Instance => GetCalculator();

        /// <summary>
        /// Resolver used to obtain the calculator instance; it can be swapped, e.g. for unit tests.
        /// </summary>
        public static ISensorIncompatibleConnectionsCalculatorResolver SensorIncompatibleConnectionsCalculatorResolver { get; set; } = new SingletonSensorIncompatibleConnectionsCalculatorResolver();

        /// <summary>
        /// List of Sensor ModelInfo Ids and their InCompatible Connection Types
        /// </summary>
        private List<SensorIncompatibleConnectionTypes> sensorIncompatibleConnectionTypes;

        /// <summary>
        /// Gets SensorIncompatibleConnectionTypes by raising database query
        /// Once queried, it doesn't raise database queries again to improve performance of constructor resolution
        /// </summary>
        private List<SensorIncompatibleConnectionTypes> SensorIncompatibleConnectionTypesList
        {
            get
            {
                // Loads on first access; after Reset sets the field back to null, the next access
                // queries again.
                lock (syncObject)
                {
                    if (sensorIncompatibleConnectionTypes == null)
                    {
                        // The empty list is assigned before it is filled, so
                        // GetSensorIncompatibleConnectionTypes can add to the field directly.
                        sensorIncompatibleConnectionTypes = new List<SensorIncompatibleConnectionTypes>();
                        try
                        {
                            GetSensorIncompatibleConnectionTypes();
                        }
                        catch
                        {
                            sensorIncompatibleConnectionTypes = null;
                            throw;
                        }
                    }
                    return sensorIncompatibleConnectionTypes;
                }
            }
        }

        /// <summary>
        /// Raices a database query and gets SensorIncompatibleConnectionTypes
        /// </summary>
        private void GetSensorIncompatibleConnectionTypes()
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider(
                    "FETCHSENSORINCOMPATIBLECONNECTIONTYPES", true))
            {
                var reader = db.ExecuteReader();
                // Each row holds one sensor model with one incompatible link type and one
                // incompatible device model; either value may be zero.
                while (reader.Read())
                {
                    uint sensorModelInfoId = reader.GetNotNullUInt32("SENSORMODELINFOID");
                    int linkTypeId = (int)reader.GetNotNullUInt32("INCOMPATIBLELINKTYPE");
                    uint deviceModelInfoId = reader.GetNotNullUInt32("INCOMPATIBLEDEVICEMODELINFOID");

                    // FirstOrDefault on a struct returns a default value, with id 0 and null
                    // lists, when no entry matches.
                    SensorIncompatibleConnectionTypes sensorIncomaptibleConnTypes = sensorIncompatibleConnectionTypes.FirstOrDefault(conn => conn.sensorModelInfoId == sensorModelInfoId);

                    // A found entry always has non-null lists, so it never equals the default.
                    // Because the struct copy shares the stored lists, adding through it updates
                    // the entry already in the list.
                    if (!sensorIncomaptibleConnTypes.Equals(default(SensorIncompatibleConnectionTypes)))
                    {
                        UpdateSensorIncompatibleConnectionTypes(sensorIncomaptibleConnTypes, linkTypeId, deviceModelInfoId);
                        continue;
                    }

                    // The default copy is filled in as a new entry for this sensor model, then
                    // added once its lists exist.
                    sensorIncomaptibleConnTypes.sensorModelInfoId = sensorModelInfoId;
                    sensorIncomaptibleConnTypes.deviceModelInfoIds = new List<uint>();
                    sensorIncomaptibleConnTypes.linkTypes = new List<LinkType>();
                    UpdateSensorIncompatibleConnectionTypes(sensorIncomaptibleConnTypes, linkTypeId, deviceModelInfoId);
                    sensorIncompatibleConnectionTypes.Add(sensorIncomaptibleConnTypes);
                }
            }
        }

        /// <summary>
        /// Updates SensorIncompatibleConnectionTypes values based on linkTypeId and deviceModelInfoId
        /// </summary>
        /// <param name="sensorIncomaptibleConnTypes"></param>
        /// <param name="linkTypeId"></param>
        /// <param name="deviceModelInfoId"></param>
        private void UpdateSensorIncompatibleConnectionTypes(SensorIncompatibleConnectionTypes sensorIncomaptibleConnTypes, int linkTypeId, uint deviceModelInfoId)
        {
            // A zero value is skipped, e.g. rows (5, 2, 0) and (5, 0, 17) give sensor model 5 the
            // link types [2] and the device ids [17].
            if(linkTypeId != 0)
            {
                sensorIncomaptibleConnTypes.linkTypes.Add((LinkType)linkTypeId);
            }
            if (deviceModelInfoId != 0)
            {
                sensorIncomaptibleConnTypes.deviceModelInfoIds.Add(deviceModelInfoId);
            }
        }

        /// <summary>
        /// Resets SensorIncompatibleConnectionTypes.
        /// On Reset, it resetes all class fields. 
        /// If required, underlying SensorIncompatibleConnectionTypes gets calculated from the data base
        /// and cached internally once again.
        /// </summary>
        public void Reset()
        {
            // Only the cache is cleared; nothing is loaded until a lookup asks for data.
            sensorIncompatibleConnectionTypes = null;
            syncObject = new object();
        }

        /// <summary>
        /// struct holding Sensor Incompatible connection types
        /// </summary>
        private struct SensorIncompatibleConnectionTypes
        {
            //internal Key
            internal uint sensorModelInfoId;
            //SensorIncomaptible Connection Types
            internal List<LinkType> linkTypes;
            /// <summary>
            /// Both lists are shared by reference between every copy of the struct, which is what
            /// lets updates through a copy stick.
            /// </summary>
            internal List<uint> deviceModelInfoIds;
        }

        /// <summary>
        /// Gets the link types that are incompatible with the given sensor model.
        /// </summary>
        /// <param name="sensorModelInfoId">ModelInfo id of the sensor</param>
        /// <returns>The incompatible link types, or null if none are known</returns>
        public List<LinkType> GetSensorIncompatibleLinkTypes(uint sensorModelInfoId)
        {
            // The first lookup triggers the database load through
            // SensorIncompatibleConnectionTypesList.
            var link = SensorIncompatibleConnectionTypesList.FirstOrDefault(conn => conn.sensorModelInfoId == sensorModelInfoId);
            if(!link.Equals(default(SensorIncompatibleConnectionTypes)))
            {
                // Returns the cached list itself, so a caller that changes it changes the cache.
                return link.linkTypes;
            }
            // Returns null, not an empty list, for a sensor model with no rows.
            return null;
        }

        /// <summary>
        /// Gets the device ModelInfo ids that are incompatible with the given sensor model.
        /// </summary>
        /// <param name="sensorModelInfoId">ModelInfo id of the sensor</param>
        /// <returns>The incompatible device ModelInfo ids, or null if none are known</returns>
        public List<uint> GetSensorIncompatibleDeviceModelInfoIds(uint sensorModelInfoId)
        {
            var link = SensorIncompatibleConnectionTypesList.FirstOrDefault(conn => conn.sensorModelInfoId == sensorModelInfoId);
            if (!link.Equals(default(SensorIncompatibleConnectionTypes)))
            {
                // Returns the cached list itself; it can be empty when every row for the sensor
                // had a zero device model id.
                return link.deviceModelInfoIds;
            }
            return null;
        }

        /// <summary>
        /// Gets the sensor types of all sensor models that are incompatible with the given link type.
        /// </summary>
        /// <param name="linkType">The link type to check</param>
        /// <returns>The incompatible sensor types</returns>
        public List<SensorTypes> GetSensorTypesWhichAreIncompatibleFor(LinkType linkType)
        {
            List<SensorTypes> sensorTypes = new List<SensorTypes>();
            // For each sensor model whose link types contain the given one, its ModelInfo is
            // fetched and every SensorTypes value in its SensorInfoList is added. The result may
            // hold duplicates, and it is an empty list, not null, when nothing matches.
            SensorIncompatibleConnectionTypesList.Where(conn => conn.linkTypes.Any(lType => lType == linkType)).Select(conn => ModelInfoController.GetController().GetModelInfo(conn.sensorModelInfoId)).ToList().ForEach(sensor => {
                sensorTypes.AddRange(sensor.SensorInfoList.Select(si => si.SensorTypes));
            });
            return sensorTypes;
        }
    }
}
