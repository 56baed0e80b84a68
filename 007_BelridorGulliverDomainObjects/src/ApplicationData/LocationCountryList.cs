/*
 * Loads every country from the reference database into the application data's country list. Each
 * country is marked read-only, and cached countries are reused where present. List-changed events
 * on the owner are suppressed during the bulk add.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    internal class LocationCountryList : DomainObjectListBase<LocationCountry, ApplicationData>
    {
        public LocationCountryList(ApplicationData parent, string listName)
            : base(parent, listName)
        {
            // The translated COUNTRY_DEFAULT_NAME string becomes the base for generated country
            // names.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.COUNTRY_DEFAULT_NAME);
        }

        public override void Fetch()
        {
            this.FetchLocationCountryList();
        }

        private void FetchLocationCountryList()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LocationCountryAll"))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    // Passing false marks these shipped countries read-only.
                    LocationCountry locationCountry = LocationCountry.CreateNewIfNotInCacheElseReturnCachedVersion(reader, false);
                    this.Add(locationCountry);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }
}
