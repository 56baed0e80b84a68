/*
 * Keeps a lazily created, process-wide map from model-info ID to a single DeviceDefaultModelView,
 * building each view on first request and returning that same instance afterwards.
 */
using System.Collections.Generic;
using System.Windows;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeviceDefaultModelViewCollectionCache
    {
        #region Private Fields
        /// <summary>
        /// Entries are added but never removed, so state set on a cached view, such as IsVisible,
        /// IsAvailable or GroupDescription, stays with it the next time it is listed.
        /// </summary>
        private Dictionary<uint, DeviceDefaultModelView> deviceDefaultModelViewMap;
        private static DeviceDefaultModelViewCollectionCache deviceDefaultModelViewCollectionCache;
        #endregion
        #region Constructors
        private DeviceDefaultModelViewCollectionCache()
        {
            deviceDefaultModelViewMap = new Dictionary<uint, DeviceDefaultModelView>();
        }
        #endregion
        #region Public Properties
        public static DeviceDefaultModelViewCollectionCache Instance
        {
            get
            {
                // Created on first access; later reads return the same object.
                if (deviceDefaultModelViewCollectionCache == null)
                {
                    deviceDefaultModelViewCollectionCache = new DeviceDefaultModelViewCollectionCache();
                }
                return deviceDefaultModelViewCollectionCache;
            }
        }
        #endregion
        #region Public Methods
        public DeviceDefaultModelView GetDeviceDefaultModelViewForModelInfoId(uint modelInfoId)
        {
            // For example, the first request for an ID fetches its ModelInfo and stores a new
            // view, and a second request for that ID returns the stored instance.
            if (!deviceDefaultModelViewMap.ContainsKey(modelInfoId))
            {
                AddDeviceDefaultModelViewForModelInfoId(modelInfoId);
            }
            return (deviceDefaultModelViewMap[modelInfoId]);
        }
        #endregion
        #region Private / Protected methods
        private void AddDeviceDefaultModelViewForModelInfoId(uint modelInfoId)
        {
            // New views start with a null ColorInfo and both Visibility arguments set to Hidden.
            deviceDefaultModelViewMap.Add(modelInfoId, new DeviceDefaultModelView(ModelInfo.Fetch(modelInfoId), (ColorInfo)null, Visibility.Hidden, Visibility.Hidden));
        }
        #endregion
    }
}
