/*
 * Keeps one grouping engine per integer key. An engine is created with every operation allowed on
 * the first request for its key, and the same instance is returned after that, so objects asking
 * with the same key share it. When an engine reports that its group is empty, every key that maps
 * to it is removed; CleanUp drops all mappings.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Linq;

namespace Belridor.Gulliver.FloorPlan.Grouping
{
    public class GroupingEngineFactory
    {
        /// <summary>
        /// Creates grouping engine object using the parameter passed.
        /// Tied to owner object for the lifetime of owner. Same engine can be used by different objects.
        /// Engine Type (Creation/Modify/All) and other parameter determines what the engine is allowed to do.
        /// </summary>
        /// <param name="objectHashCode">Hashcode of the object that the engine will be tied.</param>
        /// <returns></returns>
        public IGroupingEngine GetGroupingEngine(int objectHashCode)
        {
            IGroupingEngine grpEngine = null;
            // The key -1, DefaultGroupIdForNonGroupedObjects, marks an ungrouped object and yields
            // null.
            if (objectHashCode != GroupingEngine.DefaultGroupIdForNonGroupedObjects)
            {
                if (!hashCodeToGroupEngineMap.ContainsKey(objectHashCode))
                {
                    grpEngine = new GroupingEngine(OnGroupCleared);
                    grpEngine.Operation = GroupingOperation.All;
                    hashCodeToGroupEngineMap.Add(objectHashCode, grpEngine);
                }
                else
                {
                    grpEngine = hashCodeToGroupEngineMap[objectHashCode];
                }
            }
            return grpEngine;
        }

        private void OnGroupCleared(IGroupingEngine groupingEngine)
        {
            // Keys are collected into a list first, because the dictionary cannot be changed while
            // it is being enumerated.
            foreach (var item in hashCodeToGroupEngineMap.Where(map => map.Value == groupingEngine).Select(map => map.Key)
                .ToList())
            {
                this.hashCodeToGroupEngineMap.Remove(item);
            }
        }

        public void CleanUp()
        {
            // The engines themselves are not told; they are only no longer reachable through this
            // factory.
            hashCodeToGroupEngineMap.Clear();
        }

        private Dictionary<int, IGroupingEngine> hashCodeToGroupEngineMap = new Dictionary<int, IGroupingEngine>();
    }
}
