/*
 * Builds universal LED channel data for processors from cached emitter channel configurations of
 * type UniversalChannelConfig. Each configuration is paired with the static UniversalChannelConfigInfo
 * entries whose controller ID equals its ChannelConfigID. One data object per matching entry is
 * added to every system the configuration transfers to. The map is built once in the constructor
 * and released by Dispose.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class UniversalLedChannelConfigDataProvider : IDataProvider
    {
        protected bool isDisposed = false;

        public Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; private set; }

        public UniversalLedChannelConfigDataProvider(IEnumerable<uint> systemIds)
        {
            SystemDataObjects = GetData(systemIds);
        }

        private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
        {

            var systemDomainObjectsMap = new Dictionary<uint, IList<IDataObject>>();

            CacheLoader.GetAllObjectsOfType(ObjectType.EmitterChannelConfig);
            // Configurations of any other channel type are ignored.
            foreach (var emitterChannelConfig in CacheManager.GetAll(ObjectType.EmitterChannelConfig).OfType<EmitterChannelConfig>().Where(config => config.ChannelConfigType == ChannelConfig.UniversalChannelConfig))
            {
                var transferToSystemIds = DataProviderBase.GetTransferToSystemIds(emitterChannelConfig, systemIds);
                foreach (var systemId in transferToSystemIds)
                {
                    // The key is added before matching, so a target system gets an empty list even
                    // when no info entry matches.
                    if (!systemDomainObjectsMap.ContainsKey(systemId))
                    {
                        systemDomainObjectsMap.Add(systemId, new List<IDataObject>());
                    }

                    foreach (var universalChannelConfigInfo in UniversalChannelConfigInfo.UniversalChannelConfigInfoList.Where(config => config.UniversalChannelConfigControllerID == emitterChannelConfig.ChannelConfigID))
                    {
                        // A fresh object is built for each system, so systems never share
                        // instances here; all objects from one configuration carry that
                        // configuration's Id as ObjectID.
                        var universalLedChannelConfigData = GetUniversalLEDConfigData(emitterChannelConfig.Id, universalChannelConfigInfo);
                        systemDomainObjectsMap[systemId].Add(universalLedChannelConfigData);
                    }
                }
            }
            return systemDomainObjectsMap;
        }

        private UniversalLedChannelConfigData GetUniversalLEDConfigData(uint id, UniversalChannelConfigInfo configInfo)
        {
            // Brightness, X, Y and CCT stay null when the info entry has no value; sort order and
            // mixing strategy are copied as they are.
            UniversalLedChannelConfigData data = new UniversalLedChannelConfigData { ObjectID = id };

            data.Brightness = configInfo.Brightness is not null ? configInfo.Brightness : null;
            data.CIE1931X = configInfo.X is not null ? configInfo.X : null;
            data.CIE1931Y = configInfo.Y is not null ? configInfo.Y : null;
            data.LedSortOrder = configInfo.SortOrder;
            data.CCT = configInfo.CCT is not null ? configInfo.CCT : null;
            data.CctMixingStrategy = configInfo.CctMixingStrategy;

            return data;
        }

        /// <summary>
        /// Disposes each non-null item in every system list, then clears and releases the map; once
        /// isDisposed is set, later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (SystemDataObjects != null)
                    {
                        foreach (IList<IDataObject> dataObject in SystemDataObjects.Values)
                        {
                            foreach (IDataObject item in dataObject)
                            {
                                if (item != null)
                                {
                                    item.Dispose();
                                }
                            }
                        }
                    }

                    SystemDataObjects.Clear();
                    SystemDataObjects = null;
                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
