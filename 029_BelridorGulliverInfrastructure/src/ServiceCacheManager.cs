/*
 * Keeps service results in one named MemoryCache that belongs to a singleton instance. Every added
 * entry gets an absolute expiry derived from the configured cache time. The cache and the policy
 * are both created lazily by their getters, and the policy's expiry is recomputed on every read,
 * so each add gets a deadline measured from the moment it is stored. Adding replaces any existing
 * entry for the key; the two getters return either the raw object or a typed value. Disposing
 * releases the cache and clears both fields, so a later call builds a fresh, empty cache.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using System;
    using System.Runtime.Caching;
    using Configuration;
    using Belridor.Gulliver.CoreInfrastructure;
   
    /// <summary>
    /// The <c>ServiceCacheManager</c> To manage the caching implemented for the database calls.
    /// Caching will be cleared base on the expiry time configured.
    /// </summary>
    public class ServiceCacheManager : Singleton<ServiceCacheManager>, IDisposable
    {
        #region Fields
        /// <summary>
        /// To represent the underlying <see cref="System.Runtime.Caching"/> used
        /// </summary>
        private MemoryCache serviceDataCache;

        /// <summary>
        /// To represent the cache item policy used
        /// </summary>
        private CacheItemPolicy cacheItemPolicy;

        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceCacheManager"/> class.
        /// </summary>
        private ServiceCacheManager()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the servicedataCache instance, which is used to hold the data for the provider level cache 
        /// </summary>
        private MemoryCache ServiceDataCache
        {
            get
            {
                // Created on first use, and created again after Dispose has cleared the field.
                if (this.serviceDataCache == null)
                {
                    this.serviceDataCache = new MemoryCache("ServiceCacheManager");
                }

                return this.serviceDataCache;
            }
        }

        /// <summary>
        /// Gets the CacheItemPolicy used to set the cache expiry time.
        /// The expiry time will be set using the ServiceCacheExpiryTime configured.
        /// </summary>
        private CacheItemPolicy CacheItemPolicy
        {
            get
            {
                if (this.cacheItemPolicy == null)
                {
                    this.cacheItemPolicy = new CacheItemPolicy();
                }

                // Only the hours and minutes of the configured value's time of day are used; its
                // date and seconds are ignored.
                DateTime cacheTime = GulliverConfiguration.Instance.ServiceCacheExpiryTime;
                // Example: a configured time of 01:30 gives an absolute expiry 90 minutes after
                // this getter runs. The single policy object is re-stamped on every read, so each
                // add gets its own deadline.
                this.cacheItemPolicy.AbsoluteExpiration = DateTime.Now.AddHours(cacheTime.TimeOfDay.Hours).AddMinutes(cacheTime.TimeOfDay.Minutes);
                return this.cacheItemPolicy;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Invokes the method to Add to cache the data retrieved from service call.
        /// </summary>
        /// <param name="key">Key string used to store/retrieve the object
        /// (e.g. for Database service method GetBaseParts(..) -> Key = "DB_Service_GetBaseParts")
        /// </param>
        /// <param name="value">Object returned from service call</param>
        /// <returns>true if the object is successfully added to cache. otherwise false</returns>
        public bool AddToCache(string key, object value)
        {
            bool isValueInCache = false;
            // A null or empty key is rejected and reported as false, and the cache is not touched.
            if (!string.IsNullOrEmpty(key))
            {
                // MemoryCache.Add keeps an existing entry and returns false, so the old entry is
                // removed first to make this call a replace.
                this.RemoveFromCache(key);
                CacheItem cacheItem = new CacheItem(key, value);
                this.ServiceDataCache.Add(cacheItem, this.CacheItemPolicy);
                isValueInCache = true;
            }
            
            return isValueInCache;
        }

        /// <summary>
        /// Invokes the method to remove the data from the cache 
        /// </summary>
        /// <param name="key">Cache keyValue</param>
        /// <returns>true if removed successfully otherwise false </returns>
        public bool RemoveFromCache(string key)
        {
            bool isRemoved = false;

            // Returns false for a key that is missing or has already expired.
            if (this.ServiceDataCache.Contains(key))
            {
                this.ServiceDataCache.Remove(key);
                isRemoved = true;
            }

            return isRemoved;
        }

        /// <summary>
        /// Invokes the method to Get the object from cache
        /// </summary>
        /// <param name="key">Key string used to store/retrieve the object
        /// (e.g. for Database service method GetBaseParts(..) -> Key = "DB_Service_GetBaseParts")
        /// </param>
        /// <returns>Null if the item is not found in cache
        /// Instance of <c>Object</c> retrived from cache</returns>
        public object GetItemFromCache(string key)
        {
            // A missing or expired key gives null here.
            CacheItem cacheItem = this.ServiceDataCache.GetCacheItem(key);

            if (cacheItem != null)
            {
                return cacheItem.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Invokes the method to Get the object from cache
        /// </summary>
        /// <param name="key">Key string used to store/retrieve the object
        /// (e.g. for Database service method GetBaseParts(..) -> Key = "DB_Service_GetBaseParts")
        /// </param>
        /// <returns>Instance of the type 
        /// Instance of the type retrieved from cache</returns>
        public T GetItemFromCache<T>(string key)
        {
            T value = default(T);
            CacheItem cacheItem = this.ServiceDataCache.GetCacheItem(key);

            // The type test makes a stored value of another type look like a miss. In both cases
            // the method returns default(T), which is 0 for an int and null for a class.
            if ((cacheItem != null) && (cacheItem.Value is T))
            {
                value = (T)cacheItem.Value;
            }

            return value;
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Invokes the method to cleanup managed and unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // After this, the lazy getter creates a new, empty cache on next use, so calls made
            // after Dispose still work on a fresh cache.
            if (this.serviceDataCache != null)
            {
                this.serviceDataCache.Dispose();
                this.serviceDataCache = null; 
            }

            this.cacheItemPolicy = null;

            Cleanup();
        }
        #endregion
    }
}
