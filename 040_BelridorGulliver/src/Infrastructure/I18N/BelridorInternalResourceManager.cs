/*
 * Serves resource sets from files in one folder, one set per culture, loaded on first request and
 * kept until disposal. The base ResourceManager asks the InternalGetResourceSet override for a
 * culture's set. The override returns the cached set, or under a lock finds the file with
 * FindExistingResourceFile and loads it. The search walks the culture's parent chain, also tries
 * the specific form of each neutral culture, and ends with en-US. If even the en-US file is
 * absent, loading throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Internal class that provides the API for accessing language specific 
    /// resources and constants
    /// </summary>
    internal class BelridorInternalResourceManager : ResourceManager, IDisposable
    {
        #region Locals
        /// <summary>
        /// Holds a cache of culture specific resource objects.
        /// </summary>
        private Dictionary<int, ResourceSet> _resourceSets =
                                        new Dictionary<int, ResourceSet>();

        private readonly object _resourceLock = new object();

        /// <summary>
        /// Folder that holds the per-culture resource files; I18NResourcesHelper turns it into file
        /// paths.
        /// </summary>
        private string resourcePath;

        #endregion Locals

        #region Constructors and Misc.
        
        /// <summary>
        /// Internal constructor:
        /// </summary>
        /// <param name="resourcePath"></param>
        public BelridorInternalResourceManager(string resourcePath)
        {
            this.resourcePath = resourcePath;
        }
        #endregion
        #region Overloaded GetList and GetObject methods

        /// <summary>
        /// Returns the cached resource set for the culture, loading it from the resource folder on first use.
        /// </summary>
        /// <param name="culture"></param>
        /// <param name="createIfNotExists"></param>
        /// <param name="tryParents"></param>
        /// <returns></returns>
        protected override ResourceSet InternalGetResourceSet(
                    CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
                    
            // Keyed by LCID. createIfNotExists and tryParents are ignored because the walk through
            // parent cultures happens in the file search.
            lock (_resourceLock)
            {
                if (_resourceSets.ContainsKey(culture.LCID))
                {
                    return _resourceSets[culture.LCID];
                }
            }

            lock (_resourceLock)
            {
                // Checked again inside the lock, so two threads asking for the same new culture
                // load the file only once.
                if (!_resourceSets.ContainsKey(culture.LCID))
                {
                    // A failed load throws before an entry is added, so nothing is cached and the
                    // next request tries again.
                    ResourceSet set = LoadResourceSet(resourcePath, culture);
                    // Stored under the requested culture's LCID even when the file belongs to a
                    // parent culture or to en-US, so two cultures can hold separate sets loaded
                    // from the same file.
                    _resourceSets.Add(culture.LCID, set);
                }

                return _resourceSets[culture.LCID];
            }
        }

        private static ResourceSet LoadResourceSet(string resourceFolderPath, CultureInfo culture)
        {
            // Try to resolve an existing file, walking the parent-culture chain.
            // For a specific culture like "da-DK": check da-DK.resx, then da.resx (as a specific, file-loadable
            // culture), then en-US as a last resort. This covers the common case where the resource file
            // for a specific culture hasn't been authored yet but a neutral language file exists.
            string resourceFilePath = FindExistingResourceFile(resourceFolderPath, culture);
            if (resourceFilePath == null)
            {
                throw new I18NResourceNotFoundException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to load resource file for culture '{0}' (LCID {1}): no matching file found walking the parent-culture chain, and the en-US fallback file is missing too.",
                        culture.Name, culture.LCID));
            }
            return new ResourceSet(resourceFilePath);
        }

        private static string FindExistingResourceFile(string resourceFolderPath, CultureInfo culture)
        {
            // Stops at the invariant culture, whose name is empty. If the invariant culture itself
            // is passed in, the loop never runs and only en-US is tried.
            for (CultureInfo candidate = culture;
                !string.IsNullOrEmpty(candidate.Name);
                candidate = candidate.Parent)
            {
                string path = I18NResourcesHelper.CreateResourceFilePath(resourceFolderPath, candidate);
                if (File.Exists(path))
                {
                    return path;
                }

                // A neutral culture's resources may be stored under the name of its specific culture,
                // so probe that file as well.
                if (candidate.IsNeutralCulture)
                {
                    try
                    {
                        // For example, for de-CH the search tries de-CH, then de, then de-DE as
                        // the specific form of de, and finally en-US.
                        CultureInfo neutralAsSpecific = CultureInfo.CreateSpecificCulture(candidate.Name);
                        string neutralPath = I18NResourcesHelper.CreateResourceFilePath(resourceFolderPath, neutralAsSpecific);
                        if (File.Exists(neutralPath))
                        {
                            return neutralPath;
                        }
                    }
                    catch (CultureNotFoundException)
                    {
                        // No specific culture for this neutral culture - continue walking.
                    }
                }
            }

            // Last-resort fallback to en-US.
            string enUsPath = I18NResourcesHelper.CreateResourceFilePath(
                resourceFolderPath, new CultureInfo(1033));
            return File.Exists(enUsPath) ? enUsPath : null;
        }

        #endregion  Overloaded GetList and GetObject methods
        #region IDisposable Support

        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes every cached set and empties the cache; a later lookup would load the
                // files again.
                foreach (var resourceSet in _resourceSets.Values)
                {
                    resourceSet.Dispose();
                }
                _resourceSets.Clear();
            }
        }
        #endregion
    }
}
