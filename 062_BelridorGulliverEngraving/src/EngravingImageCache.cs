/*
 * Holds downloaded engraving data in memory, keyed by an int id with one list per id. It looks up
 * entries by position, or by gang and position, and supports add, remove and full clear. The
 * dictionary is created on first access and discarded by CleanUp.
 */
using System.Collections.Concurrent;

namespace Belridor.Gulliver.Engraving
{
    /// <summary>
    /// Class To Handle the Caching of Engraving Images
    /// </summary>
    internal class EngravingImageCache
    {
        /// <summary>
        /// Read only through the Cache property, which recreates it after CleanUp sets it to null.
        /// </summary>
        private ConcurrentDictionary<int, IList<EngravingDownloadedData>>? cache;

        private ConcurrentDictionary<int, IList<EngravingDownloadedData>> Cache 
        { 
            get
            {
                var current = cache;
                if (current == null)
                {
                    cache = current = new ConcurrentDictionary<int, IList<EngravingDownloadedData>>();
                }
                return current;
            }
        }
        /// <summary>
        /// Gets data with given id and positionNumber
        /// </summary>
        /// <param name="id">personalization id</param>
        /// <param name="positionNumber">Engraving position number</param>
        /// <returns></returns>
        internal EngravingDownloadedData? GetEngravingData(int id, int positionNumber)
        {
            EngravingDownloadedData? dataToReturn = null;
            if (this.Cache.ContainsKey(id))
            {
                // Returns the first entry with a matching position in any gang. The result is null
                // when the id or the position is not found.
                var data = this.Cache[id].FirstOrDefault(d => d.PostionNumber == positionNumber);
                if (data != null)
                {
                    dataToReturn = data;
                }
            }
            return dataToReturn;
        }

        internal EngravingDownloadedData? GetEngravingData(int id, int gangNumber, int positionNumber)
        {
            EngravingDownloadedData? dataToReturn = null;
            if (this.Cache.ContainsKey(id))
            {
                // Both gang and position must match. With several gangs cached under one id, this
                // overload picks the right one.
                var data = this.Cache[id].FirstOrDefault(d => d.PostionNumber == positionNumber && gangNumber == d.Gang);
                if (data != null)
                {
                    dataToReturn = data;
                }
            }
            return dataToReturn;
        }

        /// <summary>
        /// Gets data with given id 
        /// </summary>
        /// <param name="id">personalization id</param>
        /// <returns></returns>
        internal IList<EngravingDownloadedData> GetEngravingData(int id)
        {
            IList<EngravingDownloadedData> data = new List<EngravingDownloadedData>();
            if (this.Cache.ContainsKey(id))
            {
                // Returns the stored list itself, not a copy, so changes made by the caller change
                // the cache. The empty list for an unknown id is not stored.
                data = this.Cache[id];
            }
            return data;
        }

        /// <summary>
        /// Checks cache contains given id data
        /// </summary>
        /// <param name="id">personalization id</param>
        /// <returns></returns>
        internal bool Contains(int id)
        {
            return this.Cache.ContainsKey(id);
        }

        /// <summary>
        /// Adds data with given id
        /// </summary>
        /// <param name="id">personalization id</param>
        /// <param name="data">data to be cached</param>
        internal void Add(int id, IList<EngravingDownloadedData> data)
        {
            // Replaces any list already held for the id.
            this.Cache[id] = data;
        }

        /// <summary>
        /// Removes data with given id
        /// </summary>
        /// <param name="id">personalization id</param>
        internal void Remove(int id)
        {
            if (this.Contains(id))
            {
                // If the first removal fails, the list is emptied and removal is tried once more.
                // Holders of a reference to the old list then see it empty.
                if (!this.Cache.TryRemove(id, out _))
                {
                    if (this.Cache.TryGetValue(id, out var list))
                    {
                        list.Clear();
                    }
                    this.Cache.TryRemove(id, out _);
                }
            }
        }

        internal void CleanUp()
        {
            // After this, the next access through Cache creates an empty dictionary, so the cache
            // stays usable.
            this.Cache?.Clear();
            cache = null;
        }
    }
}
