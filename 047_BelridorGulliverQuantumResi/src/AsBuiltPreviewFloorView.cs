/*
 * Holds the code-behind of a user control that only loads its markup, together with
 * FloorPreviewCache, a singleton that stores preview bytes under string keys. Every cache call
 * forwards straight to one static CacheArrayInMemoryMappedFile, so all callers share a single
 * store whatever instance they reach it through.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for AsBuiltPreviewFloorView.xaml
    /// </summary>
    public partial class AsBuiltPreviewFloorView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the AsBuiltPreviewFloorView.
        /// </summary>
        public AsBuiltPreviewFloorView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for floor preview cache manager.
    /// </summary>
    public class FloorPreviewCache:Singleton<FloorPreviewCache>
    {
        /// <summary>
        /// Private, so code outside the class cannot construct it.
        /// </summary>
        private FloorPreviewCache()
        {

        }

        /// <summary>
        /// The cache instance.
        /// </summary>
       private static CacheArrayInMemoryMappedFile<string> cache = new CacheArrayInMemoryMappedFile<string>();
        
        /// <summary>
        /// Adds to cache.
        /// </summary>
        /// <param name="key">Key for the cache</param>
        /// <param name="value">Byte data need to be cached.</param>
       public void AddToCache(string key, byte[] value)
        {
            // Adding, removing, clearing and reading all go to the same static store.
            cache.Cache(key, value);
        }

        /// <summary>
        /// Removes from cache.
        /// </summary>
        /// <param name="id">Key to be removed</param>
        public void RemoveFromCache(string id)
        {
            cache.Remove(id);
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void ClearCache()
        {
            cache.Clear();
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="key">Key for the data in cache</param>
        /// <returns> Cached data in byte array.</returns>
        public byte[] GetData(string key)
        {
            return cache.GetData(key);
        }


    }
}
