/*
 * Keeps one shared model view over the ApplicationData domain object and caches country and time
 * zone collections built from it in static fields. GetInstance creates the instance on demand, and
 * its constructor loads the domain data through the lazy ApplicationData property.
 * ClearApplicationData drops the instance, its data, the model view cache and the cached
 * collections, so the next access reloads them. SaveApplication saves global data and then calls
 * ClearApplicationData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// View Model wrapper for ApplicationData.
    /// </summary>
    /// <category>ModelViewClasses</category>
    public class ApplicationDataModelView : DomainObjectModelViewBase
    {
        #region members    

        private ApplicationData applicationData;

        private static ApplicationDataModelView applicationDataModelView;

        private static LocationCountryModelViewReadOnlyCollection locationCountryModelViewCollection;

        private static LocationTimeZoneModelViewReadOnlyCollection locationTimeZoneModelViewCollection;

        private static List<LocationTimeZone> locationTimeZoneModelViewList;
        #endregion members

        #region properties
        /// <summary>
        /// Fetches on first read and keeps the result until ClearApplicationData or the setter
        /// replaces it.
        /// </summary>
        internal ApplicationData ApplicationData
        {
            get
            {
                if (applicationData == null)
                    applicationData = ApplicationData.Fetch();
                return applicationData;
            }
            set
            {
                applicationData = value;
            }
        }

        public static LocationCountryModelViewReadOnlyCollection LocationCountryModelViewCollection
        {
            get
            {
                if (locationCountryModelViewCollection == null)
                {
                    // Built once from the singleton's countries, with the singleton as owner;
                    // ClearApplicationData sets it back to null.
                    locationCountryModelViewCollection = new LocationCountryModelViewReadOnlyCollection(GetInstance.ApplicationData.GetCountries(), GetInstance);
                }
                return locationCountryModelViewCollection;
            }
        }

        public static LocationTimeZoneModelViewReadOnlyCollection LocationTimeZoneModelViewCollection
        {
            get
            {
                if (locationTimeZoneModelViewCollection == null)
                {
                    // Same pattern as the country collection, over the singleton's time zones.
                    locationTimeZoneModelViewCollection = new LocationTimeZoneModelViewReadOnlyCollection(GetInstance.ApplicationData.GetTimeZones(), GetInstance);
                }
                return locationTimeZoneModelViewCollection;
            }
        }

        public static List<LocationTimeZone> LocationTimeZoneModelViewList
        {
            get
            {
                if (locationTimeZoneModelViewList == null)
                {
                    locationTimeZoneModelViewList = GetInstance.ApplicationData.GetTimeZones().ToList<LocationTimeZone>();
                }
                return locationTimeZoneModelViewList;
            }
        }

        /// <summary>
        /// Provides count of the device toolboxes
        /// </summary>
        public Int32 AppDeviceToolboxesCount
        {
            // Calls the static ApplicationData.Fetch on every read instead of using the cached
            // applicationData field.
            get { return ApplicationData.Fetch().ObservableAppDeviceToolboxes.Count; }
        }

        #endregion properties

        #region constructors
        private ApplicationDataModelView()
        {
            InitializeMyself(ApplicationData);
        }

        public static ApplicationDataModelView GetInstance
        {
            get
            {
                // The lock makes concurrent first calls create only one instance; the return
                // happens after the lock is released.
                lock (objLock)
                {
                    if (applicationDataModelView == null)
                    {
                        applicationDataModelView = new ApplicationDataModelView();
                    }
                }
                return applicationDataModelView;
            }
        }
        #endregion constructors

        /// <summary>
        /// Saves the global data and clears the cached application data.
        /// </summary>
        public static void SaveApplication()
        {
            DomainObjects.ApplicationData.ApplicationData.SaveGlobalData();
            // Clearing after the save means the next GetInstance builds a new instance from
            // freshly fetched data.
            ClearApplicationData();
        }


        /// <summary>
        /// Nulls the instance.  MVVM pattern - singleton
        /// </summary>
        public static void ClearApplicationData()
        {
            if (applicationDataModelView != null)
            {
                // applicationDataModelView is non-null here, so GetInstance returns the existing
                // instance and no new one is created just to be cleared.
                GetInstance.applicationData = null;
                ModelViewCache.ClearApplicationData();
                applicationDataModelView = null;
                locationCountryModelViewCollection = null;
                locationTimeZoneModelViewCollection = null;
                locationTimeZoneModelViewList = null;
                SubnetAndRFChannelCalculator.Instance.CleanUp();
            }
        }

        /// <summary>
        /// lock object
        /// </summary>
        private static object objLock = new Object();
    }
}
