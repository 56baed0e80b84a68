/*
 * Keeps key-value pairs in a plain Dictionary as an in-process cache strategy; there is no expiry
 * or size limit, so entries stay until Remove or Clear.
 */
using System.Collections.Generic;
using Belridor.Gulliver.FloorPlan;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// This class provides methods to store and retrieve data of generic types T and E in main memory using generic dictionary.
    /// </summary>
    /// <typeparam name="T">The generic type T</typeparam>
    /// <typeparam name="E">The generic type E</typeparam>
    public class CacheInMemory<T, E> : ICachingStrategy<T, E>
    {
        /// <summary>
        /// Keys follow the default equality of T, so a key must be usable as a Dictionary key and
        /// not null.
        /// </summary>
        IDictionary<T, E> dictionary;
        public CacheInMemory()
        {
            dictionary = new Dictionary<T, E>();
        }

        /// <summary>
        /// Empty hook with nothing to prepare; subclasses can override it.
        /// </summary>
        public virtual void Initialize()
        {
            
        }

        /// <summary>
        /// Saves the data by a key.
        /// </summary>
        /// <param name="key">
        /// The key against which data should be cached.
        /// </param>
        /// <param name="value">
        /// The data to be cached.
        /// </param>
        public void Cache(T key, E value)
        {
            // The indexer adds a new key or overwrites the value of an existing one, so caching
            // twice keeps the last value.
            dictionary[key] = value;
        }

        /// <summary>
        /// Retrieves the data cached against a specified key.
        /// </summary>
        /// <param name="key">
        /// The key of the data to be retrieved.
        /// </param>
        /// <returns>
        /// It returns cached data against the specified key.
        /// </returns>
        public E GetData(T key)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            // A missing key returns default(E), such as null or 0, which cannot be told apart from
            // a cached default value.
            return default(E);
        }

        /// <summary>
        /// Removes the data by a key.
        /// </summary>
        /// <param name="key">The key of the data to be removed</param>
        public void Remove(T key)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary.Remove(key);
            }
        }

        /// <summary>
        /// Removes all the cached data.
        /// </summary>
        public void Clear()
        {
            dictionary.Clear();
        }

    }
}
