/*
 * Caches byte arrays in named, non-persisted memory-mapped files, one per key, using
 * key.ToString() as the map name. Cache writes the bytes into a map and keeps the MemoryMappedFile
 * in a dictionary. Holding that handle keeps the named map alive, so GetData can later reopen it
 * by name and copy the bytes out. Remove and Clear dispose the held handles, which lets the maps
 * be released. Access and I/O failures are reported as minor exceptions and swallowed, so callers
 * see a missing entry rather than an error.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.FloorPlan;
using System.IO.MemoryMappedFiles;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// This class provides methods to store and retrieve data of generic type T in main memory using memory mapped files
    /// </summary>
    /// <typeparam name="T">The generic type T</typeparam>
    public class CacheArrayInMemoryMappedFile<T> :ICachingStrategy<T, byte[]>
    {
        /// <summary>
        /// Owns one open MemoryMappedFile per key; GetData only tries to open a map whose key has
        /// an entry here.
        /// </summary>
        IDictionary<T, MemoryMappedFile> dictionary;

        /// <summary>
        /// Initialize the cache of memory mapped files and keeps reference of MemoryMappedFiles in a map.
        /// </summary>
        public CacheArrayInMemoryMappedFile()
        {
            dictionary = new Dictionary<T, MemoryMappedFile>();
        }

        /// <summary>
        /// Caches the data by key.
        /// <remarks>
        /// It creates memory mapped file and writes the bytes to it. It also stores reference of each memory mapped file.
        /// </remarks>
        /// </summary>
        /// <param name="key">
        /// Key against which data should be cached.
        /// </param>
        /// <param name="value">
        ///Data to be cached.
        /// </param>
        public void Cache(T key, byte[] value)
        {
            try
            {
                // Two keys with the same ToString() text share one map name, so they read and
                // write the same memory.
                Remove(key);
                MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen(key.ToString(),value.Length);
                try
                {
                    using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(0, value.Length))
                    {
                        // The view is filled before the dictionary is updated, so a failure here
                        // leaves no entry for the key.
                        accessor.WriteArray(0, value, 0, value.Length);
                    }
                }
                catch
                {
                    mmf.Dispose();
                    throw;
                }
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] = mmf;
                }
                else
                {
                    dictionary.Add(key, mmf);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Minor);
            }
            catch (System.IO.IOException ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Minor);
            }
        }

        /// <summary>
        /// Retrieves the byte array by key.
        /// </summary>
        /// <remarks>
        /// It opens the existing memory mapped file and assign created memory mapped file to mmf. Then it reads the bytes
        /// from created memory mapped view and returns to data.
        /// <para>
        /// If no data is cached against the specified key, then it returns null. It logs the information
        /// if file not found when trying to find existing memory mapped file or if unauthorized access exception occurs.
        /// </para>
        /// </remarks>
        /// <param name="key">Key of the data to be retrieved.</param>
        /// <returns>
        /// It returns byte array cached against specified key.
        /// </returns>
        public byte[] GetData(T key)
        {
            byte[] data = null;
            if (dictionary.ContainsKey(key))
            {
                try
                {
                    // Opening by name works because the handle stored in the dictionary keeps the
                    // map alive; this second handle is disposed after the read.
                    using (MemoryMappedFile mmf = MemoryMappedFile.OpenExisting(key.ToString()))
                    {
                        using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor())
                        {
                            // The length follows the view's Capacity, which the system may round
                            // up to a whole page, so the returned array can be longer than the
                            // cached one, with the extra bytes at the end.
                            data = new byte[accessor.Capacity];
                            accessor.ReadArray(0, data, 0, data.Length);
                        }
                    }
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Minor);
                }
                catch (UnauthorizedAccessException ex)
                {
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Minor);
                }
            }
            // Null when the key was never cached, was removed, or the open failed.
            return data;
        }

        /// <summary>
        /// Removes the data by key.
        /// </summary>
        /// <param name="key">The key of the data to be removed</param>
        public void Remove(T key)
        {
            if (dictionary.ContainsKey(key))
            {
                // Disposing the held handle releases the named map once no other handle to it is
                // open.
                dictionary[key].Dispose();
                dictionary.Remove(key);
            }
        }

        /// <summary>
        /// Removes all the data from the cache.
        /// </summary>
        public void Clear()
        {
            foreach (MemoryMappedFile memoryMappedFile in dictionary.Values)
            {
                memoryMappedFile.Dispose();
            }
            dictionary.Clear();
        }

        /// <summary>
        /// Initialize the cache.
        /// </summary>
        public virtual void Initialize()
        {
            
        }
    }
}
