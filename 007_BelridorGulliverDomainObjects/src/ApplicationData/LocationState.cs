/*
 * Loads geographic states from the reference database through a shared cache and manages each
 * state's child cities. Each Fetch path checks the delete list, then the cache, and only then
 * queries the database. A record is read either through its own stored-procedure query or from the
 * current row of a reader the caller is already walking. After a state's fields are set it adds
 * itself to the cache. The city list is fetched lazily on first use. Public city additions run
 * through AddNewLocationCityCommand, and the new city is then read back from the list.
 * LocationStateList fills a country's states by reading one row per state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.ApplicationData.Commands;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData {
#pragma warning disable 72 // The ambiguity warning has been suppressed, as it ought to be ok here.
    /// <summary>
    /// The domain object responsible for LocationState related functionalities.
    /// </summary>
    public class LocationState : LocationDataDomainObjectBase {
        /// <summary>
        /// Null until ChildLocationCities is first read. After that it holds the fetched list for
        /// the life of this object.
        /// </summary>
        private LocationCityList childLocationCities;
        /// <summary>
        /// Copied from the DummyStateForCountry column in InitializeFromDatabase. When it is true,
        /// DisplayName returns an empty string.
        /// </summary>
        private bool dummyStateForCountry;
        /// <summary>
        /// Model-info id that SupportsRemoteStartupOption looks for in the list of available
        /// license ids.
        /// </summary>
        private const uint remoteStartupLicenseModelInfoId = 4352;
        /// <summary>
        /// Model-info id that SupportsAllMaintenanceAndServicePlanType looks for in the list of
        /// available license ids.
        /// </summary>
        private const uint enhancedGoldLicenseModelInfoId = 2465;

        /// <summary>
        /// The static constructor runs once per type, before first use, so the Name uniqueness rule
        /// is registered before any LocationState exists.
        /// </summary>
        static LocationState() {
            Belridor.Gulliver.DomainObjects.BusinessRules.StateNameUniqueAtSameLevel.Create(typeof(LocationState), "Name", I18NStringKey.Error_StateNameMustBeUniqueAtSameLevel);
        }


        /// <summary>
        /// Private, so instances come only from FetchInternal, which loads them and adds them to
        /// the cache.
        /// </summary>
        private LocationState() {
            this.ObjectType = ObjectType.LocationState;
        }

        /// <summary>
        /// Gets the location cities for all the country states.
        /// </summary>
        private LocationCityList ChildLocationCities {
            get {
                // The first access builds the list named ChildCities and fetches it from the
                // database. Lookups, additions, moves and DeleteDescendants all come through here,
                // so any of them can trigger that query.
                if(this.childLocationCities == null) {
                    this.childLocationCities = new LocationCityList(this, "ChildCities");
                    this.childLocationCities.Fetch();
                }

                return this.childLocationCities;
            }
        }

        /// <summary>
        /// Gets the LocationCountry from BelridorParent.
        /// </summary>
        public LocationCountry LocationCountry {
            get {
                // Null while no parent has been set. InitializeFromDatabase sets the parent.
                if(this.BelridorParent == null) {
                    return null;
                }

                // A direct cast, so a parent of any other type throws InvalidCastException.
                return (LocationCountry)this.BelridorParent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [dummy state for country].
        /// </summary>
        /// <value> <c>true</c> if [dummy state for country]; otherwise, <c>false</c>. </value>
        public bool DummyStateForCountry {
            get {
                return dummyStateForCountry;
            }
        }

        /// <inheritdoc />
        public override string DisplayName {
            get {
                // A dummy state shown for a country is displayed as an empty string instead of its
                // Name.
                if(DummyStateForCountry) {
                    return string.Empty;
                }

                return Name;
            }
        }
        /// <summary>
        /// Get a value indicating if this location's state supports All service type
        /// </summary>
        public bool SupportsAllServiceType {
            get {
                // The country comes from the currently fetched project's city, not from this
                // instance.
                IList<AddOnServiceInfo> addOnServiceInfoFilteredByFeatureFlag = AddOnServiceInfo.GetFilteredServiceInfos(Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo);
                // If filtered count is same as unfiltered count, it means that all of the services are available for this location.
                return AddOnServiceInfo.GetAllServiceInfos.Count == addOnServiceInfoFilteredByFeatureFlag.Count;
            }
        }

        /// <summary>
        /// Get a value indicating if this location state supports remote startup option
        /// </summary>
        public bool SupportsRemoteStartupOption {
            get {
                // Get the list of available licenses from ProductInfo
                return ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(remoteStartupLicenseModelInfoId);
            }
        }

        /// <summary>
        /// Get a value indicating if this location state supports advanced maintenance and service plan types.
        /// </summary>
        public bool SupportsAllMaintenanceAndServicePlanType {
            get {
                // Get the list of available licenses from ProductInfo
                return ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(enhancedGoldLicenseModelInfoId);
            }
        }

        /// <summary>
        /// Order matters. An id on the delete list returns null even if it is still cached.
        /// Otherwise the cache is checked, and only on a miss is a new object built and loaded.
        /// Example: Fetch(7) with 7 cached and not deleted returns the cached instance without a
        /// query.
        /// </summary>
        private static LocationState FetchInternal(uint id, IBelridorDataReader reader) {
            //check if locationstate is in delete list else return null
            if(DeleteManager.IsContained(ObjectType.LocationState, id)) {
                return null;
            }

            // The "as" cast yields null if the cache holds some other type under this id, and that
            // is treated as a miss.
            LocationState locationState = Cache.GetCache().Get(ObjectType.LocationState, id) as LocationState;

            if(locationState == null) {
                locationState = new LocationState();

                // With no reader, the object runs its own query. With a reader, it reads the
                // caller's current row without advancing the reader.
                if(reader == null) {
                    locationState.DBFetch(id);
                }
                else {
                    locationState.InitializeFromDatabase(reader);
                }

                // Objects whose load left no valid id are dropped. This check runs only on a cache
                // miss.
                if(!locationState.HasValidId) {
                    locationState = null;
                }
            }

            return ValidateAndReturn(locationState);
        }

        internal static LocationState CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader, bool editable) {
            // The id is read from the current row first, so the cache can be checked before the
            // rest of the row is parsed.
            LocationState locationState = FetchInternal(GetLocationStateIdFromReader(reader), reader);
            // Editable is set on every call that returns a state, so a cached instance takes the
            // flag of whichever caller fetched it most recently.
            if(locationState != null) {
                locationState.Editable = editable;
            }
            return locationState;
        }

        /// <summary>
        /// Fetches a location state along with child locations.
        /// </summary>
        /// <param name="id">
        /// The id of the location state which needs to be fetched.
        /// </param>
        /// <returns>
        /// An instance of the <see cref="LocationState"/> class.
        /// </returns>
        public static LocationState Fetch(uint id) {
            // Passing a null reader makes a cache miss run a database query by id.
            LocationState state = FetchInternal(id, null);
            return state;
        }

        /// <summary>
        /// Fetches a location state along with child locations from the id provided. If the id
        /// does not return a state, it returns the default state.
        /// </summary>
        /// <param name="id"> The id of the location state which needs to be fetched. </param>
        /// <returns> An instance of the <see cref="LocationState"/> class. </returns>
        public static LocationState FetchFromIdOrDefault(uint id) {
            LocationState state = LocationState.Fetch(id);

            // The fallback runs only when the requested id gave no state and both default-state
            // and default-country preferences exist. Otherwise null is returned.
            if((state == null) && (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.GulliverApplicationDefaultStateId)) && (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.GulliverApplicationDefaultCountryId))) {
                uint defaultStateInfoID;
                String defaultCountryInfoId;

                // Takes the preference infos' DefaultValue, not any value the user stored. The
                // state id becomes a uint and the country id stays a string.
                defaultStateInfoID = Convert.ToUInt32(PreferenceInfo.Fetch((uint)PreferenceInfoType.GulliverApplicationDefaultStateId).DefaultValue);
                defaultCountryInfoId = Convert.ToString(PreferenceInfo.Fetch((uint)PreferenceInfoType.GulliverApplicationDefaultCountryId).DefaultValue);

                //Set the default state id and country Id in the preference file.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.GulliverApplicationDefaultStateId, PreferenceTypes.Global, defaultStateInfoID);
                // Both defaults are written to global user preferences and saved, so they persist
                // beyond this call.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.GulliverApplicationDefaultCountryId, PreferenceTypes.Global, defaultCountryInfoId);
                Singleton<PreferenceManager>.Instance.SaveGlobalPreferences();

                //Fetch the default state from the db.
                state = LocationState.Fetch(defaultStateInfoID);
            }

            return state;
        }

        /// <summary>
        /// Get the LocationStateInfoID from reader
        /// </summary>
        /// <param name="reader">
        /// The data reader.
        /// </param>
        /// <returns>
        /// The LocationStateInfoID.
        /// </returns>
        public static uint GetLocationStateIdFromReader(IBelridorDataReader reader) {
            // Reading .Value on a null LocationStateInfoID column throws
            // InvalidOperationException.
            return reader.GetUInt32("LocationStateInfoID").Value;
        }

        /// <summary>
        /// Fetches the location state from the database.
        /// </summary>
        /// <param name="id"> The id of the location state that needs to be fetched. </param>
        protected void DBFetch(uint id) {
            // The using block disposes the provider and its connection once the row has been read.
            using(IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocationStateInfo", true)) {
                dbProvider.Add("@InpLocationStateInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is read. If there is no row, InitializeFromDatabase never
                // runs, and FetchInternal's HasValidId check decides the result.
                if(reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets the description string key from the info database.
        /// </summary>
        /// <returns>
        /// The description string key.
        /// </returns>
        protected override I18NStringKey GetDescriptionStringKeyFromInfoDatabase() {
            // Looks up the info object with the same id. If none exists, the method returns null
            // instead of throwing.
            LocationStateInfo ourInfoObject = LocationStateInfo.Fetch(this.id);

            return ourInfoObject == null ? null : ourInfoObject.DescriptionStringKey;
        }

        /// <summary>
        /// Initializes the location state from the database.
        /// </summary>
        /// <param name="reader"> data reader. </param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            // Events stay suppressed while fields are set, so loading raises no change
            // notifications. They are turned back on at the end.
            this.SuppressEvent = true;
            this.id = GetLocationStateIdFromReader(reader);
            this.dummyStateForCountry = reader.GetBool("DummyStateForCountry");
            // The parent country is fetched now, not later. LocationCountry.Fetch may itself hit
            // the cache or the database.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(LocationCountry.Fetch(reader.GetNotNullUInt32("locationCountryInfoID"))));
            this.MarkOld();
            this.SuppressEvent = false;
            // The object is added to the cache only after it is fully initialized, so later
            // FetchInternal calls return this same instance.
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer) {
            // Reference data from the info database, like ApplicationData: never written back.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes the cities present for this state.
        /// </summary>
        protected override void DeleteDescendants() {
            // Forces the city list to load if it has not been read yet, then deletes every city in
            // it.
            this.ChildLocationCities.DeleteAll();
        }

        /// <summary>
        /// Gets valid name from a string.
        /// </summary>
        /// <param name="description"> The name to search. </param>
        /// <returns>
        /// An instance of LocationCity if one already exists or null if this name is new.
        /// </returns>
        public LocationCity GetApplicationCityByNameAndState(string description) {
            LocationCity locationCity = null;

            // A linear, culture-invariant, case-insensitive scan. Example: "paris" matches
            // "Paris". Every entry is visited, so the last match wins. Null is returned when
            // nothing matches.
            foreach(LocationCity existingLocationCity in this.ChildLocationCities) {
                if(existingLocationCity.Name.Equals(description, StringComparison.InvariantCultureIgnoreCase) && existingLocationCity.LocationState.Id == this.Id) {
                    locationCity = existingLocationCity;
                }
            }

            return locationCity;
        }

        /// <summary>
        /// Internal overloads that change the city list directly, without going through a command
        /// object.
        /// </summary>
        internal DomainObjectBase AddNewLocationCityInternal(LocationTimeZone timeZone) {
            return this.ChildLocationCities.AddNew(timeZone);
        }

        internal DomainObjectBase AddNewLocationCityInternal(string name, LocationTimeZone timeZone) {
            return this.ChildLocationCities.AddNew(name, timeZone);
        }

        /// <summary>
        /// Index overloads insert at the given position instead of appending.
        /// </summary>
        internal DomainObjectBase AddNewLocationCityInternal(int index, LocationTimeZone timeZone) {
            return this.ChildLocationCities.InsertNew(index, timeZone);
        }

        internal DomainObjectBase AddNewLocationCityInternal(int index, string name, LocationTimeZone timeZone) {
            return this.ChildLocationCities.InsertNew(index, name, timeZone);
        }

        /// <summary>
        /// These overloads pass an existing city for the list to copy.
        /// </summary>
        internal DomainObjectBase AddNewLocationCityInternal(LocationCity cityToCopy) {
            return this.ChildLocationCities.AddNew(cityToCopy);
        }

        internal DomainObjectBase AddNewLocationCityInternal(string name, LocationCity cityToCopy) {
            return this.ChildLocationCities.AddNew(name, cityToCopy);
        }

        internal DomainObjectBase AddNewLocationCityInternal(int index, LocationCity cityToCopy) {
            return this.ChildLocationCities.InsertNew(index, cityToCopy);
        }

        internal DomainObjectBase AddNewLocationCityInternal(int index, string name, LocationCity cityToCopy) {
            return this.ChildLocationCities.InsertNew(index, name, cityToCopy);
        }

        /// <summary>
        /// Only LocationCity children are accepted. Any other type throws, with this class's name
        /// as the message argument.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child) {
            if(child.ObjectType == ObjectType.LocationCity) {
                this.ChildLocationCities.Add((LocationCity)child);
            }
            else {
                throw new BelridorInvalidArgumentException(I18NStringKey.Error_UnsupportedChildType, new object[] { typeof(LocationState).ToString() });
            }
        }

        /// <summary>
        /// Same check as the overload without an index, but the city is inserted at the given
        /// position.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index) {
            if(child.ObjectType == ObjectType.LocationCity) {
                this.ChildLocationCities.Insert(index, (LocationCity)child);
            }
            else {
                throw new BelridorInvalidArgumentException(I18NStringKey.Error_UnsupportedChildType, new object[] { typeof(LocationState).ToString() });
            }
        }

        /// <summary>
        /// Gets the child location cities.
        /// </summary>
        /// <returns> The child list of locationCity. </returns>
        public ReadOnlyCollection<LocationCity> GetChildLocationCities() {
            // Callers get a read-only collection and must use the add and move methods to change
            // the cities.
            return this.ChildLocationCities.GetContents();
        }

        /// <summary>
        /// Gets all cities in this state in an observable fashion
        /// </summary>
        public BelridorObservableReadOnlyCollection<LocationCity> ObservableLocationCities {
            get {
                // Observable counterpart of GetChildLocationCities. Reading it also triggers the
                // lazy city fetch.
                return this.ChildLocationCities.GetObservableContents();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list of this instance.
        /// </summary>
        /// <param name="timeZone">
        /// The time zone.
        /// </param>
        /// <returns>
        /// An instance of the <see cref="LocationCity"/> class.
        /// </returns>
        public LocationCity AddNewLocationCity(LocationTimeZone timeZone) {
            // Runs the command through ICommand and treats its result as the owning state. The new
            // city is then taken as the last entry of the list.
            LocationState state = (LocationState)((ICommand)new AddNewLocationCityCommand(this, timeZone)).Execute();
            return state.ChildLocationCities[state.ChildLocationCities.Count - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list of this instance.
        /// </summary>
        /// <param name="name"> The name of the new city. </param>
        /// <param name="timeZone"> The time zone. </param>
        /// <returns> An instance of <see cref="LocationCity"/>. </returns>
        public LocationCity AddNewLocationCity(string name, LocationTimeZone timeZone) {
            LocationState state = (LocationState)((ICommand)new AddNewLocationCityCommand(this, name, timeZone)).Execute();
            return state.ChildLocationCities[state.ChildLocationCities.Count - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list at the specific index of this instance.
        /// </summary>
        /// <param name="index">
        /// The position where the new city needs to be added.
        /// </param>
        /// <param name="timeZone">
        /// The time zone.
        /// </param>
        /// <returns>
        /// An instance of the <see cref="LocationCity"/> class.
        /// </returns>
        public LocationCity AddNewLocationCity(int index, LocationTimeZone timeZone) {
            // In the index overloads, the new city is read back at the same index it was inserted
            // at.
            return ((LocationState)((ICommand)new AddNewLocationCityCommand(this, index, timeZone)).Execute()).ChildLocationCities[index];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list at the specific index of this instance.
        /// </summary>
        /// <param name="index"> The position where the new city needs to be added. </param>
        /// <param name="name"> The name of the new city. </param>
        /// <param name="timeZone"> The time zone. </param>
        /// <returns> An instance of LocationCity </returns>
        public LocationCity AddNewLocationCity(int index, string name, LocationTimeZone timeZone) {
            // The command constructor takes name before index, the reverse of this method's
            // parameter order.
            return ((LocationState)((ICommand)new AddNewLocationCityCommand(this, name, index, timeZone)).Execute()).ChildLocationCities[index];
        }

        /// <summary>
        /// Adds the new application city in a copied fashion.
        /// </summary>
        /// <param name="cityToCopy"> The city to copy. </param>
        /// <returns> An instance of LocationCity. </returns>
        public LocationCity AddNewLocationCity(LocationCity cityToCopy) {
            // Copy overloads without an index also read the new city as the last list entry.
            LocationState state = (LocationState)((ICommand)new AddNewLocationCityCommand(this, cityToCopy)).Execute();
            return state.ChildLocationCities[state.ChildLocationCities.Count - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list of this instance.
        /// </summary>
        /// <param name="name"> The name of the new city. </param>
        /// <param name="cityToCopy"> An instance of LocationCity. </param>
        /// <returns> An instance of LocationCity. </returns>
        public LocationCity AddNewLocationCity(string name, LocationCity cityToCopy) {
            LocationState state = (LocationState)((ICommand)new AddNewLocationCityCommand(this, name, cityToCopy)).Execute();
            return state.ChildLocationCities[state.ChildLocationCities.Count - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list at the specific index of this instance.
        /// </summary>
        /// <param name="index"> The position where the new city needs to be added. </param>
        /// <param name="cityToCopy"> An instance of LocationCity. </param>
        /// <returns> An instance of LocationCity. </returns>
        public LocationCity AddNewLocationCity(int index, LocationCity cityToCopy) {
            return ((LocationState)((ICommand)new AddNewLocationCityCommand(this, index, cityToCopy)).Execute()).ChildLocationCities[index];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCity"/> and adds it to the
        /// application city list at the specific index of this instance.
        /// </summary>
        /// <param name="index"> The position where the new city needs to be added. </param>
        /// <param name="name"> The name of the new city. </param>
        /// <param name="cityToCopy"> The city to copy. </param>
        /// <returns> An instance of LocationCity. </returns>
        public LocationCity AddNewLocationCity(int index, string name, LocationCity cityToCopy) {
            return ((LocationState)((ICommand)new AddNewLocationCityCommand(this, name, index, cityToCopy)).Execute()).ChildLocationCities[index];
        }

        /// <summary>
        /// Move a city to the collection.
        /// </summary>
        /// <param name="child">
        /// Child.
        /// </param>
        public void MoveLocationCity(LocationCity child) {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        /// <summary>
        /// Move a city to a specific index in the collection.
        /// </summary>
        /// <param name="index">
        /// Index.
        /// </param>
        /// <param name="child">
        /// Child.
        /// </param>
        public void MoveLocationCity(int index, LocationCity child) {
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }
    }

    /// <summary>
    /// Domain object for LocationStateList.
    /// </summary>
    internal class LocationStateList : DomainObjectListBase<LocationState, LocationCountry> {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationStateList"/> class.
        /// </summary>
        /// <param name="parent"> The parent of the list object. </param>
        /// <param name="listName"> Assigns a name to the list object. </param>
        public LocationStateList(LocationCountry parent, string listName)
            : base(parent, listName) {
            // The base name for new default items is looked up from the localized string table
            // when the list is built.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultState);
        }

        /// <summary>
        /// Fetches all the location states associated with a country.
        /// </summary>
        public override void Fetch() {
            // Fetches the states of the country that owns this list.
            this.FetchLocationStateList(this.OwnerOfTheList.Id);
        }

        private void FetchLocationStateList(uint parentLocationCountryId) {
            // One row comes back per state of the given country.
            using(IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocStateInfosByLocCountry", true)) {
                dbProvider.Add("@InpLocationCountryInfoID", parentLocationCountryId);

                IBelridorDataReader locStatesByCountryReader = dbProvider.ExecuteReader();

                // The owner is replaced by the cached or freshly fetched country for the same id.
                this.OwnerOfTheList = LocationCountry.Fetch(parentLocationCountryId);
                // List-changed events are suppressed while the rows are added one by one, then
                // turned back on after the loop.
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while(locStatesByCountryReader.Read()) {
                    // Each state is taken from the cache if present and built from the current row
                    // otherwise. Every state is marked not editable.
                    LocationState locationState = LocationState.CreateNewIfNotInCacheElseReturnCachedVersion(locStatesByCountryReader, false);
                    this.Add(locationState);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }
#pragma warning restore 72
}
