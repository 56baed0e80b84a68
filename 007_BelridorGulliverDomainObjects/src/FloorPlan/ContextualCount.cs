/*
 * Keeps a count of objects per context id in a map from id to count, where an absent id means zero
 * and zero counts are removed. The map is built lazily on first use, and for an owner that is not
 * new an optional callback then fills it. Every change goes through the indexer, Increment,
 * Decrement or Move and raises a property change on the owning domain object under the given
 * property name. CountInProject sums the counts of all contexts.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public partial class ContextualCount
    {
        public delegate void GetInitialCountMethod();

        /// <summary>
        /// Name passed to RaisePropertyChange on every change.
        /// </summary>
        protected string propertyName;

        private IDictionary<uint, uint> contextualCountMap;

        protected DomainObjectBase notifiableDependencyObject;

        /// <summary>
        /// Null when the object was built with the two-argument constructor, in which case the map
        /// starts empty.
        /// </summary>
        protected GetInitialCountMethod methodToInitializeCount;

        /// <summary>
        /// Shared by all instances rather than per count; Reset clears it.
        /// </summary>
        public static bool IsInitializedForCurrentProject { get; internal set; }

        /// <summary>
        /// Reading a missing id returns 0 without adding it. Setting stores the value and removes
        /// the entry when it is 0, so setting 3 and then 0 for id 5 leaves no entry; a change is
        /// raised even when the value did not change.
        /// </summary>
        public virtual uint this[uint contextObjectId]
        {
            get
            {
                uint count = 0;
                if (ContextualCountMap.ContainsKey(contextObjectId))
                {
                    count = ContextualCountMap[contextObjectId];
                }

                return count;
            }

            set
            {
                if (!ContextualCountMap.ContainsKey(contextObjectId))
                {
                    ContextualCountMap.Add(contextObjectId, 0);
                }

                ContextualCountMap[contextObjectId] = value;
                if (ContextualCountMap[contextObjectId] <= 0)
                {
                    ContextualCountMap.Remove(contextObjectId);
                }

                this.notifiableDependencyObject.RaisePropertyChange(this.propertyName);
            }
        }

        private IDictionary<uint, uint> ContextualCountMap
        {
            get
            {
                if (this.contextualCountMap == null)
                {
                    // The field is assigned before the callback runs, so a callback that calls
                    // Increment or the indexer writes into this new map instead of creating
                    // another one.
                    this.contextualCountMap = new Dictionary<uint, uint>();
                    if(!notifiableDependencyObject.IsNew && this.methodToInitializeCount != null)
                    {
                        methodToInitializeCount();
                    }                  
                }

                return this.contextualCountMap;
            }
        }

        public uint CountInProject
        {
            get
            {
                return this.GetCountInProject();
            }
        }

        internal ContextualCount(GetInitialCountMethod getInitialCountMethod, string propertyName, DomainObjectBase notifiableDependencyObject)
        {
            this.methodToInitializeCount = getInitialCountMethod;
            this.propertyName = propertyName;
            this.notifiableDependencyObject = notifiableDependencyObject;
        }

        internal ContextualCount(string propertyName, DomainObjectBase notifiableDependencyObject)
        {
            this.propertyName = propertyName;
            this.notifiableDependencyObject = notifiableDependencyObject;
        }

        /// <summary>
        /// Adds one, creating the entry at 1 for a new id; two calls for id 7 give a count of 2.
        /// </summary>
        public virtual void Increment(uint contextObjectId)
        {
            if (ContextualCountMap.ContainsKey(contextObjectId))
            {
                ContextualCountMap[contextObjectId] = ContextualCountMap[contextObjectId] + 1;
            }
            else
            {
                ContextualCountMap.Add(contextObjectId, 1);
            }

            this.notifiableDependencyObject.RaisePropertyChange(this.propertyName);
        }

        /// <summary>
        /// Unknown ids are ignored. A count is lowered by one and the change raised, and the entry
        /// is removed when it reaches 0, so id 7 at 1 is gone after one call.
        /// </summary>
        public virtual void Decrement(uint contextObjectId)
        {
            if (this.ContextualCountMap.ContainsKey(contextObjectId))
            {
                if (ContextualCountMap[contextObjectId] >= 1)
                {
                    ContextualCountMap[contextObjectId] = ContextualCountMap[contextObjectId] - 1;
                    this.notifiableDependencyObject.RaisePropertyChange(this.propertyName);
                }

                if (ContextualCountMap[contextObjectId] <= 0)
                {
                    ContextualCountMap.Remove(contextObjectId);
                }
            }
        }

        /// <summary>
        /// Takes countToMove from the old context when it has an entry and adds it to the new one,
        /// creating that entry at 0 first. Either id may be null to only add or only subtract, and
        /// a change is raised for each side touched.
        /// </summary>
        public virtual void Move(uint? oldContextObjectId, uint? newContextObjectId, uint countToMove)
        {
            if (oldContextObjectId.HasValue && ContextualCountMap.ContainsKey(oldContextObjectId.Value))
            {
                uint oldCount = ContextualCountMap[oldContextObjectId.Value];
                if (oldCount > countToMove)
                {
                    ContextualCountMap[oldContextObjectId.Value] = oldCount - countToMove;
                }
                else
                {
                    ContextualCountMap.Remove(oldContextObjectId.Value);
                }

                this.notifiableDependencyObject.RaisePropertyChange(this.propertyName);
            }

            if (newContextObjectId.HasValue)
            {
                if (!ContextualCountMap.ContainsKey(newContextObjectId.Value))
                {
                    ContextualCountMap.Add(newContextObjectId.Value, 0);
                }

                ContextualCountMap[newContextObjectId.Value] += countToMove;
                this.notifiableDependencyObject.RaisePropertyChange(this.propertyName);
            }
        }

        /// <summary>
        /// Adds up all stored counts; an empty map gives 0.
        /// </summary>
        protected virtual uint GetCountInProject()
        {
            uint countInProject = 0;
            foreach (var kvp in this.ContextualCountMap)
            {
                countInProject += kvp.Value;
            }

            return countInProject;
        }

        public static void Reset()
        {
            IsInitializedForCurrentProject = false;
        }
    }
}
