/*
 * Loads and holds the alert configurations that belong to one AlertSettings object, reading them
 * by parent id through the sel_AlertConfigsInObject procedure, and creates new configurations of a
 * given alert type for that parent.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    class AlertConfigurationList : DomainObjectListBase<AlertConfiguration, AlertSettings>
    {
        #region Constructor
        public AlertConfigurationList(AlertSettings parent, string listName) : base(parent, listName)
        {
        }
        #endregion

        #region DefaultFetch
        //Method used to load an entier alert_configuration collection
        public override void Fetch()
        {
            //Grab the parent id
            uint parentAlertSettingsId = OwnerOfTheList.Id;
            //Call the stored proc
            FetchAlertConfigurationList(parentAlertSettingsId);
        }
        #endregion

        #region DataReader
        void FetchAlertConfigurationList(uint parentAlertSettingsId)
        {
            // An owner that is still new has no stored rows, so the list is left as it is without
            // a query.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AlertConfigsInObject"))
                {
                    provider.Add("@ObjectID", parentAlertSettingsId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    //Make add to be silent
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    // List-changed events stay suppressed for the whole bulk add and are turned
                    // back on after the last row; each row reuses a cached configuration when one
                    // exists.
                    while (reader.Read())
                    {
                        AlertConfiguration itemToLoad = AlertConfiguration.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(itemToLoad);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion

        #region AddNew
        public AlertConfiguration AddNew(AlertTypes alertType)
        {
            // The new configuration gets the owner as its parent and the default assorted data for
            // its type, and is then appended to the list.
            AlertConfiguration x = AlertConfiguration.Create(OwnerOfTheList, alertType);
            Add(x);
            return x;
        }
        #endregion
    }
}
