/*
 * Represents one product-level preference value and finds it either in the shared
 * PreferenceManager cache or in the reference database. Fetch checks the cache by preference id
 * first and reads from the database only on a miss. AddInCache is how instances register
 * themselves in that same cache.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    internal class ProductPreference : PreferenceDomainObjectBase
    {
        private ProductPreference() : base()
        {
            this.ObjectType = Infrastructure.DomainObjectFramework.ObjectType.ProductPreference;
        }

        private ProductPreference(PreferenceInfo prefInfo, object preferenceValue)
            : base(Infrastructure.DomainObjectFramework.ObjectType.ProductPreference, prefInfo, preferenceValue)
        {
        }

        /// <summary>
        /// Builds a new instance from a known value without reading the database.
        /// </summary>
        internal static ProductPreference Create(PreferenceInfo prefInfo, object preferenceValue)
        {
            return new ProductPreference(prefInfo, preferenceValue);
        }

        internal static ProductPreference Fetch(PreferenceInfo prefInfo)
        {
            var prefObj = (ProductPreference)Singleton<PreferenceManager>.Instance.GetPreference(Infrastructure.DomainObjectFramework.ObjectType.ProductPreference, prefInfo.Id);
            if (prefObj == null)
            {
                prefObj = new ProductPreference();
                // When the stored procedure returns no row, the object stays uninitialized,
                // HasValidId is false and Fetch returns null. Objects found in the cache are
                // returned without this id check.
                prefObj.DBFetch(prefInfo);

                if (!prefObj.HasValidId)
                {
                    prefObj = null;
                }
            }

            return prefObj;
        }

        protected override void DBFetch(PreferenceInfo prefInfo)
        {
            uint preferenceInfoID = prefInfo.Id;

            using (var GDRdr = DataAccessManager.NewReferenceInfoProvider("sel_ProductPreference", true))
            {
                // Only the first row returned is used; any further rows are ignored.
                GDRdr.Add("INPPreferenceID", preferenceInfoID);

                IBelridorDataReader dataReader = GDRdr.ExecuteReader();
                if (dataReader.Read())
                {
                    InitializeFromDatabase(dataReader, prefInfo);
                }
            }
        }

        protected override void AddInCache()
        {
            Singleton<PreferenceManager>.Instance.AddPreference(this);
        }
    }
}
