/*
 * Holds the area links that belong to one alert configuration. Fetch reads the owner's rows
 * through sel_AAlConfigAssnsInObject and reuses cached instances where they exist. AddNew creates
 * a link to an area, with the owner as parent, and appends it to the list.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// List to access area alert config associations.
    /// </summary>
    internal class AreaAlertConfigurationAssociationList : DomainObjectListBase<AreaAlertConfigurationAssociation, AlertConfiguration>
    {
        public AreaAlertConfigurationAssociationList(AlertConfiguration parentAlertConfiguration, string listName)
            : base(parentAlertConfiguration, listName)
        {
            // New items in this list take the association's fixed name as their base name.
            DefaultItemBaseName = AreaAlertConfigurationAssociation.AreaAlertConfigurationName;
        }

        /// <summary>
        /// Fetches areaAlertConfigAssns from cache if they are already present,
        /// if not fetches them from database.
        /// </summary>
        public override void Fetch()
        {
            uint parentAlertConfigurationId = OwnerOfTheList.Id;
            FetchAreaAlertConfigurationAssociationList(parentAlertConfigurationId);
        }

        #region FetchContents
        /// <summary>
        /// Fetchs areaAlertConfigAssns from cache if they are already present,
        /// if not fetches them from db.
        /// </summary>
        /// <param name="parentAlertConfigurationId">Parent Alert Configuration Id</param>
        private void FetchAreaAlertConfigurationAssociationList(uint parentAlertConfigurationId)
        {
            // An owner that has never been saved has no rows yet, so no query is run and the list
            // stays as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_AAlConfigAssnsInObject"))
                {
                    dBProvider.Add("@InpAlertConfigID", parentAlertConfigurationId);
                    IBelridorDataReader reader = dBProvider.ExecuteReader();
                    // List-changed events on the owner are switched off while rows are added in
                    // bulk, and switched back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Each row resolves to the cached instance when one exists, otherwise to a
                        // new instance built from the row.
                        AreaAlertConfigurationAssociation areaAlertConfigurationAssociation = AreaAlertConfigurationAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(areaAlertConfigurationAssociation);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region AddNew
        /// <summary>
        /// Creates a new Area Alert Config Association
        /// </summary>
        /// <returns>the mew AAConfigAssociation</returns>
        public AreaAlertConfigurationAssociation AddNew(Area area)
        {
            // Create registers the association with the area; adding it here links it to the
            // owning alert configuration as well.
            AreaAlertConfigurationAssociation areaAlertConfigAssocation = AreaAlertConfigurationAssociation.Create(area, OwnerOfTheList);
            base.Add(areaAlertConfigAssocation);
            return areaAlertConfigAssocation;
        }
        #endregion

    }
}
