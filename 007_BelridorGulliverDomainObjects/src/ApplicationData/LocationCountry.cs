/*
 * Represents one country in the location reference data and gives access to its states and time
 * zones. Instances are obtained only through the static fetch methods. These return a cached
 * object when there is one; otherwise they build it from a supplied reader or from the object's
 * own query and register it in the cache. The state and time-zone lists load lazily on first use.
 * Child creation and moves accept only LocationState children, and deleting a country first
 * deletes all of its states.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using  Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public class LocationCountry : LocationDataDomainObjectBase
    {
        /// <summary>
        /// Stays null until ChildLocationStates is first read.
        /// </summary>
        private LocationStateList childLocationStates;
        private LocationTimeZoneForCountryList childLocationTimeZones;

        /// <summary>
        /// Filled from the IsRemoteAccessEnabled column and only exposed for reading.
        /// </summary>
        private bool isRemoteAccessEnabled;

        static LocationCountry()
        {
            // Registers the rule that country names must be unique at the same level, reported
            // with the COUNTRY string key.
            CountryNameUniqueAtSameLevel.Create(typeof(LocationCountry), "Name", I18NStringKey.COUNTRY);
        }

        /// <summary>
        /// Protected so that callers obtain countries through Fetch or
        /// CreateNewIfNotInCacheElseReturnCachedVersion.
        /// </summary>
        protected LocationCountry()
        {
            this.ObjectType = ObjectType.LocationCountry;
        }

        private LocationStateList ChildLocationStates
        {
            get
            {
                // The first access builds the list and runs its Fetch, which queries the database.
                // Later accesses return the same list.
                if (childLocationStates == null)
                {
                    childLocationStates = new LocationStateList(this, "ChildLocationStates");
                    childLocationStates.Fetch();
                }
                return childLocationStates;
            }
        }

        /// <summary>
        /// Loaded on first access in the same way as the state list.
        /// </summary>
        private LocationTimeZoneForCountryList ChildLocationTimeZones
        {
            get
            {
                if (childLocationTimeZones == null)
                {
                    childLocationTimeZones = new LocationTimeZoneForCountryList(this, "ChildLocationTimeZones");
                    childLocationTimeZones.Fetch();
                }
                return childLocationTimeZones;
            }
        }

        // Properties

        public bool IsRemoteAccessEnabled
        {
            get
            {
                return this.isRemoteAccessEnabled;
            }
        }

        // Fetch methods
        private static LocationCountry FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A country whose id is held by DeleteManager is reported as absent, even if it is
            // still in the cache.
            if (DeleteManager.IsContained(ObjectType.LocationCountry, id))
            {
                return null;
            }

            LocationCountry locationCountry = Cache.GetCache().Get(ObjectType.LocationCountry, id) as LocationCountry;
            if (locationCountry == null)
            {
                // Otherwise create a new one.
                locationCountry = new LocationCountry();
                // With no reader, the object runs its own query by id. With a reader, it reads
                // that reader's current row.
                if (reader == null)
                {
                    locationCountry.DBFetch(id);
                }
                else
                {
                    locationCountry.InitializeFromDatabase(reader);
                }

                // If no row was found the object never gets a valid id, and null is passed on
                // instead.
                if (!locationCountry.HasValidId)
                {
                    locationCountry = null;
                }
            }

            return ValidateAndReturn(locationCountry);
        }

        /// <summary>
        /// Reads the id from the reader's current row, so Read must already have returned true. The
        /// editable flag is set on the returned object whether it was new or came from the cache.
        /// </summary>
        internal static LocationCountry CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader, bool editable)
        {
            LocationCountry locationCountry = FetchInternal(LocationCountry.GetLocationCountryIdFromReader(reader), reader);
            if (locationCountry != null)
            {
                locationCountry.Editable = editable;
            }
            return locationCountry;
        }

        public static LocationCountry Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetLocationCountryIdFromReader(IBelridorDataReader reader)
        {
            // Reads the LocationCountryInfoID column of the current row.
            return reader.GetUInt32("LocationCountryInfoID").Value;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_LocationCountryInfo"))
            {
                provider.Add("@InpLocationCountryInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // When the id matches no row, the object is left uninitialized and is not added to
                // the cache.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        // Helper methods
        protected override I18NStringKey GetDescriptionStringKeyFromInfoDatabase()
        {
            // Looks up the reference info by id. If that returns null, the key is null, and Name
            // falls back to the stored name.
            return ((ReferenceInfoObjectBase)LocationCountryInfo.Fetch(this.id))?.DescriptionStringKey;
        }

        // Initialization method called by FetchInternal().
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled, so setting up the object raises
            // no change notifications.
            this.SuppressEvent = true;

            this.id = GetLocationCountryIdFromReader(reader);
            // The parent is the application data object, held through a lazy reference.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(ApplicationData.Fetch()));
            
            this.isRemoteAccessEnabled = reader.GetBool("IsRemoteAccessEnabled");

            // The object is added to the cache only after it is fully set up, so later fetches of
            // the same id get a complete instance.
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Reference data from the info database, like ApplicationData: never written back.
            throw new NotSupportedException();
        }

        protected override void DeleteDescendants()
        {
            // Reading ChildLocationStates loads the states first if they were not loaded yet.
            ChildLocationStates.DeleteAll();
        }

        public LocationState GetApplicationStateByNameAndCountry(String description)
        {
            LocationState locationDescription = null;
            // Scans every state and keeps the last match, so with duplicate names the later one in
            // list order wins. Returns null when nothing matches. For example, with states "Bern"
            // and "Zurich", searching for "Zurich" returns the second. For read-only states the
            // compared Name is the translated text.
            foreach (LocationState tempData in ChildLocationStates)
            {
                if (tempData.Name == description && tempData.LocationCountry.Id == this.Id)
                {
                    locationDescription = tempData;
                }
            }
            return locationDescription;
        }
       
        // Parent/child relationship methods
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Only LocationState children are allowed. Any other type throws
            // BelridorInvalidArgumentException.
            if (childObjectType == ObjectType.LocationState)
            {
                return this.ChildLocationStates.AddNew();
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
        }

        /// <summary>
        /// Same as the overload above, but uses the given name instead of a generated one.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            if (childObjectType == ObjectType.LocationState)
            {
                return this.ChildLocationStates.AddNew(name);
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
        }

        /// <summary>
        /// Inserts the new state at index rather than appending it.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            if (childObjectType == ObjectType.LocationState)
            {
                return this.ChildLocationStates.InsertNew(index);
            }
            
            throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            if (childObjectType == ObjectType.LocationState)
            {
                return this.ChildLocationStates.InsertNew(index, name);
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
        }

        /// <summary>
        /// Appends an existing state to this country's list. Any other object type throws.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.LocationState)
            {
               this.ChildLocationStates.Add((LocationState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
            }
        }

        /// <summary>
        /// Places the moved state at index in the list.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.LocationState)
            {
                this.ChildLocationStates.Insert(index, (LocationState)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ADDING_UNKNOWN_CHILD_TYPE,
                typeof(LocationCountry).ToString());
            }
        }

        /// <summary>
        /// Callers cannot change the returned collection. The first call loads the states.
        /// </summary>
        public ReadOnlyCollection<LocationState> GetChildLocationStates()
        {
            return ChildLocationStates.GetContents();
        }

        /// <summary>
        /// The first call loads the country's time zones.
        /// </summary>
        public ReadOnlyCollection<LocationTimeZone> GetChildLocationTimeZones()
        {
            return ChildLocationTimeZones.GetContents();
        }
    }
}
