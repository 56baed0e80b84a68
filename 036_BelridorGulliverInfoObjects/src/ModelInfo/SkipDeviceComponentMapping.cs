/*
 * Answers whether a device component number is listed to be skipped for a given model id, using a
 * static map from model id to component numbers. The map is loaded from the database on first use,
 * shared by all callers, and never reloaded. A local dictionary is filled from every row before it
 * is assigned to the static field.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// SkipDeviceComponentMapping
    /// </summary>
    public class SkipDeviceComponentMapping
    {
        /// <summary>
        /// The synchronize lock
        /// </summary>
        private static readonly object syncLock = new object();

        /// <summary>
        /// skipDeviceComponentMap
        /// </summary>
        private static Dictionary<uint, List<long>> skipDeviceComponentMap;

        /// <summary>
        /// Gets the component map.
        /// </summary>
        /// <value>
        /// The component map.
        /// </value>
        private static Dictionary<uint, List<long>> SkipDeviceComponentMap
        {
            get
            {
                // Once the map is loaded, callers return without taking the lock.
                if (skipDeviceComponentMap == null)
                {
                    lock (syncLock)
                    {
                        // Checked again inside the lock so that a thread that waited for the lock
                        // does not run the query a second time.
                        if (skipDeviceComponentMap == null)
                        {
                            Dictionary<uint, List<long>> newskipDeviceComponentMap = new Dictionary<uint, List<long>> { };

                            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("Sel_AllSkipDeviceComponentMap", true))
                            {
                                IBelridorDataReader reader = dbProvider.ExecuteReader();
                                while (reader.Read())
                                {
                                    // The model id is read as a signed int and cast to uint. The
                                    // int component number is widened to long when added, so it
                                    // matches the long that ShouldSkipComponent looks up.
                                    uint modelInfoId = (uint)reader.GetNotNullInt32("ModelInfoId");
                                    int partComponentNumber = reader.GetNotNullInt32("ComponentNumber");

                                    // Rows for the same model add to one list, and duplicate
                                    // numbers are kept.
                                    if (!newskipDeviceComponentMap.ContainsKey(modelInfoId))
                                    {
                                        newskipDeviceComponentMap.Add(modelInfoId, new List<long>());
                                    }

                                    newskipDeviceComponentMap[modelInfoId].Add(partComponentNumber);
                                }
                            }

                            skipDeviceComponentMap = newskipDeviceComponentMap;
                        }
                    }
                }

                return skipDeviceComponentMap;
            }
        }

        /// <summary>
        /// Determines whether the specified device component should be skipped for the model.
        /// </summary>
        /// <param name="modelInfoId">The model information id.</param>
        /// <param name="deviceComponentNumber">The device component number.</param>
        /// <returns>boolean</returns>
        public static bool ShouldSkipComponent(uint modelInfoId, long deviceComponentNumber)
        {
            bool isShowInLat = false;
            // A model with no rows gives false. For example, with rows (7,3) and (7,5), the pair
            // (7,5) gives true, while (7,4) and (8,5) give false.
            if (SkipDeviceComponentMap.ContainsKey(modelInfoId))
            {
                if (SkipDeviceComponentMap[modelInfoId].Contains(deviceComponentNumber))
                {
                    isShowInLat = true;
                }
            }

            return isShowInLat;
        }
    }
}
