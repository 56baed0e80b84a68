/*
 * Holds the child links of one user area alert configuration. Fetch reads them from the project
 * database by the owner's id, reusing cached instances, and skips the query entirely when the
 * owner has not been saved. AddNew creates a link to a given user alert configuration and appends
 * it. Removing the last item deletes the owning configuration, so an owner never outlives its
 * final link in this list.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    // ***** Collection class *****
    internal class UserAreaAlertConfigurationAssociationList : DomainObjectListBase<UserAreaAlertConfigurationAssociation, UserAreaAlertConfiguration>
    {
        public UserAreaAlertConfigurationAssociationList(UserAreaAlertConfiguration parentAreaAlertConfigurationAssociation, string listName)
            : base(parentAreaAlertConfigurationAssociation, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gulliver_DomainObjects_TemplateList__DefaultChildNewName);
        }

        public override void Fetch()
        {
            uint parentId = this.OwnerOfTheList.Id;
            this.FetchUserAreaAlertConfigurationAssociationList(parentId);
        }

        private void FetchUserAreaAlertConfigurationAssociationList(uint parentUserAreaAlertConfigurationId)
        {
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_UAACAssnInUAAConfig"))
                {
                    dBProvider.Add("@InpUserAreaAlertConfigID", parentUserAreaAlertConfigurationId);
                    IBelridorDataReader belridorDataReader = dBProvider.ExecuteReader();
                    // List-changed events on the owner are switched off while the rows are added,
                    // and switched back on after the reader is exhausted.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (belridorDataReader.Read())
                    {
                        // An id already in the cache returns that same instance, so fetching again
                        // does not duplicate links.
                        UserAreaAlertConfigurationAssociation uaac = UserAreaAlertConfigurationAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        base.Add(uaac);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        public UserAreaAlertConfigurationAssociation AddNew(UserAlertConfiguration associatedUserAlertConfig)
        {
            // Create throws for a null configuration and registers the new link with it. Only a
            // registered link is added to the list.
            UserAreaAlertConfigurationAssociation alA = UserAreaAlertConfigurationAssociation.Create(associatedUserAlertConfig, OwnerOfTheList);
            base.Add(alA);
            return alA;
        }


        /// <summary>
        /// The item is removed first and the count checked afterwards. For example, removing the
        /// only link leaves a count of 0, so Delete(false) is called on the owner. With two links,
        /// removing one leaves the owner in place.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (Count == 0)
            {
                this.OwnerOfTheList.Delete(false); //delete the parent with this association too if there are no additional children
            }
        }
    }
}
