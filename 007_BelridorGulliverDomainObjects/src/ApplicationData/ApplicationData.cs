/*
 * Root of application-wide reference data: a single cached instance with id 1 that is itself never
 * read from or written to the database. It lazily creates and fetches its lists of countries, time
 * zones and device toolboxes on first access, and answers lookups by name, offset or design
 * action. New toolboxes are added through a command. UpdateAppDynamicToolbox rebuilds each
 * application toolbox from the matching project toolbox, skipping placeholders whose model is
 * obsolete. SaveGlobalData hands writing to a GlobalDataVisitor.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.GlobalData;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public class ApplicationData : ApplicationDomainObjectBase
    {
        private LocationCountryList childCountries;
        private LocationTimeZoneList childTimeZones;
        private AppDeviceToolboxList childAppDeviceToolboxes;

        /// <summary>
        /// The id under which the only instance is cached and looked up.
        /// </summary>
        public const uint defaultApplicationId = 1;

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private ApplicationData()
        {
            ObjectType = ObjectType.SQLApplication;
        }

        /// <summary>
        /// Traverse the contained object.
        /// </summary>
        private LocationCountryList ChildCountries
        {
            get
            {
                // The list is created and fetched on first access. DeleteDescendants resets the
                // field to null, so the next access fetches again.
                if (childCountries == null)
                {
                    childCountries = new LocationCountryList(this, nameof(ChildCountries));
                    childCountries.Fetch();
                }
                return childCountries;
            }
        }

        /// <summary>
        /// Traverse the list of contained TimeZone objects.
        /// </summary>
        private LocationTimeZoneList ChildTimeZones
        {
            get
            {
                if (childTimeZones == null)
                {
                    childTimeZones = new LocationTimeZoneList(this, nameof(ChildTimeZones));
                    childTimeZones.Fetch();
                }
                return childTimeZones;
            }
        }


        /// <summary>
        /// Traverse the list of contained AppDeviceToolbox objects.
        /// </summary>
        private AppDeviceToolboxList ChildAppDeviceToolboxes
        {
            get
            {
                if (childAppDeviceToolboxes == null)
                {
                    childAppDeviceToolboxes = new AppDeviceToolboxList(this, nameof(ChildAppDeviceToolboxes));
                    childAppDeviceToolboxes.Fetch();
                }
                return childAppDeviceToolboxes;
            }
        }

        #region Static Methods

        /// <summary>
        /// Returns the cached instance or creates one with id 1. MarkOld makes the new object count
        /// as stored rather than new, and nothing is read from the database.
        /// </summary>
        private static ApplicationData GetInstance()
        {
            var appData = Cache.GetCache().Get(ObjectType.SQLApplication, defaultApplicationId) as ApplicationData;
            if (appData == null)
            {
                appData = new ApplicationData {Id = defaultApplicationId};
                appData.MarkOld();
                Cache.GetCache().Add(appData);
            }
            return appData;
        }

        /// <summary>
        /// This is used to retrieve the Application object from the cache.  If it does not exist in the cache then it is created and added
        /// to the cache, and its properties are initialized with default values, but no changes are flagged as dirty. 
        /// </summary>
        /// <returns>The ApplicationData object stored in the cache.  If no such object exists then one is created.</returns>
        public static ApplicationData Fetch()
        {
            return GetInstance();
        }

        /// <summary>
        /// ApplicationData should not be read from the Database.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            throw new NotSupportedException();
        }

        #endregion

        protected override void DeleteDescendants()
        {
            // Reading each list through its property first fetches any list not yet loaded, so
            // every stored child is deleted; the field is then nulled.
            ChildCountries.DeleteAll();
            childCountries = null;
            ChildTimeZones.DeleteAll();
            childTimeZones = null;
            ChildAppDeviceToolboxes.DeleteAll();
            childAppDeviceToolboxes = null;
        }
        
        /// <summary>
        /// Adds a new AppDeviceToolbox
        /// </summary>
        /// <returns>the newly created AppDeviceToolbox</returns>
        public AppDeviceToolbox AddNewAppDeviceToolbox(DesignAction actionId)
        {
            AddNewAppDeviceToolboxCommand addCommand = new AddNewAppDeviceToolboxCommand(this, actionId);
            // The command's result is the parent of the new toolbox. The method returns that
            // parent's last toolbox, which holds the new one when the command appended it; for
            // example, with three existing toolboxes that is index 3.
            ApplicationData parentOfNew = (ApplicationData)addCommand.Execute();
            return parentOfNew.ChildAppDeviceToolboxes[parentOfNew.ChildAppDeviceToolboxes.Count - 1];
        }

        /// <summary>
        /// DO NOT USE IT, it is meant to be used internally only, and before command execution
        /// </summary>
        /// <returns></returns>
        internal DomainObjectBase AddNewChildInternalAppDeviceToolbox(DesignAction actionId)
        {
            // Adds directly to the list, with no command wrapped around the change.
            return ChildAppDeviceToolboxes.AddNew(actionId);
        }

        /// <summary>
        /// DO NOT USE IT, it is meant to be used internally only, and before command execution
        /// </summary>
        /// <returns></returns>
        internal DomainObjectBase AddNewChildInternalAppDeviceToolbox(int index, DesignAction actionId)
        {
            return ChildAppDeviceToolboxes.InsertNew(index, actionId);
        }

        /// <summary>
        /// DO NOT USE IT, it is meant to be used internally only, and before command execution
        /// </summary>
        /// <returns></returns>
        internal DomainObjectBase AddNewChildInternalAppDeviceToolbox(string childName, DesignAction actionId)
        {
            return ChildAppDeviceToolboxes.AddNew(childName, actionId);
        }

        /// <summary>
        /// DO NOT USE IT, it is meant to be used internally only, and before command execution
        /// </summary>
        /// <returns></returns>
        internal DomainObjectBase AddNewChildInternalAppDeviceToolbox(int index, string childName, DesignAction actionId)
        {
            return ChildAppDeviceToolboxes.InsertNew(index, childName, actionId);
        }

        /// <summary>
        /// returns all the child countrie(AppCountry) owned by the ApplicationData object.
        /// </summary>
        /// <returns>ReadOnlyCollection<AppCountry> returns the collection of child countries</returns>
        public ReadOnlyCollection<LocationCountry> GetCountries()
        {
            return ChildCountries.GetContents();
        }

        /// <summary>
        /// returns all the child time zone(AppTimeZone) owned by the ApplicationData object.
        /// </summary>
        /// <returns>ReadOnlyCollection<AppTimeZone> returns the collection of child time zones</returns>
        public ReadOnlyCollection<LocationTimeZone> GetTimeZones()
        {
            return ChildTimeZones.GetContents();
        }

        /// <summary>
        /// returns all the child AppDeviceToolbox owned by the ApplicationData object.
        /// </summary>
        /// <returns>ReadOnlyCollection<AppDeviceToolbox> returns the collection of add device tool boxes</returns>
        public ReadOnlyCollection<AppDeviceToolbox> GetChildAppDeviceToolboxes()
        {
            return ChildAppDeviceToolboxes.GetContents();
        }

        /// <summary>
        /// With the given country name, function returns the instance of the country
        /// </summary>
        /// <param name="description">name of the country</param>
        /// <returns>LocationCountry instance</returns>
        public LocationCountry GetApplicationCountryByName(string description)
        {
            // Returns the first country whose name equals the description by ordinal,
            // case-sensitive comparison, or null when there is none.
            foreach (var country in GetCountries())
            {
                if (country.Name.Equals(description))
                    return country;
            }
            return null;
        }

        /// <summary>
        /// Gets the instance of the time zone which has the input properties
        /// </summary>
        /// <param name="name"></param>
        /// <param name="hourOffsetFromGreenwichTime"></param>
        /// <returns></returns>
        public LocationTimeZone GetTimeZoneByNameAndHoursOffset(string name, int hourOffsetFromGreenwichTime)
        {
            foreach(var timeZone in GetTimeZones())
            {
                // Both values must match: a zone with the right name but a different offset is
                // skipped, and null is returned when nothing matches.
                if(timeZone.Name.Equals(name) && timeZone.HourOffsetFromGreenwichTime == hourOffsetFromGreenwichTime)
                    return timeZone;
            }
            return null;
        }

        /// <summary>
        /// Returns the collection of AppDeviceToolboxes
        /// </summary>
        public BelridorObservableReadOnlyCollection<AppDeviceToolbox> ObservableAppDeviceToolboxes
        {
            get { return ChildAppDeviceToolboxes.GetObservableContents(); }
        }

        /// <summary>
        /// Returns the first toolbox with this action, or null. It gives the same result as
        /// GetToolBox.
        /// </summary>
        public AppDeviceToolbox GetAppDeviceToolboxForDesignAction(DesignAction designAction)
        {
            foreach (var toolbox in ChildAppDeviceToolboxes)
            {
                if (toolbox.ActionId == designAction)
                {
                    return toolbox;
                }
            }

            return null;
        }

        public static void SaveGlobalData()
        {
            // The visitor is given the global database's writer and writes the global data when
            // Visit runs.
            var visitor = new GlobalDataVisitor(new GlobalDBDataManagerProvider().GetGlobalDBDataManager().GetDBWriter());
            visitor.Visit();
        }

        internal override void WriteProperties(IWriter writer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This will fill in the DeviceToolBox information in applicationdata with the latest Project's information
        /// </summary>
        /// <param name="project"></param>
        internal static void UpdateAppDynamicToolbox(Project project)
        {
            var appData = ApplicationData.Fetch();
            // Fetch always returns an instance, so in practice only a null project ends the method
            // early.
            if (project == null || appData == null)
                return;
            // For each DeviceToolbox in the DeviceBucket, check to see if the appData has a counterpart in the AppDeviceToolbox list;
            // if not then Add one otherwise reset it to a clean state
            foreach (var deviceToolbox in project.GetChildDeviceToolboxes().ToList())
            {
                AppDeviceToolbox appDeviceToolbox = appData.GetToolBox(deviceToolbox.ActionId);
                if (appDeviceToolbox == null)
                {
                    // A missing toolbox is created through the command path, so it appears in the
                    // toolbox list.
                    appDeviceToolbox = appData.AddNewAppDeviceToolbox(deviceToolbox.ActionId);
                }
                else
                {
                    // An existing toolbox is emptied and marked dirty so the rebuilt buckets count
                    // as unsaved changes.
                    appDeviceToolbox.ClearBuckets();
                    appDeviceToolbox.MarkMeDirty();
                }
                CreateApplicationLevelDeviceBucket(deviceToolbox, appDeviceToolbox);
            }

        }

        private static void CreateApplicationLevelDeviceBucket(DeviceToolbox deviceToolbox, AppDeviceToolbox appDeviceToolbox)
        {
            // Each project bucket becomes an application bucket with the same name and bucket
            // type, in the same order.
            foreach (var deviceBucket in deviceToolbox.GetChildDeviceBuckets().ToList())
            {
                var appDeviceBucket = appDeviceToolbox.AddNewAppDeviceBucket(deviceBucket.Name, deviceBucket.BucketType);
                CreateApplicationLevelFamilyCategoryPlaceholder(deviceBucket, appDeviceBucket);
            }
        }

        private static void CreateApplicationLevelFamilyCategoryPlaceholder(DeviceBucket deviceBucket, AppDeviceBucket appDeviceBucket)
        {
            foreach (var familyCategoryPlaceholder in deviceBucket.GetChildFamilyCategoryPlaceholders().ToList())
            {
                Project.Fetch();
                // Placeholders whose selected model is obsolete are skipped, so they disappear
                // from the application toolbox.
                if (!familyCategoryPlaceholder.SelectedModelInfo.IsObsolete)
                {
                    appDeviceBucket.AddNewAppFamilyCategoryPlaceholder(
                        familyCategoryPlaceholder.Name,
                        familyCategoryPlaceholder.FamilyCategoryInfo.Id,
                        familyCategoryPlaceholder.SelectedModelInfo.Id,
                        familyCategoryPlaceholder.IsAuto);
                }
            }
        }

        internal AppDeviceToolbox GetToolBox(DesignAction actionId)
        {
            // Linear search returning the first toolbox whose action matches, or null.
            foreach (var toolbox in ChildAppDeviceToolboxes)
            {
                if (toolbox.ActionId == actionId)
                {
                    return toolbox;
                }
            }
            return null;
        }
    }
}
