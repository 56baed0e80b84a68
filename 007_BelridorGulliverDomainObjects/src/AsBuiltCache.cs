/*
 * Stores pairings from an original ID to its new ID, grouped by item kind and then keyed by source
 * ID. Forward lookups go straight to the target, while reverse lookups scan every pair of that
 * kind. Missing entries come back as 0 or an empty list rather than throwing, and Dispose empties
 * the whole store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class AsBuiltCache : IDisposable
    {
        /// <summary>
        /// The outer key is the item kind and the inner key is the source ID; each source holds one
        /// target, but several sources may share the same target.
        /// </summary>
        private MultiKeyDictionary<ObjectType, uint, uint> sourceIdToTargetIdMapping = new MultiKeyDictionary<ObjectType, uint, uint>();

        internal AsBuiltCache() { }

        /// <summary>
        /// Adding a source that is already present replaces its target, so the last call for a pair
        /// wins.
        /// </summary>
        internal void Add(ObjectType objectType, uint sourceID, uint targetID)
        {
            if (!sourceIdToTargetIdMapping.ContainsKey(objectType, sourceID))
            {
                sourceIdToTargetIdMapping.Add(objectType, sourceID, targetID);
            }
            else                
            {
                sourceIdToTargetIdMapping[objectType][sourceID] = targetID;
            }
        }

        /// <summary>
        /// Returns 0 when the kind or source is unknown, so callers treat 0 as no pairing.
        /// </summary>
        public uint GetTargetID(ObjectType objectType, uint sourceID)
        {
            if (sourceIdToTargetIdMapping.ContainsKey(objectType, sourceID))
            {
                return sourceIdToTargetIdMapping[objectType][sourceID];
            }

            return 0;
        }

        internal uint GetTargetID(IDomainObject sourceObject)
        {
            if (sourceIdToTargetIdMapping.ContainsKey(sourceObject.ObjectType, sourceObject.Id))
            {
                return sourceIdToTargetIdMapping[sourceObject.ObjectType][sourceObject.Id];
            }
            return 0;
        }

        public ICollection<uint> GetAllSourceIds(ObjectType objectType)
        {
            if (sourceIdToTargetIdMapping.ContainsKey(objectType))
            {
                return sourceIdToTargetIdMapping[objectType].Keys;
            }
            
            return new List<uint>();
        }

        public ICollection<uint> GetAllTargetIds(ObjectType objectType)
        {
            if (sourceIdToTargetIdMapping.ContainsKey(objectType))
            {
                return sourceIdToTargetIdMapping[objectType].Values;
            }

            return new List<uint>();
        }

        /// <summary>
        /// Returns false when either the kind or the source ID is absent; the kind's group itself
        /// stays even after its last pair is removed.
        /// </summary>
        internal bool Remove(ObjectType objectType, uint sourceID)
        {
            var wasRemoved = false;
            if (sourceIdToTargetIdMapping.ContainsKey(objectType))
            {
                wasRemoved = sourceIdToTargetIdMapping[objectType].Remove(sourceID);
            }

            return wasRemoved;
        }

        /// <summary>
        /// Walks every pair of the object's kind, so cost grows with that kind's size. If several
        /// sources point at the same target, the first one met is returned, and 0 when none does.
        /// </summary>
        internal uint GetSourceID(IDomainObject targetObject)
        {
            if (sourceIdToTargetIdMapping.ContainsKey(targetObject.ObjectType) && sourceIdToTargetIdMapping[targetObject.ObjectType].Any(o => o.Value == targetObject.Id))
            {
                return sourceIdToTargetIdMapping[targetObject.ObjectType].FirstOrDefault(s => s.Value == targetObject.Id).Key;
            }
            return 0;
        }
        #region IDisposable Support
        public void Dispose()
        {
            sourceIdToTargetIdMapping.Clear();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
