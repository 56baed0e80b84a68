/*
 * Keeps monitor cache items in a two-level concurrent map: the outer key is the item's wildcard
 * identifier and the inner key is its full monitor identifier. Add files an item under the
 * wildcard group taken from its own identifier. Contains and GetMonitorCacheItem use the same
 * two-step lookup, while GetMonitorCacheItems returns a whole group as an array.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.RuntimeServer
{
    ///<summary>
    ///Use to store monitorCacheItems with wildcardMonitorId
    ///</summary>
    internal class MonitorCacheItemList
    {
        /// <summary>
        /// Outer key is a wildcard group and inner key is a single identifier in that group, so
        /// finding one item takes two lookups.
        /// </summary>
        private ConcurrentDictionary<WildcardMonitorIdentifier, ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem>> wildcarMonitorIdToMonitorIdMap;

        public MonitorCacheItemList()
        {
            wildcarMonitorIdToMonitorIdMap = new ConcurrentDictionary<WildcardMonitorIdentifier, ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem>>();
        }

        public bool Contains(MonitorIdentifier monitorId)
        {
            ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem> monitorCacheItemMap;
            bool res = wildcarMonitorIdToMonitorIdMap.TryGetValue(monitorId.WildcardMonitorIdentifier, out monitorCacheItemMap);
            if(res && monitorCacheItemMap!= null)
            {
                return monitorCacheItemMap.ContainsKey(monitorId);
            }
            return false;
        }

        public void Add(MonitorCache.MonitorCacheItem monitorCacheItem)
        {
            // GetOrAdd creates the group on first use. TryAdd keeps the first item stored for an
            // identifier, so adding the same identifier again is ignored rather than replacing it.
            ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem> monitorCacheItemMap =
                wildcarMonitorIdToMonitorIdMap.GetOrAdd(monitorCacheItem.MonitorIdentifier.WildcardMonitorIdentifier, new ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem>());
            monitorCacheItemMap.TryAdd(monitorCacheItem.MonitorIdentifier, monitorCacheItem);
        }

        public void Clear()
        {
            wildcarMonitorIdToMonitorIdMap.Clear();
        }

        /// <summary>
        /// Returns null when either the group or the identifier inside it is absent.
        /// </summary>
        public MonitorCache.MonitorCacheItem GetMonitorCacheItem (MonitorIdentifier monitorId)
        {
            MonitorCache.MonitorCacheItem monitorCacheItem = null;
            ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem> monitorCacheItemMap;
            if( wildcarMonitorIdToMonitorIdMap.TryGetValue(monitorId.WildcardMonitorIdentifier,out monitorCacheItemMap))
            {
                monitorCacheItemMap.TryGetValue(monitorId, out monitorCacheItem);
            }
            return monitorCacheItem;
        }

        public MonitorCache.MonitorCacheItem[] GetMonitorCacheItems(WildcardMonitorIdentifier wildcardMonitorId)
        {
            //if we receive an instance of leaf monitor identifier, it means user is trying to get monitor cache items with leaf monitor identifier
            // which is not a valid scenario, so return null;
            if (wildcardMonitorId is MonitorIdentifier)
            {
                return null;
            }
            // The array is a snapshot copied from the group's values, so later adds to the group
            // do not show in it; an unknown group gives null, not an empty array.
            ConcurrentDictionary<MonitorIdentifier, MonitorCache.MonitorCacheItem> monitorCacheItemMap = null;
            if(wildcarMonitorIdToMonitorIdMap.TryGetValue(wildcardMonitorId,out monitorCacheItemMap))
            {
                ICollection<MonitorCache.MonitorCacheItem> values = monitorCacheItemMap.Values;
                MonitorCache.MonitorCacheItem[] monitorCacheItems = new MonitorCache.MonitorCacheItem[values.Count];
                values.CopyTo(monitorCacheItems, 0);
                return monitorCacheItems;
            }
            return null;
        }
    }
}
