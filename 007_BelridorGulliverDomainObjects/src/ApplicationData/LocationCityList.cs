/*
 * Loads and builds the list of cities that belong to one location state. Fetch reads the shipped
 * reference rows first as read-only cities, then the rows from a second provider as editable ones,
 * and appends both to the same list under the owning state. The AddNew and InsertNew overloads
 * create a city under that owning state, either with a given name or a generated one, and either
 * from a time zone or copied from an existing city. The new city is then appended or placed at an
 * index.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Items are LocationCity objects and the owner is a LocationState.
    /// </summary>
    internal class LocationCityList : DomainObjectListBase<LocationCity, LocationState>
    {
        public LocationCityList(LocationState parent, string listName)
            : base(parent, listName)
        {
            // The translated CITY string becomes the base for generated default city names.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CITY);  
        }

        /// <summary>
        /// The id is taken from the current owner, so the owner must be set before this is called.
        /// After loading, the owner is set again to the state fetched at the start.
        /// </summary>
        public override void Fetch()
        {
            uint stateId = this.OwnerOfTheList.Id;
            LocationState state = LocationState.Fetch(stateId);
            this.FetchLocationCityList(stateId);
            this.OwnerOfTheList = state;
        }

        private void FetchLocationCityList(uint parentLocationStateId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocCityInfosByLocState"))
            {
                dbProvider.Add("@InpLocationStateInfoID", parentLocationStateId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // List-changed events on the owning state are switched off for the bulk add and
                // switched back on once the reader is exhausted.
                this.OwnerOfTheList = LocationState.Fetch(parentLocationStateId);
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    // Passing false marks these reference rows read-only. A city already in the
                    // cache is reused rather than built again.
                    LocationCity locationCity = LocationCity.CreateNewIfNotInCacheElseReturnCachedVersion(reader, false);
                    this.Add(locationCity);
                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }

            using (LocationCityDataProvider provider = new LocationCityDataProvider())
            {
                using (IBelridorDataReader reader = provider.GetLocationCityReaderForLocationState(parentLocationStateId))
                {
                    this.OwnerOfTheList = LocationState.Fetch(parentLocationStateId);
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Passing true marks every city from this second reader as editable.
                        LocationCity locationCity = LocationCity.CreateNewIfNotInCacheElseReturnCachedVersion(
                            reader, true);
                        this.Add(locationCity);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        
        /// <summary>
        /// The name comes from GetNextObjectName, and the new city is appended under the current
        /// owning state.
        /// </summary>
        public LocationCity AddNew(LocationTimeZone timeZone)
        {
            LocationCity city = LocationCity.Create(this.GetNextObjectName(ObjectType.LocationCity), this.OwnerOfTheList,
                                            timeZone);
            this.Add(city);
            return city;
        }

        public LocationCity AddNew(string name, LocationTimeZone timeZone)
        {
            LocationCity city = LocationCity.Create(name, this.OwnerOfTheList, timeZone);
            this.Add(city);
            return city;
        }

        /// <summary>
        /// Copies from cityToCopy but gives the copy a generated name.
        /// </summary>
        public LocationCity AddNew(LocationCity cityToCopy)
        {
            LocationCity city = LocationCity.Create(this.GetNextObjectName(ObjectType.LocationCity), this.OwnerOfTheList, cityToCopy);
            this.Add(city);
            return city;
        }

        public LocationCity AddNew(string name, LocationCity cityToCopy)
        {
            LocationCity city = LocationCity.Create(name, this.OwnerOfTheList, cityToCopy);
            this.Add(city);
            return city;
        }

        /// <summary>
        /// Works like the matching AddNew, but places the city at index instead of at the end.
        /// </summary>
        public LocationCity InsertNew(int index, LocationTimeZone timeZone)
        {
            LocationCity city = LocationCity.Create(this.GetNextObjectName(ObjectType.LocationCity), this.OwnerOfTheList, timeZone);
            this.Insert(index, city);
            return city;
        }

        public LocationCity InsertNew(int index, string name, LocationTimeZone timeZone)
        {
            LocationCity city = LocationCity.Create(name, this.OwnerOfTheList, timeZone);
            this.Insert(index, city);
            return city;
        }

        public LocationCity InsertNew(int index, LocationCity cityToCopy)
        {
            LocationCity city = LocationCity.Create(this.GetNextObjectName(ObjectType.LocationCity), this.OwnerOfTheList, cityToCopy);
            this.Insert(index, city);
            return city;
        }

        public LocationCity InsertNew(int index, string name, LocationCity cityToCopy)
        {
            LocationCity city = LocationCity.Create(name, this.OwnerOfTheList, cityToCopy);
            this.Insert(index, city);
            return city;
        }

    }
}
