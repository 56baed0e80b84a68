/*
 * Gathers every emitter channel configuration of dual colour temperature type and builds one list
 * of DualCCTConfigData records per target system. Each record carries the configuration's low and
 * high temperature ends. All of this work runs in the constructor, so SystemDataObjects is
 * complete as soon as the object exists. A configuration sent to several systems yields a separate
 * record in each system's list. Disposing disposes every record and then clears and drops the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DataProviderObjects
{
    public  class DualCCTConfigDataProvider : IDataProvider
    {
        /// <summary>
        /// Set once the first Dispose call finishes, so later calls skip the cleanup.
        /// </summary>
        protected bool isDisposed;
        public Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; private set; }

        public DualCCTConfigDataProvider(IEnumerable<uint> systemIds)
        {
            SystemDataObjects = GetData(systemIds);
        }

        private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
        {
            Dictionary<uint, IList<IDataObject>> systemDataObjects = new Dictionary<uint, IList<IDataObject>>();
            // Runs before the CacheManager query so that the query reads configurations of this
            // type from the cache.
            CacheLoader.GetAllObjectsOfType(ObjectType.EmitterChannelConfig);
            // The filter is lazy and is evaluated when the foreach below enumerates it. If there
            // are no dual CCT configurations, the result is an empty dictionary.
            IEnumerable<EmitterChannelConfig> channelConfig = CacheManager
                .GetAll(ObjectType.EmitterChannelConfig)
                .OfType<EmitterChannelConfig>()
                .Where(config =>
                { return config.ChannelConfigType == ChannelConfig.DualCCTConfig; });
            foreach (EmitterChannelConfig emitterConfig in channelConfig)
            {
                ProcessSystemIds(systemIds, systemDataObjects, emitterConfig);
            }
            return systemDataObjects;
        }

        /// <summary>
        /// Adds a key only for systems that receive at least one configuration. Callers therefore
        /// cannot expect every requested system id to appear in the dictionary.
        /// </summary>
        private static void ProcessSystemIds(IEnumerable<uint> systemIds, Dictionary<uint, IList<IDataObject>> systemDataObjects, EmitterChannelConfig emitterConfig)
        {
            foreach (uint transferToSystemID in DataProviderBase.GetTransferToSystemIds(emitterConfig, systemIds))
            {
                if (!systemDataObjects.ContainsKey(transferToSystemID))
                {
                    systemDataObjects.Add(transferToSystemID, new List<IDataObject>());
                }

                // Fetches the info anew for each target system, so a configuration going to two
                // systems gives two separate records with equal values.
                DualCCTConfigData dualCCTConfigData = GetDualCCTConfigData(emitterConfig.Id, DualCCTConfigInfo.Fetch(emitterConfig.ChannelConfigID));

                systemDataObjects[transferToSystemID].Add(dualCCTConfigData);
            }
        }

        /// <summary>
        /// The record's id is the emitter configuration's own id, not a fresh one. The same
        /// configuration therefore has the same id in every system's list.
        /// </summary>
        private static DualCCTConfigData GetDualCCTConfigData(uint emitterConfigID, DualCCTConfigInfo dualCCTConfigInfo)
        {
            return new DualCCTConfigData
            {
                ObjectID = emitterConfigID,
                CCTChannelHigh = dualCCTConfigInfo.CCTHighEnd,
                CCTChannelLow = dualCCTConfigInfo.CCTLowEnd
            };
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the records first, then clears and drops the dictionary; the flag makes repeat
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (SystemDataObjects != null)
                    {
                        foreach (IList<IDataObject> dataObjectList in SystemDataObjects.Values)
                        {
                            foreach (IDataObject dataObject in dataObjectList)
                            {
                                dataObject?.Dispose();
                            }
                        }
                    }
                    SystemDataObjects.Clear();
                    SystemDataObjects = null;
                }
                isDisposed = true;
            }
        }
    }
}
