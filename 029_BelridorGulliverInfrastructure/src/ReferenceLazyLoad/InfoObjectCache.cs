/*
 * Stores objects in a two-level map, first by their enumerated type and then by id, so lookups
 * need both. Adding ignores null and keeps the first object for a given type and id. Misses return
 * default or null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public class InfoObjectCache<I, E, T> where I : struct where E : struct where T : IObjectWithIdentifierAndEnumeratedType<I, E>
    {
        /// <summary>
        /// An inner map is created only when an object of that type is added, so no inner map is
        /// ever empty.
        /// </summary>
        private Dictionary<E, Dictionary<I, T>> cache;

        public InfoObjectCache()
        {
            this.cache = new Dictionary<E, Dictionary<I, T>>();
        }

        public virtual void Add(T objectToAdd)
        {
            if (objectToAdd == null)
            {
                return;
            }

            E objectType = objectToAdd.ObjectType;
            I id = objectToAdd.Id;

            if (!this.cache.ContainsKey(objectType))
            {
                this.cache.Add(objectType, new Dictionary<I, T>());
            }

            // A later object with the same type and id is dropped, not swapped in.
            if (!this.cache[objectType].ContainsKey(id))
            {
                this.cache[objectType].Add(id, objectToAdd);
            }
        }

        public bool Contains(E objectType, I id)
        {
            if (!this.cache.ContainsKey(objectType))
            {
                return false;
            }

            return this.cache[objectType].ContainsKey(id);
        }

        public T Get(E objectType, I id)
        {
            if (!this.Contains(objectType, id))
            {
                return default(T);
            }

            return this.cache[objectType][id];
        }

        public ReadOnlyCollection<T> GetAllObjectsOfType(E objectType)
        {
            // Null, not an empty collection, for a type never added.
            if (!this.cache.ContainsKey(objectType))
            {
                return null;
            }

            // Copies the values, so later additions do not show up in the returned collection.
            return new List<T>(this.cache[objectType].Values).AsReadOnly();
        }

        public ReadOnlyCollection<T> GetAll()
        {
            List<T> allObjects = new List<T>();
            foreach (var key in this.cache.Keys)
            {
                allObjects.AddRange(this.cache[key].Values);
            }

            return allObjects.AsReadOnly();
        }
        internal void Clear()
        {
            this.cache.Clear();
        }
    }
}
